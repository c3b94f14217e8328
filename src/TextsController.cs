/*
 * Drives the highlight and visibility of eleven groups of NGUI labels that are set in the
 * inspector. Each select method first calls SetAllTextsUnselected to give every group the
 * unselected colour and font, then gives its own group the selected colour and font. After any
 * select call, only the chosen group's labels carry the selected style. Colour changes replace
 * only the RGB channels and keep each label's own alpha. HideTexts and ShowTexts switch the
 * labels' GameObjects off and on without touching colour or font, so the current highlight
 * survives a hide and show.
 */
using UnityEngine;

public class TextsController : MonoBehaviour
{
    /// <summary>
    /// Each array is one group and is read by the select, reset, hide and show methods. An empty
    /// array is simply skipped, but a null array makes every foreach over it throw a
    /// NullReferenceException. That includes SetAllTextsUnselected, so one null group breaks every
    /// select method.
    /// </summary>
    public UILabel[]  m_labelsAr;
    public UILabel[]  m_labelsFlight;
    public UILabel[]  m_labelsGps;
    public UILabel[]  m_labels360s;
    public UILabel[]  m_labelsGallery;
    public UILabel[]  m_labelsCredits;
    public UILabel[]  m_labelsLanguage;
    public UILabel[]  m_labelsChoiceMode;
    public UILabel[]  m_labelsReset;
    public UILabel[]  m_labelsCalib;
    public UILabel[]  m_labelsHelp;

    /// <summary>
    /// Only the r, g and b channels of these colours are used; their alpha is never read, because
    /// each label keeps the alpha it already has.
    /// </summary>
    public Color      m_unselectedColor;
    public Color      m_selectedColor;

    /// <summary>
    /// Assigned to each label's trueTypeFont, so the selected and unselected styles can differ in
    /// typeface as well as colour.
    /// </summary>
    public Font       m_UnselectedFont;
    public Font       m_selectedFont;

    /// <summary>
    /// The reset has to come before the loop. Running it afterwards would overwrite the credits
    /// labels with the unselected style, leaving nothing highlighted.
    /// </summary>
    public void selectCreditsLabels()
    {
        SetAllTextsUnselected();
        foreach(UILabel l_label in m_labelsCredits)
        {
            // A new Color is built because only the RGB part is replaced. For example, with
            // m_selectedColor (1, 0.5, 0, 1) and a label whose current colour is (0.2, 0.2, 0.2,
            // 0.3), the label becomes (1, 0.5, 0, 0.3), so any fade already applied to the label
            // is kept.
            Color l_newColor = new Color(m_selectedColor.r, m_selectedColor.g, m_selectedColor.b, l_label.color.a);
            l_label.color = l_newColor;
            l_label.trueTypeFont = m_selectedFont;
        }
    }

    /// <summary>
    /// Calling this again while the gallery group is already selected gives the same result,
    /// because the reset and the highlight are reapplied in full each time.
    /// </summary>
    public void selectGalleryLabels()
    {
        SetAllTextsUnselected();
        foreach(UILabel l_label in m_labelsGallery)
        {
            Color l_newColor = new Color(m_selectedColor.r, m_selectedColor.g, m_selectedColor.b, l_label.color.a);
            l_label.color = l_newColor;
            l_label.trueTypeFont = m_selectedFont;
        }
    }

    /// <summary>
    /// A label listed in both the AR group and another group still ends up highlighted here,
    /// because the reset runs before this loop.
    /// </summary>
    public void selectArLabels()
    {
        SetAllTextsUnselected();
        foreach(UILabel l_label in m_labelsAr)
        {
            Color l_newColor = new Color(m_selectedColor.r, m_selectedColor.g, m_selectedColor.b, l_label.color.a);
            l_label.color = l_newColor;
            l_label.trueTypeFont = m_selectedFont;
        }
    }

    /// <summary>
    /// Labels that are hidden by HideTexts are restyled too, since styling does not depend on
    /// whether a GameObject is active.
    /// </summary>
    public void selectFlightLabels()
    {
        SetAllTextsUnselected();
        foreach(UILabel l_label in m_labelsFlight)
        {
            Color l_newColor = new Color(m_selectedColor.r, m_selectedColor.g, m_selectedColor.b, l_label.color.a);
            l_label.color = l_newColor;
            l_label.trueTypeFont = m_selectedFont;
        }
    }

    /// <summary>
    /// Highlights the GPS group after clearing the others; as in every select method, the
    /// previously selected group needs no separate deselect call.
    /// </summary>
    public void selectGpsLabels()
    {
        SetAllTextsUnselected();
        foreach(UILabel l_label in m_labelsGps)
        {
            Color l_newColor = new Color(m_selectedColor.r, m_selectedColor.g, m_selectedColor.b, l_label.color.a);
            l_label.color = l_newColor;
            l_label.trueTypeFont = m_selectedFont;
        }
    }

    /// <summary>
    /// Uses the m_labels360s array; an empty array leaves every group unselected after the reset.
    /// </summary>
    public void select360Labels()
    {
        SetAllTextsUnselected();
        foreach(UILabel l_label in m_labels360s)
        {
            Color l_newColor = new Color(m_selectedColor.r, m_selectedColor.g, m_selectedColor.b, l_label.color.a);
            l_label.color = l_newColor;
            l_label.trueTypeFont = m_selectedFont;
        }
    }

    /// <summary>
    /// Each label's alpha comes from its colour just before this loop, which is already the alpha
    /// kept by the reset.
    /// </summary>
    public void selectLanguageLabels()
    {
        SetAllTextsUnselected();
        foreach(UILabel l_label in m_labelsLanguage)
        {
            Color l_newColor = new Color(m_selectedColor.r, m_selectedColor.g, m_selectedColor.b, l_label.color.a);
            l_label.color = l_newColor;
            l_label.trueTypeFont = m_selectedFont;
        }
    }

    /// <summary>
    /// Selects the m_labelsChoiceMode group; there is no separate state field, so the "current
    /// selection" exists only as the labels' colours and fonts.
    /// </summary>
    public void selectChoiceLabels()
    {
        SetAllTextsUnselected();
        foreach(UILabel l_label in m_labelsChoiceMode)
        {
            Color l_newColor = new Color(m_selectedColor.r, m_selectedColor.g, m_selectedColor.b, l_label.color.a);
            l_label.color = l_newColor;
            l_label.trueTypeFont = m_selectedFont;
        }
    }

    /// <summary>
    /// Same reset-then-highlight order as the other select methods, applied to the reset-screen
    /// group.
    /// </summary>
    public void selectResetLabels()
    {
        SetAllTextsUnselected();
        foreach(UILabel l_label in m_labelsReset)
        {
            Color l_newColor = new Color(m_selectedColor.r, m_selectedColor.g, m_selectedColor.b, l_label.color.a);
            l_label.color = l_newColor;
            l_label.trueTypeFont = m_selectedFont;
        }
    }

    /// <summary>
    /// Highlights the calibration group.
    /// </summary>
    public void selectCalibLabels()
    {
        SetAllTextsUnselected();
        foreach(UILabel l_label in m_labelsCalib)
        {
            Color l_newColor = new Color(m_selectedColor.r, m_selectedColor.g, m_selectedColor.b, l_label.color.a);
            l_label.color = l_newColor;
            l_label.trueTypeFont = m_selectedFont;
        }
    }

    /// <summary>
    /// Highlights the help group.
    /// </summary>
    public void selectHelpLabels()
    {
        SetAllTextsUnselected();
        foreach(UILabel l_label in m_labelsHelp)
        {
            Color l_newColor = new Color(m_selectedColor.r, m_selectedColor.g, m_selectedColor.b, l_label.color.a);
            l_label.color = l_newColor;
            l_label.trueTypeFont = m_selectedFont;
        }
    }

    /// <summary>
    /// Public, so it can also be called on its own to leave no group highlighted. It walks all
    /// eleven arrays in a fixed order; a label listed in several arrays is simply restyled more
    /// than once with the same result.
    /// </summary>
    public void SetAllTextsUnselected()
    {
        foreach(UILabel l_label in m_labelsAr)
        {
            // As in the select methods, the colour's alpha is taken from the label, not from
            // m_unselectedColor, so partly transparent labels stay partly transparent.
            Color l_newColor = new Color(m_unselectedColor.r, m_unselectedColor.g, m_unselectedColor.b, l_label.color.a);
            l_label.color = l_newColor;
            l_label.trueTypeFont = m_UnselectedFont;
        }

        foreach(UILabel l_label in m_labelsFlight)
        {
            Color l_newColor = new Color(m_unselectedColor.r, m_unselectedColor.g, m_unselectedColor.b, l_label.color.a);
            l_label.color = l_newColor;
            l_label.trueTypeFont = m_UnselectedFont;
        }

        foreach(UILabel l_label in m_labelsGps)
        {
            Color l_newColor = new Color(m_unselectedColor.r, m_unselectedColor.g, m_unselectedColor.b, l_label.color.a);
            l_label.color = l_newColor;
            l_label.trueTypeFont = m_UnselectedFont;
        }

        foreach(UILabel l_label in m_labels360s)
        {
            Color l_newColor = new Color(m_unselectedColor.r, m_unselectedColor.g, m_unselectedColor.b, l_label.color.a);
            l_label.color = l_newColor;
            l_label.trueTypeFont = m_UnselectedFont;
        }

        foreach(UILabel l_label in m_labelsGallery)
        {
            Color l_newColor = new Color(m_unselectedColor.r, m_unselectedColor.g, m_unselectedColor.b, l_label.color.a);
            l_label.color = l_newColor;
            l_label.trueTypeFont = m_UnselectedFont;
        }

        foreach(UILabel l_label in m_labelsCredits)
        {
            Color l_newColor = new Color(m_unselectedColor.r, m_unselectedColor.g, m_unselectedColor.b, l_label.color.a);
            l_label.color = l_newColor;
            l_label.trueTypeFont = m_UnselectedFont;
        }

        foreach(UILabel l_label in m_labelsLanguage)
        {
            Color l_newColor = new Color(m_unselectedColor.r, m_unselectedColor.g, m_unselectedColor.b, l_label.color.a);
            l_label.color = l_newColor;
            l_label.trueTypeFont = m_UnselectedFont;
        }

        foreach(UILabel l_label in m_labelsChoiceMode)
        {
            Color l_newColor = new Color(m_unselectedColor.r, m_unselectedColor.g, m_unselectedColor.b, l_label.color.a);
            l_label.color = l_newColor;
            l_label.trueTypeFont = m_UnselectedFont;
        }

        foreach(UILabel l_label in m_labelsReset)
        {
            Color l_newColor = new Color(m_unselectedColor.r, m_unselectedColor.g, m_unselectedColor.b, l_label.color.a);
            l_label.color = l_newColor;
            l_label.trueTypeFont = m_UnselectedFont;
        }

        foreach(UILabel l_label in m_labelsCalib)
        {
            Color l_newColor = new Color(m_unselectedColor.r, m_unselectedColor.g, m_unselectedColor.b, l_label.color.a);
            l_label.color = l_newColor;
            l_label.trueTypeFont = m_UnselectedFont;
        }

        foreach(UILabel l_label in m_labelsHelp)
        {
            Color l_newColor = new Color(m_unselectedColor.r, m_unselectedColor.g, m_unselectedColor.b, l_label.color.a);
            l_label.color = l_newColor;
            l_label.trueTypeFont = m_UnselectedFont;
        }
    }

    /// <summary>
    /// Deactivating a label's GameObject also hides any children under it. Colours and fonts are
    /// left as they are, so the selection is still in place when ShowTexts runs.
    /// </summary>
    public void HideTexts()
    {
        foreach(UILabel l_label in m_labelsAr)
        {
            l_label.gameObject.SetActive(false);
        }

        foreach(UILabel l_label in m_labelsFlight)
        {
            l_label.gameObject.SetActive(false);
        }

        foreach(UILabel l_label in m_labelsGps)
        {
            l_label.gameObject.SetActive(false);
        }

        foreach(UILabel l_label in m_labels360s)
        {
            l_label.gameObject.SetActive(false);
        }

        foreach(UILabel l_label in m_labelsGallery)
        {
            l_label.gameObject.SetActive(false);
        }

        foreach(UILabel l_label in m_labelsCredits)
        {
            l_label.gameObject.SetActive(false);
        }

        foreach(UILabel l_label in m_labelsLanguage)
        {
            l_label.gameObject.SetActive(false);
        }

        foreach(UILabel l_label in m_labelsChoiceMode)
        {
            l_label.gameObject.SetActive(false);
        }

        foreach(UILabel l_label in m_labelsReset)
        {
            l_label.gameObject.SetActive(false);
        }

        foreach(UILabel l_label in m_labelsCalib)
        {
            l_label.gameObject.SetActive(false);
        }

        foreach(UILabel l_label in m_labelsHelp)
        {
            l_label.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Activates every label in all eleven groups, including any that were inactive before
    /// HideTexts ran. Individual active states are not remembered, so hiding one label and then
    /// calling HideTexts and ShowTexts makes it visible again.
    /// </summary>
    public void ShowTexts()
    {
        foreach(UILabel l_label in m_labelsAr)
        {
            l_label.gameObject.SetActive(true);
        }

        foreach(UILabel l_label in m_labelsFlight)
        {
            l_label.gameObject.SetActive(true);
        }

        foreach(UILabel l_label in m_labelsGps)
        {
            l_label.gameObject.SetActive(true);
        }

        foreach(UILabel l_label in m_labels360s)
        {
            l_label.gameObject.SetActive(true);
        }

        foreach(UILabel l_label in m_labelsGallery)
        {
            l_label.gameObject.SetActive(true);
        }

        foreach(UILabel l_label in m_labelsCredits)
        {
            l_label.gameObject.SetActive(true);
        }

        foreach(UILabel l_label in m_labelsLanguage)
        {
            l_label.gameObject.SetActive(true);
        }

        foreach(UILabel l_label in m_labelsChoiceMode)
        {
            l_label.gameObject.SetActive(true);
        }

        foreach(UILabel l_label in m_labelsReset)
        {
            l_label.gameObject.SetActive(true);
        }

        foreach(UILabel l_label in m_labelsCalib)
        {
            l_label.gameObject.SetActive(true);
        }

        foreach(UILabel l_label in m_labelsHelp)
        {
            l_label.gameObject.SetActive(true);
        }
    }
}
