/*
 * Tweens the colours of the tweenTargets widgets to pressed while the UIToggle is on or being
 * pressed. Otherwise it tweens them back to each widget's own colour, recorded at Start. Init also
 * subscribes to the toggle's change event.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent (typeof(UIToggle))]
public class ToggleColor : MonoBehaviour {
	UIToggle tg;
	private Dictionary<GameObject,Color> normalColors = new Dictionary<GameObject, Color>();

	public GameObject[] tweenTargets;
	
	public Color hover = new Color(225f/255f, 200f/255f, 150f/255f, 255f/255f);
	public Color pressed = new Color(183f/255f, 163f/255f, 123f/255f, 255f/255f);
	
	public Color disabledColor = Color.grey;
	
	public float duration = 0.2f;
	
	void Start() { Init(); }
	
	void OnEnable(){
		
		// The first OnEnable comes before Start, when tg is not yet set; Init then applies the
		// colours.
		if(tg==null){
			return;
		}
		
		if(tg.value){
			SetColor(pressed);
		}else{
			SetDefaultColor();
		}
	}
	
	void Init ()
	{
		tg = gameObject.GetComponent<UIToggle>();
		foreach(GameObject go in tweenTargets)
		{
			UIWidget wd = go.GetComponent<UIWidget>();
			if(wd!=null){
				normalColors.Add(go,wd.color);
			}
		}
		OnToggleChange();
		
		EventDelegate.Add (tg.onChange, OnToggleChange);
	}
	
	void OnHover (bool isOver)
	{
	}	
	
	void OnPress (bool isPressed)
	{
		if(isPressed)
		{
			SetColor(pressed);
		}else{
			// On release the colour follows the toggle state, so a toggled-on button keeps its
			// pressed colour.
			if(tg.value){
				SetColor(pressed);
			}else{
				SetDefaultColor();
			}
		}
	}
	
	void OnClick()
	{
		SetColor(pressed);
	}
	
	public void SetColor(Color c)
	{
		foreach(GameObject go in tweenTargets)
		{
			TweenColor.Begin(go,  duration, c);
		}
		
	}
	

	public void SetDefaultColor()
	{
		foreach(GameObject go in tweenTargets)
		{
			// A target with no widget has no recorded colour to go back to.
			if(normalColors.ContainsKey(go))
				TweenColor.Begin(go,  duration, normalColors[go]);
		}
	}
	
	public void SetPressedColor()
	{
		// Tweens to the pressed colour whatever the toggle state is.
		OnPress(true);
	}
	
	public void SetUnpressedColor()
	{
		SetDefaultColor();
	}
	private void OnToggleChange () {
		if (tg.value){
			
			SetColor(pressed);
		}
		else{
			SetDefaultColor();
		}
	} 
}
