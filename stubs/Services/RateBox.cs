// Stand-in for the rate dialog (plain; see README).
using UnityEngine;

namespace PaperPlaneTools
{
    /// <summary>The rate dialog; Show only counts the dialogs shown. Its statistics are kept in PlayerPrefs, as a device keeps them.</summary>
    public class RateBox
    {
        static RateBox instance;

        public static RateBox Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new RateBox();
                }
                return instance;
            }
        }

        public readonly RateBoxStatistics Statistics = new RateBoxStatistics();

        public void Show()
        {
            Statistics.DialogShownCount++;
        }
    }

    public class RateBoxStatistics
    {
        /// the player has rated the game (the host sets it)
        public bool DialogIsRated
        {
            get { return PlayerPrefs.GetInt("RateBox.DialogIsRated", 0) == 1; }
            set { PlayerPrefs.SetInt("RateBox.DialogIsRated", value ? 1 : 0); }
        }

        /// how many times the dialog was shown
        public int DialogShownCount
        {
            get { return PlayerPrefs.GetInt("RateBox.DialogShownCount", 0); }
            set { PlayerPrefs.SetInt("RateBox.DialogShownCount", value); }
        }
    }
}
