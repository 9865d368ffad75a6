/*
 * Runs as a batch business-service plugin on save, disassembly or merge operations and passes the
 * operated bills to LotMasterUpdator for lot (batch number) maintenance. DoActionBatch filters on
 * the operation code, skips empty input, casts the form's business-service metadata to
 * UpdateLotMasterBusinessServiceMeta, and gives the updator its bill info and context. ParseConfig
 * must succeed before DoUpdateAction runs. A non-null result from the update is reported as a
 * failure by copying its message into the operation result held in CustParams.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.DataEntity;
#region KingdeeBPM自动生成引用
#endregion
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM;
using IxbeNo.SCM.App.Core.AppBusinessService;
using IxbeNo.SCM.Core;

namespace IxbeNo.SCM.App.Core.AppBusinessService
{
    /// <summary>
    /// 批号信息维护服务插件，注意必须定义成批量插件
    /// </summary>
    public class UpdateLotMaster : AbstractAppBusinessService
    {
        #region 业务操作编码

        /// <summary>
        /// 保存操作编码
        /// </summary>
        const string OperationNumber_Save = "Save";

        /// <summary>
        /// 删除操作编码
        /// </summary>
        const string OperationNumber_Delete = "Delete";

        /// <summary>
        /// 审核操作编码
        /// </summary>
        const string OperationNumber_Audit = "Audit";

        /// <summary>
        /// 反审核操作编码
        /// </summary>
        const string OperationNumber_UnAudit = "UnAudit";

        /// <summary>
        /// 作废操作编码
        /// </summary>
        const string OperationNumber_Cancel = "Cancel";

        /// <summary>
        /// 反作废操作编码
        /// </summary>
        const string OperationNumber_UnCancel = "UnCancel";

        #endregion

        public override bool RequestBatchProcess
        {
            get
            {
                // 必须为true，框架中会根据此属性的值来进行插件实例化处理
                return true;
            }
        }

        public override void DoActionBatch(AppBusinessServiceArgs e)
        {
            // The check ignores case, so "save" or "SAVE" passes. Only Save, Disassembly and Merge
            // continue; Delete, Audit or any other code returns here without touching lot data.
            string operationNumber = e.FormOperation.Operation;
            // 兼容性处理：对KStudio中配置的操作编码进行处理
            if (!operationNumber.EqualsIgnoreCase(OperationNumber_Save)
                && !operationNumber.EqualsIgnoreCase("Disassembly")
                && !operationNumber.EqualsIgnoreCase("Merge"))
            {
                return;
            }

            // 没有数据或者业务对象为空的，不继续执行
            if (e.DataEntities == null || e.DataEntities.Length < 1 || e.BusinessInfo == null)
            {
                return;
            }

            // 表单上插入的批处理服务，其元数据服务实体是自定义的，需要进行强转
            UpdateLotMasterBusinessServiceMeta meta
            = (UpdateLotMasterBusinessServiceMeta)e.FormBusinessService;

            // 为“库存管理业务对象解析服务”，准备输入参数
            LotMasterUpdator dataManager = new LotMasterUpdator();
            // The updator gets FullBusinessInfo, while the null check above only covers
            // BusinessInfo.
            dataManager.BillInfo = e.FullBusinessInfo;
            // BillInfo and Context are both set before ParseConfig, because parsing the
            // configuration runs against these values.
            dataManager.Context = e.Context;
            // 根据元数据配置，解析出“库存管理业务对象解析服务”需要的输入参数
            // 根据服务单据的配置，进行设置参数
            if (!dataManager.ParseConfig(e.FormOperation.AppBusinessService, meta))
            {
                // A false result from ParseConfig means the service configuration gives the
                // updator nothing to work on, so no update is tried.
                return;
            }

            // 执行更新操作
            OperateResult result = dataManager.DoUpdateAction(e.DataEntities);
            // 维护表单提示信息
            if (result is null)
            {
                // A null result means the update left nothing to report, and the form's result
                // stays as it was.
                return;
            }
            // The key must be exactly "OperateResult". If the entry is missing or holds another
            // type, the as cast yields null.
            OperateResult formResult = e.CustParams["OperateResult"] as OperateResult;
            if (formResult is null)
            {
                formResult = new OperateResult();
            }
            // 操作失败
            formResult.SuccessStatus = false;
            // Any non-null update result counts as a failure here, whatever its own SuccessStatus
            // says, and only its Message and MessageType are carried over.
            formResult.Message = result.Message;
            formResult.MessageType = result.MessageType;
        }
    }
}
