/*
 * Base class for allocation operations under IAllocate. It holds, as settable properties, the
 * view, the AbstractAllocate parameters, CreateOrgId, the primary keys as an array and as a
 * string, a map from target org Ids to strings, and the selected list rows. Its virtual defaults
 * accept any allocation and supply no show parameter or result, so derived classes override them
 * to do actual work.
 */
using Kingdee.BOS.Business.Bill.Operation.Business;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using System.Collections.Generic;
using System.Security;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Util;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.Business.Bill.Operation.Business
{
    /// <summary>
    /// Only View and Allocate are set by the constructor; every other property stays at its default
    /// until a caller assigns it.
    /// </summary>
    public abstract class AbstractAllocateOperation : IAllocate
    {
        #region 获取或者设置使用组织
        /// <summary>
        /// 获取或者设置使用组织
        /// </summary>
        public long CreateOrgId { get; set; }
        #endregion
        /// <summary>
        /// 获取或者设置主键字符串
        /// </summary>
        public string PKIDStrings
        {
            get;
            set;
        }
        /// <summary>
        /// 获取或者设置主键
        /// </summary>
        public object[] PKIds
        {
            get;
            set;
        }
        /// <summary>
        /// 视图操作
        /// </summary>
        public IDynamicFormView View { get; set; }
        /// <summary>
        /// 获取或者设置目标业务组织Id集合
        /// </summary>
        public Dictionary<long, string> DestOrgIds { get; set; }
        /// <summary>
        /// 获取或者设置分配参数
        /// </summary>
        public AbstractAllocate Allocate { get; set; }
        /// <summary>
        /// 构造器
        /// </summary>
        public AbstractAllocateOperation(IDynamicFormView view, AbstractAllocate allocate)
        {
            // The view and the allocation parameters are stored as given, with no null checks.
            this.View = view;
            this.Allocate = allocate;
        }

        #region public virtual method
        /// <summary>
        /// 验证分配信息
        /// </summary>
        public virtual bool VerifyAllocate()
        {
            // By default every allocation passes verification.
            return true;
        }

        /// <summary>
        /// 获取分配业务参数
        /// </summary>
        public virtual BillShowParameter GetShowAllocateParam()
        {
            // By default there is no form parameter, so callers must handle null.
            return null;
        }

        /// <summary>
        /// 执行分配业务
        /// </summary>
        /// <returns>操作结果</returns>
        public virtual IOperationResult ExecAllocate()
        {
            // By default no operation result is produced, and the method returns null.
            return null;
        }

        /// <summary>
        /// 获取或者设置选中的行
        /// </summary>
        public ListSelectedRowCollection SelectedRowList { get; set; }
        #endregion
    }
}
