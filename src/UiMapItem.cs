/*
 * Places an object inside its nearest parent UIWidget, at a normalized or pixel position measured
 * from a chosen corner. During play it re-places the object whenever the parent's size changes.
 * Init finds that parent and clears the object's own anchor, UpdatePosition turns position into
 * local coordinates, and SetToCurrent does the reverse. In the editor outside play mode, ticking
 * setToCurrentPosition runs SetToCurrent once. OnClick forwards clicks to every message and then
 * to the delegate.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class UiMapItem : MonoBehaviour
{
	public enum posistionType{ PIXELS, PERCENTS };

	public enum pivotPoint{ topLeft, topRight, bottomLeft, bottomRight };

	/// <summary>
	/// PIXELS divides position by the parent's texture, sprite or widget size; PERCENTS uses
	/// position directly as 0..1 fractions.
	/// </summary>
	public posistionType unitType = posistionType.PIXELS;

	public bool setToCurrentPosition = false;

	public pivotPoint pivot = pivotPoint.topLeft;
	public Vector2 position;
	private UIWidget uiParent;
	private int parentSizeWidth, parentSizeHeight;
	private bool isInit = false;

	public SendMessageObject[] messages;
	public System.Action<string> onClickDelegate;

	// Use this for initialization
	void Start()
	{
		setToCurrentPosition = false;
	}

	void OnEnable()
	{
		if( !isInit )
			Init();
	}

	private void Init()
	{
		// Removing the anchor leaves localPosition under the control of this component.
		UIWidget we = this.GetComponent<UIWidget>();
		if( we != null )
			we.SetAnchor( null );

		// The search starts at the parent transform, so the object's own widget is never chosen.
		// If nothing is found, isInit stays false and OnEnable or Update try again.
		uiParent = NGUITools.FindInParents<UIWidget>( transform.parent );

		if( uiParent == null )
			return;

		isInit = true;
	}

	public void UpdatePosition()
	{
		Vector3[] corners = uiParent.localCorners;

		// NGUI's localCorners are ordered bottom-left, top-left, top-right, bottom-right. Each
		// pivot pairs its corner with the opposite one, so a position of 0 lands on the pivot
		// corner and 1 lands on the far edge.
		Vector3 min = corners[1];
		Vector2 max = corners[3];

		switch( pivot )
		{
			case pivotPoint.topLeft:
				min = corners[1];
				max = corners[3];
				break;

			case pivotPoint.bottomRight:
				min = corners[3];
				max = corners[1];
				break;

			case pivotPoint.bottomLeft:
				min = corners[0];
				max = corners[2];
				break;

			case pivotPoint.topRight:
				min = corners[2];
				max = corners[0];
				break;
		}

		Vector2 rePos;

		// Example: parent texture 2048x1024, position (512, 256) and the topLeft pivot, with the
		// parent's corners at (-400, 200) and (400, -200). That gives rePos (0.25, 0.25), so x =
		// -200 and y = 100.
		if( unitType == posistionType.PIXELS )
		{
			rePos = new Vector2( position.x / uiParent.width, position.y / uiParent.height );

			UITexture m = uiParent.GetComponent<UITexture>();
			if( m != null && m.mainTexture != null )
			{
				rePos = new Vector2( position.x / m.mainTexture.width, (position.y) / m.mainTexture.height );
				Debug.LogWarning( "MAIN MAP TEXTURE :" + m.mainTexture.width + " " + m.mainTexture.height );
			}
			else
			{
				UISprite sp = uiParent.GetComponent<UISprite>();
				if( sp != null )
				{
					rePos = new Vector2( position.x / sp.GetAtlasSprite().width, position.y / sp.GetAtlasSprite().height );
					Debug.LogWarning( "MAIN MAP SPRITE :" + sp.GetAtlasSprite().width + " " + sp.GetAtlasSprite().height );

				}
			}

		}
		else
		{
			rePos = position;
		}

		Vector2 xy = Lerp2D( min, max, rePos );
		// Assigning the Vector2 sets local z to 0.
		transform.localPosition = xy;

		// The stored size lets Update reposition only after the parent has been resized.
		parentSizeWidth = uiParent.width;
		parentSizeHeight = uiParent.height;
	}

	public void SetToCurrent()
	{
		Init();

		Vector3[] corners = uiParent.localCorners;

		Vector3 min = corners[1];
		Vector2 max = corners[3];

		switch( pivot )
		{
			case pivotPoint.topLeft:
				min = corners[1];
				max = corners[3];
				break;

			case pivotPoint.bottomRight:
				min = corners[3];
				max = corners[1];
				break;

			case pivotPoint.bottomLeft:
				min = corners[0];
				max = corners[2];
				break;

			case pivotPoint.topRight:
				min = corners[2];
				max = corners[0];
				break;
		}
		// Mathf.InverseLerp clamps its result to 0..1, so an object lying outside the parent is
		// recorded at the nearest edge.
		Vector2 repos = new Vector2( Mathf.InverseLerp( min.x, max.x, transform.localPosition.x ), Mathf.InverseLerp( min.y, max.y, transform.localPosition.y ) );
		position = repos;

		if( unitType == posistionType.PIXELS )
		{
			// Pixels of the texture or sprite when one exists, else of the widget, as UpdatePosition
			// reads them.
			position = new Vector2( repos.x * uiParent.width, repos.y * uiParent.height );
			UITexture m = uiParent.GetComponent<UITexture>();
			UISprite sp = uiParent.GetComponent<UISprite>();
			if( m != null && m.mainTexture != null )
				position = new Vector2( repos.x * m.mainTexture.width, repos.y * m.mainTexture.height );
			else if( sp != null )
				position = new Vector2( repos.x * sp.GetAtlasSprite().width, repos.y * sp.GetAtlasSprite().height );
		}
	}

	static Vector2 Lerp2D( Vector2 from, Vector2 to, Vector2 percent )
	{
		return new Vector2( Mathf.Lerp( from.x, to.x, percent.x ), Mathf.Lerp( from.y, to.y, percent.y ) );
	}

	// Update is called once per frame
	void Update()
	{
		// The flag works like an editor button: it is cleared before SetToCurrent runs so that it
		// fires once.
		if( !Application.isPlaying && Application.isEditor )
		{
			if( setToCurrentPosition == true )
			{

				setToCurrentPosition = false;
				SetToCurrent();
			}
		}

		// In edit mode the method stops here, so positions are never recalculated automatically
		// there.
		if( Application.isEditor && !Application.isPlaying )
			return;


		if( !isInit )
			Init();

		if( uiParent != null )
		{
			if( uiParent.width != parentSizeWidth || uiParent.height != parentSizeHeight )
			{
				UpdatePosition();
			}
		}
	}

	public void OnClick()
	{
		foreach( SendMessageObject a in messages )
		{
			a.Send();
		}
		if( onClickDelegate != null )
			onClickDelegate( name );
	}

}
