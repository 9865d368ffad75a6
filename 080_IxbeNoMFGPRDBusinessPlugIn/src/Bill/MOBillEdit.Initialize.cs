/*
 * Sets up the production order bill form and adjusts its tracking results. PreOpenForm runs before
 * the form is built and picks a bill type, either from the stored order or from the user's
 * default, then applies that type's layout. OnBillInitialize and OnInitialize set up the view:
 * they change a rounding type, create the business service, set the isOpenBill and isOnInitialize
 * flags, and register dependency rules that route header and tree-entry field changes to the
 * handlers below. OnShowTrackResult rewrites route tracking toward feed, return and in-stock bills
 * into production order entry ids. The isCopyRow field is read and reset in SetInstockOwnerId.
 */
using Kingdee.BOS;
using Kingdee.BOS.Authentication;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.BillTrack;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.BaseData;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Web;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.Common;
using IxbeNo.MFG.Common.BusinessEntity.BD;
using IxbeNo.MFG.Common.BusinessEntity.ENG;
using IxbeNo.MFG.Common.BusinessEntity.PRD;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using IxbeNo.MFG.ServiceHelper.PRD;
using IxbeNo.Core.MFG;

using IxbeNo.MFG.Common.BusinessEntity.PRD;//引用任务单的实体层命名空间
using IxbeNo.Core.MFG.Utils;
using Kingdee.BOS.Core.Const;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.WebApi.Client;
using Kingdee.BOS.WebApi.ServicesStub;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Log;
using Kingdee.BOS.ServiceHelper.Excel;
using Kingdee.BOS.Core.Msg;
using IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand;
using IxbeNo.Core.MFG.ENG.BomExpand;
using IxbeNo.Core.MFG.ENG.ParamOption;
using Kingdee.BOS.Msg;
using static IxbeNo.Core.MFG.EnumConst.Enums;
namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    public partial class MOBillEdit : BaseControlEdit
    {
        /// <summary>
        /// 界面追踪返回页面处理
        /// </summary>
        /// <param name="e"></param>
        public override void OnShowTrackResult(ShowTrackResultEventArgs e)
        {
            //V7.3支持任务聚合，切换已执行时需要处理"关联业务"计算逻辑
            base.OnShowTrackResult(e);
            // Only route tracking is rewritten; other track operations keep the base result.
            if (e.TrackOperation != FormOperationEnum.Route)
            {
                return;
            }
            // Form keys are compared ignoring case, so any casing of these three targets takes
            // this branch.
            if (e.TargetFormKey.EqualsIgnoreCase("PRD_FeedMtrl") || e.TargetFormKey.EqualsIgnoreCase("PRD_ReturnMtrl") ||
                e.TargetFormKey.EqualsIgnoreCase("PRD_INSTOCK"))
            {
                // The "as" cast yields null when the result is not a BillNode, and that null is
                // passed on to GetReplacedTrackResult.
                var trackNode = e.TrackResult as BillNode;

                //获取替换关系
                var replaceRelation = e.ReplaceRelations.Where(o => o.TargetFormId.EqualsIgnoreCase(e.TargetFormKey))
                    .FirstOrDefault();
                // If the target form has no replace relation, or the relation carries no linked
                // ids, the base tracking result is left as it is.
                if (replaceRelation.IsNullOrEmpty() || replaceRelation.TargetLinkId.IsNullOrEmptyOrWhiteSpace())
                    return;
                //生产任务单单据追溯到  补料申请单，退料申请单的时候,  关联业务的类型需要特殊处理, 所以传进去
                var billIds = replaceRelation.TargetLinkId.Select(o => Convert.ToInt64(o)).ToList();
                var tempMoEntryIds = new List<long>();

                // The SelectByBillId user parameter decides how the linked ids are read: when true
                // they are order header FIDs and are expanded to tree entry ids below; when false
                // (the default) they are taken directly as entry ids.
                var selectById = MFGBillUtil.GetUserParam<bool>(this.View, "SelectByBillId", false);
                if (selectById)
                {
                    //转换任务单结果
                    var requireIds = new QueryBuilderParemeter()
                    {
                        FormId = "PRD_MO",
                        SelectItems = SelectorItemInfo.CreateItems("FTreeEntity_FEntryId")
                    };
                    // Joins the order's FID to the split id list bound to @id, so the query
                    // returns one row per tree entry of every listed order.
                    requireIds.ExtJoinTables.Add(new ExtJoinTableDescription()
                    {
                        FieldName = "FID",
                        ScourceKey = "FID",
                        TableName = "table(fn_StrSplit(@id,',',1))",
                        TableNameAs = "ts"
                    });
                    // The ids are de-duplicated before binding; for example, linked ids [5, 5, 7]
                    // are passed as [5, 7].
                    List<SqlParam> profilePath = new List<SqlParam>
                    {
                        new SqlParam("@id", KDDbType.udt_inttable, billIds.Distinct().ToArray())
                    };
                    // Runs the joined query in the view's context; an empty result leaves
                    // tempMoEntryIds empty.
                    var result = QueryServiceHelper.GetDynamicObjectCollection(this.Context, requireIds, profilePath);
                    //转换id集合
                    if (!result.IsEmpty())
                    {
                        // An entry id that is missing or cannot be converted becomes 0 through
                        // ConvertTo's fallback.
                        tempMoEntryIds.AddRange(result.Select(x => x["FTreeEntity_FEntryId"].ConvertTo<long>(0)));
                    }
                }
                else
                {
                    // Here the linked ids are used unchanged, including any duplicates.
                    tempMoEntryIds.AddRange(billIds);
                }

                //设置追溯界面返回结果
                e.TrackResult = GetReplacedTrackResult(trackNode, tempMoEntryIds, "PRD_MO", e.TargetFormKey);
            }
        }

        /// <summary>
        /// Runs before the form is created and sets only e.OpenParameter.LayoutId, taken from the
        /// chosen bill type's layout solution.
        /// </summary>
        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            var para = (Kingdee.BOS.Core.Bill.BillOpenParameter)e.OpenParameter;
            if (para.CreateFrom == CreateFrom.Edition)
                return;
            // When the caller has already given a default bill type, the layout is not touched.
            if (para.DefaultBillTypeId != null)
                return;
            //给单据的单据类型赋值
            var obj = e.OpenParameter.FormMetaData.BusinessInfo.GetBillTypeField();
            //默认单据类型
            var defaultBillType = obj.GetDefaultBillTypeInfo();

            BillOpenParameter parameter = e.OpenParameter as BillOpenParameter;

            //根据id的状态 找到需要设置的 单据类型
            if (!parameter.PkValue.IsNullOrEmptyOrWhiteSpace())
            {
                // Opening an existing order: read its stored FBillType by FID so the form opens
                // with that type's layout.
                var queryBuilderParameter = new QueryBuilderParemeter()
                {
                    FormId = "PRD_MO",
                    SelectItems = SelectorItemInfo.CreateItems("FBillType"),
                    FilterClauseWihtKey = string.Format("FID=@moid")
                };
                // PkValue is bound as an Int64 parameter for @moid.
                queryBuilderParameter.SqlParams.Add(new SqlParam("@moid", KDDbType.Int64, parameter.PkValue));
                var qureyBills = QueryServiceHelper.GetDynamicObjectCollection(e.Context, queryBuilderParameter);
                if (!qureyBills.IsEmpty())
                {
                    var doQueryBill = qureyBills.FirstOrDefault();
                    var billType = doQueryBill.GetDynamicValue<string>("FBillType", default(string));
                    // Matches the stored type against the Id values in BillTypeInfo, ignoring
                    // case; if nothing matches, defaultBillType becomes null and the layout stays
                    // unchanged.
                    defaultBillType = obj.BillTypeInfo.Where(x => x.GetDynamicValue<string>("Id", default(string)).EqualsIgnoreCase(billType)).FirstOrDefault();
                }
            }
            else if (e.OpenParameter.Status == OperationStatus.ADDNEW)//新增
            {
                // New bill: load the bill parameter form metadata and the current user's PRD_MO
                // parameters.
                var formMetadata = (FormMetadata)MetaDataServiceHelper.Load(e.Context, "PRD_MO_BILLPARAM");//加载单据参数表
                var billParam = UserParamterServiceHelper.Load(e.Context, formMetadata.BusinessInfo, e.Context.UserId, "PRD_MO", "UserParameter");//加载用户参数
               //拆成多个如果关闭就拆到单据类型 1打开1关闭
                var singleKeep = Convert.ToBoolean(SystemParameterServiceHelper.GetParamter(e.Context, 0, 0, "MFG_ProducutonParameter", "CloseBillType", 0));
                //如果作业级没有设置 按照用户级来设置
                if (!singleKeep && billParam != null)
                {
                    // Reached only when the CloseBillType production parameter is false and user
                    // parameters exist; otherwise the metadata default bill type remains.
                    var billTypeEnabelEntitys = billParam.GetDynamicObjectItemValue("BillTypeEntity", default(DynamicObjectCollection));
                    if (!billTypeEnabelEntitys.IsEmpty())
                    {
                        //获取是否默认
                        var doDefaultBillType =
                            billTypeEnabelEntitys.Where(item => Convert.ToBoolean(item["ISDEFAULT"]) && !Convert.ToBoolean(item["ISHIDDEN"])).FirstOrDefault();
                        // The first row that is marked default and is not hidden wins; for rows [A
                        // default hidden, B default shown], B is chosen.
                        if (doDefaultBillType != null)//说明未设置隐藏切已设置默认
                        {
                            defaultBillType = obj.BillTypeInfo.Where(x => x.GetDynamicValue<string>("Id", default(string)).EqualsIgnoreCase(doDefaultBillType.GetDynamicValue<string>("BILLTYPEID", default(string)))).FirstOrDefault();
                        }
                    }
                }
            }
            // The layout changes only when a bill type was resolved and its LayoutSolution_Id is
            // not blank.
            if (defaultBillType != null)
            {
                var solution = defaultBillType.GetDynamicValue<string>("LayoutSolution_Id", default(string));
                if (!solution.IsNullOrEmptyOrWhiteSpace())
                {
                    e.OpenParameter.LayoutId = solution;
                }
            }
        }

        /// <summary>
        /// 界面初始化事件：设置精度类型
        /// </summary>
        /// <param name="e"></param>
        public override void OnBillInitialize(BillInitializeEventArgs e)
        {
            // The base initialization runs first, and the flag is set after it.
            base.OnBillInitialize(e);

            isOpenBill = true;

            // The field is looked up in this view's business info; if FYieldQty is missing or is
            // not a QtyField, the rounding type is left alone.
            QtyField fieldYieldQty = ((IDynamicFormView)View).BusinessInfo.GetField("FYieldQty") as QtyField;
            if (fieldYieldQty != null)
            {
                fieldYieldQty.RoundType = 3;
            }
        }

        /// <summary>
        /// 初始化业务能力服务，注册界面依赖规则
        /// </summary>
        public override void OnInitialize(InitializeEventArgs e)
        {
            // The base initialization must finish before rules are added to View.RuleContainer.
            base.OnInitialize(e);

            //业务能力服务初始化
            this.defaultFormBusinessService = new DefaultFormBusinessService();
            // The business service is bound to this view and stored on the instance for later use.
            this.defaultFormBusinessService.Initialize(((IDynamicFormView)View));

            isOnInitialize = true;

            // Recalculates calendar dates for main-product rows that have a material when
            // workshop, production org, material or planned start changes, provided the header has
            // a workshop or a production org.
            View.RuleContainer.AddPluginRule<MoBillView.TreeEntity>("FTreeEntity", RaiseEventType.PropertyChanged,
            (Action<IDynamicFormView,object,IEnumerable<MoBillView.TreeEntity>>)CalcDateWithCalendar, (row) => {
                return row.ProductType == ((int)Enu_MO_PrdType.MainPrdType).ToString() &&
                 row.MaterialId_Id != default(long) && (row.Parent.WorkShopID_Id != default(long) || row.Parent.PrdOrgId_Id != default(long));
            }, "FWorkShopID",
            "FPrdOrgId",
            "FMaterialId", "FPlanStartDate");

            // The same date handler also fires on base-unit quantity changes, but only when the
            // first VarLeadTime in the material's plan list is positive.
            View.RuleContainer.AddPluginRule<MoBillView.TreeEntity>("FTreeEntity", RaiseEventType.PropertyChanged,
            (Action<IDynamicFormView,object,IEnumerable<MoBillView.TreeEntity>>)CalcDateWithCalendar, (row) => {
                return row.ProductType == ((int)Enu_MO_PrdType.MainPrdType).ToString() &&
                 row.MaterialId_Id != default(long)
                 && Convert.ToInt32(row.MaterialId.MaterialPlanList.DataEntities.GetDynamicObjectColumnValues<Int32>("VarLeadTime")[0]) > 0
                 //WorkShopID_Id：车间  PrdOrgId_Id 生产组织
                 && (row.Parent.WorkShopID_Id != default(long) || row.Parent.PrdOrgId_Id != default(long));
            }, "FBaseUnitQty"
            );
            // SetFieldLock runs against the whole bill view whenever material or requirement type
            // changes on an entry row.
            View.RuleContainer.AddPluginRule<MoBillView>("FTreeEntity", RaiseEventType.PropertyChanged, SetFieldLock, "FMaterialId", "FReqType");
            // Stock and location are reset when a row's material or stock-in org changes.
            base.View.RuleContainer.AddPluginRule("FTreeEntity", RaiseEventType.PropertyChanged, ReSetStockAndLoc, "FMaterialId", "FStockInOrgId");
            // The header org rules below update the in-stock owner on entry rows: one reacts to
            // production org changes and one to entrusting org changes.
            base.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.PropertyChanged, SetOwnerIdWhenPrdOrgChanged, "FPrdOrgId");
            base.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.PropertyChanged, SetOwnerIdWhenEnTrustOrgIdChanged, "FEnTrustOrgId");
            // Initialize is included alongside PropertyChanged, so the entrusting-org handler also
            // runs when the bill loads, not only when FIsEnTrust is edited.
            base.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.Initialize | RaiseEventType.PropertyChanged, SetEnTrustOrgIdWhenIsEntrustChanged, "FIsEnTrust");
            // Toggling backflush on a child row copies or clears its BOM through SetCopyBomId.
            View.RuleContainer.AddPluginRule("FTreeEntity", RaiseEventType.PropertyChanged, SetCopyBomId, "FISBACKFLUSH");

            View.RuleContainer.AddPluginRule<MoBillView>("FBillHead", RaiseEventType.PropertyChanged, ChangePlannerId, "FPlannerID");
            // Fires on row copy rather than on a field change, so copied rows get their owner set
            // through SetInstockOwnerId.
            base.View.RuleContainer.AddPluginRule("FTreeEntity", RaiseEventType.DynamicRowCopy, SetInstockOwnerId);
            base.View.RuleContainer.AddPluginRule("FTreeEntity", RaiseEventType.PropertyChanged, SetIsEnableSchedule, "FMaterialId");
        }

        /// <summary>
        /// 变化计划员，更新班组
        /// </summary>
        /// <param name="moOrder">生产任务单</param>
        private void ChangePlannerId(MoBillView moOrder)
        {
            // The "||" means the block runs when either the planner object or its id is set.
            if (moOrder.PlannerID != null || moOrder.PlannerID_Id != default(long))
            {
                //获取计划员master的列表
                DynamicObject dybillobj = MFGBillUtil.GetValue<DynamicObject>(this.View.Model, "FPlannerID");
                // The planner's entry rows hold operator groups; with no rows, the work group is
                // left unchanged.
                DynamicObjectCollection items = dybillobj.GetDynamicValue<DynamicObjectCollection>("BD_PLANNERENTRY", null);
                if (items.IsEmpty())
                {
                    return;
                }
                foreach (DynamicObject item in items)
                {
                    // The first row flagged ISDEFAULT sets the work group; if no row is flagged,
                    // the current work group stays.
                    var isDefault = item.GetDynamicValue<bool>("ISDEFAULT", false);
                    if (isDefault) {
                        moOrder.WorkGroupId_Id = item.GetDynamicValue<long>("OPERATORGROUPID_Id", 0);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 修改生产组织更新货主
        /// </summary>
        private void SetOwnerIdWhenPrdOrgChanged(DynamicObject dataEntity, object row)
        {
            // Entrusted bills take their owner from the entrusting org instead, handled by
            // SetOwnerIdWhenEnTrustOrgIdChanged.
            if (IsEnTrust())
            {
                return;
            }
            // A missing production org converts to 0, and that 0 is written to the matching rows.
            long prdOrgId = this.Model.DataObject["PrdOrgId_Id"].ConvertTo<long>(0);
            int rows = this.Model.GetEntryRowCount("FTreeEntity");
            // Only rows whose in-stock owner type is BD_OwnerOrg are updated; for types
            // [BD_OwnerOrg, other, BD_OwnerOrg], rows 0 and 2 get prdOrgId.
            for (int i = 0; i < rows; i++)
            {
                var ownerType= this.Model.GetValue("FInStockOwnerTypeId",i).ConvertTo<string>("");
                if (ownerType != "BD_OwnerOrg") {
                    continue;
                }
                this.Model.SetValue("FInStockOwnerId", prdOrgId, i);
            }
        }
        /// <summary>
        /// 修改委托方更新入库货主
        /// </summary>
        private void SetOwnerIdWhenEnTrustOrgIdChanged(DynamicObject dataEntity, object row)
        {
            // This is the mirror of the production-org handler and acts only on entrusted bills.
            if (!IsEnTrust())
            {
                return;
            }
            long enTrustOrgId = this.Model.DataObject["EnTrustOrgId_Id"].ConvertTo<long>(0);
            int rows = this.Model.GetEntryRowCount("FTreeEntity");
            for (int i = 0; i < rows; i++)
            {
                var ownerType = this.Model.GetValue("FInStockOwnerTypeId", i).ConvertTo<string>("");
                if (ownerType != "BD_OwnerOrg")
                {
                    continue;
                }
                // Rows whose owner type is not BD_OwnerOrg keep their current owner.
                this.Model.SetValue("FInStockOwnerId", enTrustOrgId, i);
            }
        }

        private void SetCopyBomId(DynamicObject dataEntity, object row)
        {
            // Main-product rows keep their own BOM; only child rows are handled here.
            if (dataEntity["ProductType"].ToString().Equals(((int)Enu_MO_PrdType.MainPrdType).ToString()))
            {
                return;
            }
            var isBackflush= dataEntity.GetDynamicValue<bool>("ISBACKFLUSH",false);
            Field field = ((IDynamicFormView)this.View).BusinessInfo.GetField("FBomId");
            //不是倒冲时取父项行的BOM，倒冲时清空BOM
            if (!isBackflush)
            {
                // The parent row is found by matching its RowId text against this row's
                // ParentRowId.
                string parentRowId = dataEntity["ParentRowId"].ToString();
                DynamicObjectCollection rows = base.View.Model.DataObject["TreeEntity"] as DynamicObjectCollection;
                DynamicObject pRow = rows.FirstOrDefault(p => p["RowId"].ToString().Equals(parentRowId));
                // A row whose parent is not found in TreeEntity is left unchanged.
                if (pRow == null)
                {
                    return;
                }

                long pBomId = pRow.GetDynamicValue<long>("BomId_Id",0);
                // A parent without a BOM gives 0, which also clears the child's BOM.
                base.View.Model.SetValue(field, dataEntity, pBomId);
            }
            else
            {
                // Backflushed rows get 0 as their BOM id.
                base.View.Model.SetValue(field, dataEntity, 0);
            }
        }

        private void SetInstockOwnerId(DynamicObject dataEntity, object row)
        {
            // A copied row on a bill that is not entrusted gets the production org as owner on the
            // current entry row, unless isCopyRow is set.
            if (!(bool)((dynamic)row).FIsEnTrust && !isCopyRow) {
                var rowIndex= this.Model.GetEntryCurrentRowIndex("FTreeEntity");
                this.Model.SetValue("FInStockOwnerId",MFGBillUtil.GetValue<long>(this.Model, "FPrdOrgId"),rowIndex);
            } 
            // The flag is cleared on every call, so a set flag skips the owner update for one copy
            // only.
            isCopyRow = false;
        }
    }
}
