/*
 * A date editor that switches its display and edit formats to a full date and time when the config
 * "format" is "Y-m-d H:i:s".
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Calendar;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Registrator;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using Kingdee.BOS.Resource;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.WinForm.Ctrl
{
    public class KDDatePicker : DevExpress.XtraEditors.DateEdit, IKDControl
    {
        public void LoadSubConfig(JSONObject config)
        { 
            string format = config.GetString("format");
            // Any other format string leaves the DateEdit default formats as they are.
            if (format.Equals("Y-m-d H:i:s"))//如时间格式为"2013-5-31 04:28:05"时
            {
                this.Properties.DisplayFormat.FormatString = "yyyy-MM-dd HH:mm:ss";
                this.Properties.EditFormat.FormatString = "yyyy-MM-dd HH:mm:ss";
            }
            
        }

        public Control GetControl()
        {
            return this;
        }

        public LocaleValue LocalText { get; set; }
    }
}
