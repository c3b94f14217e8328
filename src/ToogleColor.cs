/*
 * Tweens the colours of a set of target objects to follow the UIToggle on the same object: targets
 * turn to the pressed colour while the toggle is on or being pressed, and otherwise return to the
 * widget colours recorded in Init. Init runs from Start, applies the current toggle state and then
 * subscribes to the toggle's onChange. OnEnable re-applies the state only after Init has set tg.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

[RequireComponent( typeof( UIToggle ) )]
public class ToogleColor : MonoBehaviour
{
	private UIToggle tg;
	public GameObject[] tweenTargets;
	/// <summary>
	/// Filled once in Init with each target widget's colour at that moment. A target listed twice
	/// makes Dictionary.Add throw.
	/// </summary>
	private Dictionary<GameObject, Color> normalColors = new Dictionary<GameObject, Color>();
	public Color hover = new Color( 225f / 255, 200f / 255, 150f / 255, 1f );
	public Color pressed = new Color( 183f / 255, 163f / 255, 123f / 255, 1f );
	public Color disabledColor = Color.grey;
	public float duration = 0.2f;

	void Start()
	{
		Init();

	}

	void OnEnable()
	{
		if( tg == null )
			return;

		if( tg.value == true )
			SetColor( pressed );
		else
			SetDefaultColor();
	}

	void Init()
	{
		tg = gameObject.GetComponent<UIToggle>();
		foreach( GameObject go in tweenTargets )
		{
			UIWidget widget = go.GetComponent<UIWidget>();
			// Targets without a UIWidget are not recorded, and SetDefaultColor leaves them as they
			// are.
			if( widget != null )
				normalColors.Add( go, widget.color );

		}

		OnToggleChange();

		EventDelegate.Add( tg.onChange, OnToggleChange );
	}

	void OnHover( bool isOver )
	{
	}

	/// <summary>
	/// On release, the toggle value decides whether to keep the pressed colour.
	/// </summary>
	void OnPress( bool isPressed )
	{
		if( isPressed )
			SetColor( pressed );
		else if( tg.value == true )
			SetColor( pressed );
		else
			SetDefaultColor();
	}

	void OnClick()
	{
		SetColor( pressed );
	}

	public void SetColor( Color c )
	{
		foreach( GameObject g in tweenTargets )
			TweenColor.Begin( g, duration, c );
	}

	/// <summary>
	/// Unrecorded targets are skipped rather than tweened.
	/// </summary>
	public void SetDefaultColor()
	{
		foreach( GameObject g in tweenTargets )
			if( normalColors.ContainsKey( g ) )
				TweenColor.Begin( g, duration, normalColors[g] );
	}

	public void SetPressedColor()
	{
		OnPress( true );
	}

	public void SetUnpressedColor()
	{
		SetDefaultColor();
	}

	void OnToggleChange()
	{
		if( tg.value == true )
			SetColor( pressed );
		else
			SetDefaultColor();
	}
}
