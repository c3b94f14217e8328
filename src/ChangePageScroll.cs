/*
 * Swaps the previous/next page buttons and the two page indicators once the scroll value read from
 * UIProgressBar.current reaches either end.
 */
using UnityEngine;

public class ChangePageScroll : MonoBehaviour {

    public GameObject m_PageNext;
    public GameObject m_PagePrevious;
    public GameObject m_PageUnOn;
    public GameObject m_PageDeuxOn;

    public void ChangeScrollValue()
    {
        float currentScrollValue = UIProgressBar.current.value;

        // Values between 0.05 and 0.95 change nothing, so the buttons keep the state set by the
        // last end reached.
        if (currentScrollValue < 0.05f)
        {
            m_PagePrevious.SetActive(false);
            m_PageNext.SetActive(true);

            m_PageDeuxOn.SetActive(false);
            m_PageUnOn.SetActive(true);
        }
        else if(currentScrollValue > 0.95f)
        {
            m_PagePrevious.SetActive(true);
            m_PageNext.SetActive(false);

            m_PageUnOn.SetActive(false);
            m_PageDeuxOn.SetActive(true);
        }
    }
}
