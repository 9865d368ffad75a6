/*
 * Writes edits made in the platform's material-list grid back to the stored documents. The
 * selected grid rows decide which documents of form PRD_PPBOM or SUB_PPBOM to touch. Grid rows of
 * those documents that have a replacement policy are matched by entry ID to the loaded document
 * entries and passed to SetPPBOMEntryDatas. Only documents with at least one matched entry are
 * saved. The results of both saves are merged and shown together, or a message is shown if nothing
 * was saved.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.PCPlatForm
{
    public partial class PCPlatForm : AbstractDynamicFormPlugIn
    {
        private void SavePPBOMDatas()
        {
            Entity entityobj = this.View.BusinessInfo.GetEntryEntity("FPPBOMEntity");
            // Selected row indexes of the grid; a first index below zero ends the method before
            // any metadata is loaded or anything is saved.
            int[] selectRows = this.View.GetControl<EntryGrid>("FPPBOMEntity").GetSelectedRows();
            if (selectRows[0] < 0)
            {
                return;
            }
            // Holds every grid row, not just the selected ones; the later filters run over this
            // whole collection.
            DynamicObjectCollection PPBOMEntrys = (DynamicObjectCollection)this.View.Model.GetEntityDataObject(entityobj);
            List<Object> prdPPBOMID = new List<Object>();
            List<Object> subPPBOMID = new List<Object>();
            List<DynamicObject> prdPPBOMList = new List<DynamicObject>();
            List<DynamicObject> subPPBOMList = new List<DynamicObject>();
            // Each metadata object is loaded once here and reused both to load the documents and
            // to save them.
            FormMetadata injectionFormMeta = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "PRD_PPBOM", true);
            FormMetadata devicePPBomFormMeta = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "SUB_PPBOM", true);
            foreach (var row in selectRows)
            {
                // The Contains checks keep each document ID once, so selecting three rows of one
                // document adds its ID a single time; rows with any other form ID are skipped.
                string ppbomFormID = MFGBillUtil.GetValue<string>(this.View.Model, "FPPFORMID", row);
                object ppbomID = MFGBillUtil.GetValue<object>(this.View.Model, "FPPID", row);
                // 处理物料清单表单为生产用料清单的数据
                if (ppbomFormID == "PRD_PPBOM" && !prdPPBOMID.Contains(ppbomID))
                {
                    prdPPBOMID.Add(ppbomID);
                }
                // 处理物料清单表单为委外用料清单的数据
                if (ppbomFormID == "SUB_PPBOM" && !subPPBOMID.Contains(ppbomID))
                {
                    subPPBOMID.Add(ppbomID);
                }
            }

            if (!ListUtils.IsEmpty(prdPPBOMID))
            {
                // Takes all grid rows whose PPID is one of the chosen documents, selected or not,
                // and drops rows whose REPLACEPOLICY is null, empty or blank.
                var prdPPBomDatas = PPBOMEntrys
                    .Where(w => prdPPBOMID.Contains(w.GetDynamicValue<object>("PPID"))
                    && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(w.GetDynamicValue<string>("REPLACEPOLICY"))).ToList();
                var prdPPBomEntrys = new Dictionary<long, IGrouping<long, DynamicObject>>();
                if (!ListUtils.IsEmpty(prdPPBomDatas))
                {
                    // Keys are entry IDs, with a missing value read as 0; when several grid rows
                    // share an entry ID, only the first of that group is used further down.
                    prdPPBomEntrys = prdPPBomDatas.GroupBy(g => g.GetDynamicValue<long>("PPBOMENTRYID", 0)).ToDictionary(d => d.Key);
                    // Loads the full stored documents so that whole objects, with all their
                    // entries, can be edited and saved.
                    var prdPPBom = BusinessDataServiceHelper.Load(this.Context, prdPPBOMID.Distinct().ToArray(), injectionFormMeta.BusinessInfo.GetDynamicObjectType());
                    foreach (DynamicObject row in prdPPBom)
                    {
                        // Tracks whether any entry of this document matched, so that documents
                        // with no match are left out of the save.
                        bool entryChanged = false;
                        DynamicObjectCollection PPBomEntry = row.GetDynamicValue<DynamicObjectCollection>("PPBomEntry");
                        //1.循环生产用料清单查找子项
                        foreach (DynamicObject entryRow in PPBomEntry)
                        {
                            var entryid = entryRow.GetDynamicValue<long>("ID", 0);
                            //2.查找选中行中对应的子项
                            if (prdPPBomEntrys.TryGetValue(entryid, out var grouping))
                            {
                                // Example: grid rows with PPBOMENTRYID 501 and 502 match document
                                // entries whose ID is 501 or 502, and each matched entry gets the
                                // first grid row of its group.
                                SetPPBOMEntryDatas(entryRow, grouping.FirstOrDefault(), "PRD_PPBOM");
                                entryChanged = true;
                            }
                        }
                        //保存修改
                        if (entryChanged) prdPPBOMList.Add(row);
                    }
                }
            }

            if (!ListUtils.IsEmpty(subPPBOMID))
            {
                // Same filter as for the first form, applied to the second form's document IDs.
                var subPPBomDatas = PPBOMEntrys
                    .Where(w => subPPBOMID.Contains(w.GetDynamicValue<object>("PPID"))
                    && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(w.GetDynamicValue<string>("REPLACEPOLICY"))).ToList();
                var subPPBomEntrys = new Dictionary<long, IGrouping<long, DynamicObject>>();
                if (!ListUtils.IsEmpty(subPPBomDatas))
                {
                    subPPBomEntrys = subPPBomDatas.GroupBy(g => g.GetDynamicValue<long>("PPBOMENTRYID", 0)).ToDictionary(d => d.Key);
                    var subPPBom = BusinessDataServiceHelper.Load(this.Context, subPPBOMID.Distinct().ToArray(), devicePPBomFormMeta.BusinessInfo.GetDynamicObjectType());
                    foreach (DynamicObject row in subPPBom)
                    {
                        bool entryChanged = false;
                        DynamicObjectCollection PPBomEntry = row.GetDynamicValue<DynamicObjectCollection>("PPBomEntry");
                        //1.循环委外用料清单查找子项
                        foreach (DynamicObject entryRow in PPBomEntry)
                        {
                            var entryid = entryRow.GetDynamicValue<long>("ID", 0);
                            //2.查找选中行中对应的子项
                            if (subPPBomEntrys.TryGetValue(entryid, out var grouping))
                            {
                                // The form ID is passed so the shared helper knows which form the
                                // entry belongs to.
                                SetPPBOMEntryDatas(entryRow, grouping.FirstOrDefault(), "SUB_PPBOM");
                                entryChanged = true;
                            }
                        }
                        //保存修改
                        if (entryChanged) subPPBOMList.Add(row);
                    }
                }
            }
            // One result collects the outcome of both saves, so they can be shown in a single
            // batch tip.
            OperationResult operationResult = new OperationResult();
            StringBuilder sb = new StringBuilder();
            if (!ListUtils.IsEmpty(prdPPBOMList))
            {
                // Saves all changed documents of this form in one call.
                var saveResult = BusinessDataServiceHelper.Save(this.Context, injectionFormMeta.BusinessInfo, prdPPBOMList.ToArray(), OperateOption.Create(), "");
                SetOperationResult(operationResult, saveResult);
            }
            if (!ListUtils.IsEmpty(subPPBOMList))
            {
                var saveResult = BusinessDataServiceHelper.Save(this.Context, devicePPBomFormMeta.BusinessInfo, subPPBOMList.ToArray(), OperateOption.Create(), "");
                SetOperationResult(operationResult, saveResult);
            }
            // The log entry is written whether or not a save took place.
            WriteLog(Kingdee.BOS.Resource.ResManager.LoadKDString("生管平台订单保存操作", "0151515153521000022744", Kingdee.BOS.Resource.SubSystemType.MFG));
            // When at least one save ran, its merged result is shown and the method ends here.
            if (!ListUtils.IsEmpty(prdPPBOMList) || !ListUtils.IsEmpty(subPPBOMList))
            {
                this.View.ShowOperateResult(operationResult.OperateResult, "BOS_BatchTips");
                return;
            }
            // Reached when no document had a matched entry, for example when every selected row
            // has a blank REPLACEPOLICY.
            this.View.ShowMessage(ResManager.LoadKDString("选中的表体行无替代关系无法修改使用比例，无需进行保存操作！", "0151515153521000022745", SubSystemType.MFG, new object[0]));
        }
    }
}
