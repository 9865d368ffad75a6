/*
 * Declares a contract for bar items set up from a JSON config and carrying a settable Key.
 */
using Kingdee.BOS.JSON;
using System.Windows.Forms;

namespace Kingdee.BOS.WinForm.Menu
{
    public interface IKDBarItem
    {


        void LoadSubConfig(JSONObject config);

        string Key { get; set; }

    }
}
