/*
 * Steps through an ordered set of model-and-collider layers, showing either the current layer
 * alone or every layer up to it, labelling the current one and running its optional follow-up
 * command. Awake registers ShowMenu and HideMenu with the navigation trackable's message handler
 * so the side panel follows tracking, unless the controller is disabled or has no layers. Up, Down
 * and Reset move the index and call SetLevel, then show or hide the two cover objects that block
 * the up and down controls at the ends.
 */
using System;
using UnityEngine;

public class EcorcheController : MonoBehaviour
{
    [Serializable]
    public class ModelColliderPair
    {
        /// <summary>
        /// Either object may be left unassigned; only the assigned ones are toggled.
        /// </summary>
        public void EnablePair(bool p_value)
        {
            if (m_model != null) m_model.SetActive(p_value);
            if(m_collider != null) m_collider.SetActive(p_value);
        }

        public void ExecuteCommand()
        {
            if (m_additionnalCommandOnLevel != null)
                m_additionnalCommandOnLevel.Next();
        }

        public GameObject m_model;
        public GameObject m_collider;
        public string m_name;
        public GotoNextBehaviour m_additionnalCommandOnLevel;
    }

    public bool m_isEnable;
    public ModeNode m_modeNode;
    public GameObject m_cacheUp;
    public GameObject m_cacheDown;
    public MenuSideTween m_PanelEcorche;
    public UILabel m_label;
    public bool m_isStacked;

    public ModelColliderPair[] m_ecorche;
    private int m_index;

    private bool m_allowedToBeDisplayed;

    private void Awake()
    {
        // When disabled or without layers the panel is closed and display stays disallowed, so
        // ShowMenu never opens it.
        if (!m_isEnable || m_ecorche.Length == 0)
        {
            m_allowedToBeDisplayed = false;
            HideMenu();
        }
        else
        {
            TrackableEventMessageHandler trackableEventMessageHandler = m_modeNode.GetNavManager().trackable.GetComponent<TrackableEventMessageHandler>();
            if (trackableEventMessageHandler == null)
            {
                Debug.LogError("Impossible de rajouter les messages pour l'EcorcheController dans le trackable courrant. Le nav_manager a-t-il bien un trackable? Ce dernier a-t-il bien un TrackableEventMessageHandler?");
                // Returning here leaves m_allowedToBeDisplayed false, so ShowMenu will never open
                // the panel.
                return;
            }

            // The handler's array cannot grow, so its entries are copied to a list, one entry
            // pairing this transform with ShowMenu and HideMenu is appended, and the array is
            // replaced.
            System.Collections.Generic.List<TargetMessageList> newList = new System.Collections.Generic.List<TargetMessageList>();
            foreach (TargetMessageList target in trackableEventMessageHandler.targetsList)
            {
                newList.Add(target);
            }

            TargetMessageList temp = new TargetMessageList();
            temp.target = transform;
            temp.foundMessage = "ShowMenu";
            temp.lostMessage = "HideMenu";
            newList.Add(temp);

            trackableEventMessageHandler.targetsList = newList.ToArray();

            m_allowedToBeDisplayed = true;
        }
    }
    private void Start()
    {
        Reset();
    }
    public void SetLevel()
    {
        for (int i = 0; i < m_ecorche.Length; ++i)
        {
            // Stacked mode shows every layer from 0 up to the index, otherwise only the indexed
            // one: with four layers and index 2, stacked shows 0, 1 and 2 and hides 3, unstacked
            // shows only 2.
            m_ecorche[i].EnablePair(m_isStacked ? i <= m_index || i == 0 : i == m_index);
            if (i == m_index)
            {
                m_label.text = m_ecorche[i].m_name;
                m_ecorche[i].ExecuteCommand();
            }
        }
    }

    public void Down()
    {
        // Down relies on the down cover, shown once the index reaches 0, to block presses below
        // the first layer; Up likewise relies on the up cover at the last layer.
        --m_index;
        SetLevel();
        if (m_index == 0)
        {
            m_cacheDown.SetActive(true);
        }
        m_cacheUp.SetActive(false);
    }

    public void Up()
    {
        ++m_index;
        SetLevel();
        if (m_index == m_ecorche.Length - 1)
        {
            m_cacheUp.SetActive(true);
        }
        m_cacheDown.SetActive(false);
    }

    public void Reset()
    {
        // Stacked mode starts at the top layer with everything shown, so only up is covered;
        // unstacked starts at layer 0 with only down covered.
        m_index = m_isStacked ? m_ecorche.Length - 1 : 0;
        SetLevel();
        //mash logic for stacked
        m_cacheUp.SetActive(m_isStacked);
        m_cacheDown.SetActive(!m_isStacked);
    }

    public void DisableControls()
    {
        m_cacheUp.SetActive(true);
        m_cacheDown.SetActive(true);
    }

    public void EnableControls()
    {
        // Only uncovers directions with room to move; a cover already shown at an end is left as
        // it is.
        if (m_index < m_ecorche.Length - 1)
        {
            m_cacheUp.SetActive(false);
        }
        if (m_index > 0)
        {
            m_cacheDown.SetActive(false);
        }
    }

    public void HideMenu()
    {
        m_PanelEcorche.CloseWithAnimation();
    }

    public void ShowMenu()
    {
        if(m_allowedToBeDisplayed)
            m_PanelEcorche.OpenWithAnimation();
    }

    public void HideAndReset()
    {
        m_PanelEcorche.CloseWithAnimation();
        Reset();
    }
}
