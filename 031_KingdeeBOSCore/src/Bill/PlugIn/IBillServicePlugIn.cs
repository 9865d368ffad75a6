using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.Bill.PlugIn.WriteBackArgs;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Bill.PlugIn
{
    /// <summary>
    /// 单据服务插件
    /// </summary>
    public interface IBillServicePlugIn
    {
        /// <summary>
        /// 业务对象信息
        /// </summary>
        BusinessInfo BusinessInfo { get; }

        /// <summary>
        /// 获取IDynamicModel
        /// </summary>
        /// <returns></returns>
        IDynamicFormModel GetModel(DynamicObject obj);

        /// <summary>
        /// 单据校验前事件
        /// </summary>
        void BeforeVerify(BeforeVerifyEventArgs e);
        /// <summary>
        /// 单据校验事件
        /// </summary>
        void Verify(VerifyEventArgs e);
        /// <summary>
        /// 保存前事件
        /// </summary>
        void BeforeSave(BeforeSaveEventArgs e);
        /// <summary>
        /// 保存失败后
        /// </summary>
        void SaveBillFailed(SaveBillFailedEventArgs e);
        /// <summary>
        /// 保存后事件
        /// </summary>
        void AfterSave(AfterSaveEventArgs e);
        /// <summary>
        /// 提交之前事件
        /// </summary>
        void BeforeSubmit(BeforeSubmitEventArgs e);
        /// <summary>
        /// 提交完之后事件
        /// </summary>
        void AfterSubmit(AfterSubmitEventArgs e);
        /// <summary>
        /// 删除之前事件
        /// </summary>
        void BeforeDelete(BeforeDeleteEventArgs e);
        /// <summary>
        /// 分配之前事件
        /// </summary>
        void BeforeAllocate(BeforeAllocateEventArgs e);
        /// <summary>
        /// 分配之后事件
        /// </summary>
        void AfterAllocate(AfterAllocateEventArgs e);
        /// <summary>
        /// 删除之后事件
        /// </summary>
        void AfterDelete(AfterDeleteEventArgs e);
        /// <summary>
        /// 设置操作之前
        /// </summary>
        void BeforeSetStatus(BeforeSetStatusEventArgs e);
        /// <summary>
        /// 设置操作之后
        /// </summary>
        void AfterSetStatus(AfterSetStatusEventArgs e);
        /// <summary>
        /// 创建关联关系行之前
        /// </summary>
        void BeforeCreateArticulationRow(BeforeCreateArticulationRowEventArgs e);
        /// <summary>
        /// 自定义读取字段之后
        /// </summary>
        void AfterCustomReadFields(AfterCustomReadFieldsEventArgs e);
        /// <summary>
        /// 转换关联关系回写之后
        /// </summary>
        void AfterConvertLinkWriteback(AfterConvertLinkWritebackEventArgs e);
        /// <summary>
        /// 上限回写检查之前
        /// </summary>
        void BeforeCheckHighLimit(BeforeCanWritebackCheckEventArgs e);
        /// <summary>
        /// 自动关闭回写检查之前
        /// </summary>
        void BeforeCheckAutoClose(BeforeCanWritebackCheckEventArgs e);
        /// <summary>
        /// 上限回写之后
        /// </summary>
        void AfterHighLimitEntityWriteback(AfterEntityWritebackEventArgs e);
        /// <summary>
        /// 单位转换回写之后
        /// </summary>
        void AfterUnitTransEntityWriteback(AfterEntityWritebackEventArgs e);
        /// <summary>
        /// 自动关闭回写之后
        /// </summary>
        void AfterAutoCloseEntityWriteback(AfterEntityWritebackEventArgs e);

        /// <summary>
        /// 导入数据之前触发;
        /// </summary>
        /// <param name="e"></param>
        void BeforeImportData(BeforeImportDataEventArgs e);
    }
}
