/*
 * InitRatio sets the aspect ratio of the UITexture on this object and refreshes its anchors.
 * IncreaseAnchors, which needs InitRatio to have run first, scales the left and right anchor
 * offsets by 1.25 (40 becomes 50) and repeats while the height is above Screen.height minus 101.
 */
using UnityEngine;

public class UiTextureScreenRatio : MonoBehaviour
{
	private UITexture m_UiTexture;
	private float m_f_ScreenRatio;

	public void InitRatio( float p_f_Ratio )
	{
		m_UiTexture = GetComponent<UITexture>();
		m_UiTexture.aspectRatio = p_f_Ratio;
		m_UiTexture.UpdateAnchors();
	}

	private void IncreaseAnchors( )
	{
		Debug.Log( "IncreaseAnchors" );

		m_UiTexture.leftAnchor.absolute = ( int )( m_UiTexture.leftAnchor.absolute * 1.25f );
		m_UiTexture.rightAnchor.absolute = ( int )( m_UiTexture.rightAnchor.absolute * 1.25f );

		if ( m_UiTexture.height > Screen.height - 75 - 6 - 20 )
		{
			IncreaseAnchors( );
		}
	}
}
