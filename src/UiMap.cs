/*
 * Shows and hides a panel object by switching both its GameObject and this component on or off.
 * Init looks up the UIPanel on the same object and deactivates the object, after a log message,
 * when there is none.
 */
using UnityEngine;

[RequireComponent( typeof( UIPanel ) )]
public class UiMap : MonoBehaviour
{
	public UIPanel panel;

	// Use this for initialization
	void Start()
	{
	}

	private void Init()
	{
		{
			if( panel == null )
			{
				panel = this.gameObject.GetComponent<UIPanel>();
				if( panel == null )
				{
					Debug.Log( "Panel not found" );
					this.gameObject.SetActive( false );
				}
			}
		}
	}

	// Update is called once per frame
	void Update()
	{
	}

	public void Show()
	{
		Debug.Log( "SHOW MAP : " + this.name );

		this.gameObject.SetActive( true );
		enabled = true;


	}

	public void Hide()
	{
		this.gameObject.SetActive( false );
		enabled = false;
	}
}
