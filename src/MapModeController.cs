using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Name, texture and collider widgets of one map.
/// </summary>
[System.Serializable]
public class Map
{
    public string m_name;
    public Texture2D m_texture;
    public UIWidget[] m_colliders;

    public Map(string p_name, UIWidget[] p_colliders, Texture2D p_texture)
    {
        m_name = p_name;
        m_colliders = p_colliders;
        m_texture = p_texture;
    }
}
/// <summary>
/// One entry of the media menu. m_name is the POI or video name used on click; m_name_LocalizeKey
/// sets the label text.
/// </summary>
[System.Serializable]
public class MediaData
{
    public string m_name_LocalizeKey;
    public string m_name;
    public Texture2D m_iconTexture;
    public MapModeController.MediaType m_mediaType;
}

public class MapModeController : MonoBehaviour {

    public GameObject m_map;
    public FullScreenImageController m_fullScreenImageController;
    public PoiController m_poiController;
    public PlayMobileVideos m_videoController;
    public UIGrid m_grid;
    public UIScrollView m_scrollView;
    public GameObject m_caseGalerieMedias;
    public GameObject m_gridGalerieMedias;
    public MediaData[] m_listeMedias;
    public GameObject m_backToMapModeButton;
    public UIWidget m_360MenuWidget;
    public UISprite m_mainMenuIcon;

    public bool m_AllVisible;

    private List<GameObject> m_instanciatedObjects;
    private bool m_isIntanciated;
    private bool m_singleMedia;

    public Color m_titleColor = new Color(1f, 1f, 1f, 1f);

    public bool m_skipChoiceIfSingleMedia = true;

    /// <summary>
    /// TITLE entries are section headers with no click action. The other types open a 360° view, a
    /// picture or a video.
    /// </summary>
    public enum MediaType
    {
        TITLE,
        PERS,
        POI,
        VIDEO
    }


    // Use this for initialization
    void Start()
    {
        // m_singleMedia must be set before ShowList or Destroy read it.
        IsSingleMedia();
        if (m_skipChoiceIfSingleMedia && m_singleMedia)
        {
            switch (m_listeMedias[0].m_mediaType)
            {
                case MediaType.TITLE:
                    Debug.LogError("Un seul média dans la gallerie média de type 'TITLE'. Ca doit être une erreur.");
                    break;
                case MediaType.POI:
                    m_mainMenuIcon.spriteName = "360_inactif";
                    break;
                case MediaType.PERS:
                    m_mainMenuIcon.spriteName = "picto_image";
                    break;
                case MediaType.VIDEO:
                    m_mainMenuIcon.spriteName = "film";
                    break;
                default:
                    break;
            }
            // Always true here, since the outer condition already requires it.
            if (m_skipChoiceIfSingleMedia)
            {
                m_backToMapModeButton.SetActive(false);

                // In single-media mode the 360° menu gets a fixed height and the full-screen
                // viewer has no close button, so there is no media-choice page to return to.
                m_360MenuWidget.height = 200;
                m_360MenuWidget.GetComponent<UIGrid>().Reposition();
                m_fullScreenImageController.ChangeDepth(15);
                m_fullScreenImageController.SetCloseButton(false);
            }
            
        }
        else
        {
            // Created only in list mode; the single-media path never uses it.
            m_instanciatedObjects = new List<GameObject>();
        }
    }
	
	// Update is called once per frame
	void Update () {
	}

    /// <summary>
    /// Named Destroy, not OnDestroy, so Unity does not call it itself. The condition mirrors the
    /// one under which the list exists.
    /// </summary>
    void Destroy()
    {
        if (!m_singleMedia || !m_skipChoiceIfSingleMedia)
        {
            foreach (GameObject go in m_instanciatedObjects)
            {
                Destroy(go);
            }
        }
    }

    private bool IsSingleMedia()
    {
        if (m_listeMedias.Length == 1)
        {
            m_singleMedia = true;
        }
        else
        {
            m_singleMedia = false;
        }
        return m_singleMedia;
    }

    public void ShowPoiDelegate()
    {
        ShowPoi(UIButton.current.name);
    }

    public void ShowPoi(string p_name)
    {
        m_poiController.SetPoiView(p_name);
    }

    public void ShowPersDelegate()
    {
        ShowPers(UIButton.current.GetComponentInChildren<UITexture>().mainTexture);
    }

    public void ShowPers(Texture p_texture)
    {
        m_fullScreenImageController.Init(p_texture);
    }

    public void ShowVideoDelegate()
    {
        ShowVideo(UIButton.current.name);
    }

    public void ShowVideo(string p_video)
    {
        m_videoController.PlayCustomVideo(p_video);
    }

    public void HideList()
    {
        m_map.SetActive(false);
    }

    public void ShowList()
    {
        //si on a 1 seul média on ne passe pas par la page de choix. Sinon, si le prefab n'a pas encore était instancié, on le fait, puis on affiche la page de choix des médias.
        if (m_singleMedia && m_skipChoiceIfSingleMedia)
        {
            switch (m_listeMedias[0].m_mediaType)
            {
                case MediaType.TITLE:
                    break;
                case MediaType.POI:
                    ShowPoi(m_listeMedias[0].m_name);
                    break;
                case MediaType.PERS:
                    ShowPers(m_listeMedias[0].m_iconTexture);
                    break;
                case MediaType.VIDEO:
                    ShowVideo(m_listeMedias[0].m_name);
                    break;
            }
        }
        else
        {

            m_map.SetActive(true);
            if (m_isIntanciated)
            {
                m_scrollView.ResetPosition();
                m_grid.Reposition();
            }
            else
            {
                StartCoroutine(InstanciatePageChoixMedias());
            }
        }

    }

    /// <summary>
    /// Builds the media menu in rows of two half-width cells. A title starts a new row, and if it
    /// would fall in the right-hand column it is pushed to the next row first.
    /// </summary>
    private IEnumerator InstanciatePageChoixMedias()
    {
        //Sécurité : on attend que le panel aie bien fini de repositionner son scrollbar avant de trigger l'algo
        yield return new WaitForSeconds(0.1f);
        // A ShowList made during the wait started a second build; the first one has built the menu.
        if (m_isIntanciated)
            yield break;
        GameObject l_instanciatedPrefab = null;
        UIWidget l_widget;
        UITexture l_texture;
        int l_mediasNumber = 0;
        UIPanel l_panel = m_scrollView.GetComponent<UIPanel>();
        UIGrid l_currentSubGrid = null;
        int l_currentCaseIndex = 0;
        int l_currentGridIndex = 0;
        int l_decallage = 0;
        MediaData l_media;
        UIButton l_button;
        UIWidget l_widgetGrid;
        UISprite l_bandeau;

        int l_nombreLigne = 0;
        float l_hauteurCase = 0f;
        UILocalize l_label;

        //remise à l'état initial (déja instancié) de grids, boutons, textures, etc
        foreach (GameObject l_go in m_instanciatedObjects)
        {
            // The icon textures belong to m_listeMedias, so only the objects go.
            Destroy(l_go);
        }
        //initialisation du nombre de médias à l'écran
        l_mediasNumber = m_listeMedias.Length;
        //calcul du nombre de ligne du grid en tenant compte du titre pris au extrémités
        //et de l'affichage des titres au milieu du touch gallery
        l_nombreLigne = 0;
        // Counts rows the same way the build loop places items. Example: [TITLE, PERS, POI, TITLE,
        // VIDEO] gives positions 0,1,2,4,5 (the second title is shifted from 3 to 4), so 3 rows.
        for (int i = 0; i < m_listeMedias.Length; i++)
        {
            //si media est un titre et est placé en colonne pair. Le titre va occuper 2 demi colonnes.
            if (m_listeMedias[i].m_mediaType == MediaType.TITLE)
            {
                if ((i + l_decallage) % 2 == 1)
                {
                    l_decallage += 1;
                }
            }
            l_nombreLigne = (i + l_decallage) % 2 == 0 ? l_nombreLigne + 1 : l_nombreLigne;
        }
        l_decallage = 0;
        // With m_AllVisible every row fits in the panel; otherwise two rows fill the visible
        // height. An empty media list gives 0 rows, and the division by zero throws.
        l_hauteurCase = m_AllVisible ? (int)l_panel.height / l_nombreLigne : (int)l_panel.height / 2;
        //boucle de construction du grid
        for (l_currentCaseIndex = 0; l_currentCaseIndex < m_listeMedias.Length; l_currentCaseIndex++)
        {
            //si on est en position impair et avant le dernier média, ou si le média est un titre
            if ((l_currentCaseIndex + l_decallage) % 2 == 0 && l_currentCaseIndex < m_listeMedias.Length - 1 || (m_listeMedias[l_currentCaseIndex].m_mediaType == MediaType.TITLE))
            {
                //on met une nouvelle grid
                l_instanciatedPrefab = NGUITools.AddChild(m_grid.gameObject, m_gridGalerieMedias);
                l_instanciatedPrefab.name = l_currentGridIndex + "_" + l_instanciatedPrefab.name;
                l_currentSubGrid = l_instanciatedPrefab.GetComponentInChildren<UIGrid>();

                // A title row makes its cells three quarters of the panel width; other rows use
                // half.
                l_currentSubGrid.cellWidth = m_listeMedias[l_currentCaseIndex].m_mediaType == MediaType.TITLE? 3*l_panel.width/4 : l_panel.width / 2;
                l_currentSubGrid.cellHeight = l_panel.height / l_nombreLigne;
                l_bandeau = l_instanciatedPrefab.GetComponentInChildren<UISprite>();
                if (m_listeMedias[l_currentCaseIndex].m_mediaType == MediaType.TITLE)
                {
                    l_bandeau.enabled = true;
                    l_bandeau.color = m_titleColor;
                }
                else
                {
                    l_bandeau.enabled = false;
                }
                l_widgetGrid = l_currentSubGrid.GetComponentInChildren<UIWidget>();
                //on set manuellement la taille du widget pour qu'il occupe toute la place dispo dans le scrollview
                l_widgetGrid.width = (int)l_panel.width;
                l_widgetGrid.height = (int)l_hauteurCase;
                l_currentGridIndex++;
                
                m_instanciatedObjects.Add(l_instanciatedPrefab);
                // A title at an odd position adds one to the shift, as in the row count, so the next
                // media starts a fresh pair.
                if (m_listeMedias[l_currentCaseIndex].m_mediaType == MediaType.TITLE && (l_currentCaseIndex + l_decallage) % 2 == 1 && l_currentCaseIndex < m_listeMedias.Length - 1)
                {
                    l_decallage += 1;
                }
            }
            //si on en position impaire, et qu'on est au dernier cas
            if (l_currentCaseIndex == m_listeMedias.Length - 1 && (l_currentCaseIndex + l_decallage) % 2 == 0)
            {
                //on ajoute la case directement dans le grid parent sans tenir compte du layout en 2 grid de cellules pour gérer les titres.
                l_instanciatedPrefab = NGUITools.AddChild(m_grid.gameObject, m_caseGalerieMedias);
            }
            else
            {
                //sinon on ajoute la case au grid enfant. souvent la ligne suivante
                l_instanciatedPrefab = NGUITools.AddChild(l_currentSubGrid.gameObject, m_caseGalerieMedias);
            }
             
                    
                // Title cases are named without the leading underscore, which sets them apart from
                // media cases in the hierarchy.
                l_instanciatedPrefab.name = (m_listeMedias[l_currentCaseIndex].m_mediaType == MediaType.TITLE ? string.Empty : "_")  + l_currentCaseIndex + "_" + l_instanciatedPrefab.name;
                l_texture = l_instanciatedPrefab.GetComponentInChildren<UITexture>();
                l_media = m_listeMedias[l_currentCaseIndex];
                //couleur de l'encadrer de l'icone
                if (m_listeMedias[l_currentCaseIndex].m_mediaType == MediaType.TITLE)
                {
                    l_texture.color = m_titleColor;
                }
                l_texture.mainTexture = l_media.m_iconTexture;
                l_texture.width = l_media.m_iconTexture.width;
                l_texture.height = l_media.m_iconTexture.height;
                l_widget = l_instanciatedPrefab.GetComponent<UIWidget>();
                //si on est au dernier média et pas prévu pour s'afficher sur une demi-grille
                if (l_currentCaseIndex == m_listeMedias.Length - 1 && (l_currentCaseIndex + l_decallage) % 2 == 0)
                {
                    //on le met sur une ligne entière
                    l_widget.SetRect(0f, 0f, l_panel.width, l_hauteurCase + 1f);
                }
                else if (l_media.m_mediaType == MediaType.TITLE)
                {
                    l_widget.SetRect(0f, 0f, l_panel.width / 4, l_hauteurCase + 1f);
                }
                else if (l_currentCaseIndex > 0 && m_listeMedias[l_currentCaseIndex - 1].m_mediaType == MediaType.TITLE)
                {
                    l_widget.SetRect(0f, 0f, 3 * l_panel.width / 4, l_hauteurCase + 1f);
                }
                //si on n'est pas titre mais le prochain est un titre, et qu'on est pair, on prend le double de place disponible
                else if (l_currentCaseIndex < m_listeMedias.Length - 1 && m_listeMedias[l_currentCaseIndex + 1].m_mediaType == MediaType.TITLE && (l_currentCaseIndex + l_decallage) % 2 == 0)
                {
                    //prend tout
                    l_widget.SetRect(0f, 0f, l_panel.width, l_hauteurCase + 1f);
                }
                else
                {
                //sinon on prend la demie colonne disponible
                    l_widget.SetRect(0f, 0f, l_panel.width / 2, l_hauteurCase + 1f);
                }
                
                l_button = l_instanciatedPrefab.GetComponent<UIButton>();
                // This renames the GameObject. The Show*Delegate handlers read
                // UIButton.current.name to find the POI or video.
                l_button.name = l_media.m_name;
                UISprite[] l_sprite = l_instanciatedPrefab.GetComponentsInChildren<UISprite>();
                // The prefab is expected to hold two sprites, one named "Corner"; the other is
                // taken as the icon.
                UISprite l_cornerSprite = l_sprite[0].name == "Corner" ? l_sprite[0] : l_sprite[1];
                UISprite l_iconSprite = l_sprite[0].name != "Corner" ? l_sprite[0] : l_sprite[1];
                switch (l_media.m_mediaType)
                {
                    case MediaType.TITLE:
                        l_cornerSprite.enabled = false;
                        l_iconSprite.enabled = false;
                        // Titles lose their button so they cannot be clicked.
                        Destroy(l_button);
                        break;
                    case MediaType.POI:
                        l_cornerSprite.enabled = true;
                        l_iconSprite.enabled = true;
                        l_iconSprite.spriteName = "360_inactif";
                        EventDelegate.Add(l_button.onClick, ShowPoiDelegate);
                        break;
                    case MediaType.PERS:
                        l_cornerSprite.enabled = true;
                        l_iconSprite.enabled = true;
                        l_iconSprite.spriteName = "picto_image";
                        EventDelegate.Add(l_button.onClick, ShowPersDelegate);
                        break;
                    case MediaType.VIDEO:
                        l_cornerSprite.enabled = true;
                        l_iconSprite.enabled = true;
                        l_iconSprite.spriteName = "film";
                        EventDelegate.Add(l_button.onClick, ShowVideoDelegate);
                        break;
                    default:
                        break;
                }
                
                m_instanciatedObjects.Add(l_instanciatedPrefab);
                l_label = l_instanciatedPrefab.GetComponentInChildren<UILocalize>();
                l_label.key = l_media.m_name_LocalizeKey;
                if (l_currentSubGrid != null)
                {
                    l_currentSubGrid.Reposition();
                }

        }
        //calcul du décalage des panels
        int l_increment = 0;
        // Each row's panels get a higher depth than the row before, so later rows draw on top.
        // Example: with 3 rows, the offsets are 0, 1 and 2.
        foreach (Transform child in m_grid.transform)
        {
            foreach (UIPanel l_childPanel in child.GetComponentsInChildren<UIPanel>())
            {
                l_childPanel.depth += l_increment;
            }
            l_increment++;
        }
        // The scroll view panel is raised by the row count, so it sits above all row panels.
        m_scrollView.GetComponent<UIPanel>().depth += l_increment;
        m_isIntanciated = true;
        m_scrollView.ResetPosition();
        m_grid.cellWidth = l_panel.width;
        m_grid.cellHeight = l_hauteurCase;
        m_grid.Reposition();
    }
}
