using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FormElement;
using System;

namespace Kingdee.BOS.Core.Bill
{
    /// <summary>
    /// 业务对象数据模型服务接口
    /// 可应用于多种后台业务服务，如保存，审核，删除等等
    /// </summary>
    public interface IBillModelService : IDynamicFormModelService
    {
        /// <summary>
        /// 取得当前新增的单据编码信息集合
        /// </summary>
        BillNoInfo CurrentNewBillNoInfo { get; set; }

        /// <summary>
        /// 单据保存后
        /// </summary>
        event EventHandler<AfterSaveEventArgs> AfterSave; 
    }
}
