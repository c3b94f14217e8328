/*
 * Animates shader colors on renderer materials back and forth between two colors. Each
 * ColorInterpolation names a color property on one material slot and keeps a working pair that
 * Switch swaps. ColorPingPong drives one renderer, and ColorPingPongMulti applies the same entries
 * to several. Start replaces color1 with the material's current color, and Update lerps the
 * working pair over interpolationTime, holds it for switchDelay, then swaps. Disabling restarts
 * the pair and writes color1 back.
 */
using UnityEngine;

[System.Serializable]
public class ColorInterpolation{
    public string colorName;
    public Color color1 = Color.black;
    public Color color2 = Color.white;
    public int materialId;
    public bool active = true;
    /// <summary>
    /// Working pair that Update lerps between; Init restores it from color1 and color2, and
    /// SwitchColors swaps only this pair, leaving color1 and color2 as they are.
    /// </summary>
    [HideInInspector]
    public Color currentColor1;
    [HideInInspector]
    public Color currentColor2;

    public void Init(){
        ResetCurrentColors();
    }

    public void SwitchColors(){
        Color temp = currentColor1;
        currentColor1 = currentColor2;
        currentColor2 = temp;
    }

    private void ResetCurrentColors(){
        currentColor1 = color1;
        currentColor2 = color2;
    }
}

[AddComponentMenu("Telletia/Render/Color Ping Pong")]
public class ColorPingPong : MonoBehaviour
{
    public Renderer targetRenderer;
    public float switchDelay;
    public ColorInterpolation[] shaderColors;

    /// <summary>
    /// Seconds since the last swap or enable, shared by all entries so they stay in step.
    /// </summary>
    private float currentTime;
    public float interpolationTime = 1f;

    void OnEnable(){
        currentTime = 0f;
    }

    void OnDisable(){
        foreach(ColorInterpolation interpol in shaderColors)
        {
            interpol.Init();
            targetRenderer.materials[interpol.materialId].SetColor(interpol.colorName,interpol.color1);
        }
    }

    void Start(){
        foreach (ColorInterpolation interpol in shaderColors)
        {
            // Only entries whose property exists are seeded; the starting color becomes color1
            // while color2 stays as set, so the first pass fades from the material's current look
            // toward color2.
            if (targetRenderer.materials[interpol.materialId].HasProperty(interpol.colorName))
            {
                interpol.color1 = targetRenderer.materials[interpol.materialId].GetColor(interpol.colorName);
                interpol.Init();
            }
        }
    }

    void Update()
    {
            currentTime += Time.deltaTime;

            foreach (ColorInterpolation interpol in shaderColors)
            {
                if(interpol.active && targetRenderer.materials[interpol.materialId].HasProperty(interpol.colorName)){
                    // Color.Lerp clamps its factor to 0..1, so once currentTime passes
                    // interpolationTime the color rests on currentColor2 for switchDelay seconds;
                    // e.g. interpolationTime 1 and switchDelay 0.5 give a one second fade, a half
                    // second hold, then a swap at 1.5 s.
                    targetRenderer.materials[interpol.materialId].SetColor(
            interpol.colorName,
            Color.Lerp(interpol.currentColor1, interpol.currentColor2, currentTime / interpolationTime)
            );
                    if (currentTime >= (interpolationTime + switchDelay))
                    {
                        // Switch zeroes currentTime and swaps every entry's pair, so later entries
                        // in the same frame see 0 and do not switch again.
                        Switch();
                    }
                }
            }
    }

    public void Switch()
    {
        currentTime = 0f;

        foreach (ColorInterpolation interpol in shaderColors)
        {
            interpol.SwitchColors();
        }
    }

    /// <summary>
    /// Writes color1 back without touching the working pair, unlike OnDisable, which also calls
    /// Init.
    /// </summary>
    private void ResetDefaultColor()
    {
        foreach (ColorInterpolation interpol in shaderColors)
        {
            if (targetRenderer.materials[interpol.materialId].HasProperty(interpol.colorName))
            {
                targetRenderer.materials[interpol.materialId].SetColor(interpol.colorName, interpol.color1);
            }
        }
    }

    /// <summary>
    /// These pairs only toggle enabled, which runs OnEnable (timer restart) or OnDisable (reset to
    /// color1).
    /// </summary>
    private void EnableComponent(){
        this.enabled = true;
    }
    private void DisableComponent(){
        this.enabled = false;
    }

    private void StartColorPingPong(){
        this.enabled = true;
    }
    private void StopColorPingPong(){
        this.enabled = false;
    }
}

[AddComponentMenu("Telletia/Render/Color Ping Pong Multi")]
public class ColorPingPongMulti : MonoBehaviour
{
    public Renderer[] targetRenderers;
    public float switchDelay;
    public ColorInterpolation[] shaderColors;

    private float currentTime;
    public float interpolationTime = 1f;

    void OnEnable(){
        currentTime = 0f;
    }

    /// <summary>
    /// Resets each entry once and writes its color1 to that material slot on every renderer.
    /// </summary>
    void OnDisable(){
        foreach(ColorInterpolation interpol in shaderColors)
        {
            interpol.Init();
            foreach(Renderer targetRenderer in targetRenderers)
            {
                targetRenderer.materials[interpol.materialId].SetColor(interpol.colorName,interpol.color1);
            }
        }
    }

    void Start(){
        foreach (ColorInterpolation interpol in shaderColors)
        {
            // color1 is overwritten for each matching renderer, so it ends as the color read from
            // the last renderer in the array that has the property.
            foreach(Renderer targetRenderer in targetRenderers)
            {
                if (targetRenderer.materials[interpol.materialId].HasProperty(interpol.colorName))
                {
                    interpol.color1 = targetRenderer.materials[interpol.materialId].GetColor(interpol.colorName);
                    interpol.Init();
                }
            }
        }
    }

    void Update()
    {
            currentTime += Time.deltaTime;

            foreach (ColorInterpolation interpol in shaderColors)
            {
                foreach(Renderer targetRenderer in targetRenderers)
                {
                    if(interpol.active && targetRenderer.materials[interpol.materialId].HasProperty(interpol.colorName)){
                        targetRenderer.materials[interpol.materialId].SetColor(
                interpol.colorName,
                Color.Lerp(interpol.currentColor1, interpol.currentColor2, currentTime / interpolationTime)
                );
                        // Same timing as the single-renderer version; the swap check runs inside
                        // the renderer loop, but the reset to 0 keeps it from firing twice in one
                        // frame.
                        if (currentTime >= (interpolationTime + switchDelay))
                        {
                            Switch();
                        }
                    }
                }
            }
    }

    public void Switch()
    {
        currentTime = 0f;

        foreach (ColorInterpolation interpol in shaderColors)
        {
            interpol.SwitchColors();
        }
    }

    private void ResetDefaultColor()
    {
        foreach (ColorInterpolation interpol in shaderColors)
        {
            foreach(Renderer targetRenderer in targetRenderers)
            {
                if (targetRenderer.materials[interpol.materialId].HasProperty(interpol.colorName))
                {
                    targetRenderer.materials[interpol.materialId].SetColor(interpol.colorName, interpol.color1);
                }
            }
        }
    }

    private void EnableComponent(){
        this.enabled = true;
    }
    private void DisableComponent(){
        this.enabled = false;
    }

    private void StartColorPingPong(){
        this.enabled = true;
    }
    private void StopColorPingPong(){
        this.enabled = false;
    }
}
