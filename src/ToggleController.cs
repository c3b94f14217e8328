using UnityEngine;

public class ToggleController : MonoBehaviour {

	public GameObject m_toggleThis;
	public GotoNextBehaviour m_onEnable;
	public GotoNextBehaviour m_onDisable;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Chooses the transition by the target's current state in the hierarchy; when a parent is
	/// inactive the target counts as off, so m_onEnable runs.
	/// </summary>
	public void Toggle()
	{
		if( m_toggleThis.activeInHierarchy )
			m_onDisable.Next();
		else
			m_onEnable.Next();
	}
}
