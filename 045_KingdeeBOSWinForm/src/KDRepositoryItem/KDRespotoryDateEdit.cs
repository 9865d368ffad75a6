/*
 * Date editor item that the factory maps to both "datefield" and "timefield"; the config is
 * ignored and the instance itself is returned, so both xtypes get the same default
 * RepositoryItemDateEdit.
 */
using DevExpress.XtraEditors.Repository;
using Kingdee.BOS.JSON;
using Kingdee.BOS;

namespace Kingdee.BOS.WinForm.KDRepositoryItem
{
    /// <summary>
    /// 日期控件
    /// </summary>
    public class KDRespotoryDateEdit : RepositoryItemDateEdit, IKDRepositoryItem
    {
        #region IKDRepositoryItem Members

        /// <summary>
        /// 加载控件配置
        /// </summary>
        /// <param name="config">配置</param>
        public void LoadSubConfig(JSONObject config)
        {
        }

        /// <summary>
        /// 获取控件
        /// </summary>
        /// <returns></returns>        
        public RepositoryItem GetRepositoryItem()
        {
            return this;
        }

        #endregion
    }
}
