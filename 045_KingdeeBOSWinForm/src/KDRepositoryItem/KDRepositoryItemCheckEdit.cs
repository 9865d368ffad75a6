/*
 * A check-box repository item for generated grids; it ignores its configuration and returns itself
 * as the repository item.
 */
using DevExpress.XtraEditors.Repository;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.WinForm.KDRepositoryItem
{
    /// <summary>
    /// 复选框
    /// </summary>
    public class KDRepositoryItemCheckEdit : RepositoryItemCheckEdit, IKDRepositoryItem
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
