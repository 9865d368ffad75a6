/*
 * Applies substitution schemes to the bill's FEntity rows (PPBomEntry objects). It marks a key
 * main row, fills other main rows and substitute rows from scheme data, deletes or resets rows,
 * and reorders each replace group. ConvertToEntryRow runs an edit described by a ReplaceSet.
 * GetReplace fetches schemes for selected rows and applies the priority groups that are valid on
 * the order's planned start date. ReplaceDelete undoes a whole group, but only after every row
 * passes its checks. The shared fields ParentRow, SubMainReplaceRow, CurrentNewRow and
 * CurrentGroupUseRate must be set before FillMainRow, FillSubRow or AddSubRows run, because those
 * methods copy from them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.BusinessCommon;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.Common.BusinessEntity.PRD;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.ENG;
using IxbeNo.MFG.ServiceHelper.PRD;
using EntityHelper = IxbeNo.Core.MFG.EntityHelper;
using EntityMainItems = IxbeNo.MFG.Common.BusinessEntity.ENG.SubstitutionBillView.EntityMainItems;
using EntitySub = IxbeNo.MFG.Common.BusinessEntity.ENG.SubstitutionBillView.Entity;
using PPBomEntry = IxbeNo.MFG.Common.BusinessEntity.PRD.PPBomBillView.PPBomEntry;

namespace IxbeNo.MFG.PRD.Business.PlugIn
{
    /// <summary>
    /// Works on the FEntity rows of the bill held by the inherited View and Model. Its public
    /// fields carry state from one call to the next, so the row-filling methods depend on the
    /// caller setting those fields first.
    /// </summary>
    public class SubStituteSetterForPRD : SubStituteSetter
    {
        /// <summary>
        /// Holds the scheme row currently being applied. AddMainRows, ModifyMainRows, ModifySubRows
        /// and AddSubRows set it before each row, and FillMainRow and FillSubRow wrap it to read
        /// the values they copy.
        /// </summary>
        public DynamicObject CurrentNewRow;

        /// <summary>
        /// Holds the use rate of the priority group being processed, taken by DealSubRows from the
        /// source sub rows. FillSubRow writes it to FUseRate when the parent's ReplaceType is not
        /// "3". It stays 0 when no source row has that priority.
        /// </summary>
        public decimal CurrentGroupUseRate;

        /// <summary>
        /// Holds the entry row that heads the replace group. FillMainRow and FillSubRow copy group,
        /// policy, type, priority, scrap, ratio and routing values from it, and AddSubRows inserts
        /// new rows right after it.
        /// </summary>
        public PPBomEntry ParentRow;

        /// <summary>
        /// Holds the scheme main item flagged as key. FillSubRow divides by its BaseNumerator and
        /// Denominator when it scales substitute ratios.
        /// </summary>
        public DynamicObject SubMainReplaceRow;

        /// <summary>
        /// The steps run in a fixed order. Removed rows are reset first. SetParentRow then fixes
        /// ParentRow and SubMainReplaceRow, which DealSubRows and DealMainRows copy from. Only
        /// after that is the group reordered. Running the fill steps before SetParentRow would copy
        /// values from a stale or null ParentRow.
        /// </summary>
        public override void ConvertToEntryRow(ReplaceSet replaceSet)
        {
            _ = replaceSet.BOMChItems;
            // Deleted main rows stay in the grid; RemoveMainRows resets each one into a fresh
            // replace group of its own.
            RemoveMainRows(replaceSet.DelMainRowIds);
            // Deleted sub rows, by contrast, are physically removed from FEntity.
            RemoveSubRows(replaceSet.DelSubRowIds);
            SetParentRow(replaceSet);
            DealSubRows(replaceSet);
            DealMainRows(replaceSet);
            // Sorting uses ParentRow.ReplaceGroup as SetParentRow left it.
            SortReplaceGroup(ParentRow.ReplaceGroup);
        }

        /// <summary>
        /// Splits the destination sub rows by Priority. For each priority it refills the rows that
        /// already exist in the grid and creates the new ones. Example: at priority 1, a row with
        /// SubBomRowId R7 (present among the source rows) and a row with an empty SubBomRowId give
        /// one ModifySubRows call for R7 and one AddSubRows call that creates one row.
        /// </summary>
        private void DealSubRows(ReplaceSet replaceSet)
        {
            // RowIds of the sub rows that were in the grid before editing. A destination row
            // counts as existing only when its SubBomRowId is in this set.
            HashSet<string> srcSubRowIds = new HashSet<string>(from x in replaceSet.SrcSubRows
                select EntityHelper.OtherExtend.ConvertTo<string>(x["RowId"]));
            List<IGrouping<int, DynamicObject>> list =
                (from x in replaceSet.DstSubRows
                    group x by EntityHelper.OtherExtend.ConvertTo<int>(x["Priority"])).ToList();
            // Maps each ReplacePriority found in the source sub rows to the UseRate of its first
            // row, so every row of a priority shares one rate. When several source rows share a
            // priority, the first row's value wins.
            Dictionary<int, decimal> priorityGroupUseRate = (from x in replaceSet.SrcSubRows
                group x by EntityHelper.OtherExtend.ConvertTo<int>(x["ReplacePriority"])
                into v
                select v).ToDictionary(x => x.Key,
                v => EntityHelper.OtherExtend.ConvertTo<decimal>(v.First()["UseRate"]));
            foreach (var item in list)
            {
                decimal currGroupUseRate = new decimal(0);
                // TryGetValue leaves 0 when the priority is new, so a newly added priority group
                // starts with a use rate of 0.
                priorityGroupUseRate.TryGetValue(item.Key, out currGroupUseRate);
                // Set before ModifySubRows and AddSubRows so that FillSubRow reads the rate of
                // this priority.
                CurrentGroupUseRate = currGroupUseRate;

                List<DynamicObject> alterRows = (from x in item
                    where srcSubRowIds.Contains(EntityHelper.OtherExtend.ConvertTo<string>(x["SubBomRowId"]))
                    select x).ToList();
                ModifySubRows(alterRows);

                // Rows with an empty SubBomRowId are new. A row whose SubBomRowId is set but is
                // not among the source RowIds falls into neither list and is skipped.
                List<DynamicObject> addRows = (from x in item
                    where ObjectUtils.IsNullOrEmptyOrWhiteSpace(x["SubBomRowId"])
                    select x).ToList();
                AddSubRows(addRows, alterRows.Count);
            }
        }

        /// <summary>
        /// Splits main rows by whether their BOMRowId was among the source main rows. Both lists
        /// end in FillMainRow on the grid row whose RowId equals that BOMRowId, so an "added" main
        /// row must already exist in FEntity.
        /// </summary>
        private void DealMainRows(ReplaceSet replaceSet)
        {
            var srcMainRowIds = new HashSet<string>(from x in replaceSet.SrcMainRows
                select EntityHelper.OtherExtend.ConvertTo<string>(x["RowId"]));

            var addMainRows = (from x in replaceSet.DstMainRows
                where !srcMainRowIds.Contains(EntityHelper.OtherExtend.ConvertTo<string>(x["BOMRowId"]))
                select x).ToList();
            //添加主项
            AddMainRows(addMainRows);

            var modifyMainRows = (from x in replaceSet.DstMainRows
                where srcMainRowIds.Contains(EntityHelper.OtherExtend.ConvertTo<string>(x["BOMRowId"]))
                select x).ToList();
            ModifyMainRows(modifyMainRows);
        }

        /// <summary>
        /// Builds two lookups keyed by RowId before the substitute view opens. DeleteValidation
        /// holds a message for each selected row that may not be deleted, and PushedIds holds those
        /// rows' RowIds. Both are placed in param.CustomComplexParams for the view to read.
        /// </summary>
        public override void BeforeShowSubtituteView(ReplaceSet replaceSet, BillShowParameter param)
        {
            List<DynamicObject> bomChItems = replaceSet.BOMChItems;
            Dictionary<string, string> errorInfoDict = new Dictionary<string, string>();
            var pushedIds = new HashSet<string>();
            Entity entity = base.View.BusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection entryCollection = base.Model.GetEntityDataObject(entity);
            // True when any selected row has MaterialType "3". Only in that case does a pushed row
            // get the downstream-relation message.
            bool repRowHasReplace = bomChItems.Any(o => EntityHelper.DataEntityExtend
                .GetDynamicObjectItemValue<string>(o, "MaterialType").Equals("3"));
            bomChItems.ForEach(delegate(DynamicObject r)
            {
                var number = EntityHelper.OtherExtend.ConvertTo<string>(
                    ((DynamicObject)r["MaterialId"])["Number"]);
                // IsPush is the inherited check, called with the row's index in FEntity.
                if (IsPush(entryCollection.IndexOf(r)))
                {
                    if (repRowHasReplace)
                    {
                        errorInfoDict.Add(r["RowId"].ToString(),
                            string.Format(ResManager.LoadKDString(
                                    "物料编码为{0}的子项已发生下游业务关系，不允许删除！",
                                    "015078000018568", SubSystemType.MFG, new object[0]),
                                number));
                        pushedIds.Add(r["RowId"].ToString());
                        // Returning here keeps each row to a single message, so the second Add for
                        // the same row never runs.
                        return;
                    }
                }

                // Rows of MaterialType "3" with a BOMEntryID greater than 0 get the message that
                // they come from the bill of materials. FillSubRow sets MaterialType 3 on every
                // row it fills.
                if (EntityHelper.OtherExtend.ConvertTo<string>(r["MaterialType"]) == "3" &&
                    EntityHelper.OtherExtend.ConvertTo<long>(r["BOMEntryID"])
                    > 0L)
                {
                    errorInfoDict.Add(r["RowId"].ToString(),
                        string.Format(
                            ResManager.LoadKDString("物料编码为{0}的子项来源自物料清单，不允许删除！",
                                "015078000018569", SubSystemType.MFG, new object[0]),
                            number));
                    pushedIds.Add(r["RowId"].ToString());
                }
            });
            param.CustomComplexParams.Add("DeleteValidation", errorInfoDict);
            param.CustomComplexParams.Add("PushedIds", pushedIds);
        }

        /// <summary>
        /// Undoes the replace group of the row at rowIndex. Every row of the group is checked
        /// first. If any check fails, all messages are shown together, nothing is changed, and the
        /// method returns true. Otherwise it deletes the sub rows, resets the main rows and returns
        /// false.
        /// </summary>
        public bool ReplaceDelete(int rowIndex)
        {
            int num = EntityHelper.OtherExtend.ConvertTo<int>(base.Model.GetValue("FReplaceGroup", rowIndex));
            Entity entity = base.View.BusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection entryCollection = base.Model.GetEntityDataObject(entity);
            // Groups all FEntity rows by ReplaceGroup. This finds the clicked row's group and also
            // gives the current highest group number for renumbering.
            Dictionary<int, IGrouping<int, DynamicObject>> dictionary = (from r in entryCollection
                group r by
                    EntityHelper.OtherExtend.ConvertTo<int>(r["ReplaceGroup"])).ToDictionary(x => x.Key);
            IGrouping<int, DynamicObject> arg;
            if (dictionary.TryGetValue(num, out arg))
            {
                OperationResult operationResult = new OperationResult();
                arg.ToList().ForEach(delegate(DynamicObject r)
                {
                    // Each failing row gets its own FatalError result carrying its row index and
                    // Id. A result is added only when a check fails.
                    OperateResult operateResult = new OperateResult(r);
                    var rowIdx = entryCollection.IndexOf(r);
                    operateResult.RowIndex = rowIdx;
                    operateResult.MessageType = MessageType.FatalError;
                    operateResult.SuccessStatus = false;
                    operateResult.PKValue = r["Id"];
                    operateResult.Name = ResManager.LoadKDString("替代删除", "015078000018570", SubSystemType.MFG, new object[0]);
                    var materialType =
                        EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<string>(r, "MaterialType");
                    string text;
                    // The inherited ValidateReplaceDelete runs first. When it returns true, its
                    // text becomes the row's message and the later checks are skipped.
                    if (ValidateReplaceDelete(r, out text))
                    {
                        operateResult.Message = text;
                        operationResult.OperateResult.Add(operateResult);
                        return;
                    }

                    string number =
                        EntityHelper.OtherExtend.ConvertTo<string>(
                            ((DynamicObject)r["MaterialId"])["Number"]);
                    // A ReplacePolicy outside 1 to 4, including an empty value that converts to 0,
                    // means the row has no replace relation.
                    if (EntityHelper.OtherExtend.ConvertTo<int>(r["ReplacePolicy"]) != 1 &&
                        EntityHelper.OtherExtend.ConvertTo<int>(r["ReplacePolicy"]) != 2 &&
                        EntityHelper.OtherExtend.ConvertTo<int>(r["ReplacePolicy"]) != 3 &&
                        EntityHelper.OtherExtend.ConvertTo<int>(r["ReplacePolicy"]) != 4)
                    {
                        operateResult.Message = string.Format(
                            ResManager.LoadKDString("物料编码为{0}的子项没有设置替代关系。", "015078000018571", SubSystemType.MFG, new object[0]),
                            number);
                        operationResult.OperateResult.Add(operateResult);
                        return;
                    }

                    // A MaterialType "3" row that IsPush reports as pushed cannot be deleted.
                    if (materialType.Equals("3") && IsPush(rowIdx))
                    {
                        operateResult.Message = string.Format(
                            ResManager.LoadKDString("物料编码为{0}的子项已发生下游业务关系，不允许删除！", "015078000018568", SubSystemType.MFG, new object[0]),
                            number);
                        operationResult.OperateResult.Add(operateResult);
                        return;
                    }

                    // Sub rows (non-empty ParentROWId) with a BOMEntryID above 0 came from the
                    // bill of materials, so they block the delete.
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(r["ParentROWId"]) &&
                        EntityHelper.OtherExtend.ConvertTo<long>(r["BOMEntryID"])
                        > 0L)
                    {
                        operateResult.Message = string.Format(
                            ResManager.LoadKDString("物料编码为{0}的子项来源自物料清单，不允许删除！", "015078000018569", SubSystemType.MFG, new object[0]),
                            number);
                        operationResult.OperateResult.Add(operateResult);
                    }
                });
                // The delete is all-or-nothing: one failing row blocks the whole group.
                if (operationResult.OperateResult.Count > 0)
                {
                    base.View.ShowOperateResult(operationResult.OperateResult, "BOS_BatchTips");
                    return true;
                }

                // Rows with a ParentRowId are the group's sub rows. They are deleted one at a
                // time, and the index is looked up again each time because every deletion shifts
                // the rows after it.
                List<DynamicObject> enumerable = (from x in arg
                    where !ObjectUtils.IsNullOrEmptyOrWhiteSpace(x["ParentRowId"])
                    select x).ToList();
                enumerable.ForEach(delegate(DynamicObject subRow)
                {
                    base.Model.DeleteEntryRow("FEntity", entryCollection.IndexOf(subRow));
                });
                // New group numbers start above the highest existing one. Example: groups 1 to 5
                // exist, and group 2 holds key row K and non-key row M. M moves to group 6 while K
                // keeps group 2.
                int maxReplaceGroup = dictionary.Keys.Max();
                arg.Except(enumerable).ToList().ForEach(delegate(DynamicObject mainRow)
                {
                    var rowIdx = entryCollection.IndexOf(mainRow);
                    if (!EntityHelper.OtherExtend.ConvertTo<bool>(mainRow["IsKeyItem"]))
                    {
                        base.Model.SetValue("FReplaceGroup",
                            ++maxReplaceGroup, rowIdx);
                    }

                    // Every remaining main row loses its replace policy, type and priority, stops
                    // being a key item, and gets a use rate of 100.
                    base.Model.SetValue("FReplacePolicy", "", rowIdx);
                    base.Model.SetValue("FReplaceType", "", rowIdx);
                    base.Model.SetValue("FReplacePriority", "", rowIdx);
                    base.Model.SetValue("FIsKeyItem", false, rowIdx);
                    base.Model.SetValue("FUseRate", 100, rowIdx);
                });
                DynamicObjectCollection entityDataObject =
                    base.Model.GetEntityDataObject(base.Model.BusinessInfo.GetEntity("FEntity"));
                // SetReplaceGroupValue receives every FEntity row after the group numbers change,
                // and then the grid is refreshed.
                PPBOGaldeRoHelper.SetReplaceGroupValue(base.View.Context, entityDataObject.ToList());
                base.View.UpdateView("FEntity");
            }

            // Also returns false when no row has the clicked row's group.
            return false;
        }

        /// <summary>
        /// Same as the two-argument form with IsReGetSubstitute false, so existing substitute rows
        /// are left in place.
        /// </summary>
        public bool GetReplace(List<DynamicObject> selectRows)
        {
            return GetReplace(selectRows, false);
        }

        /// <summary>
        /// Fetches substitution schemes for the selected rows. For each scheme, it applies the
        /// scheme to every selected row whose material, auxiliary property and BOM match the
        /// scheme's first main item. It returns true only after showing an error for a missing
        /// order entry. It returns false when no scheme is found or after the schemes are applied.
        /// </summary>
        public bool GetReplace(List<DynamicObject> selectRows, bool IsReGetSubstitute)
        {
            List<DynamicObject> rows = selectRows;
            IEnumerable<DynamicObject> substitueSchemeDataForOther =
                SubStituteViewServiceHelper.GetSubstitueSchemeDataForOther
                    (base.View.Context, rows, "PRD_PPBOM");
            if (ListUtils.IsEmpty(substitueSchemeDataForOther))
            {
                return false;
            }

            // needTime is fetched once, from the first selected row's bill, and reused for all
            // rows and schemes. DateTime.MinValue marks it as not yet loaded.
            DateTime needTime = DateTime.MinValue;
            foreach (DynamicObject dynamicObject in substitueSchemeDataForOther)
            {
                var replacePolicy =
                    EntityHelper.DataEntityExtend.GetDynamicValue<string>(dynamicObject,
                        "ReplacePolicy", null);
                var replaceType =
                    EntityHelper.DataEntityExtend.GetDynamicValue<string>(dynamicObject,
                        "ReplaceType", null);

                var entityMainItems =
                    EntityHelper.DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(
                        dynamicObject,
                        "EntityMainItems");
                // Only the first main item of a scheme is compared with the selected rows, and
                // only it supplies the key flag and priority.
                var schemeMainItem = entityMainItems.FirstOrDefault<DynamicObject>();
                var entityItems =
                    EntityHelper.DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(
                        dynamicObject,
                        "Entity");
                var source = (DynamicObjectCollection)
                    base.View.Model.DataObject["PPBomEntry"];
                var schemeMaterialId =
                    EntityHelper.DataEntityExtend.GetDynamicValue<long>(schemeMainItem, "MaterialID_Id",
                        0L);
                var schemeAuxPropId =
                    EntityHelper.DataEntityExtend.GetDynamicValue<long>(schemeMainItem, "AuxPropID_Id",
                        0L);
                var schemeBomId =
                    EntityHelper.DataEntityExtend.GetDynamicValue<long>(schemeMainItem, "BomId_Id",
                        0L);
                var schemeIsKeyItem = EntityHelper.DataEntityExtend.GetDynamicValue<bool>(schemeMainItem,
                    "IsKeyItem");
                foreach (DynamicObject parentRow in rows)
                {
                    if (needTime == DateTime.MinValue)
                    {
                        DynamicObject ppbomBill = parentRow.Parent as DynamicObject;
                        var firstMoEntryId =
                            EntityHelper.DataEntityExtend.GetDynamicValue<long>(ppbomBill,
                                "MoEntryId", 0L);
                        // Queries the PRD_MO form for the FPlanStartDate of the entry whose
                        // FEntryID equals the bill's MoEntryId.
                        var parameter = new QueryBuilderParemeter
                        {
                            FormId = "PRD_MO",
                            SelectItems = SelectorItemInfo.CreateItems
                            ("FPlanStartDate"),
                            FilterClauseWihtKey = string.Format("{0}={1} ", "FEntryID",
                                firstMoEntryId.ToString())
                        };
                        DynamicObjectCollection dynamicObjectCollection =
                            MFGServiceHelper.GetDynamicObjectCollection(base.View.Context,
                                parameter);

                        // When no order entry matches, the whole run stops with an error and
                        // returns true, before any row is changed.
                        if (ListUtils.IsEmpty(dynamicObjectCollection))
                        {
                            base.View.ShowErrMessage(ResManager.LoadKDString(
                                "此用料清单对应生产订单分录不存在或分录中计划开工日期为空",
                                "015078000025244", SubSystemType.MFG, new object[0]));
                            return true;
                        }

                        needTime =
                            EntityHelper.DataEntityExtend.GetDynamicValue<DateTime>(
                                dynamicObjectCollection.FirstOrDefault<DynamicObject>(),
                                "FPlanStartDate", DateTime.MinValue);
                    }

                    var index = source.IndexOf(parentRow);
                    if (EntityHelper.DataEntityExtend.GetDynamicValue<long>(parentRow,
                            "MaterialID_Id", 0L) == schemeMaterialId &&
                        EntityHelper.DataEntityExtend.GetDynamicValue<long>(parentRow,
                            "AuxPropID_Id", 0L) == schemeAuxPropId &&
                        EntityHelper.DataEntityExtend.GetDynamicValue<long>(parentRow,
                            "BOMID_Id", 0L) == schemeBomId)
                    {
                        // Groups scheme items by Priority and keeps a group only when every item
                        // in it has EffectDate on or before needTime and ExpireDate on or after
                        // it. Example: priority 1 has two valid items and priority 2 has one
                        // expired item, so itemList holds only the two priority-1 items. A missing
                        // ExpireDate reads as DateTime.MinValue, which drops its group.
                        var dictionary =
                            (from si in entityItems
                                group si by
                                    EntityHelper.DataEntityExtend.GetDynamicValue<int>(
                                        si, "Priority")).ToDictionary(d => d.Key,
                                dv => dv.ToList());

                        var itemList = (from si in dictionary
                            where si.Value.All(x =>
                                EntityHelper.DataEntityExtend.GetDynamicValue<DateTime>(x,
                                    "EffectDate", DateTime.MinValue) <= needTime &&
                                EntityHelper.DataEntityExtend.GetDynamicValue<DateTime>(x,
                                    "ExpireDate", DateTime.MinValue) >=
                                needTime)
                            select si.Value).SelectMany(si =>
                            si).ToList();

                        // When no priority group is valid on needTime, the row is left unchanged.
                        if (!ListUtils.IsEmpty(itemList))
                        {
                            // Re-getting first deletes the sub rows whose ParentRowId is this
                            // row's RowId. It then resets this row through RemoveMainRows, which
                            // moves it to a new replace group, before the scheme values are set
                            // again.
                            if (IsReGetSubstitute)
                            {
                                List<string>
                                    currRowId = new List<string>() { EntityHelper.DataEntityExtend.GetDynamicValue<string>(parentRow, "RowId") };
                                IEnumerable<string>
                                    parentRowId = (from x in source
                                        where EntityHelper.DataEntityExtend.GetDynamicValue<string>(x, "ParentRowId", "").Equals(currRowId[0])
                                        select EntityHelper.DataEntityExtend.GetDynamicValue<string>(x, "RowId"));
                                if (!ListUtils.IsEmpty(parentRowId))
                                {
                                    RemoveSubRows(parentRowId.ToList());
                                }

                                RemoveMainRows(currRowId);
                            }

                            // Policy, type, key flag and priority from the scheme are written to
                            // the selected row itself.
                            base.View.Model.SetValue("FReplacePolicy", replacePolicy, index);
                            base.View.Model.SetValue("FReplaceType", replaceType, index);
                            base.View.Model.SetValue("FIsKeyItem", schemeIsKeyItem, index);
                            SetMainInfo(index, schemeMainItem);

                            // Substitute rows are created only under a key main row. ParentRow and
                            // SubMainReplaceRow are set first because the row fill reads them, and
                            // the valid items are then inserted right after the selected row.
                            if (schemeIsKeyItem)
                            {
                                this.ParentRow = null;
                                this.ParentRow = (PPBomEntry)parentRow;
                                this.SubMainReplaceRow = schemeMainItem;
                                AddSubRows(itemList, index);
                                // The entry collection is read again after the inserts so that
                                // later IndexOf lookups see the new rows.
                                source = (DynamicObjectCollection)
                                    base.View.Model.DataObject["PPBomEntry"];
                            }

                            // For ReplaceType "3", the key row's use rate comes from the scheme's
                            // NETDEMANDRATE.
                            if (replaceType == "3" &&
                                schemeIsKeyItem)
                            {
                                base.View.Model.SetValue("FUseRate",
                                    EntityHelper.DataEntityExtend.GetDynamicValue<decimal>(
                                        schemeMainItem,
                                        "NETDEMANDRATE", new decimal(0)), index);
                            }
                        }
                    }
                }
            }

            // The grid is refreshed once, after all schemes are applied.
            base.View.UpdateView("FEntity");
            return false;
        }

        /// <summary>
        /// Only the priority is taken from the scheme main item, using its MainPriority.
        /// </summary>
        private void SetMainInfo(int rowIdx, DynamicObject mainItem)
        {
            base.Model.SetValue("FReplacePriority",
                EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<int>(mainItem, "MainPriority"), rowIdx);
        }
        
        /// <summary>
        /// Reorders the rows of one replace group. Main rows (empty ParentRowId) keep their
        /// relative order, starting at the group's first main-row position. After a key main row
        /// come the sub rows, ordered by ascending ReplacePriority and, within a priority, key
        /// items first. Seq is then renumbered 1, 2, 3 across the whole entity.
        /// </summary>
        public void SortReplaceGroup(long replaceGroup)
        {
            Entity entity = base.View.BusinessInfo.GetEntity("FEntity");
            var entityRowCollection = base.Model.GetEntityDataObject(entity);
            // rows is a deferred query over the live collection, so every later use re-reads it.
            // After the sub rows are removed, it yields only the main rows.
            var rows = from x in entityRowCollection
                where EntityHelper.OtherExtend.ConvertTo<int>(x["ReplaceGroup"]) == replaceGroup
                select x;
            // Grouping happens after ordering, so the groups come out in ascending
            // ReplacePriority.
            var subRows =
                (from x in rows
                    where !ObjectUtils.IsNullOrEmptyOrWhiteSpace(x["ParentRowId"])
                    orderby EntityHelper.OtherExtend.ConvertTo<int>(x["ReplacePriority"])
                    group x by EntityHelper.OtherExtend.ConvertTo<int>(x["ReplacePriority"])).ToList();
            var mainRows = (from x in rows
                where ObjectUtils.IsNullOrEmptyOrWhiteSpace(x["ParentRowId"])
                select x).ToList();
            subRows.ForEach(delegate(IGrouping<int, DynamicObject> g)
            {
                foreach (var entityRow in g)
                {
                    entityRowCollection.Remove(entityRow);
                }
            });
            // Taken after the sub rows are gone, so it is the lowest index among the group's main
            // rows. Example: key main A at 3, main B at 4, and subs S1 (priority 2) at 5, S2
            // (priority 1, key) at 6 and S3 (priority 1) at 7 end up as A, S2, S3, S1, B at 3 to
            // 7.
            var minIndex = rows.Select(x => entityRowCollection.IndexOf(x)).Min();
            mainRows.ForEach(m => entityRowCollection.Remove(m));
            mainRows.ForEach(delegate(DynamicObject x)
            {
                entityRowCollection.Insert(minIndex++, x);
                // Sub rows are re-inserted only after a main row whose IsKeyItem is true.
                if (EntityHelper.OtherExtend.ConvertTo<bool>(x["IsKeyItem"]))
                {
                    subRows.ForEach(delegate(IGrouping<int, DynamicObject> g)
                    {
                        foreach (DynamicObject dynamicObject in (from r in g
                                     orderby EntityHelper.OtherExtend.ConvertTo<bool>(r["IsKeyItem"])
                                     descending
                                     select r))
                        {
                            entityRowCollection.Insert(minIndex++, dynamicObject);
                            // Rows that were removed and inserted again are taken out of
                            // DeleteRows so the collection does not keep them listed as deleted.
                            entityRowCollection.DeleteRows.Remove(dynamicObject);
                        }
                    });
                }

                entityRowCollection.DeleteRows.Remove(x);
            });
            // Seq is rewritten for every row of FEntity, not only this group's, because the moves
            // shift positions across the entity.
            var rowIdx = 1;
            foreach (var dynamicObject in
                entityRowCollection)
            {
                var r = dynamicObject;
                r["Seq"] = rowIdx++;
            }

            DynamicObjectCollection entityDataObject =
                base.Model.GetEntityDataObject(base.Model.BusinessInfo.GetEntity("FEntity"));
            PPBOGaldeRoHelper.SetReplaceGroupValue(base.View.Context, entityDataObject.ToList());
            // ISUPDATE from the PPBOMSETPLACE operation of the MFG_COMMONPARAMSET form decides how
            // the grid refreshes. False, or absent, refreshes the whole FEntity; true refreshes
            // FReplaceGroup row by row.
            var isUpdate = GetMfgCommonParamByMeta<bool>(base.View.Context, "MFG_COMMONPARAMSET",
                "PPBOMSETPLACE", "ISUPDATE");
            if (!isUpdate)
            {
                base.View.UpdateView("FEntity");
                return;
            }
            foreach (var dynamicObject in
                entityDataObject)
            {
                var r = dynamicObject;
                int index = entityDataObject.IndexOf(r);
                base.View.UpdateView("FReplaceGroup", index);
            }
        }

        /// <summary>
        /// Makes the first destination main row flagged IsKeyItem the group's key row. It finds the
        /// grid row whose RowId equals that row's BOMRowId, stores it as ParentRow, and writes the
        /// key flag, policy, type and MainPriority to it. The ReplaceSet must hold such a row,
        /// because newParentRow is read without a null check.
        /// </summary>
        private void SetParentRow(ReplaceSet replaceSet)
        {
            DynamicObject newParentRow = replaceSet.DstMainRows.Where(x => EntityHelper.OtherExtend.ConvertTo<bool>(x["IsKeyItem"]))
                .FirstOrDefault();
            this.SubMainReplaceRow = newParentRow;
            string parentRowId = EntityHelper.OtherExtend.ConvertTo<string>(newParentRow["BOMRowId"]);
            Entity entity = base.View.BusinessInfo.GetEntity("FEntity");
            var entityRowCollection = base.Model.GetEntityDataObject(entity);
            this.ParentRow =
                (PPBomEntry)
                entityRowCollection.Where(x => EntityHelper.OtherExtend.ConvertTo<string>(x["RowId"]) == parentRowId)
                    .FirstOrDefault();
            int num = entityRowCollection.IndexOf((DynamicObject)this.ParentRow);
            base.Model.SetValue("FIsKeyItem", true, num);
            base.Model.SetValue("FReplacePolicy", replaceSet.ReplacePolicy, num);
            base.Model.SetValue("FReplaceType", replaceSet.ReplaceType, num);
            base.Model.SetValue("FReplacePriority", newParentRow["MainPriority"], num);
            // Any other source main row that was a key item loses that flag, so the new key row is
            // the only source main row still flagged.
            var list = (from x in replaceSet.SrcMainRows
                where EntityHelper.OtherExtend.ConvertTo<string>(x["RowId"]) !=
                      EntityHelper.OtherExtend.ConvertTo<string>(newParentRow["BOMRowId"]) &&
                      EntityHelper.OtherExtend.ConvertTo<bool>(x["IsKeyItem"])
                select x).ToList();
            list.ForEach(delegate(DynamicObject r)
            {
                base.Model.SetValue("FIsKeyItem", false, entityRowCollection.IndexOf(r));
            });
        }

        /// <summary>
        /// Fills the grid row whose RowId matches each item's BOMRowId; items with no match are
        /// skipped. The lookup keeps the first row when a RowId repeats.
        /// </summary>
        private void AddMainRows(List<DynamicObject> newRepRows)
        {
            Entity entity = base.View.BusinessInfo.GetEntity("FEntity");
            var entityRowCollection = base.Model.GetEntityDataObject(entity);
            Dictionary<string, DynamicObject> entityDictionary = (from x in entityRowCollection
                group x by EntityHelper.OtherExtend.ConvertTo<string>(x["RowId"])).ToDictionary(x => x.Key,
                v => v.First());
            newRepRows.ForEach(delegate(DynamicObject r)
            {
                string rowId = EntityHelper.OtherExtend.ConvertTo<string>(r["BOMRowId"]);
                CurrentNewRow = r;
                DynamicObject arg;
                if (entityDictionary.TryGetValue(rowId, out arg))
                {
                    int currIndex = entityRowCollection.IndexOf(arg);
                    this.FillMainRow(currIndex);
                    return;
                }
            });
        }

        /// <summary>
        /// Uses the same lookup and fill as AddMainRows, keyed on BomRowId.
        /// </summary>
        private void ModifyMainRows(List<DynamicObject> mainRows)
        {
            Entity entity = base.View.BusinessInfo.GetEntity("FEntity");
            var entityRowCollection = base.Model.GetEntityDataObject(entity);
            Dictionary<string, DynamicObject> entityDictionary = (from x in entityRowCollection
                group x by EntityHelper.OtherExtend.ConvertTo<string>(x["RowId"])).ToDictionary(x => x.Key,
                v => v.First());
            mainRows.ForEach(delegate(DynamicObject r)
            {
                string rowId = EntityHelper.OtherExtend.ConvertTo<string>(r["BomRowId"]);
                CurrentNewRow = r;
                DynamicObject arg;
                if (entityDictionary.TryGetValue(rowId, out arg))
                {
                    var currIndex = entityRowCollection.IndexOf(arg);
                    FillMainRow(currIndex);
                }
            });
        }

        /// <summary>
        /// Turns each listed row back into a plain row instead of deleting it. It clears policy,
        /// type and priority, drops the key flag, sets the use rate to 100, and gives each row its
        /// own new replace group. Example: with a highest group of 5 and two rows to reset, the
        /// rows get groups 6 and 7.
        /// </summary>
        private void RemoveMainRows(List<string> rowIds)
        {
            Entity entity = base.View.BusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection entryCollection = base.Model.GetEntityDataObject(entity);
            int maxReplaceGroup = entryCollection.Select(x => EntityHelper.OtherExtend.ConvertTo<int>(x["ReplaceGroup"])).Max();
            var hashRowIds = new HashSet<string>(rowIds);
            var removeRows = (from x in entryCollection
                where hashRowIds.Contains(EntityHelper.OtherExtend.ConvertTo<string>(x["RowId"]))
                select x).ToList();
            removeRows.ForEach(delegate(DynamicObject r)
            {
                var rowIdx = entryCollection.IndexOf(r);
                base.Model.SetValue("FReplacePolicy", "", rowIdx);
                base.Model.SetValue("FReplaceType", "", rowIdx);
                base.Model.SetValue("FReplacePriority", "", rowIdx);
                base.Model.SetValue("FIsKeyItem", false, rowIdx);
                base.Model.SetValue("FReplaceGroup", ++maxReplaceGroup,
                    rowIdx);
                base.Model.SetValue("FUseRate", 100, rowIdx);
            });
        }

        /// <summary>
        /// Copies the group's replace settings and use rate from ParentRow into the row at rowIdx.
        /// It also copies the units, key flag, auxiliary property, supply org and BOM from
        /// CurrentNewRow.
        /// </summary>
        private void FillMainRow(int rowIdx)
        {
            EntityMainItems entityMainItems =
                new EntityMainItems((DynamicObject)this.CurrentNewRow);
            base.Model.SetValue("FReplaceGroup", this.ParentRow.ReplaceGroup,
                rowIdx);
            base.Model.SetValue("FReplacePolicy", this.ParentRow.ReplacePolicy,
                rowIdx);
            base.Model.SetValue("FReplaceType", this.ParentRow.ReplaceType,
                rowIdx);
            base.Model.SetValue("FReplacePriority", this.ParentRow.ReplacePriority,
                rowIdx);
            base.Model.SetValue("FUnitID2", entityMainItems.UnitID_Id, rowIdx);
            base.Model.SetValue("FBaseUnitID1",
                entityMainItems.BaseUnitid_Id, rowIdx);
            base.Model.SetValue("FIsKeyItem", entityMainItems.DataEntity["IsKeyItem"], rowIdx);
            base.Model.SetValue("FUseRate", this.ParentRow.UseRate, rowIdx);
            base.Model.SetValue("FAuxPropID", entityMainItems.DataEntity["AuxPropID_Id"], rowIdx);
            base.Model.SetValue("FChildSupplyOrgId",
                entityMainItems.DataEntity["MainSupplyOrgId_Id"], rowIdx);

            base.Model.SetValue("FBomId2", entityMainItems.DataEntity["BomId_Id"],
                rowIdx);

            // For ReplaceType "3", a key main row replaces the copied use rate with its own
            // NETDEMANDRATE.
            if (ParentRow.ReplaceType == "3" && Convert.ToBoolean(entityMainItems.DataEntity["IsKeyItem"]))
            {
                View.Model.SetValue("FUseRate",
                    EntityHelper.DataEntityExtend.GetDynamicValue<decimal>(
                        entityMainItems.DataEntity,
                        "NETDEMANDRATE", new decimal(0)), rowIdx);
            }
        }

        /// <summary>
        /// Creates one FEntity row per item, each placed right after the previous one, starting
        /// just below ParentRow. Example: with ParentRow at index 4, three items give new rows at
        /// 5, 6 and 7. IsRepSet is true only while the rows are being created, and CurrentNewRow
        /// holds the item for the row being created.
        /// </summary>
        public void AddSubRows(List<DynamicObject> newRepRows, int indexOffSet)
        {
            IsRepSet = true;
            var rowIndex = base.Model.GetEntityDataObject(View.BusinessInfo.GetEntity("FEntity"))
                .IndexOf((DynamicObject)ParentRow);
            var entity = base.View.BusinessInfo.GetEntity("FEntity");
            newRepRows.ForEach(delegate(DynamicObject r)
            {
                CurrentNewRow = r;
                View.Model.CreateNewEntryRow(entity,
                    ++rowIndex);
            });
            IsRepSet = false;
        }

        /// <summary>
        /// Refills the grid rows whose RowId equals each item's SubBomRowId; items without a
        /// matching row are skipped.
        /// </summary>
        private void ModifySubRows(List<DynamicObject> repRows)
        {
            Entity entity = base.View.BusinessInfo.GetEntity("FEntity");
            var entityRowCollection = base.Model.GetEntityDataObject(entity);
            Dictionary<string, DynamicObject> entityDictionary = (from x in entityRowCollection
                group x by EntityHelper.OtherExtend.ConvertTo<string>(x["RowId"])).ToDictionary(x => x.Key,
                v => v.First());
            repRows.ForEach(delegate(DynamicObject r)
            {
                var rowId = EntityHelper.OtherExtend.ConvertTo<string>(r["SubBomRowId"]);
                CurrentNewRow = r;
                DynamicObject arg;
                if (!entityDictionary.TryGetValue(rowId, out arg))
                {
                    return;
                }
                int index = entityRowCollection.IndexOf(arg);
                FillSubRow(index);
            });
        }

        /// <summary>
        /// Deletes each matching row, finding its index again on every deletion because earlier
        /// deletions shift the rows.
        /// </summary>
        private void RemoveSubRows(List<string> rowIds)
        {
            Entity entity = base.View.BusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection entryCollection = base.Model.GetEntityDataObject(entity);
            var removeRows = (from x in entryCollection
                where rowIds.Contains(EntityHelper.OtherExtend.ConvertTo<string>(x["RowId"]))
                select x).ToList();
            removeRows.ForEach(delegate(DynamicObject r)
            {
                this.Model.DeleteEntryRow("FEntity", entryCollection.IndexOf(r));
            });
        }

        /// <summary>
        /// Fills the row at rowIdx from CurrentNewRow, a substitute item of the scheme, and from
        /// ParentRow. It links the row to the parent, then sets material, issue, scrap, stock, MRP,
        /// ratio and use-rate values. CurrentNewRow, ParentRow and SubMainReplaceRow must all be
        /// set before the call.
        /// </summary>
        public void FillSubRow(int rowIdx)
        {
            EntitySub entitySub =
                new EntitySub(
                    (DynamicObject)
                    this.CurrentNewRow);
            // FParentRowId links the row to ParentRow; the other methods treat a non-empty
            // ParentRowId as the mark of a sub row.
            base.Model.SetValue("FParentRowId", this.ParentRow.RowId, rowIdx);
            base.Model.SetValue("FReplaceGroup", this.ParentRow.ReplaceGroup,
                rowIdx);
            base.Model.SetValue("FReplacePolicy", this.ParentRow.ReplacePolicy,
                rowIdx);
            base.Model.SetValue("FReplaceType", this.ParentRow.ReplaceType,
                rowIdx);
            base.Model.SetValue("FReplacePriority",
                EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<int>(entitySub.DataEntity, "Priority"), rowIdx);
            base.Model.SetValue("FIsKeyItem", entitySub.SubIsKeyItem, rowIdx);
            base.Model.SetValue("FMEMO1", entitySub.MEMO, rowIdx);
            base.Model.SetValue("FMaterialID2", entitySub.SubMaterialID_Id, rowIdx);
            base.Model.SetValue("FChildSupplyOrgId",
                EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<long>(
                    entitySub.DataEntity,
                    "SUBSUPPLYORGID_Id"), rowIdx);

            base.Model.BeginIniti();
            // Every row filled here gets MaterialType 3, the value the delete checks look for.
            base.Model.SetValue("FMaterialType", 3, rowIdx);
            var subMaterial =
                EntityHelper.DataEntityExtend.GetDynamicValue<DynamicObject>(entitySub.DataEntity,
                    "SubMaterialID");
            var subMaterialUseOrgId =
                EntityHelper.DataEntityExtend.GetDynamicValue<long>(subMaterial, "UseOrgId_Id");
            // First() on the material's produce, stock and plan collections throws if any of them
            // is empty, so the substitute material needs at least one entry in each.
            var materialProduce =
                EntityHelper.DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(subMaterial,
                    "MaterialProduce").First();
            var materialStock =
                EntityHelper.DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(subMaterial,
                    "MaterialStock").First();
            var issueType =
                EntityHelper.DataEntityExtend.GetDynamicValue<string>(materialProduce, "IssueType");
            base.Model.SetValue("FIssueType", issueType, rowIdx);
            var pickStockId =
                EntityHelper.DataEntityExtend.GetDynamicValue<long>(materialProduce, "PickStockId_Id");
            var pickBinId =
                EntityHelper.DataEntityExtend.GetDynamicValue<long>(materialProduce, "PickBinId_Id");
            var pageStockId =
                EntityHelper.DataEntityExtend.GetDynamicValue<long>(materialStock, "StockId_Id");
            var pageStockPlaceId =
                EntityHelper.DataEntityExtend.GetDynamicValue<long>(materialStock, "StockPlaceId_Id");
            // Issue types "3" and "4" take the supply org from the bill header's PrdOrgId. Types
            // "2" and "4" take the backflush time. Type "4" gets both.
            if ("3".Equals(issueType) || "4".Equals(issueType))
            {
                base.Model.SetValue("FSupplyOrg", EntityHelper.DataEntityExtend.GetDynamicValue<long>(
                    this.Model.DataObject,
                    "PrdOrgId_Id"), rowIdx);
            }

            if ("2".Equals(issueType) || "4".Equals(issueType))
            {
                base.Model.SetValue("FBackFlushType",
                    EntityHelper.DataEntityExtend.GetDynamicValue<string>(materialProduce, "BKFLTime"),
                    rowIdx);
            }

            var headPrdOrgId =
                EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<long>(this.View.Model.DataObject,
                    "PrdOrgId_Id");
            // SubItemScrapDependOn defaults to 2 when unset. Only the value 1 copies scrap from
            // the parent row; any other value reads scrap from the substitute material.
            var systemProfile = MFGServiceHelper.GetSystemProfile<int>(base.View.Context, headPrdOrgId, "MFG_EngParameter",
                "SubItemScrapDependOn", 2);
            // The default UnitConvert is replaced only when the substitute's unit and base unit
            // differ, and it is used only under that same condition.
            var unitConvert = new UnitConvert();
            if (entitySub.SubUnitID_Id != entitySub.SubBaseUnitID_Id)
            {
                GetUnitConvertRateArgs getUnitConvertRateArgs = new GetUnitConvertRateArgs
                {
                    PrimaryKey = EntityHelper.DataEntityExtend.GetDynamicValue<long>(
                        entitySub.DataEntity,
                        "Id"),
                    MaterialId = entitySub.SubMaterialID_Id,
                    MasterId = entitySub.SubMaterialID.MsterID,
                    SourceUnitId = entitySub.SubUnitID_Id,
                    DestUnitId = entitySub.SubBaseUnitID_Id
                };
                unitConvert =
                    UnitConvertServiceHelper.GetUnitConvertRate(this.View.Context, getUnitConvertRateArgs);
            }

            // Parent-based scrap copies the rate and the fixed quantity, and converts the fixed
            // quantity to the base unit when the units differ.
            if (systemProfile == 1)
            {
                var parentRowFixScrapQty =
                    this.ParentRow.FixScrapQty;
                decimal num = parentRowFixScrapQty;
                if (entitySub.SubUnitID_Id != entitySub.SubBaseUnitID_Id)
                {
                    num = unitConvert.ConvertQty(parentRowFixScrapQty, "");
                }

                base.Model.SetValue("FScrapRate", ParentRow.ScrapRate, rowIdx);
                base.Model.SetValue("FFixScrapQty", parentRowFixScrapQty, rowIdx);
                base.Model.SetValue("FBaseFixScrapQTY", num, rowIdx);
                base.Model.SetValue("FIsGetScrap", this.ParentRow.IsGetScrapd, rowIdx);
            }
            else
            {
                // Material-based scrap reads FIXLOSS in the material's BOM unit. It is converted
                // first to the substitute unit and then to the base unit, each step only when the
                // units differ.
                var fixLoss =
                    EntityHelper.DataEntityExtend.GetDynamicValue<decimal>(materialProduce, "FIXLOSS");
                if (EntityHelper.DataEntityExtend.GetDynamicValue<long>(materialProduce, "BOMUnitId_Id")
                    !=
                    entitySub.SubUnitID_Id)
                {
                    GetUnitConvertRateArgs fixLossConvertArgs = new GetUnitConvertRateArgs
                    {
                        PrimaryKey = EntityHelper.DataEntityExtend.GetDynamicValue<long>(
                            entitySub.DataEntity,
                            "Id"),
                        MaterialId = entitySub.SubMaterialID_Id,
                        MasterId = entitySub.SubMaterialID.MsterID,
                        SourceUnitId = EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<long>(
                            (DynamicObject)materialProduce,
                            "BOMUnitId_Id"),
                        DestUnitId = entitySub.SubUnitID_Id
                    };
                    var value = UnitConvertServiceHelper.GetUnitConvertRate(this.View.Context,
                        fixLossConvertArgs);
                    fixLoss = value.ConvertQty(fixLoss, "");
                }

                var baseFixScrapQty = fixLoss;
                if (entitySub.SubUnitID_Id != entitySub.SubBaseUnitID_Id)
                {
                    baseFixScrapQty = unitConvert.ConvertQty(fixLoss, "");
                }

                base.Model.SetValue("FScrapRate",
                    EntityHelper.DataEntityExtend.GetDynamicValue<decimal>(materialProduce,
                        "LossPercent"), rowIdx);
                base.Model.SetValue("FFixScrapQty", fixLoss, rowIdx);
                base.Model.SetValue("FBaseFixScrapQTY", baseFixScrapQty, rowIdx);
            }

            base.Model.SetValue("FIsKeyComponent",
                EntityHelper.DataEntityExtend.GetDynamicValue<bool>(materialProduce, "IsKitting"),
                rowIdx);
            Entity entity = base.View.BusinessInfo.GetEntity("FEntity");
            var entityRowCollection = base.Model.GetEntityDataObject(entity);
            var dynamicObject = entityRowCollection[rowIdx];
            var rowSupplyOrgId = EntityHelper.DataEntityExtend.GetDynamicValue<long>(dynamicObject,
                "SupplyOrg_Id");
            // Stock defaults are set only when the row's supply org equals the substitute
            // material's use org.
            if (rowSupplyOrgId == subMaterialUseOrgId)
            {
                // Issue types "1" and "2" use the material's pick stock and bin, falling back to
                // its stock and stock place when the pick stock is 0.
                if (issueType.Equals("1") || issueType.Equals("2"))
                {
                    if (pickStockId == 0L)
                    {
                        base.Model.SetValue("FStockID", pageStockId, rowIdx);
                        base.Model.SetValue("FStockLOCID", pageStockPlaceId, rowIdx);
                    }
                    else
                    {
                        base.Model.SetValue("FStockID", pickStockId, rowIdx);
                        base.Model.SetValue("FStockLOCID",
                            pickBinId, rowIdx);
                    }
                }
                else
                {
                    // Other issue types use the header workshop's WIP stock and location. The
                    // source-transfer org is set only when it is empty, and the source-transfer
                    // stock uses the same pick-or-stock fallback.
                    var headWorkshop =
                        EntityHelper.DataEntityExtend.GetDynamicValue<DynamicObject>(this.Model.DataObject,
                            "WorkshopID");
                    base.Model.SetValue("FStockID",
                        EntityHelper.DataEntityExtend.GetDynamicValue<long>(headWorkshop,
                            "WIPStockID_Id"), rowIdx);
                    base.Model.SetValue("FStockLOCID",
                        EntityHelper.DataEntityExtend.GetDynamicValue<long>(headWorkshop,
                            "WIPLocationID_Id"), rowIdx);
                    if (ObjectUtils.IsNullOrEmpty(this.Model.GetValue(
                            "FSrcTransOrgId",
                            rowIdx)))
                    {
                        base.Model.SetValue("FSrcTransOrgId", subMaterialUseOrgId, rowIdx);
                    }

                    if (pickStockId == 0L)
                    {
                        base.Model.SetValue("FSrcTransStockId", pageStockId, rowIdx);
                        base.Model.SetValue("FSrcTransStockLocId", pageStockPlaceId,
                            rowIdx);
                    }
                    else
                    {
                        base.Model.SetValue("FSrcTransStockId", pickStockId, rowIdx);
                        base.Model.SetValue("FSrcTransStockLocId", pickBinId,
                            rowIdx);
                    }
                }
            }

            var materialPlan =
                EntityHelper.DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(
                        EntityHelper.DataEntityExtend.GetDynamicValue<DynamicObject>(
                            entitySub.DataEntity,
                            "SubMaterialID"),
                        "MaterialPlan").
                    First();
            var planningStrategy = EntityHelper.DataEntityExtend.GetDynamicValue<string>(
                materialPlan,
                "PlanningStrategy");
            // Planning strategies "0" and "1" set FIsMrpRun to "1"; every other strategy sets "0".
            if (planningStrategy.Equals("0") || planningStrategy.Equals("1"))
            {
                base.Model.SetValue("FIsMrpRun", "1", rowIdx);
            }
            else
            {
                base.Model.SetValue("FIsMrpRun", "0", rowIdx);
            }

            base.Model.SetValue("FOptQueue", ParentRow.OptQueue, rowIdx);
            base.Model.SetValue("FOperID", ParentRow.OperID, rowIdx);
            base.Model.SetValue("FProcessID", ParentRow.ProcessID_Id, rowIdx);
            base.Model.SetValue("FPositionNO", ParentRow.PositionNO, rowIdx);

            base.Model.EndIniti();
            base.Model.SetValue("FSupplyMode", this.ParentRow.SupplyMode, rowIdx);
            base.Model.SetValue("FEntrustPickOrgId",
                ParentRow.EntrustPickOrgId_Id, rowIdx);
            base.Model.SetValue("FUnitID2", entitySub.SubUnitID_Id, rowIdx);
            base.Model.SetValue("FBaseUnitID1", entitySub.SubBaseUnitID_Id, rowIdx);
            // Ratios are scaled by the parent row's base ratio over the scheme main item's ratio:
            // scaledNumerator = SubBaseNumerator × parent BaseNumerator ÷ scheme BaseNumerator,
            // and the denominator works the same way with SubDenominator and the scheme
            // Denominator. Example: 2 × 3 ÷ 1 = 6 and 1 × 4 ÷ 2 = 2. A zero scheme BaseNumerator
            // or Denominator makes the decimal division throw.
            var subBaseNumerator =
                EntityHelper.DataEntityExtend.GetDynamicValue<decimal>(entitySub.DataEntity,
                    "SubBaseNumerator", new decimal(0));
            var schemeBaseNumerator = EntityHelper.DataEntityExtend.GetDynamicValue<decimal>(
                SubMainReplaceRow,
                "BaseNumerator", new decimal(0));
            var baseNumerator =
                ParentRow.BaseNumerator;
            var subDenominator =
                EntityHelper.DataEntityExtend.GetDynamicValue<decimal>(entitySub.DataEntity,
                    "SubDenominator", new decimal(0));
            var schemeDenominator =
                EntityHelper.DataEntityExtend.GetDynamicValue<decimal>(SubMainReplaceRow,
                    "Denominator", new decimal(0));
            var baseDenominator =
                ParentRow.BaseDenominator;
            var scaledNumerator = subBaseNumerator * baseNumerator / schemeBaseNumerator;
            var scaledDenominator =
                subDenominator * baseDenominator / schemeDenominator;
            int wholeDenominator = 0;
            // Convert.ToInt32 rounds to the nearest integer, with halves going to even. A value
            // therefore counts as whole only if rounding leaves it unchanged: 6 is whole, while
            // 2.5 rounds to 2 and is not.
            int wholeNumerator = Convert.ToInt32(scaledNumerator);
            wholeDenominator = Convert.ToInt32(scaledDenominator);
            var bothWhole = wholeNumerator == scaledNumerator && wholeDenominator == scaledDenominator;
            var subMtrlAutoNotReFraction =
                MFGServiceHelper.GetSystemProfile<bool>(base.View.Context, headPrdOrgId, "MFG_EngParameter",
                    "SubMtrlAutoNotReFraction", false);
            // Only whole pairs, and only when SubMtrlAutoNotReFraction is false (its default), go
            // to GetPureDecimalGcb. It receives the two quotients again and may overwrite both
            // through ref.
            if (bothWhole && (subMtrlAutoNotReFraction == false))
            {
                PRDCommonServiceHelper.GetPureDecimalGcb(this.View.Context,
                    subBaseNumerator * baseNumerator / schemeBaseNumerator,
                    subDenominator * baseDenominator / schemeDenominator, ref scaledNumerator,
                    ref scaledDenominator);
            }

            // The numerator is converted from the substitute's base unit to its unit, and the
            // denominator from the header material's base unit to its unit. The unconverted values
            // go to the base fields.
            var subBaseToSubUnitArgs =
                new GetUnitConvertRateArgs
                {
                    PrimaryKey = EntityHelper.DataEntityExtend.GetDynamicValue<long>(
                        entitySub.DataEntity,
                        "Id"),
                    MaterialId = EntityHelper.DataEntityExtend.GetDynamicValue<long>(
                        entitySub.DataEntity,
                        "SubMaterialID_Id"),
                    MasterId = entitySub.SubMaterialID.MsterID,
                    SourceUnitId = EntityHelper.DataEntityExtend.GetDynamicValue<long>(
                        entitySub.DataEntity,
                        "SubBaseUnitID_Id"),
                    DestUnitId = EntityHelper.DataEntityExtend.GetDynamicValue<long>(
                        entitySub.DataEntity,
                        "SubUnitID_Id")
                };
            var unitConvertRate =
                UnitConvertServiceHelper.GetUnitConvertRate(this.View.Context, subBaseToSubUnitArgs);
            var entityBill = (PPBomBillView)this.View.Model.DataObject;
            var parentBaseToUnitArgs =
                new GetUnitConvertRateArgs
                {
                    PrimaryKey = this.ParentRow.Id,
                    MasterId = entityBill.MaterialID.MsterID,
                    SourceUnitId = entityBill.BaseUnitID_Id,
                    DestUnitId = entityBill.UnitID_Id
                };
            var parentBaseToUnitRate =
                UnitConvertServiceHelper.GetUnitConvertRate(this.View.Context, parentBaseToUnitArgs);
            base.Model.SetValue("FNumerator",
                unitConvertRate.ConvertQty(scaledNumerator, ""), rowIdx);
            base.Model.SetValue("FDenominator",
                parentBaseToUnitRate.ConvertQty(scaledDenominator, ""), rowIdx);
            base.Model.SetValue("FBaseNumerator", scaledNumerator, rowIdx);
            base.Model.SetValue("FBASEDENOMINATOR", scaledDenominator, rowIdx);
            base.Model.SetValue("FAuxPropID", EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<long>(
                entitySub.DataEntity,
                "SubAuxPropID_Id"), rowIdx);

            base.Model.SetValue("FBomId2", EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<long>(
                    entitySub.DataEntity,
                    "SubBomId_Id"),
                rowIdx);
            base.Model.SetValue("FIsSkip", false, rowIdx);
            // Use rate depends on the replace type. Types other than "3" take CurrentGroupUseRate.
            // For type "3", a key substitute takes SUBNETDEMANDRATE, and a non-key one copies the
            // UseRate of a key row of the same group and priority.
            if (ParentRow.ReplaceType != "3")
            {
                base.Model.SetValue("FUseRate", CurrentGroupUseRate, rowIdx);
            }

            if (ParentRow.ReplaceType == "3" && entitySub.SubIsKeyItem)
            {
                base.Model.SetValue("FUseRate",
                    EntityHelper.DataEntityExtend.GetDynamicValue<decimal>(
                        entitySub.DataEntity,
                        "SUBNETDEMANDRATE", new decimal(0)), rowIdx);
            }

            if (ParentRow.ReplaceType == "3" && !entitySub.SubIsKeyItem)
            {
                DynamicObjectCollection parentEntity =
                    EntityHelper.DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(this.View.Model.DataObject, "PPBomEntry");
                // Because this reads rows already in the grid, the key substitute of a priority
                // must be filled before its non-key partners. If no key row is found, FUseRate is
                // not set here.
                var newRows = from w in parentEntity
                    where EntityHelper.DataEntityExtend.GetDynamicValue<int>(w, "ReplaceGroup") == ParentRow.ReplaceGroup
                          && EntityHelper.DataEntityExtend.GetDynamicValue<int>(w, "ReplacePriority") ==
                          EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<int>(entitySub.DataEntity, "Priority")
                          && EntityHelper.DataEntityExtend.GetDynamicValue<bool>(w, "IsKeyItem")
                    select w;

                var parentItems = newRows.ToList();
                if (!ListUtils.IsEmpty(parentItems))
                {
                    decimal dic = EntityHelper.DataEntityExtend.GetDynamicValue<decimal>(parentItems.FirstOrDefault(), "UseRate");
                    base.Model.SetValue("FUseRate", dic, rowIdx);
                }
            }
            // Only key substitutes inherit the parent's dosage type.
            if (entitySub.SubIsKeyItem)
            {
                base.Model.SetValue("FDosageType", ParentRow.DosageType, rowIdx);
            }

            // Raising the FMustQty change runs the rules bound to that field for this row, after
            // the ratios are set.
            base.View.RuleContainer.RaiseDataChanged("FMustQty", base.Model.GetEntityDataObject(entity, rowIdx),
                new BOSActionExecuteContext(base.View));
            // SubCarryProps is a comma-separated list of codes, each copying values from
            // ParentRow. "1" copies owner type and owner, "2" the child supply org, and "3" the
            // supply org; other codes are ignored. Example: "1,3" copies the owner and the supply
            // org.
            var subCarryProps = MFGServiceHelper.GetSystemProfile<string>(base.View.Context, headPrdOrgId,
                "MFG_ProducutonParameter", "SubCarryProps", null);
            if (!string.IsNullOrWhiteSpace(subCarryProps))
            {
                foreach (string fid in subCarryProps.Split(','))
                {
                    switch (fid)
                    {
                        case "1":
                            base.Model.SetValue("FOwnerTypeId", ParentRow.OwnerTypeId, rowIdx);
                            base.Model.SetValue("FOwnerID", ParentRow.OwnerID_Id, rowIdx);
                            break;
                        case "2":
                            base.Model.SetValue("FChildSupplyOrgId", ParentRow.ChildSupplyOrgId_Id, rowIdx);
                            break;
                        case "3":
                            base.Model.SetValue("FSupplyOrg", ParentRow.SupplyOrg_Id, rowIdx);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Reads one parameter stored in a form operation's expression. It loads the form's
        /// metadata, finds the operation named paramSetKey, parses its ExpressValue with GetParas,
        /// and returns the value of the first key that equals paramName ignoring case. A blank
        /// argument, or missing metadata, operation, expression or key, yields defValue.
        /// </summary>
        public static T GetMfgCommonParamByMeta<T>(Context ctx, string formId, string paramSetKey, string paramName,
            T defValue = default(T))
        {
            if (string.IsNullOrWhiteSpace(formId) || string.IsNullOrWhiteSpace(paramSetKey) ||
                string.IsNullOrWhiteSpace(paramName))
            {
                return defValue; // 如果参数无效，返回默认值
            }

            // 获取表单元数据
            FormMetadata formMetadata =
                MetaDataServiceHelper.Load(ctx, formId, true) as FormMetadata; // 加载表单元数据
            if (formMetadata == null)
            {
                return defValue; // 如果元数据加载失败，返回默认值
            }

            // 获取表单对象和指定的操作
            Form form = formMetadata.BusinessInfo.GetForm(); // 获取表单对象
            FormOperation operation = form.GetOperation(paramSetKey); // 获取指定的参数设置操作
            if (operation == null)
            {
                return defValue; // 如果没有找到对应的操作，返回默认值
            }

            // 获取参数集合
            List<KeyValuePair<string, string>> list = null;
            if (operation.Parmeter != null && !string.IsNullOrWhiteSpace(operation.Parmeter.ExpressValue))
            {
                list = GetParas(operation.Parmeter.ExpressValue); // 从操作参数中获取参数列表
            }

            // 遍历参数集合，寻找匹配的参数
            if (!ListUtils.IsEmpty(list))
            {
                foreach (KeyValuePair<string, string> keyValuePair in
                         list)
                {
                    if (StringUtils.EqualsIgnoreCase(keyValuePair.Key, paramName))
                    {
                        string value = keyValuePair.Value; // 获取参数值
                        Type typeFromHandle = typeof(T); // 获取泛型类型
                        // Value types and string go through Convert.ChangeType. Any other T
                        // receives the raw string by cast, which throws unless T can hold a
                        // string.
                        if (typeFromHandle.IsSubclassOf(typeof(ValueType)) || typeFromHandle.Equals(typeof(string)))
                        {
                            // 如果泛型类型是基本值类型或字符串，则进行类型转换
                            if (typeFromHandle.Equals(typeof(bool)))
                            {
                                // A bool is read as an integer first: "1" gives true and "0" gives
                                // false, while text such as "true" makes Convert.ToInt32 throw
                                // FormatException.
                                int num = Convert.ToInt32(value);
                                return (T)Convert.ChangeType(num, typeFromHandle);
                            }

                            return (T)Convert.ChangeType(value, typeFromHandle); // 转换为目标类型
                        }

                        return (T)(object)value; // 直接返回值
                    }
                }
            }

            return defValue; // 如果没有找到匹配的参数，返回默认值
        }

        public static List<KeyValuePair<string, string>> GetParas(string paraString)
        {
            if (string.IsNullOrWhiteSpace(paraString))
            {
                return null;
            }

            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
            // RemoveEmptyEntries drops the empty pieces left by leading, trailing or doubled
            // separators.
            string[] array = paraString.Split(new string[]
            {
                "!@;@"
            }, StringSplitOptions.RemoveEmptyEntries);
            if (array.Length > 0)
            {
                foreach (string text in array)
                {
                    string[] entryParts = text.Split(new string[]
                    {
                        "#$(!"
                    }, StringSplitOptions.None);
                    // Each entry must contain the "#$(!" separator, or entryParts[1] throws; extra
                    // separators leave the remainder after the second part ignored.
                    list.Add(new KeyValuePair<string, string>(entryParts[0], entryParts[1]));
                }
            }

            return list;
        }
    }
}
