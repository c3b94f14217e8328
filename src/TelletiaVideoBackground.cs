/*
 * Shows the live feed of a device camera on a grid mesh placed in front of a scene camera and
 * sized to fill the screen. `Start` opens the first device into a `WebCamTexture` on the target
 * material. `Update` watches the texture size: on a change it rebuilds the mesh, positions it and
 * stores normal and mirrored UV sets, and on a screen orientation or size change it only
 * repositions. Switching devices goes through a coroutine that restarts the texture and reapplies
 * position and UVs. The cached screen values, `currentDevice` and both UV arrays are shared across
 * these steps.
 */
using UnityEngine;
using System.Collections;

public class TelletiaVideoBackground : MonoBehaviour
{
    public Camera m_Camera;
    public Renderer target;
    public int targetVideoWidth = 640;
    public int targetVideoHeight = 480;
    public bool flipVerticalFrontFacing = true;
    public bool flipHorizontalFrontFacing = false;
    public bool useFarClipPlane = true; //otherwise use near clip plane

    public bool showDebugInfo = false;

    private WebCamTexture wcamTex;
    private WebCamDevice[] devices;
    private int currentDevice = -1;
    private ScreenOrientation mScreenOrientation;
    private int mScreenWidth;
    private int mScreenHeight;
    private int currentTextureWidth;
    private int currentTextureHeight;

    private Vector2[] camera_normal_uvs;
    private Vector2[] camera_frontfacing_uvs;

    // Use this for initialization
    void Start()
    {
        if (m_Camera == null)
            m_Camera = Camera.main;

        if (target == null)
            target = this.renderer;

        //real-webcam
        devices = WebCamTexture.devices;
        if (devices.Length > 0)
        {
            // Size and 60 fps are only requested; the real size may differ, and `Update` reacts to
            // whatever size the texture reports.
            wcamTex = new WebCamTexture(devices[0].name, targetVideoWidth, targetVideoHeight, 60);
            target.material.mainTexture = wcamTex;
            wcamTex.Play();

            currentDevice = 0;

            //log all webcams
            Debug.Log("Webcams Found :");
            foreach (WebCamDevice dev in devices)
            {
                Debug.Log(dev.name + " frontfacing = " + dev.isFrontFacing); ;
            }


            Debug.Log(" Request video size " + targetVideoWidth + " " + targetVideoHeight + " real video size " + wcamTex.width + " " + wcamTex.height);

        }
    }



    //resume video
    void OnEnable()
    {
        if (wcamTex != null)
        {
            Debug.Log("on enable video");
            if (wcamTex.isPlaying == false)
            {
                wcamTex.Play();
                Debug.Log("set play");
                // The renderer stays hidden until `Update` sees a new frame and turns it back on.
                this.target.renderer.enabled = false;
            }
        }
    }

    //pause video
    void OnDisable()
    {
        if (wcamTex != null)
        {
            Debug.Log("on disable video");
            if (wcamTex.isPlaying == true)
            {
                wcamTex.Stop();
                Debug.Log("set stop");
                this.target.renderer.enabled = false;
            }
        }
    }


    // Update is called once per frame
    void Update()
    {
        if (wcamTex != null)
        {

            // The stored sizes start at 0, so the first frame with a texture always builds the
            // mesh.
            if ((currentTextureWidth != wcamTex.width) || (currentTextureHeight != wcamTex.height))
            {

                currentTextureWidth = wcamTex.width;
                currentTextureHeight = wcamTex.height;

                Debug.Log("WebcamTextureInfo " + currentTextureWidth + " " + currentTextureHeight);

                MeshFilter _meshFilter = GetComponent<MeshFilter>();

                if (_meshFilter == null)
                {
                    _meshFilter = gameObject.AddComponent<MeshFilter>();
                }

                // The mesh must exist before `copyMeshUVs` reads its UVs, and `PositionVideoMesh`
                // uses the sizes just stored.
                _meshFilter.mesh = CreateVideoMesh(10, 10);
                PositionVideoMesh();
                copyMeshUVs();
            }
            else
            {
                // A rotation or resize needs only a new position and scale, not a new mesh.
                if ((mScreenOrientation != Screen.orientation) || (mScreenWidth != Screen.width) || (mScreenHeight != Screen.height))
                {
                    PositionVideoMesh();
                }
            }

            if (wcamTex.didUpdateThisFrame == true && this.target.renderer.enabled != true)
                this.target.renderer.enabled = true;

        }
    }

    void OnGUI()
    {
        if (showDebugInfo && wcamTex != null)
        {
            GUILayout.BeginArea(new Rect(0, 0, 500, 600));
            GUILayout.BeginVertical();

            // `wcamTex` is only created together with `currentDevice` = 0, so the index is valid
            // here.
            GUILayout.Label(wcamTex.deviceName + "Front facing " + devices[currentDevice].isFrontFacing);
            GUILayout.Label("Request Video Size : " + targetVideoWidth + " " + targetVideoHeight);
            GUILayout.Label("Real video size " + wcamTex.width + " " + wcamTex.height);


            GUILayout.Space(30);

            if (GUILayout.Button("Change Camera"))
                ChangeWebcam();

            GUILayout.EndVertical();
            GUILayout.EndArea();
        }

    }

    /// <summary>
    /// Builds a `numRows` × `numCols` vertex grid lying in the XZ plane and spanning -1 to 1 on
    /// both axes, with UVs from 0 to 1 scaled by `camTexU`/`camTexV`.
    /// </summary>
    Mesh CreateVideoMesh(int numRows, int numCols)
    {
        Mesh _mesh = new Mesh();

        _mesh.vertices = new Vector3[numRows * numCols];
        // `Mesh.vertices` returns a copy, so the array is filled here and assigned back below.
        Vector3[] vertices = _mesh.vertices;


        for (int row = 0; row < numRows; row++)
        {

            for (int col = 0; col < numCols; col++)
            {

                // With 10 columns, col 0 gives x = -1 and col 9 gives x = 1. Row 0 lands at z = 1
                // and the last row at z = -1.
                float x = (float)col / (float)(numCols - 1) - 0.5f;
                float y = 1.0f - ((float)row / (float)(numRows - 1)) - 0.5f;


                vertices[row * numCols + col].x = x * 2.0f;
                vertices[row * numCols + col].y = 0.0f;
                vertices[row * numCols + col].z = y * 2.0f;
            }

        }


        _mesh.vertices = vertices;

        _mesh.triangles = new int[numRows * numCols * 2 * 3];
        int triangle_index = 0;

        // Called right after `Update` copies the texture size, so both ratios are 1 there.
        float camTexU = (float)currentTextureWidth / (float)wcamTex.width;
        float camTexV = (float)currentTextureHeight / (float)wcamTex.height;

        _mesh.uv = new Vector2[numRows * numCols];

        int[] mesh_triangles = _mesh.triangles;
        Vector2[] mesh_uv = _mesh.uv;

        // Each cell between grid points gets two triangles. Shared corners are written by several
        // cells with the same UV, because UV depends only on row and column.
        for (int row = 0; row < numRows - 1; row++)
        {
            for (int col = 0; col < numCols - 1; col++)
            {
                int p0 = row * numCols + col; //bottom left
                int p1 = row * numCols + col + numCols + 1; //top right
                int p2 = row * numCols + col + numCols; //top left
                int p3 = row * numCols + col + 1; //bottom right

                //triangle 1
                mesh_triangles[triangle_index++] = p0;
                mesh_triangles[triangle_index++] = p1;
                mesh_triangles[triangle_index++] = p2;

                //triangle 2
                mesh_triangles[triangle_index++] = p1;
                mesh_triangles[triangle_index++] = p0;
                mesh_triangles[triangle_index++] = p3;

                mesh_uv[p0] = new Vector2(((float)(col) / (float)(numCols - 1)) * camTexU,
                                                   ((float)(row) / (float)(numRows - 1)) * camTexV); //bottom left


                mesh_uv[p1] = new Vector2(((float)(col + 1) / (float)(numCols - 1)) * camTexU,
                                               ((float)(row + 1) / (float)(numRows - 1)) * camTexV);//top right

                mesh_uv[p2] = new Vector2(((float)(col) / (float)(numCols - 1)) * camTexU,
                                                ((float)(row + 1) / (float)(numRows - 1)) * camTexV);//top left

                mesh_uv[p3] = new Vector2(((float)(col + 1) / (float)(numCols - 1)) * camTexU,
                                               ((float)(row) / (float)(numRows - 1)) * camTexV); //bottom right
            }
        }
        // Vertices are already set, so every index written here refers to an existing vertex.
        _mesh.triangles = mesh_triangles;
        _mesh.uv = mesh_uv;

        _mesh.normals = new Vector3[_mesh.vertices.Length];
        _mesh.RecalculateNormals();

        return _mesh;
    }

    void copyMeshUVs()
    {
        MeshFilter _meshFilter = gameObject.GetComponent<MeshFilter>();
        if (_meshFilter == null)
        {
            Debug.Log("Error there is no meshfilter");
            return;
        }

        Vector2[] meshUVs = _meshFilter.mesh.uv;
        // The unmirrored UVs are saved before the loop edits `meshUVs`. This does not touch the
        // mesh, because `.uv` also returns a copy.
        camera_normal_uvs = meshUVs.Clone() as Vector2[];

        for (int i = 0; i < meshUVs.Length; i++)
        {
            // `flipVerticalFrontFacing` mirrors u and `flipHorizontalFrontFacing` mirrors v; for
            // example, u 0.25 becomes 0.75.
            if (flipVerticalFrontFacing)
                meshUVs[i].x = 1.0f - meshUVs[i].x;

            if (flipHorizontalFrontFacing)
                meshUVs[i].y = 1.0f - meshUVs[i].y;
        }

        camera_frontfacing_uvs = meshUVs.Clone() as Vector2[];


        // The mirrored set is applied only when the current device is front-facing; otherwise the
        // mesh keeps the normal UVs it was built with.
        if (devices[currentDevice].isFrontFacing)
            _meshFilter.mesh.uv = camera_frontfacing_uvs;
    }

    void updateMeshUVs()
    {
        MeshFilter _meshFilter = gameObject.GetComponent<MeshFilter>();

        if (_meshFilter == null)
        {
            Debug.Log("Error there is no meshfilter");
            return;
        }


        // Restores the UV set stored by `copyMeshUVs` for the newly chosen device, so
        // `copyMeshUVs` must have run first.
        if (devices[currentDevice].isFrontFacing)
            _meshFilter.mesh.uv = camera_frontfacing_uvs;
        else
            _meshFilter.mesh.uv = camera_normal_uvs;
    }


    //scale and rotate mesh according to screen orientation
    void PositionVideoMesh()
    {
        mScreenOrientation = Screen.orientation;
        mScreenWidth = Screen.width;
        mScreenHeight = Screen.height;

        // The 270° X turn stands the XZ-plane mesh up to face the camera. The orientation cases
        // then add quarter turns about Y, and front-facing devices add another 180°.
        this.gameObject.transform.localRotation = Quaternion.AngleAxis(270.0f, Vector3.right);

        //use device width
        if (mScreenOrientation == ScreenOrientation.LandscapeLeft)
        {
            this.gameObject.transform.localRotation *= Quaternion.identity;
        }
        else if (mScreenOrientation == ScreenOrientation.Portrait)
        {
            this.gameObject.transform.localRotation *= Quaternion.AngleAxis(90, Vector3.up);
        }
        else if (mScreenOrientation == ScreenOrientation.LandscapeRight)
        {
            this.gameObject.transform.localRotation *= Quaternion.AngleAxis(180.0f, Vector3.up);
        }
        else if (mScreenOrientation == ScreenOrientation.PortraitUpsideDown)
        {
            this.gameObject.transform.localRotation *= Quaternion.AngleAxis(270.0f, Vector3.up);
        }

        //check for front facing camera
        if (devices[currentDevice].isFrontFacing)
            this.gameObject.transform.localRotation *= Quaternion.AngleAxis(180.0f, Vector3.up);


        // Depth is scaled by the texture's height/width, so a 640×480 feed gives 0.75 and the mesh
        // keeps the video's aspect.
        this.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f * (float)currentTextureHeight / (float)currentTextureWidth);


        // For an orthographic camera the scale stays as set and the view size is changed instead.
        if (m_Camera.orthographic) //if it's false, can build a frustrum at the plane distance
        {
            float orthoSize = 0.0f;

            if (ShouldFitWidth())
            {
                // orthographicSize is half the view height, so H/W times the mesh's half width across
                // the screen (1, or its Z scale once turned in portrait) makes the visible half width
                // match it. Otherwise the half height is the mesh's half height up the screen.
                orthoSize = (float)mScreenHeight / (float)mScreenWidth * (mScreenWidth > mScreenHeight ? 1.0f : this.gameObject.transform.localScale.z);
            }
            else
            {
                orthoSize = mScreenWidth > mScreenHeight ? this.gameObject.transform.localScale.z : 1.0f;
            }

            m_Camera.orthographicSize = orthoSize;


            //position mesh
            float localPosition = 0.0f;

            // 0.99 of the far plane or 1.01 of the near plane keeps the mesh just inside the clip
            // range.
            if (useFarClipPlane)
                localPosition = m_Camera.farClipPlane * 0.99f;
            else
                localPosition = m_Camera.nearClipPlane * 1.01f;


            this.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, localPosition);


        }
        else
        {
            float localPosition = 0.0f;

            if (useFarClipPlane)
                localPosition = m_Camera.farClipPlane * 0.99f;
            else
                localPosition = m_Camera.nearClipPlane * 1.01f;


            //build a planes;
            Plane plane = new Plane(m_Camera.transform.forward, m_Camera.transform.position + m_Camera.transform.forward * localPosition);

            //cast rays
            Ray bottomLeftRay = m_Camera.ScreenPointToRay(new Vector3(0.0f, 0.0f, 0.0f));
            // The rays through the bottom-left and top-right pixels are intersected with a plane
            // at the mesh's depth. The local coordinates of the hits give the visible width and
            // height at that distance.
            Ray topRightRay = m_Camera.ScreenPointToRay(new Vector3(m_Camera.pixelWidth, m_Camera.pixelHeight, 0));

            //intersect rays
            float bottomLeftDist = 0.0f;
            plane.Raycast(bottomLeftRay, out bottomLeftDist);

            Vector3 bottomLeft_local = m_Camera.transform.InverseTransformPoint(bottomLeftRay.GetPoint(bottomLeftDist));


            float topRightDist = 0.0f;
            plane.Raycast(topRightRay, out topRightDist);

            Vector3 topRight_local = m_Camera.transform.InverseTransformPoint(topRightRay.GetPoint(topRightDist));


            this.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, localPosition);

            //check if we should fit the width or the height of the plane to the screen
            if (ShouldFitWidth())
            {
                // If the visible width there is 20 units, the 2-unit-wide mesh is scaled by 10. In
                // portrait its screen width is its depth, so the factor is divided by the Z scale.
                this.gameObject.transform.localScale *= (topRight_local.x - bottomLeft_local.x) / 2.0f / (mScreenWidth > mScreenHeight ? 1.0f : this.gameObject.transform.localScale.z); //divide by 2 because the video mesh spans 2 units, times its Z scale across the screen in portrait
            }
            else
            {
                this.gameObject.transform.localScale *= (topRight_local.y - bottomLeft_local.y) / 2.0f / (mScreenWidth > mScreenHeight ? this.gameObject.transform.localScale.z : 1.0f); //divide by 2 because the video mesh spans 2 units, times its Z scale up the screen in landscape
            }
        }
    }


    //determines if we should use the screen width or height based on the camera aspect ratio
    //true use width, false use height
    bool ShouldFitWidth()
    {
        bool _shouldFitWidth = false;

        if (mScreenWidth > mScreenHeight)
        {
            // With a 640×480 feed on a 1920×1080 screen, 480 × 1920/640 = 1440 ≥ 1080, so the
            // height scaled by the width ratio covers the screen and width is fitted.
            float newWidth = currentTextureHeight * ((float)mScreenWidth / (float)currentTextureWidth);

            if (newWidth >= mScreenHeight)
            {
                _shouldFitWidth = true;
            }
            else
            {
                _shouldFitWidth = false;
            }

        }
        else
        {
            // In portrait on 1080×1920, 480 × 1920/640 = 1440 ≥ 1080, so height is fitted instead.
            float newHeight = currentTextureHeight * ((float)mScreenHeight / (float)currentTextureWidth);

            if (newHeight >= mScreenWidth)
            {
                _shouldFitWidth = false;
            }
            else
            {
                _shouldFitWidth = true;
            }
        }

        return _shouldFitWidth;
    }


    public void ChangeWebcam(int deviceNumber)
    {
        // Indices outside the device list are ignored and nothing changes.
        if (deviceNumber >= 0 && deviceNumber < devices.Length)
        {
            currentDevice = deviceNumber;
            StartCoroutine(DoAction());
        }
    }

    public void ChangeWebcam()
    {
        // Cycles through the devices and wraps to 0; with two devices, 0 goes to 1 and 1 goes to
        // 0.
        currentDevice = ((currentDevice + 1) < devices.Length) ? currentDevice + 1 : 0;


        StartCoroutine(DoAction());
    }


    IEnumerator DoAction()
    {
        if (target == null || devices.Length == 0)
            yield break;

        // The texture is stopped, and two frame ends pass before its `deviceName` is changed and
        // it is restarted.
        wcamTex.Stop();
        Debug.Log("Stop webcam");
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        //change the device name
        wcamTex.deviceName = devices[currentDevice].name;

        wcamTex.Play();
        Debug.Log("Starting webcam " + devices[currentDevice].name);

        // The new device may differ in facing, so rotation and UVs are both reapplied.
        PositionVideoMesh();

        updateMeshUVs();
    }

    public Texture2D grabCam()
    {
        // Returns null while the feed is stopped. Otherwise it returns a new RGB24 texture the
        // size of the feed, filled with the current pixels.
        if (wcamTex.isPlaying == false)
            return null;

        Color32[] camColor = new Color32[wcamTex.width * wcamTex.height];

        camColor = wcamTex.GetPixels32();

        Texture2D camImage2D = new Texture2D(wcamTex.width, wcamTex.height, TextureFormat.RGB24, false);

        camImage2D.SetPixels32(camColor);

        return camImage2D;
    }
}
