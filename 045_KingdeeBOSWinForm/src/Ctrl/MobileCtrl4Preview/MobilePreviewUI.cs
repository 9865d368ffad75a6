/*
 * Supplies simple label-based controls for the mobile form preview and a list of the xtype names
 * that preview controls cover. The text field is a transparent Label that returns itself as its
 * control and ignores any sub-configuration. The date field derives from it and shows today's
 * date. The float field adds nothing to the text field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;
using System.Drawing;
using System.Drawing.Drawing2D;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraEditors.Controls;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.WinForm.Ctrl.MobileCtrl4Preview
{
    internal static class KDMobileCtl4PreviewSpeical
    {
        /// <summary>
        /// Exact, case-sensitive match against the list below; "TextField", for example, is not
        /// found.
        /// </summary>
        internal static bool IsKDMobileCtl4PreviewXtype(string xtype)
        {
            return KDMobileCtl4PreviewXtypes.Contains(xtype);
        }

        internal static List<string> KDMobileCtl4PreviewXtypes = new List<string>() { 
                                      "kditemcontainer",
                                      "textfield",
                                      "numberfield",
                                      "bosf7field", 
                                      "datefield",
                                      "datetimefield",
                                      "timefield",
                                      "kdcombo",
                                      "kdeditcombo",
                                      "kdmulticombo",
                                      "kdpicture",
                                      "kdpointlinechart",
                                      "kdhistogram",
                                      "kdpiechart",
                                      "kdradarchart",
                                      "kdbarchart","kdmap"
                                      };
    }
    #region KDMobileTextField4Preview
    public class KDMobileTextField4Preview : Label, IKDControl
    {
        /// <summary>
        /// A transparent background lets the preview panel behind it show through.
        /// </summary>
        public KDMobileTextField4Preview()
        {
            this.BackColor = Color.Transparent;
        }
        /// <summary>
        /// Accepts a configuration and applies none of it; derived controls may override this.
        /// </summary>
        public virtual void LoadSubConfig(JSONObject config)
        {

        }
        #region IKDControl 成员

        /// <summary>
        /// The label is itself the hosted control, with no wrapper.
        /// </summary>
        public virtual Control GetControl()
        {
            return this;
        }

        public virtual LocaleValue LocalText
        {
            get;
            set;
        }
        #endregion
    }
    #endregion
    #region KDMobileDateField4Preview
    /// <summary>
    /// 日期，可做基类
    /// </summary>
    public class KDMobileDateField4Preview : KDMobileTextField4Preview
    {
        public KDMobileDateField4Preview()
            : base()
        {
            // Shows the current date as yyyy-MM-dd when created. Because this class derives from
            // the text field, SetFieldValue can replace it with the bill's value.
            this.Text = DateTime.Now.ToString("yyyy-MM-dd");
        }
    }
    #endregion
    #region KDMobileFloatField4Preview
    /// <summary>
    /// 小数，可做基类
    /// </summary>
    public class KDMobileFloatField4Preview : KDMobileTextField4Preview
    {
        /// <summary>
        /// Adds no behaviour and displays text exactly as the base field does.
        /// </summary>
        public KDMobileFloatField4Preview()
        {
        }
    }
    #endregion
}
