/*
 * Base for exported XAML resources. It holds a name that starts as null and is set only through
 * SetName.
 */
using DevExpress.XtraPrinting.Native;
using DevExpress.XtraPrinting;
using DevExpress.Utils;

namespace Kingdee.BOS.NotePrinting.XamlExport
{
    internal class XamlResourceBase
    {
        #region Private fields

        private string name;

        #endregion

        #region Internal methods

        /// <summary>
        /// Internal, so only code in this assembly can assign the name; repeated calls overwrite
        /// it.
        /// </summary>
        internal void SetName(string name)
        {
            this.name = name;
        }

        #endregion

        #region Properties

        public string Name
        {
            get
            {
                return name;
            }
        }

        #endregion
    }
}
