/*
 * Builds the tree of demand rows shown on the reserve view from production material list data.
 * FillTreeByPPBom picks the parent records in one of two ways: directly from the operation data,
 * or, for other forms, by resolving each operation row's parent bill through billDataCache.
 * CreateTreeDataByParentRow then adds one level-0 row per parent and one level-1 row per matching
 * child, using CreatePPBomTreeRow. After reference objects load, SetReplaceField either flags
 * substitution groups or links sibling rows, and a final pass fills note data, display text and
 * missing SMId numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 查看预留界面插件
    /// </summary>
    public partial class ReverseView : AbstractMFGDynamicFormPlugIn
    {
        /// <summary>
        /// 根据用料清单填充树形数据
        /// </summary>
        /// <param name="lstPPbom"></param>
        private void FillTreeByPPBom(List<OriBillInfo> lstPPbom)
        {
            // The operation bill's form id picks the path: ids in ppbomFormIds use the operation
            // bill info directly, and other forms resolve parent bills first.
            string fromId = this.reserveOption.OperationBillBusinessInfo.GetForm().Id;

            DynamicObjectCollection bomTreeData = this.Model.GetEntityDataObject(GetBomTreeEntity);
            // The entity is cleared first, so each call rebuilds the tree rather than appending to
            // it.
            bomTreeData.Clear();
            if (ppbomFormIds.Keys.Contains(fromId))
            {
                var query = GetPPBomData(fromId, this.reserveOption.OperationBillInfo);
                GetMaterialAndOrg(query);
                
                // Each operation row acts as a parent; its Relation fields are matched against the
                // Parent fields of the queried rows.
                foreach (var item in OPerationData)
                {
                    CreateTreeDataByParentRow(bomTreeData, item, query);
                }
            }
            else
            {
                // childFromId ends up as FTreeEntity on either branch and is passed to
                // GetBillInfoByMrpMapInfo.
                string childFromId = string.Empty;
                if (StringUtils.EqualsIgnoreCase(fromId, "PRD_PPBOM"))
                {
                    childFromId = "FTreeEntity";
                }
                else
                {
                    childFromId = "FTreeEntity";
                }
                
                //使用DISTINCT进行去重
                var lstBillSrrInfo = OPerationData.Select(p => new OriBillInfo(p.GetDynamicObjectItemValue("ParentFormId_Id", ""),
                                                        p.GetDynamicObjectItemValue("ParentInterId", ""),
                                                        p.GetDynamicObjectItemValue("ParentEntryId", ""))).ToList();

                // Several operation rows can share one parent bill entry; duplicates, as judged by
                // OriBillCompare, are collapsed so each parent yields one branch.
                lstBillSrrInfo = lstBillSrrInfo.Distinct(new OriBillCompare()).ToList();

                GetBillInfoByMrpMapInfo(lstBillSrrInfo, childFromId);

                //计划订单/生产订单
                var query = GetPPBomData(fromId, lstBillSrrInfo);
                GetMaterialAndOrg(query);
                
                List<DynamicObject> lstMoData = new List<DynamicObject>();
                // Parents not found in billDataCache are skipped and get no branch; the rest keep
                // the order of the distinct list.
                lstBillSrrInfo.ForEach(p =>
                {
                    if (billDataCache.Keys.Contains(p.GetPkKey()))
                        lstMoData.Add(billDataCache[p.GetPkKey()]);
                });

                // Only the records returned by MoBillVerification become level-0 rows.
                lstMoData = MoBillVerification(lstMoData);
                foreach (var item in lstMoData)
                {
                    CreateTreeDataByParentRow(bomTreeData, item, query);
                }


            }
            // 加载引用属性,关联加载字段
            DBServiceHelper.LoadReferenceObject(this.View.Context, bomTreeData.ToArray(), this.GetBomTreeEntity.DynamicObjectType, false);
            //阻塞替代
            SetReplaceField(bomTreeData);
            // i numbers only the rows whose SMId is still 0, in tree order: SMId values 0, 5, 0
            // become 1, 5, 2.
            int i = 1;
            foreach (var item in bomTreeData)
            {
                // Rows built here carry only _Id keys, so reading BMaterialId as an object relies
                // on the reference load done just before this loop.
                var material = item.GetDynamicObjectItemValue<DynamicObject>("BMaterialId", null);
                string rowId = item.GetDynamicObjectItemValue<string>("BRowId", "");
                int level = item.GetDynamicObjectItemValue<int>("BBomLevel", 0);
                var txtData = CreateDemandData(item);

                // Note data is keyed by the row's generated BRowId and is built for every row,
                // whether or not its material loaded.
                BuildNoteData(rowId, txtData);

                if (material != null)
                {
                    string showText = string.Empty;
                    showText = material["Name"].ToString();
                    // Only level-0 rows get the related bill number and entry sequence appended,
                    // as Name(No/2); the suffix is skipped when the bill number is blank.
                    if (level == 0)
                    {
                        OriBillInfo oriBillInfo = new OriBillInfo(item.GetDynamicObjectItemValue<string>("SrcFormId_Id", ""),
                                       item.GetDynamicObjectItemValue<string>("SrcInterId", ""),
                                       item.GetDynamicObjectItemValue<string>("SrcEntryId", ""));
                        // The origin bill is looked up by the row's Src fields, which
                        // CreatePPBomTreeRow copied from the source's Relation fields.
                        var originBillData = GetBillDataFromCache(oriBillInfo);
                        string relationBillNo = originBillData.GetDynamicObjectItemValue("RelationBillNo", "");
                        string relationEntrySeq = originBillData.GetDynamicObjectItemValue("RelationEntrySeq", "");
                        if (!string.IsNullOrWhiteSpace(relationBillNo))
                        {
                            showText += "(" + relationBillNo + "/" + relationEntrySeq + ")";
                        }
                    }
                    item["BShowText"] = showText;
                }
                if (item.GetDynamicObjectItemValue<long>("SMId", 0) == 0)
                {
                    item["SMId"] = i;
                    i++;
                }
            }

            
        }

        /// <summary>
        /// 替代阻塞
        /// </summary>
        /// <param name="bomTreeData"></param>
        private void SetReplaceField(DynamicObjectCollection bomTreeData)
        {
            //筛选出所有替代母件行
            var groupData = bomTreeData.Where(p => p.GetDynamicObjectItemValue<int>("BBomLevel", 0) != 0)
                                .GroupBy(p => new { Level = p.GetDynamicObjectItemValue<int>("BBomLevel", 0), ParentId = p.GetDynamicObjectItemValue<string>("BParentRowId", ""),GroupId=p.GetDynamicObjectItemValue<long>("ReplaceGroup", 0) });
            // Level-0 rows are excluded, and child rows are grouped by level, parent row and
            // ReplaceGroup, so each group is one substitution set under one parent.
            foreach (var group in groupData)
            {
                // Single-row groups keep their defaults: MulReplace false and SubRowId equal to
                // their own row id.
                if (group.Count() >= 2)
                {
                    // Rows with MaterialType 1, or with none, count as main rows; a group with no
                    // main row matches neither branch below and is left unchanged.
                    var replaceMainItems = group.Where(p => p.GetDynamicObjectItemValue<string>("MaterialType", "1") == "1").ToList();
                    var allItems = group.ToList();
                    //有同层级的替代和被替代同级关系：考虑到并行替代关系
                    if (replaceMainItems.Count() > 1)
                    {
                        // More than one main row in a group means parallel substitution, so the
                        // whole group is flagged.
                        SetIsMulReplaceField(allItems);
                    }
                    else if (replaceMainItems.Count() == 1)
                    {
                        //替代阻塞关联的替代料只有1个
                        var replaceOtherItems = group.Where(p => p.GetDynamicObjectItemValue<string>("MaterialType", "1") == "3").GroupBy(p => new { ReplacePriority = p.GetDynamicObjectItemValue<long>("ReplacePriority", 0) });
                        // Substitutes sharing one ReplacePriority also count as multiple
                        // substitution: priorities 1, 1, 2 flag the group, while 1, 2 link the
                        // rows instead.
                        bool isMulReplace = replaceOtherItems.Any(c => c.Count() > 1);
                        if (isMulReplace)
                        {
                            SetIsMulReplaceField(allItems);
                        }
                        else
                        {
                            //正常替代替代
                            SetReplaceRowId(allItems);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 补充替代组阻塞字段
        /// </summary>
        /// <param name="bomEntryData"></param>
        private void SetIsMulReplaceField(List<DynamicObject> bomEntryData)
        {
            // Every row of the group, main and substitute, is flagged.
            foreach (var item in bomEntryData)
            {
                item["MulReplace"] = true;
            }
        }

        /// <summary>
        /// 补充替代行
        /// </summary>
        /// <param name="bomEntryData"></param>
        private void SetReplaceRowId(List<DynamicObject> bomEntryData)
        {
            List<string> allRowIds = bomEntryData.Select(p => p["BRowId"].ToString()).ToList();
            foreach (var item in bomEntryData)
            {
                List<string> subRowIds = new List<string>();
                subRowIds.AddRange(allRowIds);
                string curRowId = item["BRowId"].ToString();
                // Each row's SubRowId lists its siblings' ids: rows A, B, C give A the value B,C,
                // give B the value A,C and give C the value A,B.
                subRowIds.Remove(curRowId);
                item["SubRowId"] = string.Join(",", subRowIds);
            }
        }

        /// <summary>
        /// 根据父行构建树形数据
        /// </summary>
        /// <param name="bomTreeData"></param>
        /// <param name="parentData"></param>
        /// <param name="childData"></param>
        private void CreateTreeDataByParentRow(DynamicObjectCollection bomTreeData, DynamicObject parentData,
            IEnumerable<DynamicObject> childData)
        {
            // Children match when their Parent form, inter and entry ids equal the parent's
            // Relation ids; rows with ReserveType 2, or with none since that defaults to 2, are
            // left out.
            var childItems = childData.Where(p =>
                p.GetDynamicObjectItemValue<string>("ParentFormId_Id", "") ==
                    parentData.GetDynamicObjectItemValue<string>("RelationFormId_Id", "") &&
                p.GetDynamicObjectItemValue<string>("ParentInterId", "") ==
                    parentData.GetDynamicObjectItemValue<string>("RelationInterId", "") &&
                p.GetDynamicObjectItemValue<string>("ParentEntryId", "") ==
                    parentData.GetDynamicObjectItemValue<string>("RelationEntryId", "") &&
                p.GetDynamicObjectItemValue<string>("ReserveType", "2") != "2").ToList();
            // The parent's fresh id becomes the BParentRowId of each of its children.
            string rowId = SequentialGuid.NewGuid().ToString();
            var parentRowData = CreatePPBomTreeRow(parentData, rowId, "");
            // The parent is added before its children, so each branch sits together in the
            // collection: the parent, then its level-1 rows.
            bomTreeData.Add(parentRowData);
            foreach (var item in childItems)
            {
                string childRowId = SequentialGuid.NewGuid().ToString();
                // Children are always level 1 here, so the tree never goes deeper than two levels.
                var childRow = CreatePPBomTreeRow(item, childRowId, rowId, 1);
                bomTreeData.Add(childRow);
            }
        }

        /// <summary>
        /// 构建树形界面数据行
        /// </summary>
        /// <param name="bomChildRow"></param>
        /// <param name="rowId"></param>
        /// <param name="parentRowId"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        private DynamicObject CreatePPBomTreeRow(DynamicObject bomChildRow, string rowId, string parentRowId, int level = 0)
        {
            // Only _Id reference keys are set here; the referenced objects are filled later by the
            // load in FillTreeByPPBom.
            DynamicObject newBomTreeRow = new DynamicObject(this.GetBomTreeEntity.DynamicObjectType);
            newBomTreeRow["BParentRowId"] = parentRowId;
            newBomTreeRow["BRowId"] = rowId;
            newBomTreeRow["TreeBomId_Id"] = bomChildRow.GetDynamicObjectItemValue<long>("BomId_Id", 0);
            newBomTreeRow["BMaterialId_Id"] = bomChildRow.GetDynamicObjectItemValue<long>("MaterialId_Id", 0);
            newBomTreeRow["BBomLevel"] = level;
            // The Src fields keep the source's Relation ids, which are used later to fetch the
            // origin bill for the level-0 display text.
            newBomTreeRow["SrcFormId_Id"] = bomChildRow.GetDynamicObjectItemValue<string>("RelationFormId_Id", "");
            newBomTreeRow["SrcInterId"] = bomChildRow.GetDynamicObjectItemValue<string>("RelationInterId", "");
            newBomTreeRow["SrcEntryId"] = bomChildRow.GetDynamicObjectItemValue<string>("RelationEntryId", "");

            newBomTreeRow["MaterialType"] = bomChildRow.GetDynamicObjectItemValue<string>("MaterialType", "1");
            newBomTreeRow["ReplaceGroup"] = bomChildRow.GetDynamicObjectItemValue<long>("ReplaceGroup", 0);
            newBomTreeRow["ReplacePriority"] = bomChildRow.GetDynamicObjectItemValue<long>("ReplacePriority", 0);
            // MulReplace starts false and SubRowId starts as the row's own id; SetReplaceField
            // overwrites these only for qualifying groups.
            newBomTreeRow["MulReplace"] = false;
            newBomTreeRow["SubRowId"] = newBomTreeRow["BRowId"];
            // The source's supply organization becomes the tree row's organization.
            newBomTreeRow["BOrgId_Id"] = bomChildRow.GetDynamicObjectItemValue<long>("SupplyOrgId_Id", 0);
            // An SMId of zero here is later replaced by the running number in FillTreeByPPBom.
            newBomTreeRow["SMId"] = bomChildRow.GetDynamicObjectItemValue<long>("SMId_Id", 0);

            // A missing replace policy defaults to 1, and a missing supply rate defaults to 0.
            newBomTreeRow["ReplacePolicy"] = bomChildRow.GetDynamicObjectItemValue<string>("ReplacePolicy", "1");
            newBomTreeRow["BSupplyRate"] = bomChildRow.GetDynamicObjectItemValue<decimal>("SupRate", 0);
            return newBomTreeRow;
        }
    }
}
