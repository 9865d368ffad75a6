/*
 * Text editor item used by KDRepositoryItemFactory for "textfield" and as its fallback; it ignores
 * the config passed to LoadSubConfig and returns itself, so callers get a default
 * RepositoryItemTextEdit.
 */
using DevExpress.XtraEditors.Repository;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.WinForm.KDRepositoryItem
{
    /// <summary>
    /// 文字输入框
    /// </summary>
    public class KDRepositoryItemTextEdit : RepositoryItemTextEdit, IKDRepositoryItem
    {

        #region IKDRepositoryItem Members

        /// <summary>
        /// 加载配置
        /// </summary>
        /// <param name="config">配置</param>
        public void LoadSubConfig(JSONObject config)
        {
        }

        /// <summary>
        /// 获取编辑控件
        /// </summary>
        /// <returns></returns>       
        public RepositoryItem GetRepositoryItem()
        {
            return this;
        }

        #endregion
    }
}
