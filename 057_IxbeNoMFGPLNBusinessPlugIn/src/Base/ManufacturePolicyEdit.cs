using System.ComponentModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Base
{
    /// <summary>
    /// <see cref="Description"> 制造策略客户端单据插件</see>
    /// </summary>
    ///
    /// <remarks>
    /// <para>Title: 制造策略客户端单据插件</para>
    /// <para>Description: 制造策略客户端单据插件</para>
    /// </remarks>
    [Description("制造策略客户端单据插件")]
    public class ManufacturePolicyEdit : AbstractMFGBillPlugIn
    {

    }
}
