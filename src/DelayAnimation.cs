/*
 * Stops every Animation on m_parent and its children at startup, then plays each after its own
 * random delay once StartAllAnimations runs, from m_autoStart or a caller.
 */
using UnityEngine;
using System.Collections;

public class DelayAnimation : MonoBehaviour 
{
	public GameObject m_parent ;
	public bool m_autoStart = false ;
	public float m_min, m_max ;
	
	// Use this for initialization
	void Start ()
	{
		Animation[] an = m_parent.GetComponentsInChildren<Animation>() ;
		foreach(Animation _an in an)
			_an.Stop() ;
		
		if(m_autoStart)
		  StartAllAnimations() ;
	}
	
	
	public void StartAllAnimations() 
	{
		Animation[] an = m_parent.GetComponentsInChildren<Animation>() ;
		// Each animation draws its own delay between m_min and m_max, so they start out of step.
		foreach(Animation _an in an) 
		  StartCoroutine(StartAnimation(_an, Random.Range(m_min, m_max))) ;
	}
	
	IEnumerator StartAnimation(Animation  p_animation, float p_delay) {
 		yield return new WaitForSeconds(p_delay);
        p_animation.Play() ;
	}
}
