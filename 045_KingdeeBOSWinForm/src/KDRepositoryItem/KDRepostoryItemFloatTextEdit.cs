/*
 * Numeric editor item built on the DevExpress calculator edit, which the factory maps to
 * "numberfield"; LoadSubConfig reads nothing from the config, and GetRepositoryItem returns the
 * instance itself with default settings.
 */
using DevExpress.XtraEditors.Repository;
using Kingdee.BOS;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.WinForm.KDRepositoryItem
{
    /// <summary>
    /// 数字输入框
    /// </summary>
    public class KDRepostoryItemFloatTextEdit : RepositoryItemCalcEdit, IKDRepositoryItem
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
        /// 获取控件
        /// </summary>
        /// <returns>控件</returns>
        public RepositoryItem GetRepositoryItem()
        {
            return this;
        }

        #endregion
    }
}
