/*
 * Holds the application's brand, given once at start-up, for the windows that show it.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.BrandingContract;

namespace QUAREVIA.Framework.UI.Branding
{
    /// <summary>
    /// Holds one process-wide brand and answers Icon and ProductName from it. Before Initialize
    /// runs, Icon gives null and ProductName an empty string. Initialize throws
    /// ArgumentNullException on null, so once a brand is set it can never be cleared.
    /// </summary>
    public class BrandingHelper
    {
        private static readonly BrandingHelper _instance = new BrandingHelper();
        private IBrandInfo _brandInfo;

        public static BrandingHelper Instance
        {
            get { return _instance; }
        }

        public void Initialize(IBrandInfo brandInfo)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(brandInfo, "brandInfo");
            // A later call replaces the earlier brand.
            _brandInfo = brandInfo;
        }

        public object Icon
        {
            get { return _brandInfo == null ? null : _brandInfo.Icon; }
        }

        public string ProductName
        {
            get { return _brandInfo == null ? string.Empty : _brandInfo.ProductName; }
        }
    }
}
