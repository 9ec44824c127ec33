/*
 * Pages through four help panels. Each Show method activates its page and hides only its
 * neighbours, so stepping one page forward or back leaves a single page showing. Hide turns all
 * four pages off.
 */
using UnityEngine;

public class HowToPlay : MonoBehaviour
{
    [SerializeField]
    private GameObject firstPage;
    
    [SerializeField]
    private GameObject secondPage;
    
    [SerializeField]
    private GameObject thirdPage;
    
    [SerializeField]
    private GameObject fourthPage;

    /// <summary>
    /// Hides only the second page, so jumping here from the third or fourth page leaves that page
    /// active.
    /// </summary>
    public void ShowFirstPage()
    {
        firstPage.SetActive(true);
        HideSecondPage();
    }
    
    public void ShowSecondPage()
    {
        secondPage.SetActive(true);
        HideFirstPage();
        HideThirdPage();
    }
    
    public void ShowThirdPage()
    {
        thirdPage.SetActive(true);
        HideSecondPage();
        HideFourthPage();
    }
    
    public void ShowFourthPage()
    {
        fourthPage.SetActive(true);
        HideThirdPage();
    }
    
    public void Hide()
    {
        HideFirstPage();
        HideSecondPage();
        HideThirdPage();
        HideFourthPage();
    }

    private void HideFirstPage()
    {
        firstPage.SetActive(false);
    }
    
    private void HideSecondPage()
    {
        secondPage.SetActive(false);
    }
    
    private void HideThirdPage()
    {
        thirdPage.SetActive(false);
    }
    
    private void HideFourthPage()
    {
        fourthPage.SetActive(false);
    }
}
