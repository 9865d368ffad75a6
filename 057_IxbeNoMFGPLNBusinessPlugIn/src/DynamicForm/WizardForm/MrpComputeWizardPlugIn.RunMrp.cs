/*
 * Checks the MRP wizard's input and then runs the MRP calculation. CheckBomUnEffectECN gathers BOM
 * ids in one of two ways. If the wizard has entry rows, it forward-expands their BOMs in memory,
 * using source rows from BuildBomExpandSource and options from CreateMemBomExpandOption. If there
 * are no rows, it takes the highest-version BOMs of materials in the plan schema's organizations.
 * It then looks for pending engineering change orders on those BOMs and either calls
 * ExecuteMrpCal, asks the user first, or stops. RunMrp holds flags, a cancellation source and
 * result or error fields that other parts of the class read.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Threading;

using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow;
using Kingdee.BOS.Workflow.Model;
using Kingdee.BOS.Workflow.ServiceHelper;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.ENG;
using IxbeNo.Core.MFG.ENG.BomExpand;
using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.ENG;
using IxbeNo.MFG.ServiceHelper.PLN;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.WizardForm
{
    public partial class MrpComputeWizardPlugIn:Kingdee.BOS.Core.DynamicForm.PlugIn.WizardForm.AbstractWizardFormPlugIn
    {
        //MFG_PLNParam参数中CheckBomUnEffectECN的的值：1运算前工程变更单不检测 2 检测时弹窗提示 3 单据校验未生效工程变更单
        private void CheckBomUnEffectECN()
        {
            // When the profile has no stored value, the default "1" applies, so an unset parameter
            // skips the check.
            string checkType = MFGServiceHelper.GetSystemProfile<string>(this.Context, 0, "MFG_PLNParam", "CheckBomUnEffectECN", "1");
            if (checkType == "1")
            {
                // Returning here skips the BOM expansion and both SQL queries, so mode "1" costs
                // nothing extra.
                this.ExecuteMrpCal();
                return;
            }
            List<long> bomIds = new List<long>();
            //获取单据数据
            Entity entity = this.View.BillBusinessInfo.GetEntryEntity("FEntity");
            // The scope depends on the FEntity rows in the model: if there are rows, only their
            // BOMs are checked; if there are none, the whole plan schema's organizations are
            // scanned.
            var entityDataObject=((Entity)entity).DynamicProperty.GetValue<DynamicObjectCollection>(this.Model.DataObject);
            if (!entityDataObject.IsEmpty())
            {
                //获取物料范围（物料按照BOMId+使用归组）
                Dictionary<long, HashSet<long>> mtrlBomAuxGroups = new Dictionary<long, HashSet<long>>();
                // The source list has one row per distinct material master, BOM and auxiliary
                // property.
                List<DynamicObject> source = this.BuildBomExpandSource(entityDataObject, mtrlBomAuxGroups);

                //组装参数
                MemBomExpandOption memBomExpandOption = this.CreateMemBomExpandOption();
                // The expansion result has a "BomExpandResult" collection with one row per
                // expanded line, and each row carries the BOM it came from.
                DynamicObject memBomExpandResult = BomExpandServiceHelper.ExpandBomForwardMen(((IDynamicFormView)this.View).Context, source, memBomExpandOption);
                DynamicObjectCollection expandResults = memBomExpandResult["BomExpandResult"] as DynamicObjectCollection;
                foreach (DynamicObject expandResult in expandResults)
                {
                    // Some expanded rows carry only the referenced BOM object and no id, so the
                    // object's Id is used instead. Zero ids and duplicates are never added.
                    long bomId = DataEntityExtend.GetDynamicValue<long>(expandResult, "BomId_Id", 0L);
                    if (bomId == 0L)
                    {
                        DynamicObject bomObject = DataEntityExtend.GetDynamicValue<DynamicObject>(expandResult, "BomId", null);
                        if (!ObjectUtils.IsNullOrEmpty(bomObject))
                        {
                            bomId = DataEntityExtend.GetDynamicValue<long>(bomObject, "Id", 0L);
                        }
                    }
                    if (bomId > 0L && !bomIds.Contains(bomId))
                    {
                        bomIds.Add(bomId);
                    }
                }
            }
            else//获取全部物料，查询BOM
            {
                // The cache is refreshed before the GetHightVersionBomKey lookups in the loop
                // below.
                PLNCommonServiceHelper.PreRefreshDefBomCache(this.Context);//刷新物料BOM缓存
                List<long> orgIds = new List<long>();
                // The schema id defaults to 0. If no schema data is loaded, orgIds stays empty,
                // the join below returns no rows, and the check passes straight to the
                // calculation.
                long schemaId = MFGBillUtil.GetValue<long>(this.View.Model, "FSchemaId", -1, 0L, null);
                PlanSchemaDataView planSchemaDataView = (PlanSchemaDataView)PlanSchemaServiceHelper.LoadSchemaData(this.Context, schemaId);
                if (planSchemaDataView != null)
                {
                    // Demand and supply organizations from every plan area are merged and
                    // deduplicated. For example, areas (1,2) and (1,3) give orgs 1, 2 and 3.
                    orgIds.AddRange(planSchemaDataView.PlanAreaOptionList.Select((PlanSchemaDataView.PlanAreaOption c) => c.DemandOrgId_Id).ToList());
                    orgIds.AddRange(planSchemaDataView.PlanAreaOptionList.Select((PlanSchemaDataView.PlanAreaOption c) => c.SupplyOrgId_Id).ToList());
                    orgIds = orgIds.Distinct().ToList();
                }
                long[] useOrgIds = orgIds.ToArray();
                string orgInnerAlias = StringUtils.GetSqlWithCardinality(useOrgIds.Length, "@OrgIds", 1, true);//关联临时表@OrgIds
                // The query selects BOMs with document status 'C' and forbid status 'A' whose
                // material's use organization is in the org table.
                string sql = $@"
SELECT T1.FMATERIALID, T1.FID, T2.FMASTERID, T2.FUSEORGID 
FROM T_ENG_BOM T1 
INNER JOIN T_BD_MATERIAL T2 ON T1.FMATERIALID=T2.FMATERIALID 
INNER JOIN {orgInnerAlias} TT ON TT.FID=T2.FUSEORGID
WHERE T1.FDOCUMENTSTATUS ='C' AND T1.FFORBIDSTATUS='A' 
";
                List<SqlParam> sqlParams = new List<SqlParam>();
                sqlParams.Add(new SqlParam("@OrgIds", KDDbType.udt_inttable, useOrgIds));
                DynamicObjectCollection bomApplyOrgs = DBServiceHelper.ExecuteDynamicObject(this.Context, sql, null, null, CommandType.Text, sqlParams.ToArray());
                foreach (DynamicObject bomApplyOrg in bomApplyOrgs)
                {
                    long mtrlId = DataEntityExtend.GetDynamicValue<long>(bomApplyOrg, "FMASTERID", 0L);
                    long uesOrgId = DataEntityExtend.GetDynamicValue<long>(bomApplyOrg, "FUSEORGID", 0L);
                    // Only the material master id and use organization from each row are used. The
                    // BOM checked is the highest-version key looked up with auxiliary property 0,
                    // not the row's own FID.
                    long defBomId = BOGaldeRoHelper.GetHightVersionBomKey(this.Context, mtrlId, uesOrgId, 0L);
                    if (defBomId > 0L && !bomIds.Contains(defBomId))
                    {
                        bomIds.Add(defBomId);
                    }
                }
            }

            // The list stays empty when no BOM ids were found, and that leads to the else branch
            // and a direct calculation.
            List<DynamicObject> unEffECNs = new List<DynamicObject>();//获取未生效的工程变更单
            if (!bomIds.IsEmpty())
            {
                long[] useBomIds = bomIds.ToArray();
                string BomIdsInnerAlias = StringUtils.GetSqlWithCardinality(useBomIds.Length, "@BomIds", 1, true);//关联临时表@BomIds
                // The query returns distinct change order number and BOM number pairs, where the
                // change entry's BOM version is one of the collected ids and the order has status
                // '0' and cancel status 'A'.
                string sql1 = $@"
SELECT DISTINCT ECNO.FBILLNO,TBOM.FNUMBER FROM  T_ENG_ECNENTRY_H ECNH
INNER JOIN T_ENG_ECNORDER ECNO ON ECNH.FID=ECNO.FID
INNER JOIN T_ENG_BOM TBOM ON ECNH.FBOMVERSION=TBOM.FID
INNER JOIN {BomIdsInnerAlias} TT ON TT.FID=ECNH.FBOMVERSION
WHERE ECNO.FECNSTATUS ='0' AND ECNO.FCANCELSTATUS='A' 
";
                List<SqlParam> sqlParams = new List<SqlParam>();
                sqlParams.Add(new SqlParam("@BomIds", KDDbType.udt_inttable, useBomIds));
                unEffECNs = DBServiceHelper.ExecuteDynamicObject(this.Context, sql1, null, null, CommandType.Text, sqlParams.ToArray()).ToList();

            }
            if (!unEffECNs.IsEmpty())
            {
                if (checkType == "2")
                {
                    var msg = "运算时获取物料范围涉及到的BOM存在未生效的工程变更单，是否继续？";
                    // The dialog is asynchronous: this method returns at once, and the calculation
                    // starts later from the callback, only if the user answers Yes.
                    this.View.ShowWarnningMessage(msg, "", MessageBoxOptions.YesNo, delegate (MessageBoxResult YesOrNo)
                    {
                        if (YesOrNo == MessageBoxResult.Yes)
                            ExecuteMrpCal();
                    });

                    return;
                }
                else if (checkType == "3")
                {
                    // Mode "3" shows an error and stops, with no option to continue.
                    var msg = "运算时获取物料范围涉及到的BOM存在未生效的工程变更单，计划管理参数物料范围检测到未生效工程变更单时严格控制，不允许继续！";
                    ((IDynamicFormView)this.View).ShowErrMessage(msg);
                    return;

                }
            }
            else
            {
                // Modes "2" and "3" reach the calculation here only when no pending change order
                // was found.
                ExecuteMrpCal();
            }
        }

        /// <summary>
        /// 构建扩展
        /// </summary>
        /// <param name="selEntrys"></param>
        /// <param name="mtrlBomAuxGroups"></param>
        /// <returns></returns>
        private List<DynamicObject> BuildBomExpandSource(IEnumerable<DynamicObject> selEntrys, Dictionary<long, HashSet<long>> mtrlBomAuxGroups)
        {
            // The method makes two passes over the rows. The first gathers auxiliary properties
            // and cross-organization material keys. The second builds one forward-expansion source
            // row per distinct material, BOM and auxiliary property.
            List<DynamicObject> sources = new List<DynamicObject>();
            Dictionary<string, long> mtrlAtSupplyOrgIdNews = new Dictionary<string, long>();
            foreach (DynamicObject selEntry in selEntrys)
            {
                long demandOrgId = DataEntityExtend.GetDynamicValue<long>(selEntry, "DemandOrgId_Id", 0L);
                long supplyOrgId = DataEntityExtend.GetDynamicValue<long>(selEntry, "SupplyOrgId_Id", 0L);
                long mtrlId = DataEntityExtend.GetDynamicValue<long>(selEntry, "MaterialId_Id", 0L);
                long auxPropId = DataEntityExtend.GetDynamicValue<long>(selEntry, "AuxPropId_Id", 0L);
                if (auxPropId > 0L)
                {
                    // Auxiliary property ids are grouped per material id, and the HashSet drops
                    // repeats. Rows whose auxiliary property is 0 are not recorded.
                    if (mtrlBomAuxGroups.Keys.Contains(mtrlId))
                    {
                        mtrlBomAuxGroups[mtrlId].Add(auxPropId);
                    }
                    else
                    {
                        mtrlBomAuxGroups[mtrlId] = new HashSet<long>
                            {
                                auxPropId
                            };
                    }
                }
                // Only rows with a supply organization that is set and differs from the demand
                // organization need the supply org's own material id. For example, material 100
                // with demand org 1 and supply org 2 gives the key "100|2".
                if (supplyOrgId != demandOrgId && supplyOrgId != 0L)
                {
                    string key = $"{mtrlId}|{supplyOrgId}";
                    mtrlAtSupplyOrgIdNews[key] = 0L;
                }
            }
            // The returned dictionary replaces the local one, and the second pass reads the
            // supply-org material ids from it by the same "material|org" key.
            mtrlAtSupplyOrgIdNews = BomCheckServiceHelper.GetSupplyOrgMaterialIds(this.Context, mtrlAtSupplyOrgIdNews);
            HashSet<string> expandKeys = new HashSet<string>();
            foreach (DynamicObject entry in selEntrys)
            {
                long demandOrgId2 = DataEntityExtend.GetDynamicValue<long>(entry, "DemandOrgId_Id", 0L);
                long supplyOrgId2 = DataEntityExtend.GetDynamicValue<long>(entry, "SupplyOrgId_Id", 0L);
                long mtrlId2 = DataEntityExtend.GetDynamicValue<long>(entry, "MaterialId_Id", 0L);
                long bomId = DataEntityExtend.GetDynamicValue<long>(entry, "BomId_Id", 0L);
                long auxPropId2 = DataEntityExtend.GetDynamicValue<long>(entry, "AuxPropID_Id", 0L);
                // The use organization defaults to the supply organization. It falls back to the
                // material's own use organization only when the supply org is 0.
                long useOrgId = supplyOrgId2;
                long mtrlMasterId = 0L;
                DynamicObject material = DataEntityExtend.GetDynamicValue<DynamicObject>(entry, "MaterialId", null);
                if (!ObjectUtils.IsNullOrEmpty(material))
                {
                    if (useOrgId == 0L)
                    {
                        useOrgId = DataEntityExtend.GetDynamicValue<long>(material, "UseOrgId_Id", 0L);
                    }
                    mtrlMasterId = DataEntityExtend.GetDynamicValue<long>(material, "MsterID", 0L);
                }
                BomForwardSourceDynamicRow bomForwardSourceDynamicRow = (BomForwardSourceDynamicRow)BomForwardSourceDynamicRow.CreateInstance();
                bomForwardSourceDynamicRow.BomId_Id = bomId;
                string supplyOrgKey = $"{mtrlId2}|{supplyOrgId2}";
                long supplyOrgMtrlId = 0L;
                // The supply org's material id is substituted only for cross-organization rows
                // whose key was resolved. Otherwise the row's own material id is used.
                if (supplyOrgId2 != 0L && supplyOrgId2 != demandOrgId2 && mtrlAtSupplyOrgIdNews.TryGetValue(supplyOrgKey, out supplyOrgMtrlId))
                {
                    bomForwardSourceDynamicRow.MaterialId_Id = supplyOrgMtrlId;
                }
                else
                {
                    bomForwardSourceDynamicRow.MaterialId_Id = mtrlId2;
                }
                bomForwardSourceDynamicRow.UnitId_Id = DataEntityExtend.GetDynamicValue<long>(entry, "UnitID_Id", 0L);
                bomForwardSourceDynamicRow.DemandOrgId_Id = demandOrgId2;
                // Rows without a BOM get the highest-version BOM for the master id, use
                // organization and auxiliary property. If the master id is 0, the BOM stays 0.
                if (bomForwardSourceDynamicRow.BomId_Id == 0L && mtrlMasterId > 0L)
                {
                    bomForwardSourceDynamicRow.BomId_Id = BOGaldeRoHelper.GetHightVersionBomKey(this.Context, mtrlMasterId, useOrgId, auxPropId2);
                }
                // Deduplication ignores the demand organization. For example, two rows with master
                // 5001, BOM 88 and auxiliary property 0 share the key "5001|88|0", so only the
                // first is expanded.
                string key2 = $"{mtrlMasterId}|{bomForwardSourceDynamicRow.BomId_Id}|{auxPropId2}";
                if (!expandKeys.Contains(key2))
                {
                    expandKeys.Add(key2);
                    sources.Add(bomForwardSourceDynamicRow.DataEntity);
                }
            }
            return sources;
        }

        /// <summary>
        /// 创建参数对象
        /// </summary>
        /// <returns></returns>
        private MemBomExpandOption CreateMemBomExpandOption()
        {
            // Each call makes a new expansion id. The valid date is the server system date, so BOM
            // effectivity is judged as of that date. The MRP-flag operate option is merged into
            // the option's existing settings.
            OperateOption operateOption = OperateOption.Create();
            MemBomExpandOption memBomExpandOption = new MemBomExpandOption();
            memBomExpandOption.BomExpandId = Guid.NewGuid().ToString();
            memBomExpandOption.SysDate = MFGServiceHelper.GetSysDate(((IDynamicFormView)this.View).Context);
            memBomExpandOption.IsConvertUnitQty = true;
            memBomExpandOption.BomExpandCalType = Enums.Enu_BomExpandCalType.BomQtyCal;
            OperateOptionExtUtil.SetBomOptionInitByMrpFlag(operateOption, true);
            memBomExpandOption.Option = memBomExpandOption.Option.Merge(operateOption);
            memBomExpandOption.Mode = Enums.BomExpand.Enu_BomExpandMode.Real;
            memBomExpandOption.CsdSubstitution = true;
            memBomExpandOption.DeleteVirtualMaterial = false;
            memBomExpandOption.ExpandLevelTo = 0;
            memBomExpandOption.CsdMtrlPlanStrategy = true;
            memBomExpandOption.DeleteSkipRow = false;
            memBomExpandOption.DeleteExpireMaterial = false;
            memBomExpandOption.ExpandVirtualMaterial = true;
            memBomExpandOption.IsExpandForbidden = false;
            memBomExpandOption.ValidDate = new DateTime?(memBomExpandOption.SysDate);
            return memBomExpandOption;
        }

        /// <summary>
        /// The method works as a two-call toggle. With isDireCalc false, it looks for rows whose
        /// material has document status other than "C" or forbid status other than "A". If any are
        /// found, it opens the modal PLN_MrpComputeMtrlValid form, sets isDireCalc and returns
        /// true. It returns false if there are no rows or none are found. The next call clears the
        /// flag and returns true without checking.
        /// </summary>
        private bool ExistMtrlUnAudited()
        {
            if (!isDireCalc)
            {
                List<long> mtrlIds = new List<long>();

                Entity entity = this.View.BusinessInfo.GetEntity("FEntity");
                DynamicObjectCollection rows = this.View.Model.GetEntityDataObject(entity);
                if (rows.Count == 0)
                {
                    return false;
                }
                //未审核的物料
                mtrlIds.AddRange(rows.Where(p => p["MaterialId"] != null && (
                      !StringUtils.EqualsIgnoreCase("C", ((DynamicObject)p["MaterialId"])["DocumentStatus"].ToString()) ||
                      !StringUtils.EqualsIgnoreCase("A", ((DynamicObject)p["MaterialId"])["ForbidStatus"].ToString())))
                      .Select(p => Convert.ToInt64(p["MaterialId_Id"])).ToList());
                // Rows with no material were filtered out above, so an entry without materials
                // also returns false here.
                if (mtrlIds.Count == 0)
                {
                    return false;
                }
                DynamicFormShowParameter dynamicFormShowParameter = new DynamicFormShowParameter();
                dynamicFormShowParameter.FormId = "PLN_MrpComputeMtrlValid";
                dynamicFormShowParameter.ParentPageId = this.View.PageId;
                dynamicFormShowParameter.PageId = SequentialGuid.NewGuid().ToString();
                dynamicFormShowParameter.OpenStyle.ShowType = ShowType.Modal;
                this.View.ShowForm(dynamicFormShowParameter);
                this.isDireCalc = true;
                return true;
            }
            else
            {
                this.isDireCalc = false;
                return true;
            }
        }

        /// <summary>
        /// 直接计算
        /// </summary>
        /// <param name="e"></param>
        protected void ButtonClick_FBtnDireCalc(ButtonClickEventArgs e)
        {
            // View-only users leave here without setting e.Cancel.
            if (MFGBillUtil.IsViewOnlyUser(this.View, e))
            {
                return;
            }

            // If CheckPreciseSelCal returns false, the click is cancelled and neither Next step is
            // simulated.
            bool hasPrecise = CheckPreciseSelCal();

            if (!hasPrecise)
            {
                e.Cancel = true;
                return;
            }
            //直接计算时后台执行单据‘下一步’、‘下一步’动作
            (this.View as IDynamicFormViewService).ButtonClick("FNext", "");
            (this.View as IDynamicFormViewService).ButtonClick("FNext", "");
        }

        /// <summary>
        /// 按钮点击事件
        /// </summary>
        /// <param name="e"></param>
        protected void ButtonClick_FAdvScheduleOpt(ButtonClickEventArgs e)
        {
            // The button text always names the mode you would switch to, and FPanel2 is shown only
            // in advanced mode.
            this._advSchedulePanelVisible = !this._advSchedulePanelVisible;
            this.View.GetControl<Button>("FAdvScheduleOpt").Text = this._advSchedulePanelVisible ? ResManager.LoadKDString("简单设置", "015098000002962", SubSystemType.MFG, new object[0]) : ResManager.LoadKDString("高级设置", "015098000002963", SubSystemType.MFG, new object[0]);
            this.View.GetControl<Panel>("FPanel2").Visible = this._advSchedulePanelVisible;
        }

        private void RunMrp()
        {
            // This is a re-entry guard. This method never clears isRunMrp, so later calls on the
            // same instance do nothing unless other code resets it, even after a failure.
            if (isRunMrp) return;
            isRunMrp = true;
            try
            {
                // The priority is saved before the calculation bill view is built from the model.
                this.SavePriority();
                MrpCalcBillView mrpCalcBillView = this.GenerateMrpDataObject();
                OperateOption option = OperateOption.Create();

                // The three wizard check boxes default to false when they have no value, and are
                // passed to the service as option variables.
                option.SetVariableValue("FIsOnlyShowUnCalcSO", MFGBillUtil.GetValue<bool>(this.View.Model, "FIsOnlyShowUnCalcSO", -1, false, null));

                option.SetVariableValue("FIsPreciseSelBill", MFGBillUtil.GetValue<bool>(this.View.Model, "FIsPreciseSelBill", -1, false, null));

                option.SetVariableValue("FIsOnlyNoCalDemandBill", MFGBillUtil.GetValue<bool>(this.View.Model, "FIsOnlyNoCalDemandBill", -1, false, null));

                // Simulation data is forwarded only in simulation mode, taken from the options the
                // form was opened with.
                if (IsSimCal)
                {
                    option.SetVariableValue("SIMMRP_SIMBILLDATAKEY", this.showOption.Option.GetVariableValue<DynamicObject>("SIMMRP_SIMBILLDATAKEY"));
                }
                //处理终止问题
                MrpCancellationTokenSource = new CancellationTokenSource();
                //保存请求终止的Token
                option.SetVariableValue("MRPCancellationToken", MrpCancellationTokenSource.Token);
                // The cancellation token reaches the service through the option, so cancelling
                // MrpCancellationTokenSource elsewhere can stop the run. The result is kept in
                // _computeResult.
                _computeResult = MrpComputeServiceHelper.RunMrp(
               this.Context, mrpCalcBillView, option);
                // The success flag is set only if the call above did not throw and the form was
                // opened with show options.
                if (this.showOption != null)
                    this.showOption.Option.SetVariableValue("IsMrpSuccess", true);
            }
            catch (Exception ex)
            {
                // Errors are not rethrown. They are logged and stored in _catchThreadException and
                // _errThrowMessage for other code to report.
                LoggerWithContext.Error(this.Context, "PLN", "IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.MrpComputeWizardPlugIn,Call Method (ButtonClick_FNext)", ex);
                _catchThreadException = true;

                string errMsg = ResManager.LoadKDString("计算出现错误,请查看日志...", "015098000002952", SubSystemType.MFG, new object[0]);
                // The message from the second-level inner exception replaces the generic text only
                // when both levels exist. For example, in wrapper → inner → root, the root's
                // message is shown and logged.
                if (ex.InnerException != null && ex.InnerException.InnerException != null)
                {
                    errMsg = ex.InnerException.InnerException.Message;
                    LoggerWithContext.Error(Context, "PLN", errMsg, ex.InnerException.InnerException);
                }
                _errThrowMessage = errMsg;
            }
        }
    }
}
