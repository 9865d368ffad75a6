/*
 * Releases or refreshes the credit usage held by sales orders, reports which credit-control scopes
 * and object types appear in the customer credit archives, and starts credit matching for a set of
 * log ids. CloseSalOrderCreditUse loads the orders and calls GetAppBusinessServiceArgs. That
 * method uses GetFormOperation and then GetUpdateCreditBusinessService to find the named operation
 * and its credit-update service meta. The resulting arguments drive an UpdateCreditAmount run in
 * batch. UpdateMATCKECredit runs only when credit control is switched on and no recalculation is
 * in progress, then passes the de-duplicated ids to NewActualUpdateMatchCredit.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM.CRE;
using IxbeNo.SCM.App.Credit.Core.AppBusinessService;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core.CRE;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.SCM.App.Credit.Core
{
    /// <summary>
    /// 信用相关操作的公共服务类
    /// </summary>
    public partial class CreditService : ICreditService
    {
        /// <summary>
        /// 关闭关联单据信用占用
        /// </summary>
        public void CloseSalOrderCreditUse(Context ctx, string action, object[] objId, List<long> entryId)
        {
            IViewService viewService = ServiceHelper.GetService<IViewService>();
            IMetaDataService metaDataService = ServiceHelper.GetService<IMetaDataService>();

            // The sales-order business info is used twice: its dynamic object type is needed to
            // read the orders, and its form operations are searched for the action.
            FormMetadata metadata = (FormMetadata)metaDataService.Load(ctx, "SAL_SaleOrder", true);
            BusinessInfo info = metadata.BusinessInfo;

            // Reads the orders whose primary keys are in objId; when none are found, the service
            // below is never run.
            DynamicObject[] soObj = viewService.Load(ctx, objId, info.GetDynamicObjectType());

            if (soObj.Count() > 0)
            {
                #region 执行应用服务
                // action must name an operation defined on the sales-order form, because its
                // credit-update service meta becomes the configuration for this run.
                AppBusinessServiceArgs arg = GetAppBusinessServiceArgs(ctx, soObj, info, action);

                UpdateCreditAmount updateCreditAmount = new UpdateCreditAmount();
                InitializeContextEventArgs e = new InitializeContextEventArgs(ctx, arg.BusinessInfo, arg.BusinessInfo,
                    arg.FormBusinessService, OperateOption.Create());

                // Initialisation binds the service to the context and service meta, so it has to
                // come before the properties are set and before DoActionBatch.
                updateCreditAmount.InitializeContext(e);
                // Only a non-empty entry list narrows the run to those rows; a null or empty list
                // leaves OperatingRow as initialisation set it.
                if (entryId != null && entryId.Count > 0)
                {
                    updateCreditAmount.OperatingRow = entryId;
                }
                // Archive locking and validation are turned off, so this run only updates credit
                // amounts.
                updateCreditAmount.IsNeedLockArchive = false;
                updateCreditAmount.IsNeedValidation = false;
                updateCreditAmount.DoActionBatch(arg);
                #endregion
            }
        }

        /// <summary>
        /// 生成执行应用服务的参数
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="soObj">操作的数据对象</param>
        /// <param name="info">业务对象信息</param>
        /// <param name="operation">操作</param>
        /// <returns>执行应用服务的参数</returns>
        private AppBusinessServiceArgs GetAppBusinessServiceArgs(Context ctx, DynamicObject[] soObj, BusinessInfo info, string operation)
        {
            // The operation code is matched ignoring case, and the first operation that matches is
            // used.
            var formOperation = GetFormOperation(info, operation);
            var businessService = this.GetUpdateCreditBusinessService(formOperation);

            // The custom parameters carry a new sequential id for this run and an OperateResult
            // that starts out successful; OperateOption is passed as null.
            Dictionary<string, object> customParams = new Dictionary<string, object>();
            OperateResult operateResult = new OperateResult()
            {
                SuccessStatus = true
            };

            customParams["OperationId"] = SequentialGuid.NewGuid().ToString();
            customParams["OperateResult"] = operateResult;
            customParams["OperateOption"] = null;
            // Each loaded order is wrapped with index 0 for both positions, so the service sees
            // one whole-bill entry per order, in load order.
            ExtendedDataEntity[] eodArray = new ExtendedDataEntity[soObj.Count()];
            for (int i = 0; i < soObj.Count(); i++)
            {
                ExtendedDataEntity eod = new ExtendedDataEntity(soObj[i], 0, 0);
                eodArray[i] = eod;
            }
           
            //基于单据当前属性对象，生成执行应用服务的参数
            var arg = new AppBusinessServiceArgs(ctx, info, info, eodArray, businessService, customParams)
            {
                FormOperation = formOperation
            };            
            return arg;
        }

        private static FormOperation GetFormOperation(BusinessInfo info, string operation)
        {
            var operations = info.GetForm().FormOperations;
            return operations.FirstOrDefault(o => o.Operation.EqualsIgnoreCase(operation));
        }

        /// <summary>
        /// 获取信用使用业务接口
        /// </summary>
        /// <param name="fo">单据操作</param>
        /// <returns>信用使用业务接口</returns>
        private UpdateCreditBusinessServiceMeta GetUpdateCreditBusinessService(FormOperation fo)
        {
            // Returns the first service meta on the operation that is a credit-update meta,
            // skipping other business services; it returns null when the operation has none.
            foreach (var item in fo.AppBusinessService)
            {
                if (item is UpdateCreditBusinessServiceMeta)
                {
                    return item as UpdateCreditBusinessServiceMeta;
                }
            }

            return null;
        }

        /// <summary>
        /// 获取启用信用控制的维度和控制类型
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>CreditParameterObj</returns>
        public CreditParameterObj GetCreParameterEnableByArchives(Context ctx)
        {
            // Each flag starts from a separate query against the credit archives and is true only
            // when at least one archive row carries that value.
            CreditParameterObj arg = new CreditParameterObj();
            // 客户-按客户控制
            string sql = "SELECT 1 FROM T_CRE_CUSTARCHIVES WHERE FCTRLSCOPE = @FCTRLSCOPE";
            List<SqlParam> ps = new List<SqlParam>();
            ps.Add(new SqlParam("@FCTRLSCOPE", KDDbType.String, "1"));
            // SELECT 1 yields 1 for any matching row, and a result of 0 is read as no match. For
            // example, a table holding only scope "2" rows leaves CtrlScopeGroup false and sets
            // CtrlScopeArtificialPerson true.
            if (DBUtils.ExecuteScalar<int>(ctx, sql, 0, ps.ToArray()) == 0)
            {
                arg.CtrlScopeGroup = false;
            }
            else
            {
                arg.CtrlScopeGroup = true;
            }
            // 客户-按法人控制
            sql = "SELECT 1 FROM T_CRE_CUSTARCHIVES WHERE FCTRLSCOPE = @FCTRLSCOPE";
            // A fresh parameter list is built for each query because the parameter value changes
            // while the SQL text stays the same.
            ps = new List<SqlParam>();
            ps.Add(new SqlParam("@FCTRLSCOPE", KDDbType.String, "2"));
            if (DBUtils.ExecuteScalar<int>(ctx, sql, 0, ps.ToArray()) == 0)
            {
                arg.CtrlScopeArtificialPerson = false;
            }
            else
            {
                arg.CtrlScopeArtificialPerson = true;
            }
            // 客户-按使用组织
            sql = "SELECT 1 FROM T_CRE_CUSTARCHIVES WHERE FCTRLSCOPE = @FCTRLSCOPE";
            ps = new List<SqlParam>();
            ps.Add(new SqlParam("@FCTRLSCOPE", KDDbType.String, "3"));
            if (DBUtils.ExecuteScalar<int>(ctx, sql, 0, ps.ToArray()) == 0)
            {
                arg.CtrlScopeOrg = false;
            }
            else
            {
                arg.CtrlScopeOrg = true;
            }
            // 客户-销售员
            sql = "SELECT 1 FROM T_CRE_CUSTARCHIVES WHERE FOBJECTTYPE = @SALER";
            ps = new List<SqlParam>();
            ps.Add(new SqlParam("@SALER", KDDbType.String, "BD_Saler"));
            if (DBUtils.ExecuteScalar<int>(ctx, sql, 0, ps.ToArray()) == 0)
            {
                arg.CtrlObjectSaler = false;
            }
            else
            {
                arg.CtrlObjectSaler = true;
            }
            //客户-销售组
            sql = "SELECT 1 FROM T_CRE_CUSTARCHIVES WHERE FOBJECTTYPE = @SALEGROUP";
            ps = new List<SqlParam>();
            ps.Add(new SqlParam("@SALEGROUP", KDDbType.String, "BD_SaleGroup"));
            if (DBUtils.ExecuteScalar<int>(ctx, sql, 0, ps.ToArray()) == 0)
            {
                arg.CtrlObjectSaleGroup = false;
            }
            else
            {
                arg.CtrlObjectSaleGroup = true;
            }
            //客户-业务员部门
            sql = "SELECT 1 FROM T_CRE_CUSTARCHIVES WHERE FOBJECTTYPE = @DEPARTMENT";
            ps = new List<SqlParam>();
            ps.Add(new SqlParam("@DEPARTMENT", KDDbType.String, "BD_Department"));
            if (DBUtils.ExecuteScalar<int>(ctx, sql, 0, ps.ToArray()) == 0)
            {
                arg.CtrlObjectSaleDept = false;
            }
            else
            {
                arg.CtrlObjectSaleDept = true;
            }
            //客户-管理组织
            sql = "SELECT 1 FROM T_CRE_CUSTARCHIVES WHERE FOBJECTTYPE = @ORGANIZATIONS";
            ps = new List<SqlParam>();
            ps.Add(new SqlParam("@ORGANIZATIONS", KDDbType.String, "ORG_Organizations"));
            if (DBUtils.ExecuteScalar<int>(ctx, sql, 0, ps.ToArray()) == 0)
            {
                arg.CtrlObjectSaleOrg = false;
            }
            else
            {
                arg.CtrlObjectSaleOrg = true;
            }
            //客户-客户分组
            sql = "SELECT 1 FROM T_CRE_CUSTARCHIVES WHERE FOBJECTTYPE = @BD_GroupCustomer ";
            ps = new List<SqlParam>();
            ps.Add(new SqlParam("@BD_GroupCustomer", KDDbType.String, "BD_GroupCustomer"));
            if (DBUtils.ExecuteScalar<int>(ctx, sql, 0, ps.ToArray()) == 0)
            {
                arg.CtrlObjectGroup = false;
            }
            else
            {
                arg.CtrlObjectGroup = true;
            }
            return arg;
        }

        /// <summary>
        /// 匹配使用额度
        /// </summary>
        public IOperationResult UpdateMATCKECredit(Context ctx, List<long> LogIds, string SubsysId, bool IsCheck)
        {
            // The result starts out successful and is returned unchanged on every path, so a
            // refusal reaches the caller only as an exception.
            OperationResult operationResult = new OperationResult();
            operationResult.IsSuccess = true;
            // An empty list returns success at once, without reading the credit parameters or
            // writing a log.
            if (LogIds.Count == 0)
            {
                return operationResult;
            }
            // 检查是否允许启用信用控制
            CreditSystemParam paramData = CreditUtils.LoadCreditSystemParamData(ctx);
            // When the system parameters are missing or credit control is off, the call is a no-op
            // that still reports success.
            if (ObjectUtils.IsNullOrEmpty(paramData) || !paramData.StartCreditCtrl)
            {
                return operationResult;
            }
            // Matching is refused while a credit recalculation is running, and the caller gets a
            // business exception instead of a result.
            if (IsCreditReCal(ctx))
            {
                throw new KDBusinessException("", ResManager.LoadKDString("系统正在进行信用重算，不允许执行当前操作", "004114030009460", SubSystemType.SCM, new object[0]));
            }
            // Duplicates are removed before logging and matching, so ids [5, 5, 7] give the text
            // "5,7" and each id is processed once.
            List<long> logIds = LogIds.Distinct<long>().ToList<long>();
            string text = string.Join<long>(",", logIds);
            CreditUtils.WriteProcessLog(msg: string.Format("UPDATEMATCKECREDIT：LOGID:{0} SUBSYSID:{1},ISCHECK:{2}", text, SubsysId, Convert.ToString(IsCheck)), ctx: ctx, ftype: "BILLMatck", sessionId: "UpdateMATCKECredit");
            // The matching itself is done by NewActualUpdateMatchCredit on the de-duplicated ids,
            // with SubsysId and IsCheck passed through unchanged.
            NewActualUpdateMatchCredit(ctx, logIds, SubsysId, IsCheck);
            return operationResult;
        }
    }
}
