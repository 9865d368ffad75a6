/*
 * Gives bill service plug-ins a base in which every hook is an empty virtual method, so a subclass
 * overrides only the steps it handles and the other hooks leave their event arguments untouched.
 * SetContext stores the user context, the business metadata and a model type, and the hooks can
 * then read Context and BusinessInfo. DynamicObjects is not touched by SetContext and is assigned
 * through its own public setter. The hooks come in pairs around verify, allocate, save, submit,
 * delete and status change, and there are also a save-failure callback, import, articulation-row
 * creation and the writeback steps that AbstractStateTrackerPlugIn declares too.
 */
using System;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.Bill.PlugIn.WriteBackArgs;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Bill.PlugIn
{
    ///<summary>
    /// 单据服务插件抽象基类
    ///</summary>
    public abstract class AbstractBillServicePlugIn : IBillServicePlugIn
    {
        private Type _modelType; 

        #region IBillServicePlugIn 成员

        ///<summary>
        /// 业务对象的元数据
        ///</summary>
        public BusinessInfo BusinessInfo{get;private set;}

        ///<summary>
        /// 业务对象数据包
        ///</summary>
        public DynamicObject[] DynamicObjects{get;set;}

        ///<summary>
        /// 框架在调用前会传入<seealso cref="Context"/>、<seealso cref="BusinessInfo"/>、<seealso cref="IDynamicFormModel"/>的实现类型
        ///</summary>      
        public void SetContext(Context ctx,BusinessInfo businessInfo, Type modelType)
        {
            // BusinessInfo has a private setter, so this is the only place it is assigned; Context
            // also has a public setter and can be replaced after this call.
            BusinessInfo=businessInfo;
            Context = ctx;
            _modelType = modelType;
        }

        ///<summary>
        /// 用户上下文
        ///</summary>
        public Context Context { get; set; }

        ///<summary>
        /// 获取本次业务操作的当前DynamicObject包裹的动态表单数据
        ///</summary>
        public IDynamicFormModel GetModel(DynamicObject obj)
        {
            return null;
        }

        #endregion // IBillServicePlugIn 成员

        #region 核心单据插件虚接口(不鼓励扩展插件使用这些核心插件的接口来解决自身碰到的问题)

        /// <summary>
        /// 校验之前
        /// </summary>
        public virtual void BeforeVerify(BeforeVerifyEventArgs e)
        {
        }

        ///<summary>
        /// 校验
        ///</summary>
        public virtual void Verify(VerifyEventArgs e)
        {
        }
        
        /// <summary>
        /// 保存之前时调用
        /// </summary>
        public virtual void BeforeSave(BeforeSaveEventArgs e)
        {
        }

        /// <summary>
        /// 分配之前
        /// </summary>
        public virtual void BeforeAllocate(BeforeAllocateEventArgs e)
        { 
         
        }

        /// <summary>
        /// 分配之后
        /// </summary>
        public virtual void AfterAllocate(AfterAllocateEventArgs e)
        {
            
        }

        /// <summary>
        /// 保存单据失败回调接口，在事务回滚之前执行
        /// </summary>
        /// <param name="e"></param>
        public virtual void SaveBillFailed(SaveBillFailedEventArgs e)
        {
        }

        /// <summary>
        /// 保存之后
        /// </summary>
        public virtual void AfterSave(AfterSaveEventArgs e)
        {
        }

        /// <summary>
        /// 提交之前提交操作之前调用,也被称呼为校验之前
        /// </summary>
        /// <param name="e"></param>
        public virtual void BeforeSubmit(BeforeSubmitEventArgs e)
        {
        }

        /// <summary>
        /// 提交之后
        /// </summary>
        public virtual void AfterSubmit(AfterSubmitEventArgs e)
        {
        }

        /// <summary>
        /// 删除之前
        /// </summary>
        public virtual void BeforeDelete(BeforeDeleteEventArgs e)
        {           
        }

        /// <summary>
        /// 删除之后
        /// </summary>
        public virtual void AfterDelete(AfterDeleteEventArgs e)
        {
        }

        /// <summary>
        /// 操作之前
        /// </summary>
        public virtual void BeforeSetStatus(BeforeSetStatusEventArgs e)
        {
        }

        /// <summary>
        /// 操作之后
        /// </summary>
        public virtual void AfterSetStatus(AfterSetStatusEventArgs e)
        {
        }
        
        /// <summary>
        /// 创建关联关系数据之前
        /// </summary>
        public virtual void BeforeCreateArticulationRow(BeforeCreateArticulationRowEventArgs e)
        {
        }
        
        /// <summary>
        /// 写回源单据之前自定义要读取的字段
        /// </summary>
        public virtual void AfterCustomReadFields(AfterCustomReadFieldsEventArgs e)
        {
        }
        
        /// <summary>
        /// 写回源单据前自定义不满足写回的字段
        /// </summary>
        public virtual void AfterConvertLinkWriteback(AfterConvertLinkWritebackEventArgs e)
        {
        }
        
        /// <summary>
        /// 高级限制检查之前
        /// </summary>
        public virtual void BeforeCheckHighLimit(BeforeCanWritebackCheckEventArgs e)
        {
        }
        
        /// <summary>
        /// 全量行写回之前
        /// </summary>
        public virtual void BeforeCheckAutoClose(BeforeCanWritebackCheckEventArgs e)
        {
        }
        
        /// <summary>
        /// 高级限制检查后根据状态处理写回上游的数量之后
        /// </summary>
        public virtual void AfterHighLimitEntityWriteback(AfterEntityWritebackEventArgs e)
        {
        }
        
        /// <summary>
        /// 单位换算后根据状态处理写回上游的数量之后
        /// </summary>
        public virtual void AfterUnitTransEntityWriteback(AfterEntityWritebackEventArgs e)
        {
        }
        
        /// <summary>
        /// 源单行关闭后根据状态处理写回上游的数量之后
        /// </summary>
        public virtual void AfterAutoCloseEntityWriteback(AfterEntityWritebackEventArgs e)
        {
        }

        /// <summary>
        /// 导入数据之前
        /// </summary>
        public virtual void BeforeImportData(BeforeImportDataEventArgs e)
        {
            
        }
        

        #endregion // 核心单据插件虚接口
    }
}
