/*
 * Runs a form business service on the application side, by creating its class, initialising it and
 * then calling it for the given entities. The class is found from the service's ClassName. When
 * ClassName is empty, it comes from a list of all service types, matched on ActionId. That list is
 * loaded from the database on first use and then kept in a static field. After InitializeContext,
 * the service decides between two modes. In one, DoAction is called per entity, for entities that
 * pass PreCondition. In the other, DoActionBatch is called once with all entities. The caller's
 * result object is handed to the service through the operate option, so the service can report
 * into it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Metadata.Util;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow;
using Kingdee.BOS.Workflow.Contracts;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.Core.MFG.EntityHelper;

namespace IxbeNo.MFG.App.AppBizService
{
    /// <summary>
    /// 类名：AppServiceUtil
    /// 用于按BOS规则调用App级的业务服务
    /// </summary>  
    public static class AppServiceUtil
    {
        /// <summary>
        /// 所有动态业务服务类型
        /// </summary>
        private static List<Kingdee.BOS.Core.Metadata.ElementMetadata.FormBusinessServiceType> _allFormBusinessType = null;


        /// <summary>
        /// 调用App级的动态业务服务
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="service">动态业务类型（字典）</param>
        /// <param name="businessInfo">业务对象</param>
        /// <param name="dataEntities">操作的单据数据包</param>
        /// <param name="option">操作选项</param>
        /// <param name="result">操作结果</param>
        /// <param name="dctCustParams">用户参数</param>
        public static void InvokeAppBusinessService(Context ctx, FormBusinessService service, BusinessInfo businessInfo, ExtendedDataEntity[] dataEntities, OperateOption option = null, IOperationResult result = null, Dictionary<string, object> dctCustParams = null)
        {
            // Same as InvokeAppBusinessServiceWithFormOp, with no form operation.
            InvokeAppBusinessServiceWithFormOp(ctx, service, businessInfo, dataEntities, option, result, dctCustParams);
        }

        /// <summary>
        /// 调用App级的动态业务服务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="service"></param>
        /// <param name="businessInfo"></param>
        /// <param name="dataEntities"></param>
        /// <param name="option"></param>
        /// <param name="result"></param>
        /// <param name="dctCustParams"></param>
        /// <param name="formOperation"></param>
        public static void InvokeAppBusinessServiceWithFormOp(Context ctx, FormBusinessService service, BusinessInfo businessInfo, ExtendedDataEntity[] dataEntities, OperateOption option = null, IOperationResult result = null, Dictionary<string, object> dctCustParams = null, FormOperation formOperation = null)
        {
            // Creates a default option and result, so the service always receives an option and a
            // result object to report into.
            if (option == null)
            {
                option = OperateOption.Create();
            }
            if (result == null)
            {
                result = new OperationResult();
            }
            IAppFormBusinessService appService = CreateAppBusinessServiceInstance(ctx, service);
            InitializeContextEventArgs iniArgs = new InitializeContextEventArgs(ctx, businessInfo, businessInfo, service, option);
            // 记录操作过程中对操作结果的影响
            iniArgs.Option.SetVariableValue("_OperationResultKey_", result);
            // Must run before the mode check below, because RequestBatchProcess is set by the
            // service during initialisation.
            appService.InitializeContext(iniArgs);
            // 控制是批次调用服务还是循环单条调用
            if (iniArgs.RequestBatchProcess == false)
            {
                // 循环单条调用
                var funcModel = AppServiceContext.GetFunctionLib(ctx);
                foreach (ExtendedDataEntity dataEntity in dataEntities)
                {
                    // An empty or whitespace precondition lets every entity through. Otherwise the
                    // expression is evaluated against each entity's data.
                    if (string.IsNullOrWhiteSpace(service.PreCondition) || ConditionParser.VerifyExpression(dataEntity.DataEntity, businessInfo, ctx, service.PreCondition, funcModel))
                    {
                        AppBusinessServiceArgs args = new AppBusinessServiceArgs(ctx, businessInfo, businessInfo, dataEntity.DataEntity, service, dctCustParams) { FormOperation = formOperation };
                        appService.DoAction(args);
                    }
                }
            }
            else
            {
                // 批量调用业务服务
                // 如果客户端调用此自定义业务服务，那么需要考虑打开单据的情况
                // 打开单据传的实体数据可能是当前的编辑数据（就是打开没有保存的数据，这个情况我们无法调用业务服务
                // 所以只能从列表选中数据这个方式来传递）
                if (ctx.ClientType == ClientType.Mobile)
                {
                    // For mobile clients, each entity's parent bill supplies the bill Id, the
                    // entry Id and the form id of a selected row. Entities whose parent is not a
                    // DynamicObject are skipped.
                    ListSelectedRowCollection selectedRows = new ListSelectedRowCollection();
                    foreach (var dataEntity in dataEntities)
                    {
                        var orderEntity = ((DataEntityBase)dataEntity.DataEntity).Parent as DynamicObject;
                        if (orderEntity != null)
                        {
                            ListSelectedRow rowData = new ListSelectedRow(orderEntity.GetDynamicObjectItemValue<string>("Id"), dataEntity.DataEntity.GetDynamicObjectItemValue<string>("Id"), 0, orderEntity.GetDynamicObjectItemValue<string>("FFormId"));
                            selectedRows.Add(rowData);
                        }
                    }
                    // Makes the selected rows available to the service through the option under
                    // this key.
                    iniArgs.Option.SetVariableValue("_BillOperationSelectedRows_", selectedRows);
                }
                // The batch path passes all entities in one call and does not evaluate
                // PreCondition here.
                AppBusinessServiceArgs args = new AppBusinessServiceArgs(ctx, businessInfo, businessInfo, dataEntities, service, dctCustParams)
                {
                    FormOperation = formOperation
                };
                appService.DoActionBatch(args);
            }
        }

        /// <summary>
        /// 创建App级的动态业务服务实例。
        /// 使用已实现此业务规则类型的类创建实例。
        /// 如果无实现类，则自动选择默认的类型创建实例。
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="service"></param>
        private static IAppFormBusinessService CreateAppBusinessServiceInstance(Context ctx, FormBusinessService service)
        {
            // A null service gives a null instance.
            if (service == null)
            {
                return null;
            }
            // 如果已设置此业务规则类型的类名，则加载此类型。
            if (service.ClassName != null)
            {
                // When the type is found, the class needs a parameterless constructor. The "as"
                // cast yields null if the class does not implement IAppFormBusinessService.
                Type type = TypesContainer.GetOrRegister(service.ClassName);
                if (type != null)
                {
                    return Activator.CreateInstance(type) as IAppFormBusinessService;
                }
            }
            // 未设置类名，获取默认类型。
            List<Kingdee.BOS.Core.Metadata.ElementMetadata.FormBusinessServiceType> allActRuleTypes = GetAllFormBusiness(ctx);
            // 如果未设置类名则通过动作类型设置(用于无法自动根据现有类型解析加载的情况)
            if (string.IsNullOrEmpty(service.ClassName))
            {
                // Finds the service type whose Id equals the service's ActionId. Its class name
                // and default raise type are written back onto the service object, so later calls
                // with the same object skip this lookup.
                var ruleType = allActRuleTypes.FirstOrDefault(p => p.Id.Equals(service.ActionId));

                if (ruleType != null)
                {
                    service.ClassName = ruleType.ClassName;
                    service.DefaultRaiseEventType = (RaiseEventType)ruleType.DefaultRaiseType;
                }
            }

            // The default type found above is instantiated; null is returned only when no type
            // can be resolved.
            if (!string.IsNullOrEmpty(service.ClassName))
            {
                Type defaultType = TypesContainer.GetOrRegister(service.ClassName);
                if (defaultType != null)
                {
                    return Activator.CreateInstance(defaultType) as IAppFormBusinessService;
                }
            }
            return null;
        }
        /// <summary>
        /// 获取所有动态业务服务类型
        /// </summary>
        /// <param name="ctx"></param>
        private static List<Kingdee.BOS.Core.Metadata.ElementMetadata.FormBusinessServiceType> GetAllFormBusiness(Context ctx)
        {
            // Fills the static list on the first call and returns the same list on every later
            // call in the process.
            if (_allFormBusinessType == null)
            {
                _allFormBusinessType = new List<Kingdee.BOS.Core.Metadata.ElementMetadata.FormBusinessServiceType>();

                // Loads the metadata of the service-type form, to learn its primary key field and
                // bill number field.
                var meta = AppServiceContext.MetadataService.Load(ctx, "BOS_FormBusinessServiceType", true) as FormMetadata;
                string pkFieldName = meta.BusinessInfo.GetForm().PkFieldName;

                // The query selects only the primary key. Full records are loaded by id in the
                // next steps.
                List<SelectorItemInfo> selitems = new List<SelectorItemInfo>();
                selitems.Add(new SelectorItemInfo(pkFieldName));
                string billNoFiledKey = "";
                Field billNoField = meta.BusinessInfo.GetBillNoField();

                if (billNoField != null)
                {
                    billNoFiledKey = billNoField.Key;
                }
                var dSqlBuilder = new DynamicSqlBuilder(ctx, new QueryInfo(meta.BusinessInfo), "", billNoFiledKey, selitems);
                string sql = dSqlBuilder.BuildSqlForQuery();
                var ids = DBUtils.ExecuteEnumerable(ctx, sql).Select(p => p.GetValue(0));
                // Loads the full records for all ids found, and wraps each DynamicObject as a
                // FormBusinessServiceType.
                var dyObjs = MFGDataManagerUtil.LoadData(ctx, ids, meta.BusinessInfo.GetDynamicObjectType());
                foreach (var item in dyObjs)
                {
                    if (item is DynamicObject)
                    {
                        Kingdee.BOS.Core.Metadata.ElementMetadata.FormBusinessServiceType actType = new Kingdee.BOS.Core.Metadata.ElementMetadata.FormBusinessServiceType(item as DynamicObject);

                        _allFormBusinessType.Add(actType);
                    }
                }
            }

            return _allFormBusinessType;
        }
    }
}
