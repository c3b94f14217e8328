using UnityEngine;

/// <summary>
/// Pairs a web link component with its French and English URLs.
/// </summary>
[System.Serializable]
public class WebLinkBehaviourLocalize
{
    public WebLinkBehaviour m_wLB;
    public string m_frenchUrl;
    public string m_englishUrl;
}


/// <summary>
/// Keeps NGUI Localization, LanguageChoice, the GPS accuracy labels and the web links set to one
/// shared language.
/// </summary>
public class LanguageController : MonoBehaviour {

    /// <summary>
    /// Prévu pour les tests, le language par défaut au démarage de l'application
    /// </summary>
    public Languages m_OnStartLanguage;
    public GpsAccuracyGuiText frgps;
    public GpsAccuracyGuiText engps;

    public WebLinkBehaviourLocalize[] m_webLinkBehaviourLocalizes;

    public enum Languages
    {
        French,
        English
    }
    /// <summary>
    /// Tableau rensignant le type de langage .csv utilisé pour les fichiers de langage. Voir Localization_Info.txt dans 
    /// Assets/Ressources/Locale
    /// </summary>
    private string[] m_languages = new string[] { "Français", "English" };

    /// <summary>
    /// Variable renseignant le language courant
    /// </summary>
    private Languages m_currentLanguage;

	// Use this for initialization
	void Start () {
        //Définition du langage courant
        Localization.language = m_languages[(int)m_OnStartLanguage];
        m_currentLanguage = m_OnStartLanguage;
        // Only the links and the stored language are set at start; frgps and engps are switched
        // only in ToggleLanguage.
        SetWebLinkBehaviour(m_OnStartLanguage);
	}
	
    /// <summary>
    /// Fonction changeant le langage courant au cours du programme.
    /// </summary>
	public void ToggleLanguage()
    {
        // Any value other than English switches to English.
        if (m_currentLanguage == Languages.English)
        {
            Localization.language = m_languages[0];
            SetWebLinkBehaviour(Languages.French);
            m_currentLanguage = Languages.French;
            LanguageChoice.language = 0;
            frgps.gameObject.SetActive(true);
            engps.gameObject.SetActive(false);
            SetToFr();

        }
        else 
        {
            Localization.language = m_languages[1];
            SetWebLinkBehaviour(Languages.English);
            m_currentLanguage = Languages.English;
            LanguageChoice.language = 1;
            frgps.gameObject.SetActive(false);
            engps.gameObject.SetActive(true);
            SetToEn();
        }
    }
    /// <summary>
    /// m_OnStartLanguage is changed after start, so it also holds the last chosen language.
    /// </summary>
    public void SetToFr()
    {
        m_OnStartLanguage = Languages.French;
    }
    public void SetToEn()
    {
        m_OnStartLanguage = Languages.English;
    }

    public void SetWebLinkBehaviour(Languages p_language)
    {
        switch (p_language)
        {
            case Languages.French:
                foreach (WebLinkBehaviourLocalize wl in m_webLinkBehaviourLocalizes)
                {
                    wl.m_wLB.myLink = wl.m_frenchUrl;
                }
                break;
            case Languages.English:
                foreach (WebLinkBehaviourLocalize wl in m_webLinkBehaviourLocalizes)
                {
                    wl.m_wLB.myLink = wl.m_englishUrl;
                }
                break;
        }
    }

}
