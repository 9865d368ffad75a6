/*
 * Builds the rows of a cascade reservation tree for an adjustment form and appends them to the
 * form's "FTreeEntity" grid. FillCascadeEntry drives the work: it reads the system date, then
 * calls CreateCascadeEntryData. That method loads all reservation links once and adds extra
 * sub-item order and requisition links for purchase order entries. It then walks the links
 * recursively from each input bill, filling one row per node and converting quantities, and
 * finally keeps only the trees of true roots with duplicates removed. The link list, the two
 * purchase order lookup dictionaries and the system date are instance state written early in this
 * sequence and read by the later steps, so the call order matters.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill.CascadeAdjust
{
    /// <summary>
    /// One instance is tied to one view and one data manager. Its caches are instance fields
    /// overwritten on each run: lstAllLinks is always replaced, but the two purchase order
    /// dictionaries are replaced only when their service query returns rows, so otherwise they keep
    /// the previous run's contents.
    /// </summary>
    public class CascadeReserveTree
    {
        /// <summary>
        /// Form view whose model holds the TreeEntity collection that receives the rows, and whose
        /// grid control is coloured.
        /// </summary>
        private IDynamicFormView _view;

        /// <summary>
        /// 级联预留处理管理类
        /// </summary>
        private CascadeDataManage dataManage;

        /// <summary>
        /// 生产应用ID
        /// </summary>
        private Dictionary<string, string> ppbomFormId = new Dictionary<string, string>();
        
        /// <summary>
        /// 数据库系统时间
        /// </summary>
        private DateTime sysDateTime;

        /// <summary>
        /// 原始编号字段缓存（由于级联的原始单可能下推生成，此时不能使用关联单据信息查找）
        /// </summary>
        private List<ReserveLinkView> lstAllLinks = new List<ReserveLinkView>();

        /// <summary>
        /// 缓存数据
        /// </summary>
        private Dictionary<string, DynamicObject> billDataCache = new Dictionary<string, DynamicObject>();

        /// <summary>
        /// 缓存 采购订单分录ID和委外订单的关系
        /// </summary>
        private Dictionary<string, DynamicObject> dicPoToSubReqOrder = new Dictionary<string, DynamicObject>();

        /// <summary>
        /// 缓存 采购订单分录ID和请购单的关系 一条采购订单可能对应多条请购单
        /// </summary>
        private Dictionary<string, List<DynamicObject>> dicPoToPurReqOrder = new Dictionary<string, List<DynamicObject>>();

        /// <summary>
        /// 单据供应类型缓存（越大则改变优先级越低）
        /// </summary>
        private Dictionary<string, int> dctSupplyPriorityCache = new Dictionary<string, int>();

        /// <summary>
        /// 异常字段
        /// </summary>
        private List<string> lstExceptField = new List<string>();

        /// <summary>
        /// 级联预留查询树
        /// </summary>
        /// <param name="view">级联调整界面，用于设置界面列表加载数据</param>
        /// <param name="manage">级联调整管理类，处理级联相关数据</param>
        public CascadeReserveTree(IDynamicFormView view, CascadeDataManage manage)
        {
            _view = view;
            // Only the keys of this map are read in this class. A form listed here is matched
            // through the link's Parent* fields in SearchSupplyLink and gets special root and
            // yield handling.
            ppbomFormId.Add("PRD_MO", "PRD_PPBOM");
            ppbomFormId.Add("SUB_SUBREQORDER", "SUB_PPBOM");
            ppbomFormId.Add("PLN_PLANORDER", "PLN_PLANORDER");
            
            // 供应类型ID
            dctSupplyPriorityCache.Add("STK_Inventory", 99);
            // GetSupplyPriority returns these values, so a transfer-in row gets 10 and an
            // inventory row gets 99; per the field's comment, a larger value means lower priority
            // for change.
            dctSupplyPriorityCache.Add("STK_MISCELLANEOUS", 20);
            dctSupplyPriorityCache.Add("PRD_MO", 90);
            dctSupplyPriorityCache.Add("PLN_PLANORDER", 30);
            dctSupplyPriorityCache.Add("PUR_PurchaseOrder", 60);
            dctSupplyPriorityCache.Add("PUR_Requisition", 50);
            dctSupplyPriorityCache.Add("PLN_REQUIREMENTORDER", 25);
            dctSupplyPriorityCache.Add("SUB_SUBREQORDER", 80);
            dctSupplyPriorityCache.Add("STK_TRANSFERIN", 10);
            // The data manager supplies the reservation links, the cached bill data, the
            // linked-quantity totals and the violation check used below.
            dataManage = manage;
        }

        /// <summary>
        /// 当前使用级联调整界面
        /// </summary>
        public IDynamicFormView View { get { return _view; } }

        /// <summary>
        /// 填充级联分录
        /// </summary>
        /// <param name="lstBillInfo">单据信息（需要产生 级联的单据信息）</param>
        public void FillCascadeEntry(List<OriBillInfo> lstBillInfo)
        {
            var option = OperateOption.Create();

            // An empty input returns before the system date is read or the grid is touched.
            if (ListUtils.IsEmpty(lstBillInfo))
            {
                return;
            }

            // Must be set before CreateCascadeEntryData, because FillToEntryProperty falls back to
            // this date when a row's dates are empty or too early.
            sysDateTime = MFGServiceHelper.GetSysDate(View.Context);
            List<DynamicObject> lstCascadeData = CreateCascadeEntryData(lstBillInfo);

            if (ListUtils.IsEmpty(lstCascadeData))
            {           
                return;
            }
            // Index of the grid's current row, used to drop a blank placeholder row before the new
            // rows are appended.
            int currIdx = View.Model.GetEntryCurrentRowIndex("FTreeEntity");

            DynamicObjectCollection entryData = View.Model.DataObject["TreeEntity"] as DynamicObjectCollection;

            if (currIdx >= 0 && !ListUtils.IsEmpty(entryData))
            {
                //如果当前行数据物料为空，则删除
                long materialId = entryData[currIdx].GetDynamicValue<long>("MaterialId_Id");
                // A current row without a material (id 0 or less) is removed so no empty line
                // stays between the existing rows and the appended ones.
                if (materialId <= 0)
                {
                    entryData.RemoveAt(currIdx);
                }
            }

            int seq = 0;
            if (!ListUtils.IsEmpty(entryData))
            {
                // The numbering continues from the highest existing Seq, taken after the
                // placeholder removal; with a maximum of 5, three new rows get 6, 7 and 8.
                seq = entryData.Max(p => p.GetDynamicValue<int>("Seq"));
            }

            // Rows flagged as violating are gathered here and coloured only after every row has
            // been added, so their final indexes are known.
            List<DynamicObject> lstErroRowDatas = new List<DynamicObject>();
            //填充 子项订单和分录明细关系
            Dictionary<long, long> dicPoSrcSubOrderInfo = GetPoSrcSubOrderMapDic(lstCascadeData);

            //填充 采购订单和请购单关系
            Dictionary<long, List<Tuple<long, long>>> dicPoSrcPurReqEntryMap = GetPoSrcPurReqEntryMapDic(lstCascadeData);

            List<DynamicObject> lstNewEntryRowData = new List<DynamicObject>();
            // 校验带出的预留关系数据是否正确 填充 上级单据FormId，InterId，EntryID信息
            foreach (DynamicObject rowData in lstCascadeData)
            {
                // 如果有 子项订单映射关系就进行数据赋值
                if (!ListUtils.IsEmpty(dicPoSrcSubOrderInfo))
                {               
                    // Both maps were built once from the whole batch before this loop, so each
                    // row's lookup costs no further service call.
                    SetCascadePOSrcSubOrderInfo(rowData, dicPoSrcSubOrderInfo);
                }

                // 如果有 采购订单映射关系就进行数据赋值
                if (!ListUtils.IsEmpty(dicPoSrcPurReqEntryMap))
                {             
                    SetCascadePoSrcPurReqInfo(rowData, dicPoSrcPurReqEntryMap);
                }

                // 校验是否存在违反预留数据
                bool isViolate = SetCascadeDataViolateFlag(rowData);
                // Violating rows are still added to the grid; they are only marked, not left out.
                if (isViolate)
                {
                    lstErroRowDatas.Add(rowData);
                }

                // The row is added straight to the model's collection, and the grid only shows it
                // after the UpdateView call at the end.
                rowData["Seq"] = seq + 1;
                entryData.Add(rowData);

                lstNewEntryRowData.Add(rowData);

                seq++;
            }

            // 加载自定义字段值 新的数据都 填充
            if (!ListUtils.IsEmpty(lstNewEntryRowData))
            {
                // Only the rows just added are passed on, so existing grid rows keep their
                // extended field values.
                LoadCustPropertyByEFM(lstNewEntryRowData);
            }

            if (!ListUtils.IsEmpty(lstErroRowDatas))
            {
                List<KeyValuePair<int, string>> lstErrRowIdx = new List<KeyValuePair<int, string>>();
                foreach (DynamicObject item in lstErroRowDatas)
                {
                    // The index comes from IndexOf on the final collection, after the removal and
                    // all additions, and each violating row is painted grey.
                    lstErrRowIdx.Add(new KeyValuePair<int, string>(entryData.IndexOf(item), "#CCCCCC"));
                }
               
                SetCascadeEntryRowColor(lstErrRowIdx); // 执行变色
            }
            // Refreshes the grid so the rows added to the model and the colours become visible.
            View.UpdateView("FTreeEntity");
        }

        /// <summary>
        /// 加载自定义属性值填充在工作台的分录上
        /// </summary>
        /// <param name="addItems"></param>
        public virtual void LoadCustPropertyByEFM(List<DynamicObject> addItems)
        {
            // Nothing is loaded when there is no view or the form defines no operations at all.
            if (ObjectUtils.IsNullOrEmpty(View) || ListUtils.IsEmpty(View.BusinessInfo.GetForm().FormOperations))
            {
                return;
            }

            // Extended field mapping runs only when the form defines an operation whose number
            // equals "ExtFieldMaps", compared without regard to case.
            var opera = View.BusinessInfo.GetForm().FormOperations
                .Where(w => StringUtils.EqualsIgnoreCase(w.Operation, "ExtFieldMaps")).FirstOrDefault();

            if (ObjectUtils.IsNullOrEmpty(opera))
            {
                return;
            }

            // The relation form, header and entry fields tell the service which source bill each
            // row maps from, and IsClearOldValue is set so values already on those rows are
            // cleared.
            var option = new ExtFieldMapOption()
            {
                FormId = "PLN_CASCADEADJUST",
                EntryKey = "FTreeEntity",
                EntryProp = "TreeEntity",
                OperationNumber = "ExtFieldMaps",
                BillFormIdKey = "FRelationFormId",
                BillInterIdKey = "FRelationInterId",
                BillEntryIdKey = "FRelationEntryId",
                Data = View.Model.DataObject,
                Details = addItems,
                IsClearOldValue = true
            };

            SupplyDemandStateRptServiceHelper.LoadCustPropertyByEFM(View.Context, option);
        }

        /// <summary>
        /// 填充当前行是否违反行数据
        /// </summary>
        /// <param name="rowData"></param>
        /// <returns></returns>
        public bool SetCascadeDataViolateFlag(DynamicObject rowData)
        {
            // 填充 级联数据行是否违反预留关系
            bool violatesCascade = dataManage.ValidationCascadeData(rowData);
            // The flag is stored on the row and also returned, so the caller can collect the row
            // for colouring.
            rowData["IsViolate"] = violatesCascade;
            return violatesCascade;
        }

        /// <summary>
        /// 处理 委外子项单 映射关系
        /// </summary>
        /// <param name="rowData"></param>
        /// <param name="dicPoSrcInfo"></param>
        public void SetCascadePOSrcSubOrderInfo(DynamicObject rowData, Dictionary<long, long> dicPoSrcInfo)
        {
            // Only rows that point to a purchase order entry are looked up. Other rows, and
            // purchase order rows without a mapped sub-item entry, keep their SrcEntryId
            // unchanged.
            if (StringUtils.EqualsIgnoreCase(rowData.GetDynamicValue<string>("RelationFormId_Id"), "PUR_PurchaseOrder"))
            {
                long relationEntryId = rowData.GetDynamicValue<long>("RelationEntryId");

                if (dicPoSrcInfo.Keys.Contains(relationEntryId))
                {
                    // The value stored is the subcontract sub-item entry id that
                    // GetPoSrcSubOrderMapDic mapped to this purchase order entry id.
                    rowData["SrcEntryId"] = dicPoSrcInfo[relationEntryId];
                }
            }
        }

        /// <summary>
        /// 处理 采购订单 和 请购单 映射关系
        /// </summary>
        /// <param name="rowData"></param>
        /// <param name="dicPoSrcPurReqInfo"></param>
        public void SetCascadePoSrcPurReqInfo(DynamicObject rowData, Dictionary<long, List<Tuple<long, long>>> dicPoSrcPurReqInfo)
        {
            if (ListUtils.IsEmpty(dicPoSrcPurReqInfo))
            {
                return;
            }
            // 采购订单则添加额外请购单信息
            if (StringUtils.EqualsIgnoreCase(rowData.GetDynamicValue<string>("RelationFormId_Id"), "PUR_PurchaseOrder"))
            {
                // The key is the row's purchase order entry id, which matches the POENTRYID
                // grouping used in GetPoSrcPurReqEntryMapDic.
                long relationEntryId = rowData.GetDynamicValue<long>("RelationEntryId");

                if (dicPoSrcPurReqInfo.Keys.Contains(relationEntryId) && !ListUtils.IsEmpty(dicPoSrcPurReqInfo[relationEntryId]))
                {
                    // Only the requisition entry ids (Item2) are joined, with commas. A purchase
                    // order entry mapped to requisition entries 101 and 102 gets "101,102".
                    rowData["SrcPurReqEntryIds"] = ListUtils.IsEmpty(dicPoSrcPurReqInfo[relationEntryId])
                        ? "" : String.Join(",", dicPoSrcPurReqInfo[relationEntryId].Select(i => i.Item2).ToList());
                }
            }
        }

        /// <summary>
        /// 创建虚拟的委外子项级联数据
        /// </summary>
        /// <param name="linkViews"></param>
        public void CreateVitrualSubOrderEntry(List<ReserveLinkView> linkViews)
        {
            if (ListUtils.IsEmpty(linkViews))
            {
                return;
            }

            // Flattens the entities of every link view and keeps those whose supply form is a
            // purchase order, compared without regard to case.
            List<ReserveLinkView.Entity> entityList = linkViews.SelectMany(p => p.EntityList, (p, c) => new { p, c })
                .Where(a => StringUtils.EqualsIgnoreCase(a.c.SupplyFormID_Id, "PUR_PurchaseOrder")).Select(a => a.c).ToList();

            if (ListUtils.IsEmpty(entityList)) // 只针对采购订单的委外子项单关系进行处理
            {
                return;
            }

            // Each SupplyEntryID is parsed to a long for the service call, so a non-numeric id
            // would throw a FormatException here.
            List<long> lstPoEntryId = entityList.Select(p => Convert.ToInt64(p.SupplyEntryID)).ToList();
            List<DynamicObject> lstPoSubInfo = CascadeAdjustServiceHelper.GetPOSrcSubOrderInfo(View.Context, lstPoEntryId); // 获取采购订单对应的委外子项单信息

            if (ListUtils.IsEmpty(lstPoSubInfo))
            {
                return;
            }

            // 分录ID在预留关系表里面 是唯一的 所以使用分录ID分组也是唯一的
            dicPoToSubReqOrder = lstPoSubInfo.ToDictionary(p => p.GetDynamicValue<string>("POENTRYID")); // 使用工单的关系数据缓存

            // 3. 调整数据关联信息的委外子项单 没有的行则 选中并添加数据 
            // 遍历所有的采购订单
            foreach (var poInfo in entityList)
            {
                if (dicPoToSubReqOrder.Keys.Contains(poInfo.SupplyEntryID))
                {
                    DynamicObject subOrderInfo = dicPoToSubReqOrder[poInfo.SupplyEntryID];
                    // The supply entity's parent is the link view's data object, and the extra
                    // sub-item entry is added to that parent's "Entity" collection.
                    DynamicObject dynamicObject = poInfo.DataEntity.Parent as DynamicObject;

                    //当前单据下的 供应关联信息
                    DynamicObjectCollection allSupplyItems = dynamicObject["Entity"] as DynamicObjectCollection;
                    // 填充关系数据中的 委外子项单关系数据
                    if (!allSupplyItems.Any(p => StringUtils.EqualsIgnoreCase(p.GetDynamicValue<string>("SupplyFormID_Id"), "SUB_SUBREQORDER")
                            && StringUtils.EqualsIgnoreCase(p.GetDynamicValue<string>("SupplyEntryID"), subOrderInfo.GetDynamicValue<string>("SUBORDERENTRYID"))))
                    {
                        // 委外子项单数据
                        DynamicObject item = new DynamicObject(allSupplyItems.DynamicCollectionItemPropertyType);
                        // Only the form, header and entry ids are set on the new item. In
                        // CreateCascadeTree, a sub-item row with zero supply quantity and no
                        // further links is kept only when its entry id is listed by
                        // GetPoRelationSubOrder.
                        item["SupplyFormID_Id"] = "SUB_SUBREQORDER";
                        item["SupplyInterID"] = subOrderInfo.GetDynamicValue<string>("SUBORDERID");
                        item["SupplyEntryID"] = subOrderInfo.GetDynamicValue<string>("SUBORDERENTRYID");

                        allSupplyItems.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// 创建虚拟的请购单级联数据
        /// </summary>
        /// <param name="linkViews"></param>
        public void CreateVirtualPurRequisitionEntry(List<ReserveLinkView> linkViews)
        {
            if (ListUtils.IsEmpty(linkViews))
            {
                return;
            }

            List<ReserveLinkView.Entity> entityList = linkViews.SelectMany(p => p.EntityList, (p, c) => new { p, c })
                .Where(a => StringUtils.EqualsIgnoreCase(a.c.SupplyFormID_Id, "PUR_PurchaseOrder")).Select(a => a.c).ToList();

            if (ListUtils.IsEmpty(entityList)) // 只针对采购订单的请购单关系进行处理
            {
                return;
            }

            List<long> lstPoEntryId = entityList.Select(p => Convert.ToInt64(p.SupplyEntryID)).ToList();
            List<DynamicObject> lstPoSubInfo = CascadeAdjustServiceHelper.GetPurRequisitionInfo(View.Context, lstPoEntryId); // 获取采购订单对应的请购单信息

            if (ListUtils.IsEmpty(lstPoSubInfo))
            {
                return;
            }

            // 请购单可能对应多个采购订单分录 所以 这里使用分录分组的话 就需要让值作为集合存在
            dicPoToPurReqOrder = lstPoSubInfo.GroupBy(i => i.GetDynamicValue<string>("POENTRYID"))
                                                    .ToDictionary(i => i.Key, v => v.ToList());

            // 3. 调整数据关联信息的请购单 没有的行则 选中并添加数据 
            // 遍历所有的采购订单
            foreach (var poInfo in entityList)
            {
                if (dicPoToPurReqOrder.Keys.Contains(poInfo.SupplyEntryID))
                {
                    List<DynamicObject> lstPurReq = dicPoToPurReqOrder[poInfo.SupplyEntryID];
                    DynamicObject dynamicObject = poInfo.DataEntity.Parent as DynamicObject;

                    //当前单据下的 供应关联信息
                    DynamicObjectCollection allSupplyItems = dynamicObject["Entity"] as DynamicObjectCollection;

                    // Each requisition is checked on its own: for a purchase order entry mapped to
                    // requisition entries 11 and 12 where 11 is already linked, only 12 is added.
                    foreach (var pruReq in lstPurReq)
                    {
                        // 填充关系数据中的 请购单关系数据
                        if (!allSupplyItems.Any(p => StringUtils.EqualsIgnoreCase(p.GetDynamicValue<string>("SupplyFormID_Id"), "PUR_Requisition")
                                && StringUtils.EqualsIgnoreCase(p.GetDynamicValue<string>("SupplyEntryID"), pruReq.GetDynamicValue<string>("PURREQENTRYID"))))
                        {
                            // 请购单数据
                            DynamicObject item = new DynamicObject(allSupplyItems.DynamicCollectionItemPropertyType);
                            // As with the sub-item entries, no quantity is set here. A
                            // zero-quantity requisition row is kept in CreateCascadeTree only when
                            // GetPoRelationPurRequisition lists its entry id.
                            item["SupplyFormID_Id"] = "PUR_Requisition";
                            item["SupplyInterID"] = pruReq.GetDynamicValue<string>("PURREQID");
                            item["SupplyEntryID"] = pruReq.GetDynamicValue<string>("PURREQENTRYID");

                            allSupplyItems.Add(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 设置需要变色的行（将已经超预留的级联数据整行变色）
        /// </summary>
        /// <param name="colors">行索引及对应的颜色值</param>
        public void SetCascadeEntryRowColor(List<KeyValuePair<int, string>> colors)
        {
            if (ListUtils.IsEmpty(colors))
            {
                return;
            }
            // 行变色填充数据
            EntryGrid grid = View.GetControl<EntryGrid>("FTreeEntity");
            // Each pair gives a row index and a colour string, and the grid applies them directly,
            // so the indexes must match the grid's current rows.
            grid.SetRowBackcolor(colors);
        }

        /// <summary>
        /// 获取采购订单分录和委外子项单分录关系
        /// </summary>
        /// <returns></returns>
        public Dictionary<long, long> GetPoSrcSubOrderMapDic(List<DynamicObject> cascadeEntryData)
        {
            Dictionary<long, long> results = new Dictionary<long, long>();

            // Only rows for purchase order entries are collected, duplicates included, and all of
            // them are sent to the service in one call.
            List<long> polstEntryId = cascadeEntryData.Where(p => StringUtils.EqualsIgnoreCase(p.GetDynamicValue<string>("RelationFormId_Id"), "PUR_PurchaseOrder"))
                                                                        .Select(d => d.GetDynamicValue<long>("RelationEntryId")).ToList();

            if (ListUtils.IsEmpty(polstEntryId)) // 只针对采购订单关系进行处理
            {
                return results;
            }

            List<DynamicObject> lstPoSubInfo = CascadeAdjustServiceHelper.GetPOSrcSubOrderInfo(View.Context, polstEntryId); // 获取采购订单对应的委外子项单信息

            if (ListUtils.IsEmpty(lstPoSubInfo))
            {
                return results;
            }

            long polstEntry;
            long subEntry;
            foreach (DynamicObject info in lstPoSubInfo)
            {
                polstEntry = info.GetDynamicValue<long>("POENTRYID");
                subEntry = info.GetDynamicValue<long>("SUBORDERENTRYID");
                // The indexer overwrites instead of throwing, so when one purchase order entry
                // maps to several sub-item entries the last row returned wins.
                results[polstEntry] = subEntry;
            }

            return results;
        }

        /// <summary>
        /// 获取采购订单分录和请购单关系信息集合
        /// </summary>
        /// <param name="cascadeEntryData"></param>
        /// <returns></returns>
        public Dictionary<long, List<Tuple<long, long>>> GetPoSrcPurReqEntryMapDic(List<DynamicObject> cascadeEntryData)
        {
            Dictionary<long, List<Tuple<long, long>>> results = new Dictionary<long, List<Tuple<long, long>>>();

            List<long> polstEntryId = cascadeEntryData.Where(p => StringUtils.EqualsIgnoreCase(p.GetDynamicValue<string>("RelationFormId_Id"), "PUR_PurchaseOrder"))
                                                                        .Select(d => d.GetDynamicValue<long>("RelationEntryId")).ToList();

            if (ListUtils.IsEmpty(polstEntryId)) // 只针对采购订单关系进行处理
            {
                return results;
            }

            List<DynamicObject> lstPoSubInfo = CascadeAdjustServiceHelper.GetPurRequisitionInfo(View.Context, polstEntryId); // 获取采购订单对应的请购单信息

            if (ListUtils.IsEmpty(lstPoSubInfo))
            {
                return results;
            }

            // Groups by purchase order entry id. Each tuple holds the requisition header id
            // (Item1) and the requisition entry id (Item2), in the order the service returned
            // them.
            Dictionary<long, List<Tuple<long, long>>> dicPoPurReqInfo = lstPoSubInfo.GroupBy(i => i.GetDynamicValue<long>("POENTRYID"))
                                                    .ToDictionary(i => i.Key, v => v.Select(s => new Tuple<long, long>(s.GetDynamicValue<long>("PURREQID"),
                                                    s.GetDynamicValue<long>("PURREQENTRYID"))).ToList());

            return dicPoPurReqInfo;
        }


        /// <summary>
        /// 创建级联分录数据
        /// </summary>
        /// <param name="lstBillInfo">单据基本信息集合</param>
        /// <returns>根节点到被满足根的树的数据</returns>
        public List<DynamicObject> CreateCascadeEntryData(List<OriBillInfo> lstBillInfo)
        {
            List<DynamicObject> allCascadeData = new List<DynamicObject>();

            //查询原始单据预留关系
            lstAllLinks = dataManage.GetReserveLinkByBillInfo(lstBillInfo);

            // 创建虚拟的 委外源头分录（采购订单）对应的委外子项单（委外订单）
            CreateVitrualSubOrderEntry(lstAllLinks);

            // 创建虚拟的 采购订单分录对应的请购单
            CreateVirtualPurRequisitionEntry(lstAllLinks);

            //生成树数据
            foreach (OriBillInfo item in lstBillInfo)
            {
                // Each input bill is queried as the demand side of a reservation.
                ReserveQueryBillInfo billInfo = new ReserveQueryBillInfo(item, true, "");

                //创建根节点
                DynamicObject root = CreteCascadeRow(item, "", SequentialGuid.NewGuid().ToString(), 0);
                // Every descendant copies this RootRowId, and FilterRootBillTree and
                // FilterSameReserveInSameTree group rows by it.
                root["RootRowId"] = root["RowId"];

                //查询被满足数据
                List<ReserveLinkView> lstLink = SearchSupplyLink(billInfo);

                //如果是生产订单和生产用料清单，需填充匹配量
                if (ppbomFormId.Keys.Contains(billInfo.BillInfo.FormID) || billInfo.BillInfo.FormID == "STK_Inventory")
                {
                    root["BaseReserveQty"] = dataManage.GetAllSupplyLinkQty(billInfo.BillInfo);
                    // BaseReserveQty is set before this call because FillToEntryProperty copies it
                    // into BaseAdjustQty.
                    FillToEntryProperty(billInfo, root, false, true);
                }
                else
                {
                    if (!ListUtils.IsEmpty(lstLink))
                    {
                        // For example, two links carrying supply quantities 30 and 20, plus 50,
                        // give 100. With no links, BaseReserveQty is left unset.
                        root["BaseReserveQty"] = lstLink.Sum(p => p.EntityList.Sum(d => d.BaseSupplyQty));
                    }
                    FillToEntryProperty(billInfo, root, true, true);
                }

                allCascadeData.Add(root);
                if (!ListUtils.IsEmpty(lstLink)) //没有被满足的需求，则为根
                {
                    //主表根号填充
                    root["ReserveId"] = lstLink.FirstOrDefault().Id;
                    CreateCascadeTree(lstLink, billInfo, root, ref allCascadeData);
                }
            }

            //将需求端的信息填充供应端
            if (!ListUtils.IsEmpty(allCascadeData))
            {
                // Loads referenced objects such as MaterialId, which GetUnitRate reads, so this
                // must come before ConvertUnitQty. The first row's type is used for all rows
                // because every row is created from the same entity type.
                DBServiceHelper.LoadReferenceObject(View.Context, allCascadeData.ToArray(), allCascadeData.FirstOrDefault().DynamicObjectType, false);
                ConvertUnitQty(allCascadeData);
            }

            // The filter runs after conversion, so rows it drops were also loaded and converted.
            allCascadeData = FilterRootBillTree(lstBillInfo, allCascadeData);

            return allCascadeData;
        }

        /// <summary>
        /// 筛选根的单据树结构
        /// </summary>
        /// <param name="lstBillInfo">根集合</param>
        /// <returns>根树的结构</returns>
        public List<DynamicObject> FilterRootBillTree(List<OriBillInfo> lstBillInfo, List<DynamicObject> cascadeEntryData)
        {
            //如果不存在生产订单或者生产用料清单，直接筛选同一棵树中的相同预留关系
            if (!lstBillInfo.Any(p => ppbomFormId.Keys.Contains(p.FormID)))
            {
                cascadeEntryData = FilterSameReserveInSameTree(cascadeEntryData);
                return cascadeEntryData;
            }

            //如果是单根情况，则全部满足
            if (cascadeEntryData.Count == lstBillInfo.Count)
            {
                cascadeEntryData = FilterSameReserveInSameTree(cascadeEntryData);
                return cascadeEntryData;
            }
            //获取根中非根的单据集合，并查询根信息
            List<OriBillInfo> query = cascadeEntryData.Where(p => p.GetDynamicValue<long>("Level") > 0)
                .Select(d => new OriBillInfo(d.GetDynamicValue<string>("RelationFormId_Id"), d.GetDynamicValue<string>("RelationInterId"),
                d.GetDynamicValue<string>("RelationEntryId"))).ToList();

            //获取在根中也被依赖的根
            List<OriBillInfo> lstNotRoot = lstBillInfo.SelectMany(p => query, (p, c) => new { p, c })
                .Where(a => StringUtils.EqualsIgnoreCase(a.p.GetPkKey(), a.c.GetPkKey())).Select(a => a.p).ToList();

            if (ListUtils.IsEmpty(lstNotRoot))
            {
                cascadeEntryData = FilterSameReserveInSameTree(cascadeEntryData);
                return cascadeEntryData;
            }

            //获取真根
            List<OriBillInfo> lstTrueRoot = lstBillInfo.Except(lstNotRoot).ToList();

            List<DynamicObject> rootTree = new List<DynamicObject>();

            //没有真根的情况下，取第一个单据作为根
            if (ListUtils.IsEmpty(lstTrueRoot))
            {
                lstTrueRoot = new List<OriBillInfo>();
                lstTrueRoot.Add(lstBillInfo.FirstOrDefault());
            }


            HashSet<string> lstRootId = new HashSet<string>();
            //根据真根过滤树结构
            foreach (DynamicObject entry in cascadeEntryData.Where(p => p.GetDynamicValue<long>("Level") == 0).ToList())
            {
                OriBillInfo root = new OriBillInfo(entry.GetDynamicValue<string>("RelationFormId_Id"), entry.GetDynamicValue<string>("RelationInterId"),
                    entry.GetDynamicValue<string>("RelationEntryId"));

                if (lstTrueRoot.Any(p => StringUtils.EqualsIgnoreCase(p.GetPkKey(), root.GetPkKey())))
                {
                    lstRootId.Add(entry.GetDynamicValue<string>("RootRowId"));
                }
            }

            // Keeps every row of the chosen trees in its original order; rows of other trees are
            // dropped.
            foreach (DynamicObject entry in cascadeEntryData)
            {
                string rootId = entry.GetDynamicValue<string>("RootRowId");
                if (lstRootId.Contains(rootId))
                {
                    rootTree.Add(entry);
                }
            }

            cascadeEntryData = FilterSameReserveInSameTree(rootTree);
            return cascadeEntryData;
        }

        /// <summary>
        /// 筛选相同的预留关系在单棵树中
        /// </summary>
        /// <param name="cascadeEntryData">同一棵树结构数据</param>
        /// <returns></returns>
        public List<DynamicObject> FilterSameReserveInSameTree(List<DynamicObject> cascadeEntryData)
        {
            if (ListUtils.IsEmpty(cascadeEntryData))
            {
                return cascadeEntryData;
            }

            // Only rows with a reservation entry id are candidates. Roots never get one set, so
            // they are never removed here.
            List<DynamicObject> reserveData = cascadeEntryData.Where(p => p.GetDynamicValue<long>("ReserveEntryId") > 0).ToList();

            // The key combines tree and reservation entry, for example "rowGuid||7", so the same
            // reservation may still appear once in each of several trees.
            IEnumerable<IGrouping<string, DynamicObject>> groupData = reserveData.GroupBy(d => d.GetDynamicValue<string>("RootRowId")
                + "||" + d.GetDynamicValue<string>("ReserveEntryId"));

            // Without duplicates the input list is returned as it is, order included.
            if (!groupData.Any(p => p.Count() > 1))
            {
                return cascadeEntryData;
            }

            List<DynamicObject> results = new List<DynamicObject>();
            // When duplicates exist, rows without a reservation come first and the first row of
            // each group follows. Reservation rows therefore move after the other rows and may no
            // longer sit directly under their parent.
            results.AddRange(cascadeEntryData.Except(reserveData).ToList());

            foreach (IGrouping<string, DynamicObject> groupItem in groupData)
            {
                results.Add(groupItem.FirstOrDefault());
            }

            return results;
        }

        /// <summary>
        /// 创建单据预留级联树
        /// </summary>
        /// <param name="links">单据间预留关系</param>
        /// <param name="parentBillInfo">上级单据信息</param>
        /// <param name="parentRow">上级级联分录行数据</param>
        /// <param name="allCascadeData">级联分录行数据</param>
        private void CreateCascadeTree(IEnumerable<ReserveLinkView> links, ReserveQueryBillInfo parentBillInfo,
            DynamicObject parentRow, ref List<DynamicObject> allCascadeData)
        {
            // Children are one level deeper than the row they hang from.
            long parentLevel = parentRow.GetDynamicValue<long>("Level") + 1;
            string parentRowId = parentRow.GetDynamicValue<string>("RowId");
            // The root's id is carried down unchanged through every level of recursion.
            string rootRowId = parentRow.GetDynamicValue<string>("RootRowId");

            foreach (var link in links)
            {
                // The link's source bill is the demand that this link belongs to, and it also
                // scopes the next search for child links.
                OriBillInfo parentInfo = new OriBillInfo(link.SrcFormID_Id, link.SrcInterID, link.SrcEntryID);
                parentInfo.BillNo = link.SrcBillNo;

                // 采购订单 关系特殊处理 采购订单会对应委外子项单和多条请购单
                List<string> lstPoSubOrder = GetPoRelationSubOrder(link.EntityList.ToList());
                List<string> lstPoPurReqOrder = GetPoRelationPurRequisition(link.EntityList.ToList());

                //循环生成下层节点数据
                foreach (ReserveLinkView.Entity supply in link.EntityList)
                {
                    // Each supply entity becomes a node, queried as the supply side and carrying
                    // its entity key.
                    ReserveQueryBillInfo billInfo = new ReserveQueryBillInfo(supply.SupplyFormID_Id, supply.SupplyInterID,
                        supply.SupplyEntryID, false, supply.SupplyEntityKey);

                    //创建级联行数据
                    DynamicObject cascadeRow = CreteCascadeRow(billInfo.BillInfo, parentRowId, SequentialGuid.NewGuid().ToString(), parentLevel);
                    // Quantity, unit and ids come straight from the link entity before the cached
                    // bill data is applied.
                    cascadeRow["BaseReserveQty"] = supply.BaseSupplyQty;
                    cascadeRow["BaseUnitId_Id"] = supply.BaseSupplyUnitID_Id;
                    cascadeRow["ReserveId"] = link.Id;
                    cascadeRow["ReserveEntryId"] = supply.Id;
                    cascadeRow["RootRowId"] = rootRowId;

                    //如果被依赖单据来源于其他单据，则需填充
                    if (!string.IsNullOrWhiteSpace(parentInfo.InterID))
                    {
                        var demandBillInfo = new ReserveQueryBillInfo(link.SrcFormID_Id, link.SrcInterID, link.SrcEntryID, true, "");
                        demandBillInfo.IsDemand = true;
                        DynamicObject showInfo = dataManage.GetBillDataFromCache(demandBillInfo);
                        string srcInfo = showInfo == null ? "" : showInfo.GetDynamicValue<string>("RelationBillNo") + "/" + showInfo.GetDynamicValue<string>("RelationEntrySeq");
                        cascadeRow["SrcDemandInfo"] = srcInfo;
                    }

                    // Filled as supply, so the supply-side dates, yields and unreserved quantity
                    // apply.
                    FillToEntryProperty(billInfo, cascadeRow, false, false);
                    // The row is added before its children are searched, so a parent always comes
                    // before its descendants in the list.
                    allCascadeData.Add(cascadeRow);

                    //如果上级不是库存，则继续查询，直到为供应为止
                    if (parentBillInfo.BillInfo.FormID != "STK_Inventory")
                    {
                        // Passing the current link limits the search to links with the same source
                        // demand and leaves this link itself out.
                        List<ReserveLinkView> lstLink = SearchSupplyLink(billInfo, link);
                        if (!ListUtils.IsEmpty(lstLink) && lstLink.Count > 0)
                        {
                            CreateCascadeTree(lstLink, billInfo, cascadeRow, ref allCascadeData);
                        }
                        else
                        {
                            //委外订单和请购单特殊处理 委外订单只会生成一条委外子项单 但是在生成子项预留的时候可以对多个采购订单进行预留 为了确保准确性和简洁性使用缓存中确定数据的查询
                            // 如果查询出来是供应量为 0 才会进行下一步判断是否需要删除
                            if (supply.BaseSupplyQty == 0)
                            {
                                // 委外子项单
                                if (StringUtils.EqualsIgnoreCase(supply.SupplyFormID_Id, "SUB_SUBREQORDER"))
                                {
                                    if (!lstPoSubOrder.Contains(supply.SupplyEntryID))
                                    {
                                        // Only this row is removed; it has no children because no
                                        // further links were found.
                                        allCascadeData.Remove(cascadeRow);
                                    }
                                }
                                else if (StringUtils.EqualsIgnoreCase(supply.SupplyFormID_Id, "PUR_Requisition"))
                                {
                                    if (!lstPoPurReqOrder.Contains(supply.SupplyEntryID))
                                    {
                                        allCascadeData.Remove(cascadeRow);
                                    }
                                }
                                else
                                {
                                    allCascadeData.Remove(cascadeRow);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 获取采购订单关系的委外子项单信息
        /// </summary>
        /// <param name="lstEntry"></param>
        /// <returns></returns>
        private List<string> GetPoRelationSubOrder(List<ReserveLinkView.Entity> lstEntry)
        {
            List<string> lstResults = new List<string>();
            // Returns an empty list when there are no entities or the sub-item dictionary was
            // never filled.
            if (ListUtils.IsEmpty(lstEntry) || ListUtils.IsEmpty(dicPoToSubReqOrder))
            {
                return lstResults;
            }
            //采购订单才进行处理
            foreach (var item in lstEntry)
            {
                if (StringUtils.EqualsIgnoreCase(item.SupplyFormID_Id, "PUR_PurchaseOrder"))
                {
                    DynamicObject subOrderInfo = null;
                    // The lookup is keyed by the entity's SupplyEntryID string, which matches the
                    // POENTRYID keys written in CreateVitrualSubOrderEntry.
                    if (dicPoToSubReqOrder.TryGetValue(item.SupplyEntryID, out subOrderInfo))
                    {
                        lstResults.Add(subOrderInfo.GetDynamicValue<string>("SUBORDERENTRYID"));
                    }
                }
            }

            return lstResults;
        }

        /// <summary>
        /// 获取采购订单关系的请购单信息
        /// </summary>
        /// <param name="lstEntry"></param>
        /// <returns></returns>
        private List<string> GetPoRelationPurRequisition(List<ReserveLinkView.Entity> lstEntry)
        {
            List<string> lstResults = new List<string>();
            if (ListUtils.IsEmpty(lstEntry) || ListUtils.IsEmpty(dicPoToPurReqOrder))
            {
                return lstResults;
            }

            //采购订单才进行处理
            foreach (var item in lstEntry)
            {
                if (StringUtils.EqualsIgnoreCase(item.SupplyFormID_Id, "PUR_PurchaseOrder"))
                {
                    List<DynamicObject> purReqInfo = new List<DynamicObject>(); // 采购订单分录和请购单是1：N的数据
                    // TryGetValue replaces the list created above, and an entry without a mapping
                    // adds nothing.
                    if (dicPoToPurReqOrder.TryGetValue(item.SupplyEntryID, out purReqInfo))
                    {
                        lstResults.AddRange(purReqInfo.Select(i => i.GetDynamicValue<string>("PURREQENTRYID")).ToList());
                    }
                }
            }

            // Several purchase order entries may share one requisition entry, so the ids are made
            // distinct.
            return lstResults.Distinct().ToList();
        }

        /// <summary>
        /// 创建分录数据行
        /// </summary>
        /// <param name="billInfo">循环处理单据信息</param>
        /// <param name="parentRowId">父级单据数据行标识</param>
        /// <param name="rowId">数据行标识</param>
        /// <param name="level">所在层级</param>
        /// <returns></returns>
        protected DynamicObject CreteCascadeRow(OriBillInfo billInfo, string parentRowId, string rowId, long level)
        {
            // The row type comes from the form's "FTreeEntity" entity, which gives every row the
            // same dynamic type.
            Entity entryEntity = View.BillBusinessInfo.GetEntity("FTreeEntity");
            DynamicObject dataRow = new DynamicObject(entryEntity.DynamicObjectType);
            // Only the structural fields are set here; quantities and dates are filled later by
            // FillToEntryProperty.
            dataRow["Level"] = level;
            dataRow["RelationFormId_Id"] = billInfo.FormID;
            dataRow["RelationInterId"] = billInfo.InterID;
            dataRow["RelationEntryId"] = billInfo.EntryID;
            dataRow["ParentRowId"] = parentRowId;
            dataRow["RowId"] = rowId;
            return dataRow;
        }

        /// <summary>
        /// 填充分录数据
        /// </summary>
        /// <param name="billInfo">单据基本信息</param>
        /// <param name="cascadeRow">要填充的其他属性的行</param>
        /// <param name="isDemand">待查询的单据是否是预留关系类的需求端数据</param>
        private void FillToEntryProperty(ReserveQueryBillInfo billInfo, DynamicObject cascadeRow,
            bool isDemand, bool isRootRow = false)
        {
            // The flag is written onto the passed query object, so it decides which cached record
            // is returned and stays set afterwards.
            billInfo.IsDemand = isDemand;
            DynamicObject bill = dataManage.GetBillDataFromCache(billInfo);
            // On a cache miss the row keeps only its structural fields and whatever quantity the
            // caller set; priority, adjust quantity and dates are not filled.
            if (bill == null)
            {
                return;
            }
                         
            if (isDemand)
            {
                cascadeRow["RelationFormId_Id"] = bill.GetDynamicValue<string>("RelationFormId_Id");
                cascadeRow["RelationInterId"] = bill.GetDynamicValue<string>("RelationInterId");
                cascadeRow["RelationEntryId"] = bill.GetDynamicObjectItemValue<string>("RelationEntryId");
                cascadeRow["RelationBillNo"] = bill.GetDynamicValue<string>("RelationBillNo");
                cascadeRow["RelationEntrySeq"] = bill.GetDynamicObjectItemValue<int>("RelationEntrySeq");
                cascadeRow["MaterialId_Id"] = bill.GetDynamicValue<long>("MaterialId_Id");
                cascadeRow["UnitID_Id"] = bill.GetDynamicValue<long>("UnitId_Id");
                cascadeRow["BaseUnitId_Id"] = bill.GetDynamicValue<long>("BaseUnitID_Id");
                // Demand rows use the demand date, and supply rows use the supply date below.
                cascadeRow["DsDate"] = bill.GetDynamicValue<DateTime>("DemandDate");
                cascadeRow["BaseQty"] = bill.GetDynamicValue<decimal>("BaseQty");
                cascadeRow["BaseAdjBizQty"] = bill.GetDynamicValue<decimal>("BaseQty");
                cascadeRow["OldBaseYieldQty"] = 0.0m;
                // For example, a base quantity of 100 with 30 still on order gives a finished
                // quantity of 70 and an unfinished quantity of 30.
                cascadeRow["BaseFinishQty"] = bill.GetDynamicValue<decimal>("BaseQty") - bill.GetDynamicValue<decimal>("BaseOrderQty");
                cascadeRow["BaseUnFinishQty"] = bill.GetDynamicValue<decimal>("BaseOrderQty");
                cascadeRow["BizOrgId"] = bill.GetDynamicValue<decimal>("DemandOrgId_Id");
                cascadeRow["SupplyEntityKey"] = string.Empty;
                // Demand rows always get a yield of 100 and no unreserved quantity.
                cascadeRow["YieldRate"] = 100;
                cascadeRow["StockId_Id"] = bill.GetDynamicObjectItemValue<long>("StockId_Id");
                cascadeRow["StockLocId_Id"] = bill.GetDynamicObjectItemValue<long>("StockLocId_Id");
                cascadeRow["AuxPropId_Id"] = bill.GetDynamicObjectItemValue<long>("AuxPropId_Id");
                cascadeRow["MtoNo"] = bill.GetDynamicObjectItemValue<string>("MtoNo", string.Empty);
                cascadeRow["BaseUnReserveQty"] = 0;
                cascadeRow["BillStatus"] = bill.GetDynamicObjectItemValue<string>("DocumentStatus");
            
            }
            else
            {
                cascadeRow["RelationFormId_Id"] = bill.GetDynamicValue<string>("RelationFormId_Id");
                cascadeRow["RelationInterId"] = bill.GetDynamicValue<string>("RelationInterId");
                cascadeRow["RelationEntryId"] = bill.GetDynamicObjectItemValue<string>("RelationEntryId");
                cascadeRow["RelationBillNo"] = bill.GetDynamicValue<string>("RelationBillNo");
                cascadeRow["RelationEntrySeq"] = bill.GetDynamicObjectItemValue<int>("RelationEntrySeq");
                cascadeRow["MaterialId_Id"] = bill.GetDynamicValue<long>("MaterialId_Id");
                cascadeRow["UnitID_Id"] = bill.GetDynamicValue<long>("UnitId_Id");
                cascadeRow["BaseUnitId_Id"] = bill.GetDynamicValue<long>("BaseUnitID_Id");
                cascadeRow["DsDate"] = bill.GetDynamicValue<DateTime>("SupplyDate");
                cascadeRow["BaseQty"] = bill.GetDynamicValue<decimal>("BaseQty");
                cascadeRow["BaseAdjBizQty"] = bill.GetDynamicValue<decimal>("BaseQty");

                //原始基础数量
                string relationFormId = bill.GetDynamicValue<string>("RelationFormId_Id");
                // For production-type forms both old and new yield come from OldBaseYieldQty. For
                // other forms the old yield is the base quantity, and only the new yield comes
                // from OldBaseYieldQty.
                if (ppbomFormId.Keys.Contains(relationFormId))
                {
                    cascadeRow["OldBaseYieldQty"] = bill.GetDynamicObjectItemValue<decimal>("OldBaseYieldQty");
                    cascadeRow["NewBaseYieldQty"] = bill.GetDynamicObjectItemValue<decimal>("OldBaseYieldQty");
                }
                else
                {
                    cascadeRow["OldBaseYieldQty"] = cascadeRow["BaseQty"];
                    cascadeRow["NewBaseYieldQty"] = bill.GetDynamicObjectItemValue<decimal>("OldBaseYieldQty");
                }
                // For example, an old yield of 100 with 40 still to supply gives a finished
                // quantity of 60.
                cascadeRow["BaseFinishQty"] = cascadeRow["OldBaseYieldQty"].ConvertTo<decimal>(0) - bill.GetDynamicValue<decimal>("BaseSupplyQty");
                cascadeRow["BaseUnFinishQty"] = bill.GetDynamicValue<decimal>("BaseSupplyQty");
                cascadeRow["BizOrgId"] = bill.GetDynamicValue<decimal>("SupplyOrgId_Id");
                cascadeRow["SupplyEntityKey"] = bill.GetDynamicObjectItemValue<string>("RelationEntityKey");
                // A missing yield rate defaults to 100.
                cascadeRow["YieldRate"] = bill.GetDynamicObjectItemValue<decimal>("YieldRate", 100m);
                cascadeRow["StockId_Id"] = bill.GetDynamicObjectItemValue<long>("StockId_Id");
                cascadeRow["StockLocId_Id"] = bill.GetDynamicObjectItemValue<long>("StockLocId_Id");
                cascadeRow["AuxPropId_Id"] = bill.GetDynamicObjectItemValue<long>("AuxPropId_Id");
                cascadeRow["MtoNo"] = bill.GetDynamicObjectItemValue<string>("MtoNo", string.Empty);
                // Supply quantity minus everything already linked to this supply; for example, 40
                // supplied with 25 linked leaves 15 unreserved.
                cascadeRow["BaseUnReserveQty"] = bill.GetDynamicValue<decimal>("BaseSupplyQty") - dataManage.GetAllSupplyLinkQty(billInfo.BillInfo);
                cascadeRow["BillStatus"] = bill.GetDynamicObjectItemValue<string>("DocumentStatus");
                // Only supply rows read a plan start date, so demand rows always take the fallback
                // below.
                cascadeRow["OldPlanStartDate"] = bill.GetDynamicObjectItemValue<DateTime>("PlanStartDate");
            }

            // Forms missing from the priority table get 0.
            cascadeRow["SupplyPriority"] = GetSupplyPriority(billInfo.BillInfo.FormID);
            // Copies whatever BaseReserveQty the caller set before this call: the summed or
            // GetAllSupplyLinkQty value for roots, the link entity's quantity for children.
            cascadeRow["BaseAdjustQty"] = cascadeRow["BaseReserveQty"];
            cascadeRow["Adjust"] = true;

            //需求日期如果为空，填充系统日期
            DateTime dt = cascadeRow.GetDynamicValue<DateTime>("DsDate");
            // An empty date, or one before the platform's minimum system date, is replaced with
            // today's database date. The date comes from sysDateTime, which FillCascadeEntry sets
            // before building rows.
            if (ObjectUtils.IsNullOrEmpty(dt) || dt < KDTimeZone.MinSystemDateTime.Date)
            {
                cascadeRow["DsDate"] = sysDateTime.Date;
            }

            //原始计划开始日期如果为空，填充系统日期
            DateTime od = cascadeRow.GetDynamicValue<DateTime>("OldPlanStartDate");
            if (ObjectUtils.IsNullOrEmpty(od) || od < KDTimeZone.MinSystemDateTime.Date)
            {
                cascadeRow["OldPlanStartDate"] = sysDateTime.Date;
            }

            // The adjusted date starts equal to the demand date, after any fallback has been
            // applied.
            cascadeRow["DsAdjDate"] = cascadeRow["DsDate"];
        }

        /// <summary>
        /// 换算数量字段
        /// </summary>
        /// <param name="lstCascadeData">查询数据集合</param>
        public void ConvertUnitQty(List<DynamicObject> lstCascadeData)
        {
            if (ListUtils.IsEmpty(lstCascadeData))
            {
                return;
            }
            //创建物料，单位和数量的关系
            Dictionary<string, List<DynamicObject>> dicCascadeData = new Dictionary<string, List<DynamicObject>>();

            // Groups the rows by material, base unit and unit, and fetches all the conversion
            // rates in one service call.
            Dictionary<string, UnitConvert> unitDic = GetUnitRate(View.Context, lstCascadeData, ref dicCascadeData);
            UnitConvert unit = null;

            foreach (var item in dicCascadeData)
            {
                foreach (var row in item.Value)
                {
                    // Every grouped key is looked up in the returned rates, so the service must
                    // return a rate for each key it was given.
                    unit = unitDic[item.Key];
                    // Each base quantity is converted to the row's own unit, so the displayed and
                    // base quantities of a row use the same rate.
                    row["Qty"] = unit.ConvertQty(row.GetDynamicValue<decimal>("BaseQty"), "");
                    row["AdjBizQty"] = unit.ConvertQty(row.GetDynamicValue<decimal>("BaseAdjBizQty"), "");
                    row["FinishQty"] = unit.ConvertQty(row.GetDynamicValue<decimal>("BaseFinishQty"), "");
                    row["UnFinishQty"] = unit.ConvertQty(row.GetDynamicValue<decimal>("BaseUnFinishQty"), "");
                    row["ReserveQty"] = unit.ConvertQty(row.GetDynamicValue<decimal>("BaseReserveQty"), "");
                    row["AdjustQty"] = unit.ConvertQty(row.GetDynamicValue<decimal>("BaseAdjustQty"), "");
                    row["UnReserveQty"] = unit.ConvertQty(row.GetDynamicValue<decimal>("BaseUnReserveQty"), "");
                    row["OldYieldQty"] = unit.ConvertQty(row.GetDynamicValue<decimal>("OldBaseYieldQty"), "");
                    row["NewYieldQty"] = unit.ConvertQty(row.GetDynamicValue<decimal>("NewBaseYieldQty"), "");
                }
            }
        }
        #region 公共方法

        /// <summary>
        /// 换算数量和填充物料单位换算比
        /// </summary>
        /// <param name="lstCascadeData">包含数量信息的分录集合</param>
        /// <returns>所有涉及的物料单位换算比</returns>
        public static Dictionary<string, UnitConvert> GetUnitRate(Context ctx, List<DynamicObject> lstCascadeData,
            ref Dictionary<string, List<DynamicObject>> dicCascadeData)
        {
            Dictionary<string, UnitConvert> dic = new Dictionary<string, UnitConvert>();

            if (ListUtils.IsEmpty(lstCascadeData))
            {
                return dic;
            }

            // The key is the material's master id, the base unit id and the unit id joined by
            // underscores, for example "1001_10_12".
            string filter = "{0}_{1}_{2}";//key为物料内码_基本单位内码_单位内码

            List<string> lstFilter = new List<string>();
            foreach (var data in lstCascadeData)
            {
                // Reads the loaded MaterialId reference object, which is why
                // CreateCascadeEntryData calls LoadReferenceObject before converting.
                DynamicObject material = data.GetDynamicValue<DynamicObject>("MaterialId");
                long materialId = material.GetDynamicValue<long>("msterID");
                var key = string.Format(filter, materialId, data.GetDynamicValue<long>("BaseUnitId_Id"),
                    data.GetDynamicValue<long>("UnitID_Id"));
                List<DynamicObject> lstEntry = new List<DynamicObject>();

                // lstFilter gets each key once and is sent to the service. The caller's dictionary
                // gets every row, grouped under its key.
                if (!lstFilter.Contains(key))
                {
                    lstFilter.Add(key);
                }

                if (dicCascadeData.TryGetValue(key, out lstEntry))
                {
                    lstEntry.Add(data);
                }
                else
                {
                    lstEntry = new List<DynamicObject>();
                    lstEntry.Add(data);
                    dicCascadeData.Add(key, lstEntry);
                }
            }

            // ConvertUnitQty looks rates up with the same keys built here.
            dic = MFGServiceHelper.GetUnitConvertRates(ctx, lstFilter);

            return dic;
        }
        #endregion
        #region 关系匹配

        /// <summary>
        /// 查询供应端关系数据
        /// </summary>
        /// <param name="demandBillInfo">单据基本信息</param>
        /// <param name="link">上级单据缓存关系</param>
        /// <returns>供应端关系数据</returns>
        private List<ReserveLinkView> SearchSupplyLink(ReserveQueryBillInfo demandBillInfo, ReserveLinkView link = null)
        {
            List<ReserveLinkView> lstLinkRows = new List<ReserveLinkView>();
            OriBillInfo srcDemandInfo = null;

            // With no link this is a root query; with a link it searches for that node's children.
            if (link != null)
            {
                srcDemandInfo = new OriBillInfo(link.SrcFormID_Id, link.SrcInterID, link.SrcEntryID);
            }

            //查询头条数据
            if (srcDemandInfo == null)
            {
                // Production forms are matched on the link's trimmed Parent* fields, except plan
                // orders that carry an entry id. Those, like all other forms, are matched on the
                // Demand* fields; for example, a plan order with entry id "5" uses Demand*.
                if (ppbomFormId.Keys.Contains(demandBillInfo.BillInfo.FormID) && (demandBillInfo.BillInfo.FormID != "PLN_PLANORDER" ||
                        (demandBillInfo.BillInfo.FormID == "PLN_PLANORDER" && demandBillInfo.BillInfo.EntryID == "")))
                {
                    lstLinkRows = lstAllLinks.Where(p => p.ParentFormID_Id.Trim() == demandBillInfo.BillInfo.FormID
                        && p.ParentInterID.Trim() == demandBillInfo.BillInfo.InterID
                        && p.ParentEntryID.Trim() == demandBillInfo.BillInfo.EntryID).ToList();
                }
                else
                {
                    lstLinkRows = lstAllLinks.Where(p => p.DemandFormID_Id == demandBillInfo.BillInfo.FormID
                        && p.DemandInterID == demandBillInfo.BillInfo.InterID
                        && p.DemandEntryID == demandBillInfo.BillInfo.EntryID).ToList();
                }

            }
            //查询非头条数据
            else
            {
                //生产计划订单由层级控制，不存在需求入口作为审核界面入口的情况
                if (ppbomFormId.Keys.Contains(demandBillInfo.BillInfo.FormID) && (demandBillInfo.BillInfo.FormID != "PLN_PLANORDER" ||
                     (demandBillInfo.BillInfo.FormID == "PLN_PLANORDER" && demandBillInfo.BillInfo.EntryID == "")))
                {
                    // Child links must also share the expanded link's source bill, compared with
                    // OriBillInfo.Equals, and must not be that link itself.
                    lstLinkRows = lstAllLinks.Where(p => new OriBillInfo(p.SrcFormID_Id, p.SrcInterID, p.SrcEntryID).Equals(srcDemandInfo)
                       && p.ParentFormID_Id.Trim() == demandBillInfo.BillInfo.FormID
                       && p.ParentInterID.Trim() == demandBillInfo.BillInfo.InterID
                       && p.ParentEntryID.Trim() == demandBillInfo.BillInfo.EntryID && !p.Equals(link)).ToList();
                }
                else
                {
                    lstLinkRows = lstAllLinks.Where(p => new OriBillInfo(p.SrcFormID_Id, p.SrcInterID, p.SrcEntryID).Equals(srcDemandInfo)
                        && p.DemandFormID_Id == demandBillInfo.BillInfo.FormID
                        && p.DemandInterID == demandBillInfo.BillInfo.InterID
                        && p.DemandEntryID == demandBillInfo.BillInfo.EntryID && !p.Equals(link)).ToList();
                }

            }

            if (!ListUtils.IsEmpty(lstLinkRows))
            {
                //处理重复行
                lstLinkRows = lstLinkRows.Distinct().ToList();
            }

            return lstLinkRows;
        }


        #endregion

        #region 数据处理

        /// <summary>
        /// 获取供应优先级
        /// </summary>
        /// <param name="formId">单据标识</param>
        /// <returns>供应优先级</returns>
        public int GetSupplyPriority(string formId)
        {
            int priority = 0;
            // TryGetValue leaves 0 for unknown forms; "PRD_MO" returns 90.
            dctSupplyPriorityCache.TryGetValue(formId, out priority);
            return priority;
        }
        #endregion
    }
}
