/*
 * Constants that pair each real-time warning plug-in with its control key, one pair for the list
 * page and one for the bill page. The plug-in values are assembly-qualified type names: the type,
 * then the assembly.
 */
namespace Kingdee.BOS.Core.RealTimeWarn
{
    public class RealTimeWarnConst
    {
        public const string WARN_LIST_PLUGIN_KEY = "RealTimeWarnListControl"; //实时预警列表插件操作栏挂的控件标识
        public const string WARN_LIST_PLUGIN = "Kingdee.BOS.Business.DynamicForm.PlugIn.Warn.RealTimeWarnListPlugIn,Kingdee.BOS.Business.DynamicForm";//实时预警列表插件范例

        public const string WARN_BILL_PLUGIN_KEY = "RealTimeWarnBillControl"; //实时预警单据页面插件操作栏挂的控件标识
        public const string WARN_BILL_PLUGIN = "Kingdee.BOS.Business.DynamicForm.PlugIn.Warn.RealTimeWarnBillPlugIn,Kingdee.BOS.Business.DynamicForm";//实时预警单据页面插件范例
    }
}
