/*
 * Builds the production issue-material grid from the inventory rows that have an issue quantity
 * and the summary rows the user ticked, then copies the result into the issue notice and saves it.
 * The method refuses to continue when inventory is empty, no row has a quantity, ValidateQty
 * fails, nothing is ticked, or ValidateSurplusQty rejects the rows from GetOverInvDatas. Open
 * PPBOM rows come from the class field ppbomDatas and are grouped by GroupRowId.
 * GeneratePickMtrlDatas and SurPlusSupplyQtys share the ppbomSumEntrys dictionary and the unit
 * conversion rates. The write-back runs only when the issueNoticeData field is set and the
 * generated grid has rows.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.EntityHelper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
    {
    /// <summary>
    /// 生产发料插件
    /// </summary>
    public partial class IssuePickQuery : AbstractDynamicFormPlugIn
        {
        /// <summary>
        /// Handles a toolbar click; the first three failed checks set e.Cancel, while the later
        /// early returns only show a message and leave the event uncancelled.
        /// </summary>
        private void GenerateIssueMtrlInfos(BarItemClickEventArgs e)
            {
            var invEntity = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("InvEntity", null);
            if (invEntity.IsEmpty())
                {
                View.ShowErrMessage(ResManager.LoadKDString("库存明细中没有数据，请先进行刷新操作！", "015078000036379", SubSystemType.MFG), "", MessageBoxType.Notice);
                e.Cancel = true;
                return;
                }
            // A row counts as filled only when IssueQty is above zero, so a row with 0 or a
            // negative quantity does not pass this check.
            var anyIssueQty = invEntity.Any(a => a.GetDynamicValue("IssueQty", 0m) > 0);
            if (!anyIssueQty)
                {
                View.ShowErrMessage(ResManager.LoadKDString("库存明细中没有任何一行有填入发料数量，无法领料，请检查！", "015078000036380", SubSystemType.MFG), "", MessageBoxType.Notice);
                e.Cancel = true;
                return;
                }
            string msg = string.Empty;
            // ValidateQty runs on every inventory row, not only the filled ones, and supplies its
            // own message text through msg.
            if (!ValidateQty(invEntity, out msg))
                {
                View.ShowErrMessage(msg, "", MessageBoxType.Notice);
                e.Cancel = true;
                return;
                }
            Entity entity = this.View.BusinessInfo.GetEntity("FIssueMtlEntity");
            // Uses the same IssueQty > 0 rule as the check above, so only rows that actually carry
            // a quantity are handed to the generation and surplus steps.
            List<DynamicObject> invDatas = invEntity.Where(w => w.GetDynamicValue("IssueQty", 0m) > 0).ToList();

            var summaryEntities = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("SUMEntity", null);
            List<DynamicObject> invSelects = summaryEntities.Where(w => w.GetDynamicValue("IsSelected", false)).ToList();
            // Unlike the earlier checks, this exit shows a plain message and does not cancel the
            // click.
            if (invSelects.IsEmpty())
                {
                View.ShowMessage(ResManager.LoadKDString("汇总明细没有一行被勾选进行发料操作，请检查！", "015078000036381", SubSystemType.MFG), MessageBoxType.Notice);
                return;
                }

            // 获取汇总栏行id列表
            List<string> groupRowIds = invSelects.Select(s => s.GetDynamicValue<string>("SumGroupRowId", null)).ToList();

            List<DynamicObject> ppbomSumDatas = new List<DynamicObject>();

            // Keeps only PPBOM rows that still have quantity left to pick; for example AppQty 10
            // with ActPickedQty 4 is kept, while AppQty 10 with ActPickedQty 10 is dropped.
            List<DynamicObject> entryPpbomDatas = this.ppbomDatas.Where(w => w.GetDynamicValue("AppQty", 0m) > w.GetDynamicValue("ActPickedQty", 0m)).ToList();
            var ppbomSumDic = entryPpbomDatas.GroupBy(g => g.GetDynamicValue<string>("GroupRowId", null)).ToDictionary(d => d.Key);
            // Walks the ticked summary rows in order, so ppbomSumDatas follows the summary grid's
            // order. A group id with no open PPBOM rows adds nothing.
            foreach (string rowId in groupRowIds)
                {
                if (ppbomSumDic.TryGetValue(rowId, out var ppboms))
                    {
                    ppbomSumDatas.AddRange(ppboms.ToList());
                    }
                }

            var baseUnitConvertRateList = new Dictionary<long, UnitConvert>();
            // The empty dictionary created on the line above is replaced by the returned one; the
            // rates are looked up from the collected PPBOM rows only.
            baseUnitConvertRateList = GetBaseUnitConvertRateList(base.Context, ppbomSumDatas);

            // Starts empty and is passed first to GeneratePickMtrlDatas and later to
            // SurPlusSupplyQtys, so both calls work on the same dictionary keyed by long with
            // decimal values.
            Dictionary<long, decimal> ppbomSumEntrys = new Dictionary<long, decimal>();
            GeneratePickMtrlDatas(ppbomSumDatas, invDatas, entity, ppbomSumEntrys, baseUnitConvertRateList);

            // Reads the issue-material rows back from the model after generation, so the surplus
            // check and the write-back see whatever GeneratePickMtrlDatas left in that entity.
            DynamicObjectCollection issueMtrlEntitys = this.View.Model.GetEntityDataObject(entity);
            var selectInvDatasForSmallCount = GetOverInvDatas(invDatas, issueMtrlEntitys, ppbomSumDatas, baseUnitConvertRateList);
            // The surplus validation applies only when GetOverInvDatas returns rows. On failure
            // the method returns before SurPlusSupplyQtys runs and before the grid view is
            // refreshed.
            if (!selectInvDatasForSmallCount.IsEmpty())
                {
                string surplusMessage = string.Empty;
                if (!ValidateSurplusQty(selectInvDatasForSmallCount, out surplusMessage))
                    {
                    this.View.ShowMessage(surplusMessage, MessageBoxType.Notice);
                    return;
                    }
                }

            SurPlusSupplyQtys(ppbomSumDatas, ppbomSumEntrys, baseUnitConvertRateList);

            // 加载物料主辅单位，计量单位，库存单位，基本单位数据
            DBServiceHelper.LoadReferenceObject(base.View.Context, issueMtrlEntitys.ToArray<DynamicObject>(), entity.DynamicObjectType, true);
            // Runs after the reference objects are loaded, so the refreshed grid can show the
            // loaded unit and material data.
            View.UpdateView("FIssueMtlEntity");

            // Without a loaded issue notice, the work ends with the refreshed grid and nothing is
            // saved.
            if (issueNoticeData != null)
                {
                // 更新发料通知单的发料明细
                var issueMtrlData = issueNoticeData.GetDynamicValue<DynamicObjectCollection>("IssueMtrlEntity", null);
                if (!issueMtrlEntitys.IsEmpty())
                    {
                    // The notice's issue detail is cleared and fully rebuilt from the current
                    // grid; an empty grid skips this block, so the existing detail stays as it
                    // was.
                    issueMtrlData.Clear();

                    // 获取ppbomentryid对应的M档信息
                    var virtualPPBomEntryDataDic = new Dictionary<long, IGrouping<long, DynamicObject>>();
                    // Grid rows without a PPBOMEntryId give 0 here; Distinct keeps each id once
                    // for the lookup query.
                    var ppbomEntryIds = issueMtrlEntitys.Select(s => s.GetDynamicValue<long>("PPBOMEntryId", 0)).Distinct().ToList();
                    if (!ppbomEntryIds.IsEmpty())
                        {
                        var ppbomEntryFields = new List<string>();
                        ppbomEntryFields.Add("FBILLNO AS PPBOMBILLNO");
                        ppbomEntryFields.Add("FID AS PPBOMID");
                        ppbomEntryFields.Add("FMOID AS MOID");
                        ppbomEntryFields.Add("FMOENTRYID AS MOENTRYID");
                        ppbomEntryFields.Add("FEntity_FSEQ AS PPBOMSEQ");
                        ppbomEntryFields.Add("FMATERIALID AS PMTRLID");
                        ppbomEntryFields.Add("FEntity_FEntryId AS PPBOMENTRYID");
                        // Queries PRD_PPBOM entry fields under fixed aliases (PPBOMBILLNO, MOID,
                        // PMTRLID and so on), which the row-building loop below reads by the same
                        // names.
                        var queryProgressBuilder = new QueryBuilderParemeter
                            {
                            FormId = "PRD_PPBOM",
                            SelectItems = SelectorItemInfo.CreateItems(ppbomEntryFields.ToArray())
                            };
                        // Joins FEntity_FEntryId against the table produced by splitting @PKValue,
                        // which limits the result to the collected entry ids.
                        var tjoinTableDes = new ExtJoinTableDescription
                            {
                            TableName = $"table(fn_StrSplit(@PKValue,',',1))",
                            TableNameAs = "sp",
                            FieldName = "FId",
                            ScourceKey = "FEntity_FEntryId"
                            };
                        // The ids are passed as an integer-table parameter (udt_inttable) rather
                        // than being written into the SQL text.
                        var param = new SqlParam("@PKValue", KDDbType.udt_inttable, ppbomEntryIds.Distinct().ToArray());
                        queryProgressBuilder.ExtJoinTables.Add(tjoinTableDes);
                        var summaryInfo = QueryServiceHelper.GetDynamicObjectCollection(base.Context, queryProgressBuilder, new List<SqlParam> { param });
                        if (summaryInfo.Count > 0)
                            {
                            // Grouped by entry id, but only the first row of each group is read
                            // later. If the query returns nothing, the dictionary stays empty and
                            // no row gets PPBOM or MO links.
                            virtualPPBomEntryDataDic = summaryInfo.GroupBy(x => x["PPBOMENTRYID"].ConvertTo(0L)).ToDictionary(x => x.Key);
                            }
                        }

                    // 发料行
                    int seq = 1;
                    foreach (var item in issueMtrlEntitys)
                        {
                        // Each new row is created with the collection's own item type so it fits
                        // the notice's IssueMtrlEntity.
                        DynamicObject issueMtrlRow = new DynamicObject(issueMtrlData.DynamicCollectionItemPropertyType);
                        issueMtrlRow.SetDynamicObjectItemValue("ISSUEMoBillNo", item.GetDynamicValue<string>("MoBillNo", null));
                        issueMtrlRow.SetDynamicObjectItemValue("IssueMoEntrySeq", item.GetDynamicValue<int>("MoEntrySeq", 0));

                        issueMtrlRow.SetDynamicObjectItemValue("IssueMaterialId_Id", item.GetDynamicValue<long>("IssueMaterialId_Id", 0));
                        issueMtrlRow.SetDynamicObjectItemValue("IssueBomId_Id", item.GetDynamicValue<long>("IssueBomId_Id", 0));
                        issueMtrlRow.SetDynamicObjectItemValue("IssueAuxPropId_ID", item.GetDynamicValue<long>("IssueAuxPropId_ID", 0));

                        // Grid fields without the Issue prefix (UnitID_Id, BaseUnitID_Id, AppQty,
                        // SupplyOrgId_Id and others) are mapped onto the notice's Issue-prefixed
                        // fields.
                        issueMtrlRow.SetDynamicObjectItemValue("IssueUnitID_Id", item.GetDynamicValue<long>("UnitID_Id", 0));
                        issueMtrlRow.SetDynamicObjectItemValue("IssueBaseUnitID_Id", item.GetDynamicValue<long>("BaseUnitID_Id", 0));
                        issueMtrlRow.SetDynamicObjectItemValue("IssueAppQty", item.GetDynamicValue<decimal>("AppQty", 0));
                        issueMtrlRow.SetDynamicObjectItemValue("IssueActualQty", item.GetDynamicValue<decimal>("ActualQty", 0));
                        issueMtrlRow.SetDynamicObjectItemValue("IssueBaseAppQty", item.GetDynamicValue<decimal>("BaseAppQty", 0));
                        issueMtrlRow.SetDynamicObjectItemValue("IssueBaseActualQty", item.GetDynamicValue<decimal>("BaseActualQty", 0));

                        issueMtrlRow.SetDynamicObjectItemValue("IssueStockId_Id", item.GetDynamicValue<long>("IssueStockId_Id", 0));
                        issueMtrlRow.SetDynamicObjectItemValue("IssueStockLocId_ID", item.GetDynamicValue<long>("IssueStockLocId_ID", 0));
                        issueMtrlRow.SetDynamicObjectItemValue("IssueLot_Id", item.GetDynamicValue<long>("IssueLot_Id", 0));
                        issueMtrlRow.SetDynamicObjectItemValue("IssueLot", item.GetDynamicValue<DynamicObject>("IssueLot", null));

                        var issueProduceDate = item.GetDynamicValue<DateTime>("IssueProduceDate", default(DateTime));
                        var issueExpiryDate = item.GetDynamicValue<DateTime>("IssueExpiryDate", default(DateTime));
                        // A missing date comes back as default(DateTime), which equals
                        // DateTime.MinValue, so the field is left unset instead of being written
                        // as that minimum date.
                        if (issueProduceDate != DateTime.MinValue)
                            {
                            issueMtrlRow.SetDynamicObjectItemValue("IssueProduceDate", issueProduceDate);
                            }

                        if (issueExpiryDate != DateTime.MinValue)
                            {
                            issueMtrlRow.SetDynamicObjectItemValue("IssueExpiryDate", issueExpiryDate);
                            }

                        issueMtrlRow.SetDynamicObjectItemValue("IssueOwnerTypeId", item.GetDynamicValue<string>("IssueOwnerTypeId", null));
                        issueMtrlRow.SetDynamicObjectItemValue("IssueOwnerId_Id", item.GetDynamicValue<long>("IssueOwnerId_Id", 0));
                        issueMtrlRow.SetDynamicObjectItemValue("IssueKeeperTypeId", item.GetDynamicValue<string>("IssueKeeperTypeId", null));
                        issueMtrlRow.SetDynamicObjectItemValue("IssueKeeperId_Id", item.GetDynamicValue<long>("IssueKeeperId_Id", 0));
                        issueMtrlRow.SetDynamicObjectItemValue("IssueMtono", item.GetDynamicValue<string>("IssueMtono", null));
                        issueMtrlRow.SetDynamicObjectItemValue("IssueSupplyOrgId_Id", item.GetDynamicValue<long>("SupplyOrgId_Id", 0));
                        issueMtrlRow.SetDynamicObjectItemValue("IssueStockStatusId_Id", item.GetDynamicValue<long>("IssueStockStatusId_Id", 0));
                        issueMtrlRow.SetDynamicObjectItemValue("SrcEntryId", item.GetDynamicValue<long>("SrcEntryId", 0));

                        // 发料单以M档数据填写
                        var ppbomEntryId = item.GetDynamicValue<long>("PPBOMEntryId", 0);
                        // When the entry id is not found, including id 0, the row is saved without
                        // MO and PPBOM link fields.
                        if (virtualPPBomEntryDataDic.TryGetValue(ppbomEntryId, out var thePPBOMDatas))
                            {
                            // A dictionary group always holds at least one row, so FirstOrDefault
                            // returns a row here.
                            var moId = thePPBOMDatas.FirstOrDefault().GetDynamicValue<long>("MOID", 0);
                            issueMtrlRow.SetDynamicObjectItemValue("IssueMoId", moId);

                            var ppbomBillNo = thePPBOMDatas.FirstOrDefault().GetDynamicValue<string>("PPBOMBILLNO", null);
                            issueMtrlRow.SetDynamicObjectItemValue("IssuePPBOMBILLNO", ppbomBillNo);

                            var ppbomSeq = thePPBOMDatas.FirstOrDefault().GetDynamicValue<int>("PPBOMSEQ", 0);
                            issueMtrlRow.SetDynamicObjectItemValue("IssuePPBOMSeq", ppbomSeq);

                            var ppbomId = thePPBOMDatas.FirstOrDefault().GetDynamicValue<long>("PPBOMID", 0);
                            issueMtrlRow.SetDynamicObjectItemValue("IssuePPBOMID", ppbomId);

                            issueMtrlRow.SetDynamicObjectItemValue("IssuePPBOMEntryId", ppbomEntryId);

                            var ppbomMtrlPMtrlId = thePPBOMDatas.FirstOrDefault().GetDynamicValue<long>("PMTRLID", 0);
                            issueMtrlRow.SetDynamicObjectItemValue("IssuePMtrlId_Id", ppbomMtrlPMtrlId);

                            var moEntryId = thePPBOMDatas.FirstOrDefault().GetDynamicValue<long>("MOENTRYID", 0);
                            issueMtrlRow.SetDynamicObjectItemValue("IssueMoEntryId", moEntryId);
                            }

                        // 行号
                        issueMtrlRow.SetDynamicObjectItemValue("Seq", seq);
                        seq++;
                        issueMtrlData.Add(issueMtrlRow);
                        }

                    // 更新发料通知单
                    List<DynamicObject> listNoticeSave = new List<DynamicObject>();
                    listNoticeSave.Add(this.issueNoticeData);
                    // Assigns primary keys to the rebuilt detail rows before the notice is saved.
                    DBServiceHelper.AutoSetPrimaryKey(base.Context, listNoticeSave.ToArray(), issueNoticeData.DynamicObjectType);
                    BusinessDataServiceHelper.Save(this.Context, listNoticeSave.ToArray());

                    View.ShowMessage(ResManager.LoadKDString("生成发料明细完成，已反写至生产发料通知单的发料明细", "015078000016472", SubSystemType.MFG), MessageBoxType.Notice);
                    // Refreshes the form after the save so it shows the updated data.
                    View.Refresh();
                    }
                }
            }

        /// <summary>
        /// 执行空方法
        /// </summary>
        protected virtual void DoEmptyFunction()
            {
            }
        }
    }
