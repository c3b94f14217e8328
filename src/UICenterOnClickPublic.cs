using UnityEngine;

/// <summary>
/// Attaching this script to a clickable object and linking it to a Center On Child:
/// whenever the object is clicked, Center On Child will recenter on it.
/// </summary>

[AddComponentMenu( "NGUI/Interaction/Center Scroll View on Click" )]
public class UICenterOnClickPublic : MonoBehaviour
{
	/// <summary>
	/// Recenter the draggable list on the center-most child.
	/// </summary>

	public void OnClick()
	{
		// A UICenterOnChild in the parents takes priority; the manual spring below only runs when
		// none exists and the panel clips.
		UICenterOnChild center = NGUITools.FindInParents<UICenterOnChild>( gameObject );
		UIPanel panel = NGUITools.FindInParents<UIPanel>( gameObject );

		if( center != null )
		{
			if( center.enabled ) center.CenterOn( transform );
		}
		else if( panel != null && panel.clipping != UIDrawCall.Clipping.None )
		{
			UIScrollView scrollView = panel.GetComponent<UIScrollView>();

			// Negating the item's local position inside the panel moves the panel so the item sits
			// at its centre. An item at (120, -40) gives an offset of (-120, 40).
			Vector3 offset = -panel.cachedTransform.InverseTransformPoint( transform.position );
			// On a locked axis the current panel position is kept, so the spring only moves along
			// directions the scroll view permits.
			if( !scrollView.canMoveHorizontally ) offset.x = panel.cachedTransform.localPosition.x;
			if( !scrollView.canMoveVertically ) offset.y = panel.cachedTransform.localPosition.y;
			// 6 is the spring strength used for SpringPanel.
			SpringPanel.Begin( panel.cachedGameObject, offset, 6f );
		}
		if( panel != null ) panel.Refresh();
	}
}
