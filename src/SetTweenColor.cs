/*
 * Applies a colour theme to the UI. Pressed, hover and disabled colours go to every ToogleColor
 * under m_uiRoot, and one extra colour goes to a listed set of labels, sprites and buttons.
 * SetColors runs both, on Awake when m_onAwake is set or from the component's context menu in the
 * editor.
 */
using UnityEngine;

public class SetTweenColor : MonoBehaviour {

	public Color m_tweenColorPressed;
	public Color m_tweenColorHover = Color.white;
	public Color m_tweenColorDisable = Color.grey;
    public bool m_onAwake = true;
	public GameObject m_uiRoot;

	public Color m_additionnalGameObjectColor;
	public GameObject[] m_additionnalGameObject;

	void Awake()
	{
        if(m_onAwake)
            SetColors();
	}

	public void SetColorForTweenColor()
	{
		// GetComponentsInChildren without arguments skips inactive objects, so a ToogleColor on a
		// hidden widget keeps its colours.
		ToogleColor[] tc = m_uiRoot.GetComponentsInChildren<ToogleColor>();

		foreach(ToogleColor t in tc)
		{
			t.pressed = m_tweenColorPressed;
			t.hover = m_tweenColorHover;
			t.disabledColor = m_tweenColorDisable;
		}
	}

	public void SetColorForAdditionnalGO()
    {
        foreach (GameObject g in m_additionnalGameObject)
        {
            if (g == null)
                continue;
            UILabel l;
            UISprite s;
            // A label takes precedence over a sprite on the same object; the button's default
            // colour is set either way.
            if ((l = g.GetComponent<UILabel>()) != null)
            {
                l.color = m_additionnalGameObjectColor;
            }
            else if ((s = g.GetComponent<UISprite>()) != null)
            {             
                s.color = m_additionnalGameObjectColor;
            }

            UIButton b;
            if((b = g.GetComponent<UIButton>()) != null)
            {
                b.defaultColor = m_additionnalGameObjectColor;
            }        
        }
    }

    [ContextMenu("SetColors")]
    public void SetColors()
    {
        SetColorForTweenColor();
        SetColorForAdditionnalGO();
    }
}
