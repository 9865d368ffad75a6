/*
 * Builds the organization lookup filters for plan order fields, opens the demand source document
 * of a plan order, maps release types to a rate key, a BOM filter and a BOM function code, and
 * reapplies a supply organization change. Candidate organization ids become an integer table
 * parameter that is inner-joined on FORGID, so the lookup lists only those organizations.
 * HandleSupplyOrgChange writes the new supply org, calls SetReleaseTypeItems, SetSupplyMaterialId,
 * SetReleaseType and SetBillHeadOwner4Change in that order, then saves. The save goes through the
 * BOM reserve conversion service when a BOM is set, and through a plain save otherwise.
 * SetReleaseType depends on the shared displayItems collection to decide whether its chosen
 * release type is kept.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using static IxbeNo.Core.MFG.EnumConst.Enums;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill
{
    public partial class PlanOrderEdit : AbstractMFGBillPlugIn
    {
        /// <summary>
        /// Works out which organizations the number-entry lookup may accept: those related by plan
        /// relation to both the demand org and the supply org. Each org is looked up with the flag
        /// true and with the flag false, and the org itself is added. Example: demand org 1 with
        /// relations {2,3} and supply org 5 with relations {3,1} gives {2,3,1} and {3,1,5}, so the
        /// result is {3,1}.
        /// </summary>
        private void GetInStockOrgFilter4F7(BeforeSetItemValueByNumberArgs e, long demandOrgId, long supplyOrgId)
        {
            List<long> childsAndSelfOrg = PLNCommonServiceHelper.GetOrgByPlanRelation(base.Context, demandOrgId, true);
            List<long> parentOrgIds = PLNCommonServiceHelper.GetOrgByPlanRelation(base.Context, demandOrgId, false);
            List<long> supplyOrgRalationOrg = PLNCommonServiceHelper.GetOrgByPlanRelation(base.Context, supplyOrgId, true);
            List<long> parentsSupplyOrg = PLNCommonServiceHelper.GetOrgByPlanRelation(base.Context, supplyOrgId, false);
            // The lists returned by the service are extended in place. Adding the org's own id
            // lets the demand org or the supply org itself pass the intersection.
            childsAndSelfOrg.AddRange(parentOrgIds);
            childsAndSelfOrg.Add(demandOrgId);
            supplyOrgRalationOrg.AddRange(parentsSupplyOrg);
            supplyOrgRalationOrg.Add(supplyOrgId);
            // The intersection can still hold repeats when an id came back from both lookups, so
            // Distinct is applied when the parameter is built.
            List<long> filter = childsAndSelfOrg.Where(o => supplyOrgRalationOrg.Contains(o)).ToList();
            if (filter.Count() > 0)
            {
                #region 过滤条件为可建计划订单的组织，使用临时表进行查询
                // The inner join against the split @FID table drops every row whose FORGID is not
                // in the candidate list.
                e.QueryBuilderParemeter.ExtJoinTables.Add(new ExtJoinTableDescription
                {
                    FieldName = "FID",
                    JoinOption = QueryBuilderParemeter.JoinOption.InnerJoin,
                    ScourceKey = "FORGID",
                    TableName = "table(fn_StrSplit(@FID,',',1))",
                    TableNameAs = "Tmp"
                });
                SqlParam param = new SqlParam("@FID", KDDbType.udt_inttable, filter.Distinct().ToArray());
                e.QueryBuilderParemeter.SqlParams.Add(param);
                #endregion
            }
            else
            {
                // An empty intersection must show nothing, so an always-false condition is used
                // instead of leaving the lookup unfiltered.
                e.Filter = " 1=0 ";
            }
        } 
        

        /// <summary>
        /// 业务流程：需求订单=》计划订单基础资料F7添加额外过滤条件
        ///  变更的业务组织为需求订单销售订单中的”需求组织”;允许变更的业务组织范围：有业务流程关系的[计划员]计划组织到供应组织(物料的变更供应组织)，并且具有需求组织和供应组织的下级
        /// </summary>
        /// <param name="e"></param>
        /// <param name="supplyOrgId"></param>
        private void GetChildSupplyOrgIdFilter(BeforeF7SelectEventArgs e, long supplyOrgId)
        {
            // Candidate list starts with the supply org itself, then takes the orgs found through
            // business relations in both directions for the codes below.
            List<string> bizCodes = new List<string>();
            List<long> filter = new List<long> { supplyOrgId };
            // All five codes are passed to both relation lookups as one set.
            bizCodes.Add("102");
            bizCodes.Add("101");
            bizCodes.Add("103");
            bizCodes.Add("104");
            bizCodes.Add("109");
            List<long> childSupplyOrgIds = PLNCommonServiceHelper.GetOrgByBizRelation(Context, supplyOrgId, bizCodes, true);
            List<long> parentSupplyOrgIds = PLNCommonServiceHelper.GetOrgByBizRelation(Context, supplyOrgId, bizCodes, false);
            #region 添加联查条件
            filter.AddRange(childSupplyOrgIds);
            filter.AddRange(parentSupplyOrgIds);
            // Only list-style lookups receive the join. Other show parameters are left unchanged.
            if (e.DynamicFormShowParameter is ListShowParameter)
            {
                var listParas = e.DynamicFormShowParameter as ListShowParameter;
                // Both collections are replaced, not appended to, so any join tables or SQL
                // parameters already on the list parameter are discarded.
                listParas.ExtJoinTables = new List<ExtJoinTableDescription>();
                listParas.SqlParams = new List<SqlParam>();
                if (filter.Distinct().Count() > 0)
                {
                    listParas.ExtJoinTables.Add(new ExtJoinTableDescription
                    {
                        FieldName = "FID",
                        JoinOption = QueryBuilderParemeter.JoinOption.InnerJoin,
                        ScourceKey = "FORGID",
                        TableName = "table(fn_StrSplit(@FID,',',1))",
                        TableNameAs = "Tmp"
                    });
                    // Distinct collapses an org returned by both the child and parent lookups.
                    SqlParam param = new SqlParam("@FID", KDDbType.udt_inttable, filter.Distinct().ToArray());
                    listParas.SqlParams.Add(param);
                }
                else
                {
                    listParas.ListFilterParameter.Filter = " 1=0 ";
                } 
            }
            #endregion

        }

        #region 公共方法

        /// <summary>
        /// 显示关联第一个订单[销售订单 预测单 需求单 安全库存 生产订单 采购申请单]
        /// </summary>
        private void ShowSaleOrderBill()
        {
            // Both the demand type code and the source id are needed. If either is missing, the
            // method returns without a message.
            string filedDemandType = MFGBillUtil.GetValue<string>(this.View.Model, "FDemandType");
            long saleOrderId = MFGBillUtil.GetValue<long>(this.View.Model, "FSaleOrderId");
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(filedDemandType) || saleOrderId <= 0)
                return;
            // Each demand type code maps to form id, table, number field and key field. Only the
            // form id and key field are read below, and type "4" keys on FMaterialId instead of
            // FID.
            Dictionary<string, Tuple<string, string, string, string>> checkFeildDic = new Dictionary<string, Tuple<string, string, string, string>>
            {
                {"1", new Tuple<string, string, string, string>("SAL_SaleOrder", "T_SAL_ORDER", "FBillNo", "FID")},
                {"2", new Tuple<string, string, string, string>("PLN_FORECAST", "T_PLN_FORECAST", "FBillNo", "FID")},
                {"3", new Tuple<string, string, string, string>("PLN_REQUIREMENTORDER", "T_PLN_REQUIREMENTORDER", "FBillNo", "FID")},
                {"4", new Tuple<string, string, string, string>("BD_SAFESTOCKBILL", "BD_SAFESTOCKBILL", "FNumber", "FMaterialId")},
                {"5", new Tuple<string, string, string, string>("PRD_MO", "T_PRD_MO", "FBillNo", "FID")},
                {"6", new Tuple<string, string, string, string>("SUB_SUBREQORDER", "T_SUB_REQORDER", "FBillNo", "FID")},
                {"7", new Tuple<string, string, string, string>("PLN_PLANORDER", "T_PLN_PLANORDER", "FBillNo", "FID")}
            };
            Tuple<string, string, string, string> strFormID = null;
            // A demand type code not in the map leaves the method doing nothing.
            var tryResult=checkFeildDic.TryGetValue(filedDemandType, out strFormID);
            
            if (tryResult)
            {
                // Example: demand type "5" with id 1001 queries PRD_MO with the filter "FID=1001".
                QueryBuilderParemeter qpm = new QueryBuilderParemeter()
                {
                    FormId = strFormID.Item1,
                    SelectItems =SelectorItemInfo.CreateItems(strFormID.Item4),
                    FilterClauseWihtKey = string.Format("{0}={1}", strFormID.Item4, saleOrderId)
                };
                // The query confirms that the source record still exists before a form is opened
                // for it.
                DynamicObjectCollection dyCol = QueryServiceHelper.GetDynamicObjectCollection(this.Context, qpm, null);
                if (dyCol.IsEmpty())
                {
                    string message = string.Format("{0}", ResManager.LoadKDString("您要读取的数据在系统中不存在,可能已经被删除！", "015099000029314", SubSystemType.MFG));
                    this.View.ShowMessage(message, MessageBoxType.Notice);
                    return;
                }
                // The key is read back as a string because the permission helper takes the bill id
                // in that form.
                string billId = dyCol.FirstOrDefault().GetDynamicValue<string>(strFormID.Item4);
                string permName = string.Empty;
                // A null parameter means the form cannot be opened for this user. permName then
                // carries the text that is shown instead.
                var param = MFGCommonUtil.CreateBillShowParameterByPermission(this.Context, strFormID.Item1, billId, out permName);
                if (param != null)
                {
                    this.View.ShowForm(param);
                }
                else
                {
                    this.View.ShowMessage(permName, MessageBoxType.Notice);
                }
            }
        }



        /// <summary>
        /// 根据业务流程配置返回对应工厂设置需求表达式字段
        /// </summary>
        /// <param name="releaseType"></param>
        /// <returns></returns>
        private string GetValidationFieldKey(string releaseType)
        {
            // When parsing fails, verificationType holds the enum's default value. Unless that
            // value matches a case, the result is an empty key.
            string validationFieldKey = string.Empty;
            Enum.TryParse(releaseType, out Enu_ReleaseType verificationType);
            switch (verificationType)
            {
                case Enu_ReleaseType.PurChase:
                    // The three production release types share PRDRate, purchase uses PurRate and
                    // subcontract uses SubRate.
                    validationFieldKey = "PurRate";
                    break;
                case Enu_ReleaseType.MoOrder:
                    validationFieldKey = "PRDRate";
                    break;
                case Enu_ReleaseType.SubReqOrder:
                    validationFieldKey = "SubRate";
                    break;
                case Enu_ReleaseType.ProductByFill:
                    validationFieldKey = "PRDRate";
                    break;
                case Enu_ReleaseType.ProductByFeed:
                    validationFieldKey = "PRDRate";
                    break;
                default:
                    break;
            }
            return validationFieldKey;
        }



        /// <summary>
        /// 根据业务流程配置返回对应的BOM类型过滤条件
        /// </summary>
        /// <param name="releaseType"></param>
        /// <returns></returns>
        private string GetFilterByReleaseType(string releaseType)
        {
            // Parsing behaves as in GetValidationFieldKey. Purchase filters on BOM category only,
            // and the other types also restrict BOM use to one specific code or '99'.
            string filter = string.Empty;
            Enum.TryParse(releaseType, out Enu_ReleaseType verificationType);
            switch (verificationType)
            {
                case Enu_ReleaseType.PurChase:
                    filter = "FBOMCATEGORY='1'";
                    break;
                case Enu_ReleaseType.MoOrder:
                    filter = "FBOMCATEGORY='1' AND (FBOMUSE='2' OR FBOMUSE ='99')";
                    break;
                case Enu_ReleaseType.SubReqOrder:
                    filter = "FBOMCATEGORY='1' AND (FBOMUSE='3' OR FBOMUSE ='99')";
                    break;
                case Enu_ReleaseType.ProductByFill:
                    filter= "FBOMCATEGORY='1' AND (FBOMUSE='2' OR FBOMUSE ='99')";
                    break;
                case Enu_ReleaseType.ProductByFeed:
                    filter = "FBOMCATEGORY='1' AND (FBOMUSE='2' OR FBOMUSE ='99')";
                    break;
                default:
                    break;
            }
            return filter;
        }


        /// <summary>
        /// 根据业务流程配置返回对应BOM的功能位
        /// </summary>
        /// <param name="releaseType"></param>
        /// <returns></returns>
        private string GetFunctionByReleaseType(string releaseType)
        {
            string function = string.Empty;
            // Unlike the two methods above, a parse failure returns the empty string explicitly.
            if (!Enum.TryParse(releaseType, out Enu_ReleaseType verificationType))
            {
                return function;
            }

            switch (verificationType)
            {
                // The same codes are tested against the supply org's OrgFunctions in
                // SetReleaseType: "104" leads to production types and "102" to purchase.
                case Enu_ReleaseType.MoOrder:
                case Enu_ReleaseType.SubReqOrder:
                case Enu_ReleaseType.ProductByFill:
                case Enu_ReleaseType.ProductByFeed:
                    function = "104";
                    break;
                case Enu_ReleaseType.PurChase:
                    function = "102";
                    break;
                default:
                    break;
            }
            return function;
        }

        /// <summary>
        /// 把两个过滤条件拼接在一起
        /// </summary>
        /// <param name="strFilter1"></param>
        /// <param name="strFilter2"></param>
        /// <param name="oper">"OR","AND"</param>
        /// <returns></returns>
        private string SqlConnect(string strFilter1, string strFilter2, string oper)
        {
            // An empty side returns the other side unchanged. Example: ("A=1", "", "AND") gives
            // "A=1", and ("A=1", "B=2", "OR") gives "A=1 OR B=2". No parentheses are added, so
            // mixing operators leaves precedence to SQL.
            if (string.IsNullOrWhiteSpace(strFilter1))
            {
                return strFilter2;
            }
            if (string.IsNullOrWhiteSpace(strFilter2))
            {
                return strFilter1;
            }
            return strFilter1 + " " + oper + " " + strFilter2;
        }

        /// <summary>
        /// 单工厂/多工厂计划过滤谓词-行
        /// </summary>
        /// <param name="dynamicObject"></param>
        /// <param name="isSingle"></param>
        /// <returns></returns>
        bool SinglePlanFinishDatePredicate(dynamic dynamicObject, bool isSingle)
        {
            // The dynamic argument is taken as a BOSDynamicRow, and its active object is cast to
            // the plan order view.
            BOSDynamicRow row = dynamicObject;
            PlanOrderBillView ent = (PlanOrderBillView)row.ActiveObject;
            // A row counts as single-factory when demand and supply org are the same. isSingle
            // selects those rows, and false selects rows whose orgs differ.
            bool isSinglePlan = ent.DemandOrgId_Id == ent.SupplyOrgId_Id;
            if (!isSingle)
            {
                return !isSinglePlan;
            }
            return isSinglePlan;
        }

        #endregion
        
        #region 

        

        /// <summary>
        /// 处理供给组织修改后的值影响
        /// </summary>
        /// <param name="newSupplyOrgInfo"></param>
        private void HandleSupplyOrgChange(DynamicObject newSupplyOrgInfo)
        {
            // The new supply org is written between BeginIniti and EndIniti, and the data object
            // captured there is passed to the follow-up setters.
            this.View.Model.BeginIniti();
            this.View.Model.SetValue("FSupplyOrgId", newSupplyOrgInfo["Id"]);
            DynamicObject dyObj = this.View.Model.DataObject;
            this.View.Model.EndIniti();
            // Release type items are rebuilt before SetReleaseType, because SetReleaseType checks
            // its result against displayItems.
            SetReleaseTypeItems(dyObj);
            SetSupplyMaterialId(dyObj);
            SetReleaseType();
            SetBillHeadOwner4Change(dyObj);
            // The BOM id read after the setters run decides which save path is taken.
            long bomId = MFGBillUtil.GetValue<long>(this.Model, "FBomId");
            #region 调用计划订单服务，变更相关的单据转换服务
            if (bomId > 0)
            {
                // With a BOM set, the plan order service saves the changed order through its
                // reserve conversion.
                IOperationResult result = PlanOrderServiceHelper.SetPLBomReserveConvert(base.Context, new List<DynamicObject>() { this.Model.DataObject });
                if (!result.IsSuccess)
                {
                    StringBuilder errMessage = new StringBuilder();
                    errMessage.AppendLine(ResManager.LoadKDString("变更组织后目标单保存失败，当前界面将退回至变更组织前状态！", "015099000029336", SubSystemType.MFG));
                    if (!result.ValidationErrors.IsEmpty())
                    {
                        foreach (ValidationErrorInfo info in result.ValidationErrors)
                        {
                            errMessage.AppendLine(info.Message);
                        }
                    }
                    this.View.ShowMessage(errMessage.ToString(), MessageBoxType.Notice);
                    // On failure, the validation messages are listed and the view is refreshed,
                    // which the message text describes as returning the screen to its state before
                    // the org change.
                    this.View.Refresh();
                    return;
                }
            }
            else
            {
                // Without a BOM, the order is saved directly with warnings ignored. The two option
                // variables are set to true, and their names are used as they stand.
                OperateOption option = OperateOption.Create();
                OperateOptionUtils.SetIgnoreWarning(option, true);
                option.SetVariableValue("IgnoreReserveLinkChangeService", true);
                option.SetVariableValue("IgnoreSetPlanOrder", true);
                IOperationResult result = BusinessDataServiceHelper.Save(this.View.Context, this.View.BusinessInfo, new DynamicObject[] { this.View.Model.DataObject }, option);
                if (!result.IsSuccess)
                {
                    StringBuilder errMessage = new StringBuilder();
                    errMessage.AppendLine(ResManager.LoadKDString("变更组织后目标单保存失败，当前界面将退回至变更组织前状态！", "015099000029336", SubSystemType.MFG));
                    if (!result.ValidationErrors.IsEmpty())
                    {
                        foreach (ValidationErrorInfo info in result.ValidationErrors)
                        {
                            errMessage.AppendLine(info.Message);
                        }
                    }
                    this.View.ShowMessage(errMessage.ToString(), MessageBoxType.Notice);
                    this.View.Refresh();
                    return;
                }
            }
            #endregion
            // Head and entry are redrawn only after a successful save. Both failure branches
            // return before this point.
            this.View.UpdateView("FBillHead");
            this.View.UpdateView("FEntity");

        }

        /// <summary>
        /// 判断界面是否编辑转态
        /// </summary>
        /// <returns></returns>
        private bool IsViewEditStatus()
        {
            // Returns true only when the document status is one of these three codes and the view
            // was opened for editing.
            List<string> docStatus = new List<string> { "D", "Z", "A" };
            DynamicObject model = this.View.Model.DataObject;

            if (!docStatus.Contains(model["DocumentStatus"].ToString()))
            {
                return false;
            }
            if (this.View.OpenParameter.Status != OperationStatus.EDIT)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 根据业务模式设置
        /// </summary>
        private void SetReleaseType()
        {
            // Chooses FReleaseType from the supply org's functions and the release material's
            // attributes, then resets it to "0" if it is not among the displayed items.
            PlanOrderBillView poBillView = (PlanOrderBillView)this.View.Model.DataObject;
            #region 限制转工厂计划订单变更选择业务流程范围
            DynamicObject suppryInfo = poBillView.SupplyOrgId;
            // OrgFunctions is tested with string Contains, so a code matches anywhere in the
            // stored text.
            var suppyFunctions = suppryInfo["OrgFunctions"].ToString();
            // Only the web client rebuilds the displayed release types. displayItems is cleared
            // and refilled from the combo's enum items sorted by Seq.
            if (this.Context.ServiceType == WebType.WEB)
            {
                List<DynamicObject> items = new List<DynamicObject>();
                List<string> releaseTypes = new List<string>();
                this.displayItems.Clear();
                ComboField comboField = this.View.BusinessInfo.GetField("FReleaseType") as ComboField;
                DynamicObject enumObject = comboField.EnumObject;
                List<DynamicObject> list = enumObject.GetDynamicObjectItemValue<DynamicObjectCollection>("Items", null).OrderBy((DynamicObject g) => g.GetDynamicObjectItemValue<int>("Seq", 0)).ToList<DynamicObject>();
                SetDisplayItems(suppyFunctions, items, releaseTypes, list);
            }
            #endregion
            // The material starts as the plan order material and is replaced by the supply
            // material when one is set.
            DynamicObject materialObject = poBillView.MaterialId;
            long releaseMtrlId = poBillView.SupplyMaterialId_Id;
            if (releaseMtrlId > 0)//存在发放物料，则取发放物料配置
            {
                materialObject = poBillView.SupplyMaterialId;
            }
            else
            {
                // Without a supply material, the service converts the material for the supply org.
                // The material is loaded only when a converted id comes back.
                long mtrlId = Convert.ToInt64(materialObject["Id"]);
                long supplyId = poBillView.SupplyOrgId_Id;
                if (mtrlId != 0 && supplyId != 0)//不存在指定物料，则转换
                {
                    releaseMtrlId = PlanOrderServiceHelper.GetMtrl(this.Context, supplyId, mtrlId);
                }
                if (releaseMtrlId > 0)
                {
                    FormMetadata meta = MetaDataServiceHelper.Load(this.Context, "BD_MATERIAL", true) as FormMetadata;
                    materialObject = MFGServiceHelper.LoadWithCache(this.Context, new object[] { releaseMtrlId }, meta.BusinessInfo.GetDynamicObjectType()).FirstOrDefault();
                }
            }
            // With no material to inspect, the release type falls back to KdNone.
            if (materialObject == null)
            {
                this.Model.SetValue("FReleaseType", ((int)Enu_ReleaseType.KdNone).ToString());
                return;
            }
            // The first MaterialBase and MaterialProduce rows supply the ERP class, the produce
            // flags and the config type.
            var matBaseObject = materialObject.GetDynamicObjectItemValue<DynamicObjectCollection>("MaterialBase", null).FirstOrDefault();
            var matProduce = materialObject.GetDynamicObjectItemValue<DynamicObjectCollection>("MaterialProduce", null).FirstOrDefault();
            long erpClsId = matBaseObject.GetDynamicObjectItemValue<long>("ErpClsID", 0);
            bool isProduct = matBaseObject.GetDynamicObjectItemValue<bool>("IsProduce", false);
            bool isProductLine = matProduce.GetDynamicObjectItemValue<bool>("IsProductLine", false);
            string configType = matBaseObject.GetDynamicValue("CONFIGTYPE", "");
            #region 算法校验类型:分供应商生产、无算法按照物料配置方式管理
            // These rules run in order and later ones overwrite earlier ones. When none applies,
            // FReleaseType keeps its current value.
            if (suppyFunctions.Contains("102") && erpClsId == 1)
            {
                this.Model.SetValue("FReleaseType", Enu_ReleaseType.PurChase.ToString("d"));
            }
            // Classes 9 and 12 decide by config type: "A" gives MoOrder and "B" gives SubReqOrder.
            List<long> configTypeIds = new List<long>() { 9, 12 };
            if (suppyFunctions.Contains("104"))
            {
                if (erpClsId == 2 || (configTypeIds.Contains(erpClsId) && configType == "A"))
                {
                    this.Model.SetValue("FReleaseType", Enu_ReleaseType.MoOrder.ToString("d"));
                }
                else if (erpClsId == 3 || (configTypeIds.Contains(erpClsId) && configType == "B"))
                {
                    this.Model.SetValue("FReleaseType", Enu_ReleaseType.SubReqOrder.ToString("d"));
                }
                
                // Example: ERP class 2 with IsProduce and IsProductLine both true, under an org
                // whose functions contain "104", first gets MoOrder and then ProductByFeed.
                if (isProduct)
                {
                    //是否存在产线
                    if (isProductLine)
                    {
                        this.Model.SetValue("FReleaseType", Enu_ReleaseType.ProductByFeed.ToString("d"));
                    }
                }
            }

            #endregion


            string releaseType = this.Model.GetValue("FReleaseType").ToString();
            // Outside the web client displayItems may still be empty here, so the items are built
            // from the current order before the check.
            if (displayItems.Count == 0)
            {
                SetReleaseTypeItems(poBillView);
            }
            // A release type the displayed list does not offer is reset to "0".
            if (!displayItems.Contains(releaseType))
            {
                this.Model.SetValue("FReleaseType", "0");
            }
        }
        #endregion
    }
}
