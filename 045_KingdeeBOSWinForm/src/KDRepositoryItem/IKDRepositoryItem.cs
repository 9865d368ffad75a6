/*
 * Declares a contract for editor items set up from JSON that expose a RepositoryItem.
 */
using DevExpress.XtraEditors.Repository;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.WinForm.KDRepositoryItem
{
    public interface IKDRepositoryItem
    {

        void LoadSubConfig(JSONObject config);

        RepositoryItem GetRepositoryItem();


    }
}
