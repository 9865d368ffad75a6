using DevExpress.XtraBars;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.WinForm.Menu
{
    /// <summary>
    /// 按钮
    /// </summary>
    public class KDBarButtonItem : BarButtonItem, IKDBarItem
    {

        #region IKDMenuItem 成员

        /// <summary>
        /// 加载配置
        /// </summary>
        /// <param name="config">配置</param>
        public void LoadSubConfig(JSONObject config)
        {
        }

        /// <summary>
        /// Key
        /// </summary>
        public string Key { get; set; }

        #endregion

    }
}
