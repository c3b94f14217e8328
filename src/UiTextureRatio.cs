using UnityEngine;


//**************************************************
//
// The role of this class is to resize a UITexture
// to respect his texture as you wish. You have two 
// options : 
// 
// - FitParent : resize the UITexture until the 
// texture fit the UITexture bounds in all sides. (It could have black point)
// 
// - FillParent : resize the UITexture until the 
// texture fill the UITexture bounds in all sides.
//
//*************************************************

[RequireComponent(typeof(UITexture))]
public class UiTextureRatio : MonoBehaviour
{
	/// <summary>
	/// Fit keeps the whole texture inside the parent; Fill covers the parent and may overflow it.
	/// </summary>
	public enum TextureAspectRatio
	{
		FitParent = 0,
		FillParent = 1,

	}

	UITexture uiTex;
	UIWidget uiParent;
	public bool isInit = false;

	public TextureAspectRatio aspect;

	int parentSizeWidth, parentSizeHeight;

	void Init()
	{

		uiTex = this.GetComponent<UITexture>();
		if( uiTex == null )
		{
			Debug.LogError( "No UITexture Widget found on "+this.name );
			this.enabled = false;
			return;
		}

		uiParent = NGUITools.FindInParents<UIWidget>( uiTex.transform.parent );

		if( uiParent == null )
		{
			Debug.LogWarning( "No Parent Widget found on "+this.name );
			this.enabled = false;
			return;
		}

		// onChange is assigned, not added to, so this replaces any handler already set on either
		// widget.
		uiTex.onChange = WidgetTargetChange;

		uiParent.onChange = WidgetTargetChange;

	}



	void OnEnable()
	{
		if( !isInit )
			Init();
	}

	void Update()
	{
		if( uiParent != null )
		{
			if( uiParent.width != parentSizeWidth || uiParent.height != parentSizeHeight )
			{
				WidgetTargetChange();

			}
		}
	}
	void WidgetTargetChange()
	{

		// Get the size of the parent widget
		Rect sourceRect = new Rect( 0, 0, (float)uiParent.width, (float)uiParent.height );
		// The texture's size, or the widget's while it has none, provides the aspect ratio that is
		// scaled into the parent's rect.
		Texture tex = uiTex.mainTexture;
		Rect targetRect = tex != null ? new Rect( 0, 0, tex.width, tex.height ) : new Rect( 0, 0, uiTex.width, uiTex.height );

		Rect newRect;
		// Calculate an optimal fit for the BG. Here "fit" only concerns the aspect,
		// so the result has to be scaled to fit the screen.

		if( aspect == TextureAspectRatio.FillParent )
		{
			newRect =   TelletiaUiRect.getFillRect( targetRect, sourceRect );

		}
		else
		{
			newRect =   TelletiaUiRect.getFitRect( targetRect,sourceRect );

		}

		// Resizing only on a real change avoids retriggering onChange, which would call this
		// method again.
		if( uiTex.width != Mathf.RoundToInt( newRect.width ) || uiTex.height != Mathf.RoundToInt( newRect.height ) )
			uiTex.SetDimensions( Mathf.RoundToInt( newRect.width ), Mathf.RoundToInt( newRect.height ) );

		// The recorded size lets Update catch parent resizes that raised no onChange.
		parentSizeWidth = uiParent.width;
		parentSizeHeight = uiParent.height;
	}


}
