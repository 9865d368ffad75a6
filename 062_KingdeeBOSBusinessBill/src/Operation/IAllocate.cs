using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Bill;
using System.Collections.Generic;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 分配 接口
    /// </summary>
    public interface IAllocate
    {
        /// <summary>
        /// 主创建组织内码
        /// </summary>
        long CreateOrgId { get; set; }

        /// <summary>
        /// PKID的字符串,逗号分隔
        /// </summary>
        string PKIDStrings { get; set; }

        /// <summary>
        /// PKIDS
        /// </summary>
        object[] PKIds { get; set; }

        /// <summary>
        /// 视图
        /// </summary>
        IDynamicFormView View { get; set; }

        /// <summary>
        /// Holds the allocation object used by the implementation.
        /// </summary>
        AbstractAllocate Allocate { get; set; }
        /// <summary>
        /// 列表选择行
        /// </summary>
        ListSelectedRowCollection SelectedRowList { get; set; }

        /// <summary>
        /// 对方组织ID字典
        /// </summary>
        Dictionary<long, string> DestOrgIds { get; set; }

        /// <summary>
        /// 前置验证分配
        /// </summary>
        /// <returns></returns>
        bool VerifyAllocate();


        /// <summary>
        /// 获取弹出分配的参数
        /// </summary>
        /// <returns>返回实体分配的参数</returns>
        BillShowParameter GetShowAllocateParam();

        /// <summary>
        /// 执行分配
        /// </summary>
        /// <returns></returns>
        IOperationResult ExecAllocate();
    }
}
