/*
 * Reads the trial flag once from the phone's marketplace license information when constructed, and
 * opens the marketplace details page on request.
 */
using Microsoft.Phone.Tasks;

namespace RalteNia.PhotoTouch.Model.Trial
{
    public class TrialManager
    {
        #region Constructor
        public TrialManager()
        {
            LicenseInformation = new Microsoft.Phone.Marketplace.LicenseInformation();
            // The flag is cached at construction, so a later license change is not seen by this
            // instance.
            IsTrial = LicenseInformation.IsTrial();
        }
        #endregion


        public bool IsTrial { get; private set; }

        private Microsoft.Phone.Marketplace.LicenseInformation LicenseInformation { get; set; }

        public const string TrialImagePath = "/Resources/Trial/Trial.jpg";
        
        public void ShowMarketplaceDetails()
        {
            var marketplace = new MarketplaceDetailTask();
            marketplace.Show();
        }
    }
}
