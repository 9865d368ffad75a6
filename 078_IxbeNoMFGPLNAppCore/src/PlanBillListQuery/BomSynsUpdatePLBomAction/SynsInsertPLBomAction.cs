/*
 * Compares each plan order's freshly expanded BOM with the child rows already stored in its
 * PLBOMENTRY collection and appends the rows that are missing. Each appended row is cloned from
 * the row with the same path entry id in a precomputed virtual plan order. DoAction walks the plan
 * orders in the shared option and collects, per bill number, the material numbers that were added.
 * AddInsertDataInToPLbom does the per-order comparison, using FindChildResult to gather descendant
 * paths and ValidateIsNew to refuse materials already added by hand. Refused materials are
 * reported through the operation result, and the option's isSkipExpand flag turns off the parent
 * and descendant checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PRD.ParamOption;
using IxbeNo.MFG.App;
using static IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView;

namespace IxbeNo.MFG.PLN.App.Core.PlanBillListQuery.BomSynsUpdatePLBomAction
{
    /// <summary>
    /// 增量更新生产BOM新增的处理
    /// </summary>
    public class SynsInsertPLBomAction : AbstractUpdatePLBomAction
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="ctx">K/3上下文</param>
        /// <param name="updatePPbomOption">增量更新参数</param>
        public SynsInsertPLBomAction(Context ctx, SynsUpdatePPBomOption updatePPbomOption) : base(ctx, updatePPbomOption)
        {
        }
        /// <summary>
        /// 新增执行
        /// </summary>
        public override void DoAction(Dictionary<string,List<string>> dicSuccess, IOperationResult operationResult)
        {
            // Read once, so every row added in this run gets the same update date.
            DateTime now = AppServiceContext.GetSysDate(Ctx);
            // The metadata serves only to supply the dynamic object type for the reference loading
            // after the loop.
            FormMetadata plbomformorm = (FormMetadata)AppServiceContext.MetadataService.Load(Ctx, "PLN_PLANORDER", true);
            foreach (var plData in updatePPbomOption.PlnDatas)
            {
                string str_BillNo = plData.GetDynamicValue<string>("BillNo", null);
                List<string> materialNumbers = AddInsertDataInToPLbom(now, plData, operationResult);
                if (!materialNumbers.IsEmpty())
                {
                    // Only orders that gained at least one row are recorded; Dictionary.Add throws
                    // if two processed orders share a bill number.
                    dicSuccess.Add(str_BillNo, materialNumbers);
                }
            }

            // Runs once, after all orders are processed, so the rows appended above are included
            // in the reference load.
            AppServiceContext.DBService.LoadReferenceObject(Ctx, updatePPbomOption.PlnDatas.ToArray(), plbomformorm.BusinessInfo.GetDynamicObjectType(), true);
        }

        /// <summary>
        /// Returns the material numbers of the rows appended to plData's PLBOMENTRY, in expansion
        /// order. A number repeats if the same material is added under several paths.
        /// </summary>
        private List<string> AddInsertDataInToPLbom(DateTime updateTime, DynamicObject plData, IOperationResult operationResult)
        {
            List<string> materialNumbers = new List<string>();

            string str_BillNo = plData.GetDynamicValue<string>("BillNo", null);
            // 获取对应计划订单数据包的BOM行表
            DynamicObjectCollection plBomEntryDatas = plData.GetDynamicValue<DynamicObjectCollection>("PLBOMENTRY", null);
            long plId = plData.GetDynamicValue<long>("Id", 0L);
            DynamicObject virPlData;
            List<DynamicObject> plVirPlBomEntryDatas = new List<DynamicObject>();
            // Rows can only be added by cloning from the virtual plan order with the same Id.
            // Without one, the list stays empty and nothing is added for this order.
            if (updatePPbomOption.dicVirPlDatas.TryGetValue(plId, out virPlData))
            {
                plVirPlBomEntryDatas = virPlData.GetDynamicValue<DynamicObjectCollection>("PLBOMENTRY", null).ToList();
            }

            // 计划订单进行展Bom
            List<BomExpandResult> mo_ExpandResults = GetExpandResult(Ctx, plData);

            // 分组先把对应展bom的数据按照父项分组
            mo_ExpandResults.GroupBy((BomExpandResult g) => g.ParentEntryId).ToDictionary((IGrouping<string, BomExpandResult> d) => d.Key);


            List<string> addInpathIds = new List<string>();
            // 获取需要更新的PathId
            // 1.增加替代料
            // 2.增加新子项
            // 计划订单整单的计划BOM必须更新差异的子项
            List<string> dicPathIds = mo_ExpandResults.Select(s => s.PathEntryId).ToList();

            List<string> plbomPathIds = new List<string>();
            plbomPathIds = plBomEntryDatas.GetDynamicObjectColumnValues<string>("PATHENTRYID").ToList();

            // Path ids produced by the expansion but absent from the stored rows, blanks dropped.
            // For example, an expansion with paths A, B, C against stored A, B starts the list as
            // C.
            addInpathIds.AddRange((from w in dicPathIds.Except(plbomPathIds)
                                   where !w.IsNullOrEmptyOrWhiteSpace()
                                   select Convert.ToString(w)));


            foreach (BomExpandResult item in mo_ExpandResults)
            {
                // Rows at level 0 are never added.
                if (item.BomLevel != 0)
                {
                    string str_BomEntryId = Convert.ToString(item.BomEntryId);
                    string str_PathEntryId = item.PathEntryId;
                    long materialId = item.MaterialId_Id;
                    string materialNumber = item.MaterialId.DataEntity.GetDynamicValue<string>("NUMBER", null);
                    string materialType = item.MaterialType;
                    // Rows of material type "3" are never added.
                    if (materialType != "3")
                    {
                        // 不跳过更新且整单更新时需要实时同步差异，
                        // 若信息更新是由增量更新引起的，则isSkipExpand为true，跳过
                        if (!updatePPbomOption.isSkipExpand)
                        {
                            string parentRowId = item.ParentEntryId;
                            var parentResults = mo_ExpandResults.Where(w => w.RowId == parentRowId).FirstOrDefault();
                            // 如果父项是需要新增的，则跳过当前子项
                            if (addInpathIds.Contains(Convert.ToString(parentResults.PathEntryId)))
                            {
                                continue;
                            }

                            var childPathIds = new List<string>();
                            // Collects the path ids of every descendant of this row, not only its
                            // direct children.
                            FindChildResult(childPathIds, item.RowId, mo_ExpandResults);
                            // 如果该子项的子项包含在计划BOM已存储的子项ID中间，则当前Bom子项不允许新增，下次向下递归的时候再统一进行新增
                            // 递归新增父项时下曾已存在的子项Id，这里判断下曾子项是否已存在，已存在的不应该更新
                            if (!childPathIds.Intersect(plbomPathIds).IsEmpty())
                            {
                                addInpathIds.Remove(str_PathEntryId);
                                continue;
                            }

                            if (plBomEntryDatas.Any(w => w.GetDynamicValue<string>("PATHENTRYID", null) == str_PathEntryId))
                            {
                                addInpathIds.Add(Convert.ToString(str_PathEntryId));
                            }
                        }

                        // 循环出来的子项已存储的RowId中间没有，则需要新增行记录
                        if (!plBomEntryDatas.Any(w => w.GetDynamicValue<string>("PATHENTRYID", null) == str_PathEntryId)
                            && ValidateIsNew(plBomEntryDatas, materialId, materialType, str_BillNo, materialNumber, operationResult))
                        {
                            var newPlData = plVirPlBomEntryDatas.Where(w => w.GetDynamicValue<string>("PATHENTRYID", null)
                            == str_PathEntryId).FirstOrDefault();
                            // Without a virtual row on the same path, nothing is added for this
                            // expansion row.
                            if (!newPlData.IsNullOrEmpty())
                            {
                                var cloneData = OrmUtils.Clone(newPlData, false, true) as DynamicObject;
                                var isNewReplace = ValidateInsertReplace(item, mo_ExpandResults, cloneData, plBomEntryDatas);
                                // 若行类型为插入替代(2)，同样要添加一行，替代组+1
                                if (!isNewReplace && !plBomEntryDatas.IsEmpty())
                                {
                                    // Unless ValidateInsertReplace reports an inserted substitute,
                                    // the clone opens a new group. For example, stored groups 1 to
                                    // 4 give a maximum of 4, so the new row gets group 5.
                                    int replaceGroup = plBomEntryDatas.Max(m => m.GetDynamicValue<int>("ReplaceGroup",0));
                                    cloneData.SetDynamicObjectItemValue("ReplaceGroup", replaceGroup + 1);
                                }
                                // 替换当前修改人和修改时间
                                cloneData.SetDynamicObjectItemValue("UPDATERID_Id", Ctx.UserId);
                                cloneData.SetDynamicObjectItemValue("UPDateDate", updateTime);

                                // Appended to the live collection, so later Any checks and the Max
                                // above see this row. plbomPathIds, however, stays as it was read
                                // at the start.
                                plBomEntryDatas.Add(cloneData);
                                materialNumbers.Add(materialNumber);
                            }
                        }
                    }
                }
            }
            return materialNumbers;
        }

        /// <summary>
        /// 整单更新需要递归查询出子项的路径Id，若计划订单的计划BOM子项含有该路径Id，则当前整单更新的记录的该子项不新增，
        /// 因为在前面的数据往下递归的时候会进行新增
        /// </summary>
        /// <param name="bomEntryIds">已存储的路径Id</param>
        /// <param name="rowId">正在判断的Id</param>
        /// <param name="bomExpandResults">展bom引擎的pathId</param>
        private void FindChildResult(List<string> bomEntryIds, string rowId, List<BomExpandResult> bomExpandResults)
        {
            // 直接筛选父项是rowId的子集
            var childs = bomExpandResults.Where(w => w.ParentEntryId == rowId).ToList();
            // 将子项的路径Id赋值给传入的bomEntryIds中进行判断
            // 子项的子项获取parentEntryId不会和父项的RowId相等
            foreach (var item in childs)
            {
                // Depth-first walk that adds every descendant's path id; it assumes the
                // ParentEntryId links form a tree, since a cycle would never end the recursion.
                string pathEntryId = item.PathEntryId;
                bomEntryIds.Add(pathEntryId);
                FindChildResult(bomEntryIds, item.RowId, bomExpandResults);
            }
        }

        /// <summary>
        /// 校验是否是新增的子项
        /// 校验该物料是否已手动新增过，有的话提示不允许，无的话执行新增操作
        /// </summary>
        /// <param name="plBomEntryDatas">计划订单中已有的子项信息</param>
        /// <param name="materialID">物料ID</param>
        /// <param name="materialType">物料类型</param>
        /// <param name="ppbomBillNo">计划BOM单号</param>
        /// <param name="mtrlNumber">物料代码</param>
        /// <returns>是否满足执行条件</returns>
        private bool ValidateIsNew(DynamicObjectCollection plBomEntryDatas, long materialID, string materialType, string ppbomBillNo, string mtrlNumber, IOperationResult operationResult)
        {
            bool result = true;
            // A stored row with the same material and type and a BOMEntryID of 0 counts as
            // hand-added. Each such case adds one message to the operation result and blocks the
            // row.
            if (plBomEntryDatas.Any(w => w.GetDynamicValue<long>("MaterialIdChild_Id", 0L) == materialID
            && w.GetDynamicValue<string>("MaterialType", null) == materialType && w.GetDynamicValue<long>("BOMEntryID", 0L) == 0L))
            {
                string msg = string.Format(ResManager.LoadKDString("物料{0}已在计划订单{1}上的计划BOM手动新增过，不允许进行同步更新", "0151515153517000020864", SubSystemType.MFG), mtrlNumber, ppbomBillNo);
                operationResult.OperateResult.Add(this.GetMessage(msg));
                result = false;
            }
            return result;
        }
    }
}
