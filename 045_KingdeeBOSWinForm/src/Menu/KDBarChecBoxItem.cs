/*
 * Checkable bar item built for the "checkbox" xtype; it ignores its config and only stores the Key
 * set by LoadConfig.
 */
using DevExpress.XtraBars;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.WinForm.Menu
{
    /// <summary>
    /// 多选
    /// </summary>
    class KDBarChecBoxItem : BarCheckItem, IKDBarItem
    {

        #region IKDMenuItem 成员

        public void LoadSubConfig(JSONObject config)
        {
        }

        public string Key { get; set; }

        #endregion
    }
}
