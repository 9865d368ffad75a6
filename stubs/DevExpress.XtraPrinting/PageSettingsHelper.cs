// Stand-in for the DevExpress printing library's page-settings helper, written from this program's callers:
// one shared instance that gives the default printer's page settings (reading them throws where no printer
// is installed; the callers catch and log that).
using System.Drawing.Printing;

namespace DevExpress.XtraPrinting
{
    public class PageSettingsHelper
    {
        private static readonly PageSettingsHelper instance = new PageSettingsHelper();

        protected PageSettingsHelper()
        {
        }

        public static PageSettingsHelper Instance
        {
            get { return instance; }
        }

        /// <summary>A new PageSettings of the default printer.</summary>
        public PageSettings DefaultSettings
        {
            get { return new PageSettings(); }
        }
    }
}
