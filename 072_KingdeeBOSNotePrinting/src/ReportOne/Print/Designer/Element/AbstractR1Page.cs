/*
 * Base for report pages. Placement and type queries return fixed defaults: zero offsets, no
 * extended panel, an empty type string and a resize hook that does nothing. Arbitrary extended
 * properties are kept in a per-instance hashtable keyed by string.
 */
using System.Collections;
using Kingdee.BOS.NotePrinting.ReportOne.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element
{
    public abstract class AbstractR1Page : AbstractNormalContainer, IR1Page
    {

        private Hashtable _extProperty;
        #region common

        public override int getXLom()
        {
            return 0;
        }

        public override int getYLom()
        {
            return 0;
        }

        public IPropertyPanel getExtendPropertyPanel(string key)
        {
            return null;
        }

        public void SyncModelWhenResized(ReportModel model)
        {
        }

        public override string GetType()
        {
            return "";
        }

        /// <summary>
        /// Creates the table on first use, so setExtendProperty and getExtendProperty both work
        /// before anything is stored; reading an absent key gives null, as Hashtable does.
        /// </summary>
        private Hashtable getExtProStore()
        {
            if (_extProperty == null)
            {
                _extProperty = new Hashtable();
            }
            return _extProperty;
        }

        public void setExtendProperty(string key, object value)
        {
            getExtProStore()[key] = value;
        }

        public object getExtendProperty(string key)
        {
            return getExtProStore()[key];
        }

        #endregion
    }
}
