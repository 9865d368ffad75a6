/*
 * Shows a fixed preview image that fills the control. LoadSubConfig stores the "xtype" value, and
 * GetControl then picks the image for that value and returns the control itself, so LoadSubConfig
 * must run first. Any other xtype keeps the default map image.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.WinForm.Properties;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Kingdee.BOS.WinForm.Ctrl.HtmlCtrl
{
    public partial class KDHtmlCommonControl : UserControl, IKDControl
    {
        #region Member
        private String _xtype = String.Empty;
        #endregion

        #region Constructor
        public KDHtmlCommonControl()
        {
            InitializeComponent();
        }
        #endregion

        #region IKDControl 成员
        public void LoadSubConfig(JSONObject config)
        {
            // If the key is missing, the empty string is stored, which matches no branch in
            // GetControl.
            _xtype = config.GetValue<String>("xtype", "");
        }

        public Control GetControl()
        {
            if (_xtype == "kdchart")
            {
                pictureBoxCommon.Image = Resources.histogram;
            }
            else if (_xtype == "kdcolpager")
            {
                pictureBoxCommon.Image = Resources.colpager;
            }
            else if (_xtype == "kdpropertyvaluebar")
            {
                pictureBoxCommon.Image = Resources.propertyvaluebar;
            }
            else if (_xtype == "kdstatustracker")
            {
                pictureBoxCommon.Image = Resources.statustracker;
            }

            return this;
        }

        public LocaleValue LocalText
        {
            get;
            set;
        }
        #endregion

        #region Event

        /// <summary>
        /// After the first resize, the image switches from centred to scaled-to-fit and never
        /// switches back.
        /// </summary>
        private void picBox_SizeChanged(object sender, EventArgs e)
        {
            pictureBoxCommon.SizeMode = PictureBoxSizeMode.Zoom;
        }

        #endregion

    }

}
