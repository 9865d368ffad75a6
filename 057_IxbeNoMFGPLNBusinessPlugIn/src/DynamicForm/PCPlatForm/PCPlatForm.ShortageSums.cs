/*
 * Builds summary rows for the shortage entries and sets per-row edit locks on the material-list
 * rate fields. SetShorSumDatas groups shortage rows by material, owner type, owner and supply plan
 * key, and adds one summary row per group. Each summary row gets the group's summed base shortage
 * quantity and selected attributes copied from the group's first row. The shortage rows and their
 * summary row share one generated GUID, which links them. SetPPBOMFiledContrl disables the
 * use-rate and confirm-rate editors row by row, based on the permission results, sub-status,
 * replenish policy and key-item flag.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst.PCPlatForm.ParamOption;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.PCPlatForm
{
    public partial class PCPlatForm : AbstractDynamicFormPlugIn
    {
        /// <summary>
        ///  克重缩减表体集合
        /// </summary>
        private void SetShorSumDatas(DynamicObjectCollection shorEntrys, DynamicObjectCollection shorSumEntrys, Entity shorSumEntity, int shorSumSeq)
        {
            if (!ListUtils.IsEmpty(shorEntrys))
            {
                // The anonymous-type key compares by value, so each distinct combination of the
                // four fields becomes one group and later one summary row.
                var shorSumDict = shorEntrys.GroupBy(g => new { MaterialId = g.GetDynamicValue<long>("SHORMATERIALID_Id"), OwnerTypeId = g.GetDynamicValue<string>("SHOROwnerTypeId"), OwnerId = g.GetDynamicValue<long>("SHOROwnerID_Id"), SupplyPlanKey = g.GetDynamicValue<string>("SupplyPlanKey") }).ToDictionary(d => d.Key);
                // Only the distinct material ids go into the query, so the inventory and auxiliary
                // lookups cover exactly the materials present.
                List<long> shorMtrlIds = shorEntrys.Select(s => s.GetDynamicValue<long>("SHORMATERIALID_Id")).Distinct().ToList();
                // This replaces the shared option field, so any later reader of it sees only these
                // material ids.
                this.queryPPBOMOption = new PCPlatQueryPPBOMOption();
                this.queryPPBOMOption.materialIds = shorMtrlIds;
                List<DynamicObject> mtrlInvDatas = PCPlatForgaldeRoHelper.GetMtrlInvDatas(base.Context, this.queryPPBOMOption);
                List<DynamicObject> mtrlAuxDatas = PCPlatForgaldeRoHelper.GetMtrlAuxDatas(base.Context, this.queryPPBOMOption);
                var mtrlInvDict = new Dictionary<long, IGrouping<long, DynamicObject>>();
                if (!ListUtils.IsEmpty(mtrlInvDatas))
                {
                    // Keyed by material id; the dictionary stays empty when the helper returns
                    // nothing, so later TryGetValue calls simply miss.
                    mtrlInvDict = mtrlInvDatas.GroupBy(g => g.GetDynamicValue<long>("FMATERIALID")).ToDictionary(d => d.Key);
                }

                var mtrlAuxDict = new Dictionary<long, IGrouping<long, DynamicObject>>();
                if (!ListUtils.IsEmpty(mtrlAuxDatas))
                {
                    mtrlAuxDict = mtrlAuxDatas.GroupBy(g => g.GetDynamicValue<long>("FMATERIALID")).ToDictionary(d => d.Key);
                }

                // This fetch takes no material filter; its rows are keyed by FID and matched
                // against the auxiliary property ids below.
                List<DynamicObject> auxFlexDatas = PCPlatForgaldeRoHelper.GetAuxFlexDatas(base.Context);
                var auxFlexDict = new Dictionary<long, IGrouping<long, DynamicObject>>();
                if (!ListUtils.IsEmpty(auxFlexDatas))
                {
                    auxFlexDict = auxFlexDatas.GroupBy(g => g.GetDynamicValue<long>("FID")).ToDictionary(d => d.Key);
                }

                foreach (var item in shorSumDict)
                {
                    // One GUID per group is written both to every detail row (GroupRowId) and to
                    // the summary row (SumGroupRowId).
                    string groupRowId = SequentialGuid.NewGuid().ToString();
                    var shorSumRowDatas = item.Value;
                    foreach (DynamicObject row in shorSumRowDatas)
                    {
                        row.SetDynamicObjectItemValue("GroupRowId", groupRowId);
                    }

                    if (!ListUtils.IsEmpty(shorSumRowDatas))
                    {
                        DynamicObject shorSumRow = new DynamicObject(shorSumEntity.DynamicObjectType);
                        shorSumRow.SetDynamicObjectItemValue("Seq", shorSumSeq);
                        long shorMtrlId = shorSumRowDatas.FirstOrDefault().GetDynamicValue<long>("SHORMATERIALID_Id");
                        shorSumRow.SetDynamicObjectItemValue("SHORSUMMTRLID_Id", shorMtrlId);
                        // The auxiliary value is built only when the material has auxiliary
                        // configuration and the group's first row carries an auxiliary object.
                        if (mtrlAuxDict.TryGetValue(shorMtrlId, out IGrouping<long, DynamicObject> mtrlAuxRowDatas) && shorSumRowDatas.FirstOrDefault().GetDynamicValue<DynamicObject>("SHORAUXPROPID") != null)
                        {
                            // These are the distinct auxiliary property ids configured for this
                            // material; only their entries are copied.
                            List<long> sumInvRow = mtrlAuxRowDatas.Select(s => s.GetDynamicValue<long>("FAUXPROPERTYID")).Distinct().ToList();

                            DynamicObject shorAuxPropId = shorSumRowDatas.FirstOrDefault().GetDynamicValue<DynamicObject>("SHORAUXPROPID");
                            // A fresh object of the same type starts empty, so properties not
                            // configured for the material are left unset.
                            DynamicObject dyAuxPropId = new DynamicObject(shorAuxPropId.DynamicObjectType);
                            foreach (long invRowItem in sumInvRow)
                            {
                                if (auxFlexDict.TryGetValue(invRowItem, out IGrouping<long, DynamicObject> auxFlexRowDatas))
                                {
                                    string valueType = auxFlexRowDatas.FirstOrDefault().GetDynamicValue<string>("FVALUETYPE");
                                    // For property id 100, the keys are "F100_ID" for the value id
                                    // and "F100" for the referenced object.
                                    string fidKey = "F" + invRowItem + "_ID";
                                    string fModelKey = "F" + invRowItem;
                                    // For type "2" only the plain "F<id>" value is copied; other
                                    // types copy both the id string and the referenced object.
                                    if (valueType == "2")
                                    {
                                        // 文本
                                        fidKey = "F" + invRowItem;
                                        string textValue = shorAuxPropId.GetDynamicValue<string>(fidKey);
                                        dyAuxPropId.SetDynamicObjectItemValue(fidKey, textValue);
                                    }
                                    else
                                    {
                                        // 预设值
                                        string fidValue = shorAuxPropId.GetDynamicValue<string>(fidKey);
                                        dyAuxPropId.SetDynamicObjectItemValue(fidKey, fidValue);
                                        DynamicObject fModelValue = shorAuxPropId.GetDynamicValue<DynamicObject>(fModelKey);
                                        dyAuxPropId.SetDynamicObjectItemValue(fModelKey, fModelValue);
                                    }
                                }
                            }

                            shorSumRow.SetDynamicObjectItemValue("SHORSUMAUXPROPID", dyAuxPropId);
                        }

                        // The BOM and MTO number are copied from the first row only when the
                        // material's inventory rows list those property type ids; otherwise they
                        // stay unset.
                        if (mtrlInvDict.TryGetValue(shorMtrlId, out IGrouping<long, DynamicObject> invRowDatas))
                        {
                            List<long> invTypes = invRowDatas.Select(s => s.GetDynamicValue<long>("FINVPTYID")).Distinct().ToList();
                            if (invTypes.Contains(10003))
                            {
                                long shorBomId = shorSumRowDatas.FirstOrDefault().GetDynamicValue<long>("SHORBOMID_Id");
                                shorSumRow.SetDynamicObjectItemValue("SHORSUMBOMID_Id", shorBomId);
                            }

                            if (invTypes.Contains(10006))
                            {
                                string mtoNo = shorSumRowDatas.FirstOrDefault().GetDynamicValue<string>("SHORMTONO");
                                shorSumRow.SetDynamicObjectItemValue("SHORSUMMTONO", mtoNo);
                            }
                        }

                        // The owner fields are part of the group key, so every row in the group
                        // shares them. The base unit is not in the key, so the first row's unit is
                        // used.
                        string shorSumOwnerTypeId = shorSumRowDatas.FirstOrDefault().GetDynamicValue<string>("SHOROwnerTypeId");
                        shorSumRow.SetDynamicObjectItemValue("SHORSUMOwnerTypeId", shorSumOwnerTypeId);
                        long shorSumOwnerId = shorSumRowDatas.FirstOrDefault().GetDynamicValue<long>("SHOROwnerID_Id");
                        shorSumRow.SetDynamicObjectItemValue("SHORSUMOwnerID_Id", shorSumOwnerId);
                        long shorSumBaseUnit = shorSumRowDatas.FirstOrDefault().GetDynamicValue<long>("SHORBASEUNITID_Id");
                        shorSumRow.SetDynamicObjectItemValue("SHORSUMBASEUnitID_Id", shorSumBaseUnit);

                        // Missing quantities count as 0; two rows with 5 and 3 give a
                        // BASESHORSUMQTY of 8.
                        decimal baseShorSumQty = shorSumRowDatas.Sum(s => s.GetDynamicValue<decimal>("BASESHORQTY", 0));
                        shorSumRow.SetDynamicObjectItemValue("BASESHORSUMQTY", baseShorSumQty);
                        shorSumRow.SetDynamicObjectItemValue("SumGroupRowId", groupRowId);
                        shorSumEntrys.Add(shorSumRow);
                        // The int is passed by value, so this increment numbers only the rows
                        // added in this call; the caller's counter does not change.
                        shorSumSeq++;
                    }
                }
            }
        }

        /// <summary>
        ///  生管平台-用料清单 字段控制-用料比例、确认用料比例
        /// </summary>
        private void SetPPBOMFiledContrl(Entity entity)
        {
            DynamicObjectCollection shorEntrys = this.View.Model.GetEntityDataObject(entity);
            foreach (DynamicObject dyShorEntrys in shorEntrys)
            {
                // IndexOf gives the row position the per-row field editors need.
                int rowIndex = shorEntrys.IndexOf(dyShorEntrys);
                string mooSubstatus = dyShorEntrys.GetDynamicValue<string>("MOORSUBSTATUS");
                string ppFormId = dyShorEntrys.GetDynamicValue<string>("PPFORMID_Id");

                // 正向用料清单
                if (ppFormId == "PRD_PPBOM" && !this.authPrdPPBOMResult.Passed
                && mooSubstatus != "2" && mooSubstatus != "3" && mooSubstatus != "4" && mooSubstatus != "5")
                {
                    // The rate editors are locked when the row comes from the forward material
                    // list, the user lacks that permission, and the sub-status is not 2 through 5.
                    this.View.GetFieldEditor("FPPUseRate", rowIndex).Enabled = false;
                    this.View.GetFieldEditor("FConfirmUseRate", rowIndex).Enabled = false;
                }

                // 委外用料清单
                if (ppFormId == "SUB_PPBOM" && !this.authSubPPBOMResult.Passed
                && mooSubstatus != "2" && mooSubstatus != "3" && mooSubstatus != "4" && mooSubstatus != "5")
                {
                    // This applies the same rule to subcontract material-list rows, using their
                    // own permission result.
                    this.View.GetFieldEditor("FPPUseRate", rowIndex).Enabled = false;
                    this.View.GetFieldEditor("FConfirmUseRate", rowIndex).Enabled = false;
                }

                // 补料策略为空时，用料比例为空，同时设置-用料比例、确认用料比例不可编辑 
                string replacepolicy = dyShorEntrys.GetDynamicValue<string>("REPLACEPOLICY");
                // An empty or whitespace policy locks both editors and skips the key-item check.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(replacepolicy))
                {
                    this.View.GetFieldEditor("FPPUseRate", rowIndex).Enabled = false;
                    this.View.GetFieldEditor("FConfirmUseRate", rowIndex).Enabled = false;
                    continue;
                }

                // 补料策略不为空时，如果不是关键件，仅“正常用料”可修改 
                bool ppIsKeyItem = dyShorEntrys.GetDynamicValue<bool>("PPISKEYITEM");
                // At this point the policy is already known to be non-empty, so only the key-item
                // flag decides. Non-key items are locked. No branch re-enables an editor, so rows
                // that pass every check keep their earlier state.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(replacepolicy) && !ppIsKeyItem)
                {
                    this.View.GetFieldEditor("FPPUseRate", rowIndex).Enabled = false;
                    this.View.GetFieldEditor("FConfirmUseRate", rowIndex).Enabled = false;
                    continue;
                }
            }
        }
    }
}
