using System.Collections.Generic;

/// <summary>
/// The short messages of the upload windows, in the language chosen with LanguageChoice (0 French,
/// 1 English).
/// </summary>
public class TelletiaMessageManager
{
    private static TelletiaMessageManager ms_instance;

    private Dictionary<string, string[]> m_messages = new Dictionary<string, string[]>
    {
        { "Envoi", new string[] { "Envoi", "Sending" } },
        { "Patientez", new string[] { "Veuillez patienter...", "Please wait..." } },
        { "Erreur", new string[] { "Erreur", "Error" } },
        { "Echec", new string[] { "Echec de l'envoi", "Sending failed" } },
        { "Info", new string[] { "Information", "Information" } },
        { "MailOk", new string[] { "Le mail a bien été envoyé.", "The mail has been sent." } },
    };

    public static TelletiaMessageManager instance
    {
        get
        {
            if (ms_instance == null)
            {
                ms_instance = new TelletiaMessageManager();
            }
            return ms_instance;
        }
    }

    /// <summary>
    /// An unknown key is given back as it is.
    /// </summary>
    public string getMessage(string p_key)
    {
        string[] texts;
        if (!m_messages.TryGetValue(p_key, out texts))
        {
            return p_key;
        }
        return texts[LanguageChoice.language == 1 ? 1 : 0];
    }
}
