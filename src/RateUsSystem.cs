/*
 * On start, shows the rating dialog when the saved claims count is exactly 5, 15 or 30 and no
 * rating is recorded. The button shows the dialog while no rating is recorded; once rated, it
 * opens the store page instead.
 */
using UnityEngine;

public class RateUsSystem : MonoBehaviour
{
    void Start()
    {
        if (PlayerPrefs.GetInt("claims") == 5 || PlayerPrefs.GetInt("claims") == 15 || PlayerPrefs.GetInt("claims") == 30)
        {
            if (!PaperPlaneTools.RateBox.Instance.Statistics.DialogIsRated)
            {
                PaperPlaneTools.RateBox.Instance.Show();
            }
        }
    }

    void Update()
    {
        
    }

    public void clickBtnRate()
    {
        if (!PaperPlaneTools.RateBox.Instance.Statistics.DialogIsRated)
        {
            PaperPlaneTools.RateBox.Instance.Show();
        }
        else
        {
            Application.OpenURL("market://details?id=com.privodor.stampederampage");
        }
    }
}
