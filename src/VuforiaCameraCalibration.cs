/*
 * Gives a Unity camera the projection of the Vuforia AR camera. CopyArCam starts
 * CopyArCamCoroutine, which on device reuses the stored matrix or fetches one through
 * GetCalibrationMatrixCoroutine. It then applies the matrix scaled to the rendered viewport, or
 * copies the AR camera's field of view when no matrix was obtained. An all-zero matrix in mat
 * means no matrix yet.
 */
using UnityEngine;
using System.Collections;
using Vuforia;

public class VuforiaCameraCalibration : MonoBehaviour {

    public QCARBehaviour qcar;
    public int maxTry = 10;
    private Matrix4x4 mat;
    public bool storeCalibrationMatrix = true;
    public bool reloadFromMemory = true;
    public bool autoLoadOnStart = false;

    // Use this for initialization
    void Start () {
        mat = Matrix4x4.zero;
    }
	
    // Update is called once per frame
    void Update () {
    }

    IEnumerator GetCalibrationMatrixCoroutine (Camera cam)
    {
        Debug.Log ("Starting Coroutine GetCalibrationMatrixCoroutine");
        bool disableQCARWhenDone = false;
        // If the QCAR object is inactive, it is switched on for the query and switched off again
        // afterwards.
        if(!qcar.gameObject.activeSelf){
            disableQCARWhenDone = true;
            Debug.Log("QCARBehaviour wasn't active, activating camera");
            qcar.gameObject.SetActive(true);
            yield return new WaitForEndOfFrame();
        }
        int idx = 0;
        // Makes up to maxTry queries, one per frame, stopping at the first non-zero result; with
        // maxTry 0 no query runs and the error below is logged.
        while (idx < maxTry)
        {
            Debug.Log("Trying to retrieve projection matrix "+(idx + 1));
            mat = QCARUnity.GetProjectionGL(cam.nearClipPlane , cam.farClipPlane, Screen.orientation);
            yield return new WaitForEndOfFrame();
            if (mat.Equals(Matrix4x4.zero) == false)
            {
                Debug.Log ("Get Projection Matrix !!!");
                break;
            }
            idx++;
        }
        if (mat.Equals(Matrix4x4.zero))
        {
            Debug.LogError("Failed to get Projection Matrix");
        }
        
        Debug.Log ("Matrix is :" + mat);
        if(disableQCARWhenDone){
            disableQCARWhenDone = false;
            Debug.Log("Disable QCARBehaviour");
            qcar.gameObject.SetActive(false);
            yield return new WaitForEndOfFrame();
        }

    }


    public void CopyArCam(Camera cam){
        if(qcar == null){
            Debug.Log("QCAR is not set");
            return;
        }
        StartCoroutine(CopyArCamCoroutine(cam));
    }
    
    public IEnumerator CopyArCamCoroutine (Camera cam)
    {
        Debug.Log ("Copying Ar Camera");
        // In the editor nothing is copied.
        if(!Application.isEditor){
      if(reloadFromMemory && mat.Equals(Matrix4x4.zero)== false){
            }
            else{
                // yield return StartCoroutine waits until the retrieval coroutine has finished.
                yield return StartCoroutine(GetCalibrationMatrixCoroutine(cam));
            }
            
            if(mat.Equals(Matrix4x4.zero) == true){
                cam.fov = this.qcar.camera.fov;
                yield return new WaitForEndOfFrame();
            }
            else{
                Matrix4x4 adjustedMat = mat;
                // Get the actual rect of the rendered surface
                Rect viewportRectangle = this.qcar.GetViewportRectangle();
                Debug.Log ("ViewPort is :" + viewportRectangle);
                if (viewportRectangle.width != Screen.width)
                {
                    // Scales the focal terms by viewport size over screen size; e.g. a 2160 px
                    // wide viewport on a 1080 px screen gives ratio 2 and doubles m00.
                    float adjustRatio = viewportRectangle.width / (float)Screen.width;
                    adjustedMat.m00 = adjustedMat.m00 * adjustRatio;
                }
                if (viewportRectangle.height != Screen.height)
                {
                    float adjustRatio = viewportRectangle.height / (float)Screen.height;
                    adjustedMat.m11 = adjustedMat.m11 * adjustRatio;
                }
                Debug.Log("adjusted Matrix is :" + adjustedMat);
                cam.projectionMatrix = adjustedMat;
                yield return new WaitForEndOfFrame();
            }
        }
  
    }
}
