using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Telletia/Animation/ObjectFade")]
public class ObjectFade: MonoBehaviour
{
	public  float    		waitFadeInDelay = 0 ;
	public  float    		waitFadeOutDelay = 0 ;
    public enum ObjectFadeState
	{
		Show,
		Hide,
        FadeIn,
        FadeOut,
	}

	public  ObjectFadeState	startState = ObjectFadeState.Hide;
	public  float       	fadeInTime = 1;         // Time it takes in seconds to fade in
	public  float       	fadeOutTime = 1;        // Time it takes in seconds to fade out
	public  bool      		disableFading = false; // disable the transparency 
	public Renderer[]	m_disableRenderer ; // reference to disabled objects
    private      bool       isFadingIn;
    private      bool       isFadingOut;
    private      float      currentTime;
    private Renderer[]	rendererComponents;

	// Original materials that the Renderer object was created with
	Dictionary<Renderer, Material[]> originalMaterialDictionary;

	// Materials that we are going to apply to the Renderer object to change the rendering mode
	Dictionary<Renderer, Material[]> customMaterialDictionary;


	void Awake ()
    {
        // Get all renderer components of this object and its children
        Renderer[] rends = GetComponentsInChildren<Renderer>() ;

		// Renderers listed in m_disableRenderer are handled with the children's, so a renderer in
		// both lists appears twice; the dictionaries below take it once.
		rendererComponents = new Renderer[rends.Length + m_disableRenderer.Length] ;
		
		rends.CopyTo(rendererComponents, 0) ;
		m_disableRenderer.CopyTo(rendererComponents, rends.Length) ;
				
		if(!disableFading) {
	        // Add material dictionaries
			originalMaterialDictionary = new Dictionary<Renderer, Material[]>();
			customMaterialDictionary = new Dictionary<Renderer, Material[]>();

	        // Populate the custom and original material dictionaries
	        // For each Renderer object create a copy of all of its materials and place those copies into to the custom material 
	        // dictionary. Also place the original materials into the original material dictionary.
	        // The end result is that we now have three objects we can use for each Renderer:
	        //   1) The renderer object itself that we use to get references to its materials
	        //   2) An array of the original materials that get swapped back in after we fade in or out
	        //   3) An array of the new materials that we will customize for purposes of fading in and out
	        foreach (Renderer r in rendererComponents)
	        {
	            if (originalMaterialDictionary.ContainsKey(r))
	                continue;
	            // Make a copy of the original material array (to be placed in a dictionary)
	            Material[] origMaterials = r.materials;      // Note that accessing materials in edit mode creates an instance (which does not get cleaned up properly 
	                                                          // in edit mode) We should not be getting materials in edit mode
	            Material[] orig_copy = new Material[origMaterials.Length];
	
	            // Copy each material from the original material array
	            for (int i = 0; i < origMaterials.Length; i++) 
	                orig_copy[i] = new Material(origMaterials[i]);
	
	            // Add to the original material dictionary: Key = renderer, value = a copy of the material array  
	            originalMaterialDictionary.Add(r, orig_copy);                   
	
                // Add to the custom material dictionary. Key = renderer, value = same materials array as the renderer is using
	            customMaterialDictionary.Add(r, origMaterials);
	        }
	
	        // Example of swapping to a transparent shader to fade out. You could also create new materials and place them 
	        // into the custom dictionary. This code block isn't even needed if you have already set your object to use a transparent shader
	        restoreCustomMaterials();
	        // Changes only the custom set; Start then decides whether the renderers show these or
	        // the originals.
	        changeMaterialShaderTo("Transparent/Diffuse");
		}			        

    }

    /// <summary>
    /// Runs after Awake, so the material dictionaries already exist when the start state is
    /// applied.
    /// </summary>
    void Start ()
    {
        if (startState == ObjectFadeState.Hide)
        {
            Hide();
        }
        else if (startState == ObjectFadeState.Show)
        {
            Show();
        }
        else if (startState == ObjectFadeState.FadeIn)
        {
            FadeIn();
        }
        else if (startState == ObjectFadeState.FadeOut)
        {
            FadeOut();
        }
    }

    public void Update ()
    {		
		if(!disableFading) {
	        if (isFadingIn)
	        {
	            currentTime += Time.deltaTime;
	            // The fade runs only after waitFadeInDelay has passed. Example: with a delay of
	            // 0.5 and a fade time of 1, alpha is 0 until 0.5 s, 0.5 at 1 s, and the fade is
	            // done at 1.5 s.
	            if (currentTime >= fadeInTime + waitFadeInDelay)
	            {
	                // We have faded in for the desired time
	                setMaterialAlpha(1);
	                isFadingIn = false;
	
					// Once fully visible, the original opaque materials are swapped back in, so
					// the transparent shader is used only while fading.
					restoreOriginalMaterials() ;
	            } 
				else if(currentTime >= waitFadeInDelay)
	            {
	                float alpha = (currentTime - waitFadeInDelay) / fadeInTime;
 	                setMaterialAlpha(alpha);
	            }
	        } 
	        else if (isFadingOut)
	        {
	            currentTime += Time.deltaTime;
	            // The renderers are turned off before the original materials come back, so the
	            // opaque materials never show at full alpha.
	            if (currentTime >= fadeOutTime + waitFadeOutDelay)
	            {
	                // We have faded out for the desired time
	                foreach (Renderer r in rendererComponents)
	                    r.enabled = false;
	                isFadingOut = false;
					
					restoreOriginalMaterials() ;
	            }
				else if(currentTime >= waitFadeOutDelay)
	            {
		            // A fadeOutTime of 0 is still safe: the branch above finishes the fade before
		            // this division runs.
		            float alpha = (currentTime - waitFadeOutDelay) / fadeOutTime;
	                setMaterialAlpha(1 - alpha);
	            }
	        }
		}
    }


    public void Show()
    {
		// Stops any fade in progress so a later Update does not hide or re-fade the object.
		if(!disableFading) {
	        isFadingIn = false;
	        isFadingOut = false;
	        restoreOriginalMaterials();
		}
        foreach (Renderer r in rendererComponents)
        {
            r.enabled = true;
        }
    }

    public void Hide()
    {
		if(!disableFading) {
	        isFadingIn = false;
	        isFadingOut = false;
	        restoreOriginalMaterials();
		}
        foreach (Renderer r in rendererComponents)
        {
            r.enabled = false;
        }		
    }

    public void FadeIn()
    {
		// Starts from alpha 0 on the transparent materials, then turns the renderers on so no
		// frame shows the object fully visible.
		if(!disableFading) {
	        restoreCustomMaterials();
	        setMaterialAlpha(0);
	        currentTime = 0;
	        isFadingIn = true;
	        isFadingOut = false;
		}
		
		foreach (Renderer r in rendererComponents)
            r.enabled = true;
    }

    public void FadeOut()
    {
		// With fading disabled, the object is hidden at once instead of fading.
		if(!disableFading) {
	        restoreCustomMaterials();
	        setMaterialAlpha(1);
	        currentTime = 0;
	        isFadingIn = false;
	        isFadingOut = true;
		}
		else {
	        foreach (Renderer r in rendererComponents)
	            r.enabled = false;
			
		}
    }

    // Change the render mode of all materials to be used for the object so we can have transparency
    // Transparent/Diffuse is found when selecting Rendering as "Fade" in the standard materials
    private void changeMaterialShaderTo(string shaderName)
    {
		// If the shader name is not found, Shader.Find returns null and that null is assigned to
		// every material.
		if(!disableFading) {
	        // Lookup the new shader
	        Shader fadeShader = Shader.Find(shaderName);
	        
	        foreach (Renderer r in rendererComponents)
	        {
	            foreach (Material mat in customMaterialDictionary[r])
	            {
	                mat.shader = fadeShader;
	                // Note that there are a couple options with regards to applying a shader:
	                // 1) We could apply these shaders to all objects being rendered regardless of whether they have different shaders on them
	                // 2) We could maintain knowledge of what shaders are set on objects and then after fading is complete re-apply them.
	                //    If we do this it allows us to have objects with no transparency in the middle of transparent ones without any rendering anomalies
	                // This code uses option 1
	            }
	        }
		}
    }
    
    // Set the alpha value of all materials being used in the child objects
    // to be used for Fade In/Out
    private void setMaterialAlpha(float alpha)
    {
		if(!disableFading) {

			foreach (Renderer r in rendererComponents)
	        {
	            // The custom and original arrays come from the same renderer with the same length,
	            // so index i refers to the same material in both.
	            for (int i = 0; i < customMaterialDictionary[r].Length; i++)
	            {
	                Color fadeColor = customMaterialDictionary[r][i].color;
		
					// Only change the alpha if the material has transparency available. If we don't have this check then we apply from 0 - 1 which 
		            // for a material that has no transparency will result in the object being faded out to black instead of fading from black
					if(originalMaterialDictionary[r][i].HasProperty("_Color"))
		            	fadeColor.a = Mathf.Min(alpha, originalMaterialDictionary[r][i].color.a);
					else
						fadeColor.a = alpha; // fade directly to black
		
		            customMaterialDictionary[r][i].color = fadeColor;
	            }
	        }
		}
    }
    
    // Restore the orignal materials and rendering mode to each renderer component
    void restoreOriginalMaterials()
    {
		if(!disableFading) {
   
	        foreach (Renderer r in rendererComponents)
	        {
	            // Restore the original rendering mode and original material	
	            r.materials = originalMaterialDictionary[r];
            }
		}
    }
	

    // This is if we have swapped our materials out with the Transparent/Diffuse shader and need to get them back so we 
    // can get the alpha value to fade in or out
    void restoreCustomMaterials()
    {
		if(!disableFading) {
	        foreach (Renderer r in rendererComponents)
	            r.materials = customMaterialDictionary[r];
		}
    }


}
