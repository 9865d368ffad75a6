/*
 * A button-edit repository item for generated grids; it ignores its configuration and returns
 * itself as the repository item.
 */
using DevExpress.XtraEditors.Repository;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.WinForm.KDRepositoryItem
{
    /// <summary>
    /// 按钮编辑框
    /// </summary>
    public class KDRepositoryItemButtonEdit : RepositoryItemButtonEdit, IKDRepositoryItem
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
