/*
 * Adapts the DevExpress combo box repository item to IKDRepositoryItem. LoadSubConfig reads
 * nothing from the JSON, and GetRepositoryItem returns the instance itself.
 */
using DevExpress.XtraEditors.Repository;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.WinForm.KDRepositoryItem
{
    /// <summary>
    /// 下拉框
    /// </summary>
    public class KDRepositoryItemComboBox : RepositoryItemComboBox, IKDRepositoryItem
    {
        #region IKDRepositoryItem Members

        public void LoadSubConfig(JSONObject config)
        {
        }

        public RepositoryItem GetRepositoryItem()
        {
            return this;
        }

        #endregion
    }
}
