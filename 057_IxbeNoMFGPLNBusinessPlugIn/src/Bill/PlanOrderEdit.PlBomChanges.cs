/*
 * Handles the sub-item (PL BOM) grid of the plan order bill: it expands a material's BOM in
 * memory, reacts to changes of child material, child supply org and BOM, recomputes each row's
 * standard, need and must quantities, locks the child MTO number by manufacturing policy and
 * checks child-type edits. ExpandBom stores the expanded material ids and one expansion result per
 * path in bomMaterialIds and BomExpandResultGroups. ResetPlBomQty later reads those groups to take
 * accumulated ratios for rows that lost their parent rows. The change handlers share the
 * (DynamicObject, dynamic) signature, and their second argument is not read in their bodies.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.ENG.BomExpand;
using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.Core.MFG.EnumConst;
using Enums = IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.ENG;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill
{
    /// <summary>
    /// 计划订单单据插件
    /// </summary>
    public partial class PlanOrderEdit : AbstractMFGBillPlugIn
    {
        /// <summary>
        /// bom展开，重置级阶。
        /// </summary>
        /// <param name="materialId">物料id</param>
        /// <param name="bomId">bomid</param>
        private void ExpandBom(long materialId, long bomId)
        {
            // The expansion input is a single row for the given material and BOM, so the result
            // describes exactly one BOM tree.
            List<DynamicObject> sourceRow = this.BuildSourceRow(materialId, bomId);
            MemBomExpandOption memBomExpandOption = this.BuildExpandOptionForMaterial();
            // Forward expansion runs in memory with the options built below, and the returned view
            // is cast to BomExpandView to reach its result list.
            BomExpandView bomExpandView = (BomExpandView)BomExpandServiceHelper.ExpandBomForwardMen(base.Context, sourceRow, memBomExpandOption);
            List<BomExpandView.BomExpandResult> list = bomExpandView.BomExpandResultList.ToList<BomExpandView.BomExpandResult>();
            // Keeps every expanded material id in result order; ToList does not remove duplicates,
            // so a material used at two places appears twice.
            this.bomMaterialIds = (from bomResult in list select bomResult.MaterialId_Id).ToList<long>();
            // Results with a blank PathEntryId are dropped, and the rest are keyed by path with
            // only the first result kept per key. For example, two results with path "10,20" leave
            // one dictionary entry, the earlier one, so ToDictionary never sees a duplicate key.
            this.BomExpandResultGroups = (from w in (from g in list
                                                     where !g.PathEntryId.IsNullOrEmptyOrWhiteSpace()
                                                     select g).GroupBy(delegate (BomExpandView.BomExpandResult g)
                                                     {
                                                         // The path string itself is the grouping key that
                                                         // ResetPlBomQty later looks up with a row's
                                                         // PathEntryId.
                                                         return g.PathEntryId;
                                                     })
                                          select w).ToDictionary((IGrouping<string, BomExpandView.BomExpandResult> d) => d.Key, (IGrouping<string, BomExpandView.BomExpandResult> v) => v.First<BomExpandView.BomExpandResult>());
        }

        /// <summary>
        /// 构造展开选项
        /// </summary>
        /// <returns>展开选项</returns>
        private MemBomExpandOption BuildExpandOptionForMaterial()
        {
            // Expired materials are removed while virtual and skip rows stay and are expanded
            // through. Forbidden BOMs are not expanded, and substitution, child and parent yield
            // rates and unit quantity conversion are all switched off.
            MemBomExpandOption memBomExpandOption = new MemBomExpandOption();
            memBomExpandOption.DeleteExpireMaterial = true;
            memBomExpandOption.DeleteVirtualMaterial = false;
            memBomExpandOption.ExpandVirtualMaterial = true;
            memBomExpandOption.DeleteSkipRow = false;
            memBomExpandOption.ExpandSkipRow = true;
            memBomExpandOption.IsExpandForbidden = false;
            memBomExpandOption.CsdSubstitution = false;
            memBomExpandOption.ChildCsdYieldRate = false;
            memBomExpandOption.ParentCsdYieldRate = false;
            memBomExpandOption.IsConvertUnitQty = false;
            return memBomExpandOption;
        }

        /// <summary>
        /// 构造bom展开参数表
        /// </summary>
        /// <param name="materialId">物料id</param>
        /// <param name="bomId">bomid</param>
        /// <returns>参数表</returns>
        private List<DynamicObject> BuildSourceRow(long materialId, long bomId)
        {
            List<DynamicObject> list = new List<DynamicObject>();
            // Source inter and entry ids are zero, so the row points to no source bill entry and
            // stands only for the material and BOM passed in.
            BomForwardSourceDynamicRow bomForwardSourceDynamicRow = (BomForwardSourceDynamicRow)BomForwardSourceDynamicRow.CreateInstance();
            bomForwardSourceDynamicRow.SrcInterId = 0L;
            bomForwardSourceDynamicRow.SrcEntryId = 0L;
            bomForwardSourceDynamicRow.BomId_Id = bomId;
            bomForwardSourceDynamicRow.MaterialId_Id = materialId;
            bomForwardSourceDynamicRow.TimeUnit = "1";
            list.Add(bomForwardSourceDynamicRow.DataEntity);
            return list;
        }

        public List<NetworkCtrlResult> NetworkCtrlResults { get; set; }

        #region 事件重载
        /// <summary>
        /// 子项物料变更
        /// </summary>
        /// <param name="dynamicObject"></param>
        /// <param name="dynamic"></param>
        private void ChildMaterialChange(DynamicObject dynamicObject, dynamic dynamic)
        {
            // The fields are looked up by key so that SetValue can target the given grid row
            // object instead of a row index.
            Field childSupplyOrgField = this.View.BusinessInfo.GetField("FChildSupplyOrgId");
            Field issueOrgField = this.View.BusinessInfo.GetField("FIssueOrgId");
            Field childDemandDateField = this.View.BusinessInfo.GetField("FDemandDateChild");
            Field numeratorField = this.View.BusinessInfo.GetField("FNumerator");
            // 计划开工日期
            DateTime value = base.View.Model.GetValue<DateTime>("FFirmStartDate", -1, default(DateTime), null);
            // 计划组织
            long childSupplyOrgIdForDate = base.View.Model.GetValue<long>("FSupplyOrgId", -1, 0L, null);
            // The child demand date defaults to the work day before the header's firm start date,
            // taken from the calendar of the header supply org; row -1 reads header fields.
            DateTime preWorkDate = PlanOrderServiceHelper.GetPreWorkDate(this.Context, childSupplyOrgIdForDate, value);
            // 默认计算出来的前一个工作日的需求日期，如果多组织则需求组织为0
            this.View.Model.SetValue(childDemandDateField, dynamicObject, preWorkDate);
            // Only in a multi-org, non-standard edition are the child supply org and issue org
            // reset to 0, so the user must pick them again for the new material.
            if (this.Context.IsMultiOrg && (!this.Context.IsStandardEdition()))
            {
                this.View.Model.SetValue(childSupplyOrgField, dynamicObject, 0);
                this.View.Model.SetValue(issueOrgField, dynamicObject, 0);
            }
            // Each new child material starts with a numerator of 1, whatever the previous row
            // held.
            this.View.Model.SetValue(numeratorField, dynamicObject, 1);
        }

        /// <summary>
        /// 子项组织变更
        /// </summary>
        /// <param name="dynamicObject"></param>
        /// <param name="dynamic"></param>
        private void ChildSupplyOrgChange(DynamicObject dynamicObject, dynamic dynamic)
        {
            // The child BOM depends on the supply org, so a new supply org sets FBOMIdChild to 0.
            Field childBomField = this.View.BusinessInfo.GetField("FBOMIdChild");
            this.View.Model.SetValue(childBomField, dynamicObject, 0);
        }

        /// <summary>
        /// Bom变更
        /// </summary>
        /// <param name="dynamicObject"></param>
        /// <param name="dynamic"></param>
        private void BomIdChange(DynamicObject dynamicObject, dynamic dynamic)
        {
            // The BomIsNull flag comes from the current user's PLN_PLANORDER user parameter; an
            // empty parameter object counts as false.
            FormMetadata formMetadata = MetaDataServiceHelper.Load(this.Context, "PLN_PlanOrderParam") as FormMetadata;
            DynamicObject value = UserParamterServiceHelper.Load(this.Context, formMetadata.BusinessInfo, this.Context.UserId, "PLN_PLANORDER", "UserParameter");
            bool hasCrossOrgRows = false;
            // 启用了合格bom
            bool bomIsNullAllowed = !value.IsNullOrEmpty() && Convert.ToBoolean(value["BomIsNull"]);
            PlanOrderBillView plItem = (PlanOrderBillView)dynamicObject;
            if (plItem.PLBOMENTRYList.Count > 0)
            {
                // A row counts as cross-org when its child material's use org differs from the
                // header supply org, and one such row forces the full clear below.
                hasCrossOrgRows = plItem.PLBOMENTRYList.Any((PlanOrderBillView.PLBOMENTRY x) => x.MaterialIdChild.UseOrgId_Id != plItem.SupplyOrgId_Id);
            }
            // Partial removal needs all three conditions: no cross-org rows, BomIsNull enabled and
            // a release type of "1", "2" or "4"; any other case falls to the else branch.
            if (!hasCrossOrgRows && bomIsNullAllowed && (plItem.ReleaseType.Equals("1") || plItem.ReleaseType.Equals("2") || plItem.ReleaseType.Equals("4")))
            {
                List<DynamicObject> target = new List<DynamicObject>();
                // Rows with BOMEntryID > 0 are gathered from a ToList copy first, so removing them
                // below does not change the collection being iterated; rows with BOMEntryID 0 stay
                // in the grid.
                plItem.PLBOMENTRYList.ToList().ForEach(delegate (PlanOrderBillView.PLBOMENTRY z)
                {
                    if (z.BOMEntryID > 0L)
                    {
                        target.Add(z);
                    }
                });
                if (!ListUtils.IsEmpty(target))
                {
                    target.ForEach(delegate (DynamicObject x)
                    {
                        plItem.PLBOMENTRYList.Remove((PlanOrderBillView.PLBOMENTRY)x);
                    });
                    // The grid is refreshed only when at least one row was removed, because direct
                    // removal from PLBOMENTRYList does not redraw FEntity by itself.
                    this.View.UpdateView("FEntity");
                }
            }
            else
            {
                // Every other case clears the whole sub-item grid.
                this.View.Model.DeleteEntryData("FEntity");
            }
            // 删除用料明细
            this.View.Model.DeleteEntryData("FEntityCoby");
        }

        /// <summary>
        /// 重算Plbom
        /// </summary>
        /// <param name="dynamicObject">plbom</param>
        /// <param name="dynamic">是否级阶重算，对于没有下阶，不用级阶重新计算</param>
        private void ResetPlBomQtyByND(DynamicObject dynamicObject, dynamic dynamic)
        {
            // Passing true keeps the row's stored base numerator and denominator and only
            // recomputes the quantities.
            this.ResetPlBomQty(dynamicObject, true);
        }

        /// <summary>
        /// 重算Plbom
        /// </summary>
        /// <param name="dynamicObject">plbom</param>
        /// <param name="dynamic">是否级阶重算，对于没有下阶，不用级阶重新计算</param>
        private void ResetPlBomQtyByNoND(DynamicObject dynamicObject, dynamic dynamic)
        {
            // Passing false lets ResetPlBomQty replace the ratio with the accumulated one from the
            // last expansion when the row's parent rows are gone.
            this.ResetPlBomQty(dynamicObject, false);
        }

        /// <summary>
        /// 重算Plbom
        /// </summary>
        /// <param name="dynamicObject">plbom</param>
        /// <param name="isByND">是否级阶重算，对于没有下阶，不用级阶重新计算</param>
        private void ResetPlBomQty(DynamicObject dynamicObject, bool isByND)
        {
            // The row index comes from IndexOf on the header's PLBOMENTRYList and is used only to
            // refresh single cells with UpdateView.
            PlanOrderBillView plItem = (PlanOrderBillView)this.View.Model.DataObject;
            // 确认数量（基本单位）
            decimal value = base.View.Model.GetValue<decimal>("FBaseFirmQty", -1, new decimal(0), null);
            // 计划组织
            long lossFormulaOrgId = base.View.Model.GetValue<long>("FSupplyOrgId", -1, 0L, null);
            // 行号
            int num = plItem.PLBOMENTRYList.IndexOf((PlanOrderBillView.PLBOMENTRY)dynamicObject);
            PlanOrderBillView.PLBOMENTRY plBomView = (PlanOrderBillView.PLBOMENTRY)dynamicObject;
            // Calculation starts from the row's own base ratio, which the expansion values below
            // may override.
            decimal numerator = plBomView.BaseNumerator;
            decimal baseDenominator = plBomView.BASEDENOMINATOR;
            if (!isByND && !plBomView.ISSkip && !plBomView.PathEntryId.IsNullOrEmptyOrWhiteSpace())
            {
                // Only rows whose path has two or more segments and none of whose ancestor paths
                // are still in the grid take AccuNumerator and AccuDenominator. For example, path
                // "A,B,C" with neither "A,B" nor "A" present uses the result stored under "A,B,C";
                // if no such result exists, the row's own ratio stays.
                if (plBomView.PathEntryId.Split(new char[] { ',' }).Length > 1 && !this.WithParentPlBom(plBomView.PathEntryId, plItem.PLBOMENTRYList))
                {
                    BomExpandView.BomExpandResult bomExpandResult;
                    if (this.BomExpandResultGroups.TryGetValue(plBomView.PathEntryId, out bomExpandResult))
                    {
                        numerator = bomExpandResult.AccuNumerator;
                        baseDenominator = bomExpandResult.AccuDenominator;
                    }
                }
            }
            // A zero denominator stops the method before any field changes, which keeps the
            // divisions below from dividing by zero.
            if (baseDenominator == 0)
            {
                return;
            }
            // 构造获得单位换算值参数对象
            GetUnitConvertRateArgs childConvertArgs = new GetUnitConvertRateArgs
            {
                //从物料视图中获取物料主键  
                MaterialId = plBomView.MaterialIdChild_Id,
                //物料内码
                MasterId = plBomView.MaterialIdChild == null ? 0 : plBomView.MaterialIdChild.MsterID,
                //来源计量单位--从物料视图中获取计量单位主键
                SourceUnitId = plBomView.BaseUnitId_Id,
                //目标计量单位--从物料视图中获取计量单位主键
                DestUnitId = plBomView.UnitIDChild_Id
            };
            //获取单位换算比例
            UnitConvert unitConvertRate = UnitConvertServiceHelper.GetUnitConvertRate(base.Context, childConvertArgs);
            //非级阶重算时，更新分子
            if (!isByND && plBomView.BaseNumerator != numerator)
            {
                // The base numerator is written only when it differs from the stored one, and the
                // unit-converted Numerator is refreshed with it.
                plBomView.BaseNumerator = numerator;
                plBomView.Numerator = unitConvertRate.ConvertQty(numerator, "");
                this.View.UpdateView("FBaseNumerator", num);
                this.View.UpdateView("FNumerator", num);
            }
            //非级阶重算时，更新分母
            if (!isByND && plBomView.BASEDENOMINATOR != baseDenominator)
            {
                // The denominator is converted with the header material's rate from header base
                // unit to header unit, unlike the numerator, which uses the child's rate.
                DynamicObject dataObject = base.View.Model.DataObject;
                GetUnitConvertRateArgs headConvertArgs = new GetUnitConvertRateArgs
                {
                    // 从物料视图中获取物料主键
                    PrimaryKey = dataObject.GetDynamicValue<long>("MaterialId_Id", 0L),
                    // 物料内码
                    MasterId = dataObject.GetDynamicValue<DynamicObject>("MaterialId", null).GetDynamicValue<long>("MsterID", 0L),
                    // 来源计量单位--从物料视图中获取计量单位主键  
                    SourceUnitId = dataObject.GetDynamicValue<long>("BaseUnitId_Id", 0L),
                    // 目标计量单位--从物料视图中获取计量单位主键 
                    DestUnitId = dataObject.GetDynamicValue<long>("UnitID_Id", 0L)
                };
                // 获取单位换算比例
                UnitConvert headConvertRate = UnitConvertServiceHelper.GetUnitConvertRate(base.Context, headConvertArgs);
                plBomView.BASEDENOMINATOR = baseDenominator;
                plBomView.Denominator = headConvertRate.ConvertQty(baseDenominator, "");
                this.View.UpdateView("FBASEDENOMINATOR", num);
                this.View.UpdateView("FDenominator", num);
            }
            //计算标准用量
            if (plBomView.DosageType.Equals("1"))
            {
                // Dosage type "1" gives a quantity independent of the header quantity; otherwise
                // the firm base quantity scales it. For example, UseRate 100, numerator 2,
                // denominator 1 and firm quantity 10 give 2 with type "1" and 20 otherwise.
                plBomView.BaseStdQty = plBomView.UseRate / 100M * numerator / baseDenominator;
            }
            else
            {
                plBomView.BaseStdQty = value * plBomView.UseRate / 100M * numerator / baseDenominator;
            }
            // The standard quantity is rounded to the precision of the child's base unit with
            // rounding mode "2" before it is converted to the child unit.
            plBomView.BaseStdQty = UnitConvert.RoundQty(plBomView.BaseStdQty, plBomView.BaseUnitId.Precision, 2.ToString("D"));
            plBomView.STDQty = unitConvertRate.ConvertQty(plBomView.BaseStdQty, "");
            //计算需量：需量和采购应量 = 标准用量 * （1 + 损耗率）或 标准用量 / （1 - 损耗百分比）取决于系统参数
            if (!plBomView.MaterialType.Equals("2"))
            {
                // 用量基数
                decimal dosageBase = plBomView.DosageType.Equals("1") ? 1 : value;
                // 系统参数：损耗计算公式
                Enums.Enu_SysParaLossFormula systemProfile = (Enums.Enu_SysParaLossFormula)MFGServiceHelper.GetSystemProfile<int>(base.Context, lossFormulaOrgId, "MFG_EngParameter", "LossFormula", 1);
                // The loss formula is read per header supply org and defaults to 1. LExtent
                // multiplies by (1 + scrap%), the other formula divides by (1 - scrap%): standard
                // 20 with scrap 10 gives 22 or about 22.22. Fixed scrap is added only when both
                // UseRate and numerator are non-zero.
                if (systemProfile == Enums.Enu_SysParaLossFormula.LExtent)
                {
                    plBomView.BaseNeedQty = dosageBase * plBomView.UseRate * numerator * (1m + plBomView.ScrapRate / 100m) / (100m * baseDenominator) + ((plBomView.UseRate == 0m || numerator == 0m) ? 0m : plBomView.BaseFixScrapQTY);
                }
                else
                {
                    plBomView.BaseNeedQty = dosageBase * plBomView.UseRate * numerator / (100m * baseDenominator * (1m - plBomView.ScrapRate / 100m)) + ((plBomView.UseRate == 0m || numerator == 0m) ? 0m : plBomView.BaseFixScrapQTY);
                }
                plBomView.BaseNeedQty = UnitConvert.RoundQty(plBomView.BaseNeedQty, plBomView.BaseUnitId.Precision, 2.ToString("D"));
                plBomView.NeedQty = unitConvertRate.ConvertQty(plBomView.BaseNeedQty, "");
                // Must quantity equals need quantity when IsGetScrap is set and otherwise equals
                // the standard quantity without scrap.
                plBomView.BaseMustQty = (plBomView.IsGetScrap ? plBomView.BaseNeedQty : plBomView.BaseStdQty);
                plBomView.MustQty = unitConvertRate.ConvertQty(plBomView.BaseMustQty, "");
            }
            else
            {
                // Material type "2" rows keep their standard quantity but get zero need and must
                // quantities in both units.
                plBomView.BaseNeedQty = 0m;
                plBomView.NeedQty = 0m;
                plBomView.BaseMustQty = 0m;
                plBomView.MustQty = 0m;
            }
            // These three cells are refreshed in both branches, as the standard quantity changes
            // in every case.
            this.View.UpdateView("FSTDQty", num);
            this.View.UpdateView("FNeedQty", num);
            this.View.UpdateView("FMustQty", num);
        }

        /// <summary>
        /// pl bom 路径和它的父pl bom合并后依然当前pl bom 不是bom展开叶子，返回 true
        /// 无须参与pl bom的阶级匹配
        /// </summary>
        /// <param name="pathEntryId">路径（行）</param>
        /// <param name="plBomViews">plbom</param>
        /// <returns>返回 true 不需要匹配</returns>
        private bool WithParentPlBom(string pathEntryId, DynamicObjectViewCollection<PlanOrderBillView.PLBOMENTRY> plBomViews)
        {
            // Blank paths and single-segment paths return false because they have no ancestor to
            // look for.
            bool result = false;
            if (pathEntryId.IsNullOrEmptyOrWhiteSpace())
            {
                return result;
            }
            string[] array = pathEntryId.Split(new char[]
            {
                ','
            });
            if (array.Length < 2)
            {
                return result;
            }
            // Every non-blank path in the grid goes into a set, so each ancestor check is a set
            // lookup.
            HashSet<string> pathEntryIds = new HashSet<string>((from s in (from w in plBomViews
                                                                           where !w.PathEntryId.IsNullOrEmptyOrWhiteSpace()
                                                                           select w).ToList<PlanOrderBillView.PLBOMENTRY>()
                                                                select s.PathEntryId));
            // Prefixes are tried from the longest down to the first segment, never the full path;
            // "A,B,C" checks "A,B" and then "A", and the first hit returns true.
            for (int i = array.Length - 1; i > 0; i--)
            {
                string text = string.Join(",", array.Take(i));
                if (pathEntryIds.Contains(text))
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// 锁定生产政策，根据生产政策设置绑定控制
        /// </summary>
        /// <param name="dynamicObject">计划订单行视图</param>
        /// <param name="dynamic">动态变量</param>
        private void LockChildMtoNo(DynamicObject dynamicObject, dynamic dynamic)
        {
            // isEnable starts false, so each early return below also disables FMTONoChild for this
            // row.
            bool isEnable = false;
            Field childMtoNoField = this.View.BusinessInfo.GetField("FMTONoChild");
            PlanOrderBillView.PLBOMENTRY plBomView = (PlanOrderBillView.PLBOMENTRY)dynamicObject;
            if (plBomView.MaterialIdChild == null)
            {
                // 物料为空，清空绑定的计划跟踪号
                this.View.Model.SetValue(childMtoNoField, dynamicObject, string.Empty);
                this.View.StyleManager.SetEnabled("FMTONoChild", dynamicObject, "MfgPolicy", isEnable);
                return;
            }
            // The policy comes from the first MaterialPlan entry of the child material; an id of 0
            // means no policy is set.
            long id = plBomView.MaterialIdChild.MaterialPlanList.FirstOrDefault<PlanOrderBillView.MaterialPlan>().MfgPolicyId_Id;
            if (id == 0L)
            {
                // 物料对应的生产政策为空，清空绑定的计划跟踪号
                this.View.Model.SetValue(childMtoNoField, dynamicObject, string.Empty);
                this.View.StyleManager.SetEnabled("FMTONoChild", dynamicObject, "MfgPolicy", isEnable);
                return;
            }
            // Only the FPlanMode part of the manufacturing policy form is used to build the object
            // type, and the policy is read from cache by that id.
            FormMetadata formMetadata = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "PLN_MANUFACTUREPOLICY");
            DynamicObjectType dynamicObjectType = formMetadata.BusinessInfo.GetSubBusinessInfo(new List<string>
            {
                "FPlanMode"
            }).GetDynamicObjectType();
            DynamicObject childPolicyData = BusinessDataServiceHelper.LoadFromCache(this.Context, new object[]
            {
                    id
            }, dynamicObjectType).FirstOrDefault<DynamicObject>();
            MfgPolicyView mfgPolicyView = (MfgPolicyView)childPolicyData;
            // Plan modes "1" and "2" enable the MTO number; any other mode clears it and disables
            // the field.
            isEnable = (mfgPolicyView.PlanMode.Equals("1") || mfgPolicyView.PlanMode.Equals("2"));
            if (!isEnable)
            {
                // 非MTO生产政策，清空绑定的计划跟踪号
                this.View.Model.SetValue(childMtoNoField, dynamicObject, string.Empty);
            }
            // The enable state is set under the "MfgPolicy" key for this row only.
            this.View.StyleManager.SetEnabled("FMTONoChild", dynamicObject, "MfgPolicy", isEnable);
        }

        /// <summary>
        /// 校验是否可以类型更新
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private bool IsCanBCTypeUpdate(BeforeUpdateValueEventArgs e)
        {
            // type is the row's current child type and value the incoming one; a value that does
            // not parse as an integer becomes 0, which neither rule below matches.
            bool canUpdate = true;
            // 子项类型：1 标准件，2 返还件，3 替代件
            var type = this.View.Model.GetValue<int>("FMaterialTypeChild", e.Row, 0, "FEntity");
            var value = 0;
            int.TryParse(Convert.ToString(e.Value), out value);

            if (value == 1 || value == 2)
            {
                if (type == 3)
                {
                    View.ShowErrMessage(ResManager.LoadKDString("替代件不允许修改为标准件或返还件！", "015098000013474", SubSystemType.MFG), "", MessageBoxType.Notice);
                    // The old type is written back and false is returned, so a substitute cannot
                    // become standard or return type, nor the reverse.
                    this.Model.SetValue("FMaterialTypeChild", type, e.Row);
                    canUpdate = false;
                }
            }
            if (type == 1 || type == 2)
            {
                if (value == 3)
                {
                    View.ShowErrMessage(ResManager.LoadKDString("标准件或返还件不允许修改为替代件！", "015098000013475", SubSystemType.MFG), "", MessageBoxType.Notice);
                    this.Model.SetValue("FMaterialTypeChild", type, e.Row);
                    canUpdate = false;
                }
            }
            return canUpdate;
        }
        #endregion
    }
}
