/*
 * Declares a control class with no members of its own, so it behaves exactly like Control.
 * ControlFactory maps ToolBarCtrlAppearance to it, giving that appearance a distinct wrapper type.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core.Metadata.EntityElement;

using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Util;
using Kingdee.BOS.Log;


namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
    public class ToolBarCtrl : Control
    {
    }
}
