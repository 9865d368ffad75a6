using System.ComponentModel;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Util;

namespace IxbeNo.FIN.Business.PlugIn.Match
{
    /// <summary>
    /// 应付内部清理模板：作废
    /// </summary>
    [Description("应付内部清理模板：作废")]
    public class InnerSpecialMatchEdit : InnerTotalMatchSpecialEdit
    {
    }
}
