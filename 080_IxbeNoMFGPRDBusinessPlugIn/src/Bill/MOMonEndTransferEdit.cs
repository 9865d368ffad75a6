/*
 * Supports a form for month-end transfer of work in process between production orders. The form
 * has production order lines in "FEntity" and a material detail grid "FEntityPPBOMDetail", whose
 * rows point back to their line through MolineEntryId. Before a transfer-out runs, the code
 * refreshes WIP quantities from PRD_PPBOM, works out real and transferable quantities, and saves
 * the bill. After a transfer-out or transfer-in succeeds, a background server task builds the
 * downstream bills; the returned bill links, unit-converted quantities and statuses are then
 * written into the detail rows and saved. The undo operations clear those fields again. The
 * IsRecalculation flag is set after a write-back and cleared on unaudit; it controls whether an
 * upgrade-created view recomputes quantities when it binds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity.BillTrack;
using Kingdee.BOS.BusinessEntity.BillType;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PRD.ParamOption;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PRD;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.MFG.PRD.MonEndTransfer;
using IxbeNo.Core.MFG.Common;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    /// <summary>
    /// 生产月末在制转移维护插件
    /// </summary>
    [Description("生产月末在制转移维护插件")]
    public class MOMonEndTransferEdit : BaseControlEdit
    {
        /// <summary>
        /// Production order (PRD_MO) object type. It is loaded on first read and cached, and
        /// ShowTransInMoList and LoadTransInMo use it to load orders. The setter can replace the
        /// cached type or reset it to null, which forces a reload on the next read.
        /// </summary>
        private DynamicObjectType _moType;
        protected DynamicObjectType MoType { get { return this._moType ?? (this._moType = ((FormMetadata)MetaDataServiceHelper.Load(this.Context, "PRD_MO", true)).BusinessInfo.GetDynamicObjectType()); } set { this._moType = value; } }

        /// <summary>
        /// PRD_PPBOM object type, loaded lazily and cached in the same way as MoType.
        /// </summary>
        private DynamicObjectType _pPBomType;
        protected DynamicObjectType PPBomType
        {
            get { return this._pPBomType ?? (this._pPBomType = ((FormMetadata)MetaDataServiceHelper.Load(this.Context, "PRD_PPBOM", true)).BusinessInfo.GetDynamicObjectType()); }
            set { this._pPBomType = value; }
        }

        /// <summary>
        /// Becomes true after a successful transfer-out or transfer-in write-back and false after
        /// an unaudit. While it is true, AfterBindData does not recompute quantities for views
        /// created with CreateFrom.Upgrade. Each new plugin instance starts with false.
        /// </summary>
        private bool IsRecalculation;

        #region Override Event
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // Each row added to FEntity re-runs SetEnbleField. AfterDeleteRow does the same for
            // removed rows, so the lock on adjustment type and workshop always matches the current
            // row count.
            this.View.RuleContainer.AddPluginRule("FEntity", RaiseEventType.ItemAdded, (x) =>
            {
                this.SetEnbleField();
            });
        }
        #endregion

        #region Override Event
        /// <summary>
        /// 单据操作前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            base.BeforeDoOperation(e);
            // The operation code is upper-cased before the switch, so the cases match whatever
            // casing the operation is configured with.
            switch (e.Operation.FormOperation.Operation.ToUpperInvariant())
            {
                case "DELETEMOENTRY":
                    // Removes the focused production order line together with every detail row
                    // linked to it.
                    this.DeletePrdRow(e);
                    break;
                case "TRANSOUT": //转出
                    //计算在制量
                    CalculateWipQty();
                    CalculateRealQty("2");
                    this.View.UpdateView("FEntityPPBOMDetail");

                    // The recalculated bill is saved before the operation continues, so the
                    // server-side transfer-out reads the updated detail quantities.
                    Kingdee.BOS.ServiceHelper.BusinessDataServiceHelper.Save(this.Context, this.Model.DataObject);
                    break;
            }
        }

        /// <summary>
        /// F7字段值更新前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            switch (e.FieldKey.ToUpperInvariant())
            {
                // The standard picker is cancelled and a filtered production order list is shown
                // instead. e.Row is passed on so the chosen order fills that row and its detail
                // rows.
                case "FTRANSINMOBILLNO":
                    e.Cancel = true;
                    this.ShowTransInMoList(e.Row);
                    break;
            }
        }
        #endregion

        /// <summary>
        /// 删除工序
        /// </summary>
        /// <param name="e"></param>
        private void DeletePrdRow(BeforeDoOperationEventArgs e)
        {
            // The focused FEntity row is deleted. Its FMoEntryId is read as a string, and each
            // detail row's MolineEntryId is compared with it as a string.
            int deleteIndex = this.Model.GetEntryCurrentRowIndex("FEntity");
            string delMoEntryId = MFGBillUtil.GetValue<string>(this.Model, "FMoEntryId", deleteIndex, null, "FEntity");
            DynamicObjectCollection dyPPBOMLst = this.Model.DataObject["EntityPPBOMDetail"] as DynamicObjectCollection;

            // Matching detail rows are collected first and deleted afterwards. Removing rows
            // during the foreach would change the collection being enumerated.
            List<DynamicObject> needDeleteRow = new List<DynamicObject>();
            foreach (DynamicObject entry in dyPPBOMLst)
            {
                string entryId = entry["MolineEntryId"].ToString();
                if (entryId.Equals(delMoEntryId)) needDeleteRow.Add(entry);
            }
            needDeleteRow.ForEach((delEntry) =>
            {
                // The index is looked up again for each row just before it is deleted, because
                // each deletion shifts the rows after it. For example, with matches at positions 2
                // and 5, deleting position 2 moves the second match to 4, and IndexOf returns 4.
                this.Model.DeleteEntryRow("FEntityPPBOMDetail", dyPPBOMLst.IndexOf(delEntry));
            });
            // The order line is removed only after all of its detail rows are gone.
            this.Model.DeleteEntryRow("FEntity", deleteIndex);
        }

        /// <summary>
        /// 下推前创建 替代单据关系
        /// </summary>
        /// <param name="e"></param>
        public override void OnShowConvertOpForm(ShowConvertOpFormEventArgs e)
        {
            base.OnShowConvertOpForm(e);
            List<ConvertBillElement> sourceList = null;
            // Only the push-down (Create) conversion is changed; other conversion operations pass
            // through as the base class left them.
            if (e.ConvertOperation == FormOperationEnum.Create)
            {
                // Starts from the rules the platform already offers for this bill, or from an
                // empty list when there are none.
                sourceList = e.Bills as List<ConvertBillElement>; //获取其他单据转换成当前单据的转换规则集合
                if (sourceList == null)
                {
                    sourceList = new List<ConvertBillElement>();
                }
                // Loads the conversion rules whose source is PRD_PPBOM. The PRD_PPBOMChange and
                // STK_TransferDirect targets are removed; when a target is absent, FirstOrDefault
                // returns null and Remove leaves the list unchanged. The remaining rules are
                // appended to the offered ones.
                var lst = ConvertServiceHelper.GetConvertBills(this.Context, e.ConvertOperation, "PRD_PPBOM", true);
                var bill = lst.Where(z => z.FormID.Equals("PRD_PPBOMChange")).Select(x => x).ToList().FirstOrDefault();
                lst.Remove(bill);
                var tra = lst.Where(z => z.FormID.Equals("STK_TransferDirect")).Select(x => x).ToList().FirstOrDefault();
                lst.Remove(tra);

                sourceList.AddRange(lst);
                if (lst == null) return;
                // The target link ids are the primary keys of the detail rows the user selected.
                List<string> tragetLinkId = new List<string>();
                e.SelectedRows.Where(w => w.EntryEntityKey.EqualsIgnoreCase("FEntityPPBOMDetail")).ToList().ForEach(k =>
                {
                    tragetLinkId.Add(k.EntryPrimaryKeyValue.ToString());
                });
                // The source link ids are the PRD_PPBOM entry ids of every detail row with a
                // positive PPBomEntryId, not only of the selected rows.
                List<string> sourceLinkId = new List<string>();
                var entity = this.View.BusinessInfo.GetEntity("FEntityPPBOMDetail");
                var dataObj = this.Model.GetEntityDataObject(entity);
                sourceLinkId.AddRange(dataObj.Where(z => z.GetDynamicObjectItemValue("PPBomEntryId", 0L) > 0).Select(x => x.GetDynamicObjectItemValue("PPBomEntryId", 0L).ToString()).ToList());

                // Each remaining target form gets a replace relation from these PRD_PPBOM entries
                // to the selected detail rows. The push-down then treats this bill's rows as
                // standing in for those PRD_PPBOM entries.
                lst.ForEach(o =>
                {
                    e.AddReplaceRelation("PRD_PPBOM", o.FormID, sourceLinkId, tragetLinkId);
                });
                // The combined rule list becomes the set offered to the user.
                e.Bills = sourceList;
            }
        }

        /// <summary>
        /// 替代追踪
        /// </summary>
        /// <param name="e"></param>
        public override void OnShowTrackResult(ShowTrackResultEventArgs e)
        {
            base.OnShowTrackResult(e);
            switch (e.TrackOperation)
            {
                // Only downstream tracking (Create) is replaced; other track operations keep the
                // platform result.
                case FormOperationEnum.Create:
                    {
                        var trackResult = e.TrackResult as BillNode;
                        List<long> prdEntryList = new List<long>();
                        var entity = this.View.BusinessInfo.GetEntity("FEntityPPBOMDetail");
                        var dataObj = this.Model.GetEntityDataObject(entity);
                        // Only detail rows with a positive BaseTransQty take part. Their own row
                        // Ids are collected, not their PRD_PPBOM entry ids.
                        dataObj.Where(o => o.GetDynamicObjectItemValue("BaseTransQty", 0M) > 0).ToList().ForEach(z =>
                            {
                                prdEntryList.Add(z.GetDynamicObjectItemValue("Id", 0L));
                            });
                        // The platform's track result is swapped for one built from the downstream
                        // entries found for these rows.
                        e.TrackResult = this.GetReplacedTrackResultForTransfer(trackResult, prdEntryList, e.TargetFormKey);
                    }
                    break;
            }
        }

        /// <summary>
        /// 删除行后事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterDeleteRow(AfterDeleteRowEventArgs e)
        {
            base.AfterDeleteRow(e);
            // Re-evaluates the header lock after a row is removed; deleting the last FEntity row
            // unlocks the fields again.
            this.SetEnbleField();
        }

        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);
            switch (e.Operation.Operation.ToUpperInvariant())
            {
                case "TRANSOUT"://转出
                    // Every transfer and undo branch does nothing when the operation result
                    // reports failure.
                    if (!e.OperationResult.IsSuccess) break;

                    // The platform's own message is hidden. TransOutWriteBackData shows a success
                    // message once the background task finishes.
                    e.OperationResult.IsShowMessage = false;
                    DoMoOperaTransOut(e);
                    break;
                case "TRANSIN": //转入
                    if (!e.OperationResult.IsSuccess) break;

                    DoMoOperaTransIn(e);
                    break;
                case "UNTRANSOUT"://撤销转出
                    if (!e.OperationResult.IsSuccess) break;
                    // Undoing a transfer-out clears the return bill link and the transfer-out
                    // quantities on every detail row and sets TransStatus back to "1". Write-back
                    // sets "2" after transfer-out and "3" after transfer-in. The bill is then
                    // saved and the view refreshed.
                    var entity = this.View.BusinessInfo.GetEntity("FEntityPPBOMDetail");
                    var dataObj = this.Model.GetEntityDataObject(entity);
                    foreach (var item in dataObj)
                    {
                        item.SetDynamicObjectItemValue("ReturnBillNo", "");
                        item.SetDynamicObjectItemValue("ReturnBillId", 0);
                        item.SetDynamicObjectItemValue("BaseTransOutQty", 0);
                        item.SetDynamicObjectItemValue("TransOutQty", 0);
                        item.SetDynamicObjectItemValue("TransStatus", "1");
                    }
                    this.View.Model.Save();
                    this.View.UpdateView();
                    break;
                case "UNTRANSIN":
                    if (!e.OperationResult.IsSuccess) break;
                    // Undoing a transfer-in clears the pick and feed bill links and the
                    // transfer-in quantities on every detail row. TransStatus returns to "2", the
                    // transferred-out state.
                    var ppdentity = this.View.BusinessInfo.GetEntity("FEntityPPBOMDetail");
                    var ppdBillObj = this.Model.GetEntityDataObject(ppdentity);
                    foreach (var item in ppdBillObj)
                    {
                        item.SetDynamicObjectItemValue("PickedBillNo", "");
                        item.SetDynamicObjectItemValue("PickBillId", 0);
                        item.SetDynamicObjectItemValue("FeedBillNo", "");
                        item.SetDynamicObjectItemValue("FeedBillId", 0);
                        item.SetDynamicObjectItemValue("BaseTransInQty", 0);
                        item.SetDynamicObjectItemValue("TransInQty", 0);
                        item.SetDynamicObjectItemValue("TransStatus", "2");
                    }
                    this.View.Model.Save();
                    this.View.UpdateView();
                    break;
                case "UNAUDIT":
                    // Clearing the flag lets the next bind of an upgrade-created view recompute
                    // quantities.
                    IsRecalculation = false;
                    break;

            }
        }

        /// <summary>
        /// 数据包绑定完成事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // A view created with CreateFrom.Upgrade that has not been written back recomputes in
            // mode "1". This mode also fills the proposed TransQty and BaseTransQty.
            if (this.View.OpenParameter.CreateFrom == CreateFrom.Upgrade && !IsRecalculation)
            {
                CalculateRealQty("1");
                this.View.UpdateView("FEntityPPBOMDetail");
            }
        }

        /// <summary>
        /// 计算在制量
        /// </summary>
        private void CalculateWipQty()
        {
            // Returns early, without querying, when there are no detail rows.
            var dyPPBOMLst = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("EntityPPBOMDetail", null);   //领料汇总单
            if (dyPPBOMLst.IsEmpty()) return;
            // Collects distinct PRD_PPBOM entry ids. A row without a link contributes 0, so any
            // non-empty grid yields at least one id.
            List<long> ppbomEntryIds = dyPPBOMLst.Select(x => x.GetDynamicValue<long>("PPBomEntryId", 0)).ToList().Distinct().ToList();
            if (ppbomEntryIds.IsEmpty()) return;

            QueryBuilderParemeter builder = new QueryBuilderParemeter();
            builder.FormId = "PRD_PPBOM";
            // Selects the header id, entry id and both WIP quantities of PRD_PPBOM entries.
            // IsDistincted removes repeated result rows.
            builder.SelectItems = SelectorItemInfo.CreateItems("FID AS FID", "FEntity_FENTRYID AS FENTRYID", "FWipQty AS FWIPQTY", "FBaseWipQty AS FBASEWIPQTY");
            builder.IsDistincted = true;
            // The whole id list goes in one table-valued parameter @FID, split by fn_StrSplit and
            // joined on the entry id. The query therefore returns only the listed entries, however
            // many there are.
            ExtJoinTableDescription extjointable = new ExtJoinTableDescription()
            {
                FieldName = "FID",
                ScourceKey = "FEntity_FENTRYID",
                TableName = "table(fn_StrSplit(@FID,',',1))",
                TableNameAs = "ts"
            };
            builder.ExtJoinTables.Add(extjointable);
            List<SqlParam> pams = new List<SqlParam> { new SqlParam("@FID", KDDbType.udt_inttable, ppbomEntryIds.ToArray()) };
            var data = Kingdee.BOS.ServiceHelper.QueryServiceHelper.GetDynamicObjectCollection(this.Context, builder, pams);
            if (data.IsEmpty()) return;
            // Results are keyed by entry id. ToDictionary throws on a repeated key, so the query
            // must return at most one row per PRD_PPBOM entry.
            Dictionary<long, DynamicObject> query = data.ToDictionary(x => x.GetDynamicValue<long>("FENTRYID", 0));
            foreach (var entry in dyPPBOMLst)
            {
                var ppbomEntryId = entry.GetDynamicValue<long>("PPBomEntryId", 0);
                DynamicObject queryData = null;
                // A detail row whose entry was not returned keeps the WIP values it already had.
                if (!query.TryGetValue(ppbomEntryId, out queryData))
                    continue;
                var wipQty = queryData.GetDynamicValue<decimal>("FWIPQTY", 0);
                var baseWipQty = queryData.GetDynamicValue<decimal>("FBASEWIPQTY", 0);
                // Copies both quantities as returned, without rounding; CalculateRealQty rounds
                // them later.
                entry.SetDynamicObjectItemValue("WIPQty", wipQty);
                entry.SetDynamicObjectItemValue("BaseWIPQty", baseWipQty);
            }
        }

        /// <summary>
        /// 计算实际转移数量
        /// </summary>
        private void CalculateRealQty(string performTime)
        {
            // The transfer-out date is passed to the service along with the order line and
            // PRD_PPBOM entry ids.
            DateTime transDate = this.Model.DataObject.GetDynamicValue<DateTime>("TransOutDate", new DateTime());
            //1.获取生产订单工序分录行
            var moEntryRows = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("EntityPPBOMDetail", null).ToList();    //领料汇总分录
            // Distinct order line ids and PRD_PPBOM entry ids from the detail rows. Unlinked rows
            // contribute 0, so this return only triggers when the grid is empty.
            List<long> moids = moEntryRows.Select(x => x.GetDynamicValue<long>("MolineEntryId", 0)).ToList().Distinct().ToList();
            List<long> ppBomEntryIds = moEntryRows.Select(z => z.GetDynamicValue<long>("PPBomEntryId", 0)).ToList().Distinct().ToList();
            if (moids.IsEmpty() || ppBomEntryIds.IsEmpty()) return;

            //2.计算当前转移数量
            var transQtys = PRDMonEndTransferServiceHelper.GetRealQty(this.Context, moids, ppBomEntryIds, transDate);
            if (ListUtils.IsEmpty(transQtys)) return;

            //3.计算最大转移数量
            var formUnit = MetaDataServiceHelper.Load(this.Context, "BD_UNIT", true) as FormMetadata;

            // Conversion rates keyed "masterId_baseUnitId_destUnitId", built by GetUnitRate from
            // these same rows with the same key format as rateKey below.
            Dictionary<string, UnitConvert> unitRate = this.GetUnitRate(Context, moEntryRows);
            foreach (var entry in moEntryRows)
            {
                var pBOMEntryId = entry.GetDynamicValue<long>("PPBomEntryId", 0);
                decimal quantity = 0M;
                string key = "{0}_{1}_{2}";
                var material = entry.GetDynamicValue<DynamicObject>("ChildMaterialID");
                var masterId = material.GetDynamicValue<long>("msterId", 0);
                // The destination unit is the row's SubUnitId_Id. The base unit comes from the
                // first MaterialBase entry of the row's material.
                var destUnitId = entry.GetDynamicValue<long>("SubUnitId_Id");//计算后台的单位，为替代领料单位
                var baseUnitId = material.GetDynamicValue<DynamicObjectCollection>("MaterialBase").First().GetDynamicValue<long>("BaseUnitId_Id");//计算后台的单位，为替代领料单位
                // Both unit records are loaded for each row, because their Precision and RoundType
                // decide how the quantities below are rounded.
                var destUnit = BusinessDataServiceHelper.LoadSingle(this.Context, destUnitId, formUnit.BusinessInfo.GetDynamicObjectType());
                var baseUnit = BusinessDataServiceHelper.LoadSingle(this.Context, baseUnitId, formUnit.BusinessInfo.GetDynamicObjectType());
                var rateKey = string.Format(key, masterId, baseUnitId, destUnitId);

                decimal tranQty = 0M;
                decimal tranBaseQty = 0M;
                if (transQtys.TryGetValue(pBOMEntryId, out quantity))
                {
                    // The service quantity and the base WIP are rounded with the base unit's rule,
                    // and the row-unit WIP with the destination unit's rule. Each subtraction
                    // below therefore works on values of matching precision.
                    quantity = RoundQty(quantity, baseUnit.GetDynamicValue<long>("Precision", 0L), baseUnit.GetDynamicValue<string>("RoundType", null));

                    var wipQty = entry.GetDynamicValue<decimal>("WIPQty", 0M);
                    var baseWipQty = entry.GetDynamicValue<decimal>("BaseWIPQty", 0M);
                    wipQty = RoundQty(wipQty, destUnit.GetDynamicValue<long>("Precision", 0L), destUnit.GetDynamicValue<string>("RoundType", null));
                    baseWipQty = RoundQty(baseWipQty, baseUnit.GetDynamicValue<long>("Precision", 0L), baseUnit.GetDynamicValue<string>("RoundType", null));

                    // The rate is read with the indexer, so a key missing from the service result
                    // raises KeyNotFoundException rather than using a default.
                    var convert = unitRate[rateKey];
                    // Example: baseWipQty 100 and quantity 30 give tranBaseQty 70. If the rate
                    // turns 30 base units into 15 row units and wipQty is 50, tranQty is 35. The
                    // real-quantity fields store these differences unclamped, so they can be
                    // negative.
                    tranBaseQty = baseWipQty - quantity;
                    tranQty = wipQty - convert.ConvertQty(quantity, string.Empty);

                    entry.SetDynamicObjectItemValue("BaseIsRealQty", baseWipQty - quantity);
                    entry.SetDynamicObjectItemValue("IsRealQty", wipQty - convert.ConvertQty(quantity, string.Empty));
                }
                // Only mode "1" writes the proposed transfer quantities, and negatives become 0.
                // For example, baseWipQty 20 and quantity 30 give −10, which is stored as 0. A row
                // with no service quantity also gets 0 in both fields.
                if (performTime.Equals("1"))
                {
                    entry.SetDynamicObjectItemValue("BaseTransQty", tranBaseQty <= 0 ? 0 : tranBaseQty);
                    entry.SetDynamicObjectItemValue("TransQty", tranQty <= 0 ? 0 : tranQty);
                }
            }
        }

        /// <summary>
        /// 按单位精度和舍入类型取舍数量
        /// </summary>
        /// <param name="sourceQty">数值</param>
        /// <param name="precision">保留位数</param>
        /// <param name="roundType">舍入类型</param>
        /// <returns></returns>
        private decimal RoundQty(decimal sourceQty, long precision, string roundType = "")
        {
            // Midpoint rounding is the default. RoundType is parsed as an integer: 3 selects
            // MidpointTowardZero and 2 selects AwayFromZero. Any other number, a non-numeric
            // value, or a blank or null value keeps the default. The precision is cast to int.
            var mode = RoundMode.MidpointRound;
            if (!string.IsNullOrWhiteSpace(roundType))
            {
                int roundIntType = 0;
                if (int.TryParse(roundType, out roundIntType))
                {
                    switch (roundIntType)
                    {
                        case 3:
                            mode = RoundMode.MidpointTowardZero;
                            break;
                        case 2:
                            mode = RoundMode.AwayFromZero;
                            break;
                        default:
                            mode = RoundMode.MidpointRound;
                            break;
                    }
                }
            }
            return MathUtil.Round(sourceQty, (int)precision, mode);
        }

        /// 方法功能：获取计算集合
        private Dictionary<string, UnitConvert> GetUnitRate(Context ctx, List<DynamicObject> dyObjs)
        {
            // With no rows, an empty dictionary is returned and the service is not called.
            Dictionary<string, UnitConvert> unitRate = new Dictionary<string, UnitConvert>();
            if (dyObjs.IsEmpty()) return unitRate;
            string formatKey = "{0}_{1}_{2}";
            List<string> lstrateKey = new List<string>();
            foreach (var entry in dyObjs)
            {
                var material = entry.GetDynamicValue<DynamicObject>("ChildMaterialID");
                long mstId = material.GetDynamicValue<long>("msterId", 0);
                var unitid = entry.GetDynamicValue<long>("SubUnitId_Id", 0);
                var baseUnitId = material.GetDynamicValue<DynamicObjectCollection>("MaterialBase").First().GetDynamicValue<long>("BaseUnitId_Id", 0);
                // The key joins material master id, base unit and the row's unit, e.g. "101_1_7".
                // Repeated combinations are skipped, so each is requested once; CalculateRealQty
                // builds the identical key for its lookup.
                var rateKey = string.Format(formatKey, mstId, baseUnitId, unitid);
                if (!lstrateKey.Contains(rateKey))
                {
                    lstrateKey.Add(rateKey);
                }
            }
            // The service result replaces the empty dictionary created above.
            unitRate = MFGServiceHelper.GetUnitConvertRates(ctx, lstrateKey);//计算后台的单位，为替代领料单位
            return unitRate;
        }

        /// <summary>
        /// 根据转移反追踪下游单据返回追踪出替代单据后的反追踪结果
        /// </summary>
        /// <param name="trackResult"></param>
        /// <param name="prdEntryList">领料汇总分录内码</param>
        /// <param name="targetFormKey">目标单据</param>
        /// <returns>替代单据后的追踪结果</returns>
        protected BillNode GetReplacedTrackResultForTransfer(BillNode trackResult, List<long> prdEntryList, string targetFormKey)
        {
            List<string> entryIds = new List<string>();
            // The target form key is compared upper-cased. Each of the three supported targets has
            // its service helper map the detail row ids to downstream entry ids (FENTRYID). Any
            // other target yields an empty list.
            switch (targetFormKey.ToUpper())
            {
                case "PRD_RETURNMTRL":
                    var retEntries = ReturnMtrServiceHelper.GetRetEntryIdsByPrdEntryIdsForTransfer(this.View.Context, prdEntryList);
                    entryIds.AddRange(retEntries.Select(z => z["FENTRYID"].ToString()).ToList());
                    break;
                case "PRD_PICKMTRL":
                    var pickEntries = PickMtrlServiceHelper.GetPickEntryIdsByPrdEntryIdsForTransfer(this.View.Context, prdEntryList);
                    entryIds.AddRange(pickEntries.Select(z => z["FENTRYID"].ToString()).ToList());
                    break;
                case "PRD_FEEDMTRL":
                    var feedEntries = FeedMtrlServiceHelper.GetFeedEntryIdsByPrdEntryIdsForTransfer(this.View.Context, prdEntryList);
                    entryIds.AddRange(feedEntries.Select(z => z["FENTRYID"].ToString()).ToList());
                    break;
                default:
                    break;
            }
            // The incoming trackResult is not used. A new node for the target form is built that
            // carries only the entry ids found above as link data.
            trackResult = BillNode.Create(targetFormKey, "", null);
            trackResult.AddLinkCopyData(entryIds);

            return trackResult;
        }

        /// <summary>
        /// 显示转入生产订单列表——（目标生产订单选择过滤处理）
        /// </summary>
        /// <param name="index"></param>
        protected void ShowTransInMoList(int index)
        {
               string type = Convert.ToString(this.Model.GetValue("FAdjustType", index));

               // Reads the focused line's order and entry ids and loads that order with MoType.
               // Its tree entry provides the aux property and MTO number used in the filter.
               long moId = this.Model.GetValue("FMoId", index).ConvertTo<long>(0L);
               long moEntryId = this.Model.GetValue("FMoEntryId", index).ConvertTo<long>(0L);
               DynamicObject moObj = BusinessDataServiceHelper.Load(this.Context, new object[] { moId.ToString() }, this.MoType).FirstOrDefault();
               var billtypeId = moObj.GetDynamicValue<string>("BillType_Id", null);
               DynamicObjectCollection dycTreeEntity = moObj.GetDynamicValue<DynamicObjectCollection>("TreeEntity", null);
               DynamicObject moRow = dycTreeEntity.Where(x => x.GetDynamicValue<long>("Id", 0L) == moEntryId).FirstOrDefault();
               long auxPropId = moRow.GetDynamicValue<long>("AuxPropId_Id", 0L);
               string mtoNo = moRow.GetDynamicValue<string>("MTONo", null);
               // The BOM id is taken from this bill's "Entity" row at the same index.
               long bomId = MFGBillUtil.GetValue<long>(this.View.Model, "FBomId", index, 0L, "Entity");
               long prdOrgId = this.Model.DataObject["PrdOrgId_Id"].ConvertTo<long>(0L);
               string moBillNo = string.Empty;

               // The filter starts with 1=1 so every later clause can begin with AND. Fixed
               // conditions apply to document, cancel, status, product type and suspend fields,
               // and the source line itself is excluded. Equality clauses for organization, BOM,
               // aux property and MTO number are added only when those values are nonzero or
               // non-blank.
               StringBuilder sbWhereDef = new StringBuilder();
               sbWhereDef.Append(" 1=1");
               sbWhereDef.Append(" AND FDocumentStatus='C' And FCancelStatus='A' And FStatus IN('3','4','5') And FPRODUCTTYPE='1' AND FISSUSPEND ='0'");
               sbWhereDef.Append(string.Format(" AND FTreeEntity_FEntryId<>{0} ", moEntryId));
               sbWhereDef.Append(prdOrgId == 0 ? "" : string.Format(" And FPrdOrgId={0}", prdOrgId));
               sbWhereDef.Append(bomId == 0 ? "" : string.Format(" And FBomId={0}", bomId));
               sbWhereDef.Append(auxPropId == 0 ? "" : string.Format(" And FAuxPropID={0}", auxPropId));
               // Single quotes in the MTO number are doubled to keep the value inside its SQL
               // string literal; for example, A'1 becomes 'A''1'.
               sbWhereDef.Append(mtoNo.IsNullOrEmptyOrWhiteSpace() ? "" : string.Format(" And FMTONO='{0}'", mtoNo.Replace("'", "''")));

               //查找当前单据类型为‘二次加工类型’的所有单据类型余额
                    List<SimpleBillType> lstBillType = BusinessDataServiceHelper.GetBillTypeInfos(this.Context, "PRD_MO", "ProductType", "", "MoBillTypeParaSetting");
                    // Collects the ids of PRD_MO bill types whose ProductType parameter is "2".
                    // When the source order's bill type is one of them, the list is limited to
                    // those types; otherwise bill type is not filtered.
                    string[] arr = lstBillType.Where(z => z.BillTypePara.GetDynamicValue<string>("ProductType", null) == "2").Select(x => x.Id.ToString()).ToArray();
                    if (arr.Contains(billtypeId))
                    {
                        sbWhereDef.Append(string.Format(" AND FBILLTYPE IN ('{0}')", string.Join("','", arr)));
                    }

               // Opens a single-select lookup list on PRD_MO under a fixed permission item, using
               // the filter built above.
               ListShowParameter param = new ListShowParameter();
               param.FormId = "PRD_MO";
               param.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
               param.IsLookUp = true;
               param.MultiSelect = false;
               param.ListFilterParameter.Filter = sbWhereDef.ToString();
            
               // Runs when the list closes. Nothing happens if the user cancelled or chose
               // nothing, and only the first selection is used. The callback captures index, loads
               // the chosen order entry, and fills the detail rows before the FEntity row.
               this.View.ShowForm(param, delegate(FormResult x)
               {
                   ListSelectedRowCollection selects = x.ReturnData as ListSelectedRowCollection;
                   if (selects == null || selects.IsEmpty()) return;
                   ListSelectedRow selectedRow = selects.FirstOrDefault();
                   DynamicObject selectedData = this.LoadTransInMo(selectedRow);//加载转入生产订单

                   this.FillPPBOMEntry(selectedRow, selectedData, index);//反写生产订单分录
                   this.FillTransInMo(selectedRow, selectedData, index);//表头反写
               });
        }

        /// <summary>
        /// 反写生产订单的转入单据编号、转入单据内码、转入内码等反写功能。
        /// </summary>
        /// <param name="selectedRow"></param>
        /// <param name="moEntryRow"></param>
        /// <param name="index"></param>
        protected void FillPPBOMEntry(ListSelectedRow selectedRow, DynamicObject moEntryRow, int index)
        {
            // Finds the detail rows of the FEntity row at index by comparing MolineEntryId with
            // that row's MoEntryId as strings.
            DynamicObjectCollection ppbomLst = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("EntityPPBOMDetail", null);
            DynamicObject currentRow = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity", null)[index];
            string stMoEntryId = currentRow.GetDynamicValue<string>("MoEntryId", null);
            var ppbomrows = ppbomLst.Where(x => x.GetDynamicValue<string>("MolineEntryId", null) == stMoEntryId).ToList();

            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(ppbomLst))
            {
                foreach (var ppbomrow in ppbomrows)//转入单据反写到领料汇总单
                {
                    // Each matching detail row receives the chosen order's bill number, primary
                    // key and entry key, plus the entry sequence from the loaded order entry. The
                    // values are set directly on the data objects, so the grid is refreshed
                    // explicitly afterwards.
                    ppbomrow.SetDynamicObjectItemValue("TransInBillNo", selectedRow.BillNo);
                    ppbomrow.SetDynamicObjectItemValue("TransInEntrySeq", moEntryRow["Seq"]);
                    ppbomrow.SetDynamicObjectItemValue("TransInMoId", selectedRow.PrimaryKeyValue);
                    ppbomrow.SetDynamicObjectItemValue("TransInMoEntryId", selectedRow.EntryPrimaryKeyValue);
                }
                this.View.UpdateView("FEntityPPBOMDetail");
            }
        }

        /// <summary>
        /// 加载目标生产订单
        /// </summary>
        /// <param name="lsr"></param>
        /// <returns></returns>
        protected DynamicObject LoadTransInMo(ListSelectedRow lsr)
        {
            // Loads the chosen order by primary key. Returns the tree entry whose Id, as a string,
            // equals the selected entry key, or null if none matches.
            var dyMOs = BusinessDataServiceHelper.Load(this.Context, new object[] { lsr.PrimaryKeyValue }, this.MoType);
            DynamicObjectCollection moEntries = dyMOs.FirstOrDefault()["TreeEntity"] as DynamicObjectCollection;
            string entryPkId = lsr.EntryPrimaryKeyValue;
            return moEntries.FirstOrDefault(x => x["Id"].ToString() == entryPkId);
        }

        /// <summary>
        /// 表头转入生产订单号反写
        /// </summary>
        /// <param name="lsr"></param>
        /// <param name="selectedData"></param>
        /// <param name="rowIndex"></param>
        protected void FillTransInMo(ListSelectedRow lsr, DynamicObject selectedData, int rowIndex)
        {
            // Writes the chosen order's id, bill number, entry sequence and entry key to the
            // FEntity row at rowIndex through the model. FillPPBOMEntry, by contrast, writes to
            // data objects and refreshes the grid itself.
            this.Model.SetValue("FTransInId", lsr.PrimaryKeyValue, rowIndex);
            this.Model.SetValue("FTransInMoBillNo", lsr.BillNo, rowIndex);
            this.Model.SetValue("FTransInMoEntrySeq", selectedData["Seq"], rowIndex);
            this.Model.SetValue("FTransInEntryId", lsr.EntryPrimaryKeyValue, rowIndex);
        }

        /// <summary>
        /// 分录有数据时锁定调整类型和车间
        /// </summary>
        private void SetEnbleField()
        {
            // Adjustment type and workshop stay editable only while FEntity has no rows; once it
            // has one or more, both are locked under the "locked" style key.
            int entryCount = this.Model.GetEntryRowCount("FEntity");
            this.View.StyleManager.SetEnabled("FAdjustType", "locked", entryCount == 0);
            this.View.StyleManager.SetEnabled("FWorkShopId", "locked", entryCount == 0);
        }

        /// <summary>
        /// 转移数量大于在制数量提示
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="transQty"></param>
        /// <returns></returns>
        private bool IsTansQtyGreatWipQty(int rowIndex, decimal transQty)
        {
            // Reads the detail row's PRD_PPBOM entry id and asks GetBaseWipInfo for the remaining
            // WIP. When no information comes back, the method returns false.
            long ppbomEntryId = MFGBillUtil.GetValue<long>(this.View.Model, "FPPBomEntryId", rowIndex, 0L, "FEntityPPBOMDetail");
            var dyPPBOMWipCol = PPBOGaldeRoHelper.GetBaseWipInfo(this.Context, new List<long>() { ppbomEntryId });
            if (dyPPBOMWipCol.IsEmpty()) return false;
            var wipSurplusQty = dyPPBOMWipCol.FirstOrDefault().GetDynamicObjectItemValue<decimal>("FREMAINQTY", 0);
            // The check is strictly greater than. With a remaining quantity of 40, a transQty of
            // 45 shows the error and returns true, while 40 returns false.
            if (transQty > wipSurplusQty)   //转移数量大于在制剩余数量
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("待转移数量大于（（已领数量+补领数量-报废数量-良品退料数量-来料不良退料数-作业不良退料数）-消耗数量×(1-原材料的波动消耗））！", "015078000036369", SubSystemType.PRD));
                return true;
            }
            return false;
        }

        /// <summary>
        /// 转出操作
        /// </summary>
        /// <param name="e"></param>
        private void DoMoOperaTransOut(AfterDoOperationEventArgs e)
        {
            //汇总单分录数据（需求直接转移时传入创建的单据 要用的转移明细）
            var moEntryLst = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity", null).ToList();
            // Every detail row is kept for the write-back, but only rows with a nonzero OwnerID_Id
            // are sent to the service.
            var moPPBOMLst = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("EntityPPBOMDetail", null).ToList();   //领料汇总单
            var ppbomEntryLst = moPPBOMLst.Where(z=>z.GetDynamicValue<long>("OwnerID_Id",0) != 0).ToList();//需要转移的行

            // One batch parameter carries the header's organization, default source stock and
            // location, both dates and the adjustment type.
            BuildPrdMonEndOption BuildPrdOption = new BuildPrdMonEndOption();
            List<BatchPRDBuildBillParam> batchPRDBuildBillParams = new List<BatchPRDBuildBillParam>();
            BatchPRDBuildBillParam batchPRDBuildBill = new BatchPRDBuildBillParam()
            {
                prdOrgId = this.Model.DataObject.GetDynamicValue<long>("PrdOrgId_Id", 0), //生产组织
                stockId = this.Model.DataObject.GetDynamicValue<long>("StockId_Id", 0), //默认来源仓库
                stockLocId = this.Model.DataObject.GetDynamicValue<long>("StockLocId_Id", 0), //默认来源仓位
                transOutDate = this.Model.DataObject.GetDynamicValue<DateTime>("TransOutDate", new DateTime()), //转出日期
                transInDate = this.Model.DataObject.GetDynamicValue<DateTime>("TransInDate", new DateTime()), //转入日期
                adjustType = this.Model.DataObject.GetDynamicValue<string>("AdjustType", null), //调整类型
            };
            batchPRDBuildBillParams.Add(batchPRDBuildBill);

            BuildPrdOption.moEntryLst = moEntryLst;
            BuildPrdOption.ppbomEntryLst = ppbomEntryLst;
            BuildPrdOption.batchPRDBuildBillParam = batchPRDBuildBillParams;

            // The server runs PrdTransOutBills on the named class. It receives the context, the
            // option and the task id in that order, and is polled for progress every interval of
            // 1.
            TaskProxyItem task = new TaskProxyItem();
            List<object> parameters = new List<object>() { this.Context, BuildPrdOption, task.TaskId };
            task.Parameters = parameters.ToArray();
            task.ClassName = "IxbeNo.MFG.PRD.App.Core.PRDMonTransferService,IxbeNo.MFG.PRD.App.Core";
            task.MethodName = "PrdTransOutBills";
            task.ProgressQueryInterval = 1;
            task.Title = ResManager.LoadKDString("转出", "015078000017900", SubSystemType.PRD);

            // A loading form shows progress. On success, FuncResult is cast to a list of
            // PRDMoMonTransferOption and written back. On failure nothing is written, so
            // quantities and statuses stay as they were.
            FormUtils.ShowLoadingForm(this.View, task, null, true, op =>
            {
                if (op.IsSuccess)
                {
                    var result = (List<PRDMoMonTransferOption>)op.FuncResult;
                    TransOutWriteBackData(result, moPPBOMLst);
                }
            });
        }

        /// <summary>
        /// 转出反写数据
        /// </summary>
        /// <param name="dataForWriteBack">转移结果集</param>
        /// <param name="moPPBOMLst">领料汇总行数据包</param>
        private void TransOutWriteBackData(List<PRDMoMonTransferOption> dataForWriteBack, List<DynamicObject> moPPBOMLst)
        {
            // Results are grouped by srcBizEntryId and matched against each detail row's Id. When
            // a row has several results, their quantities are summed.
            var dicDataForBack = dataForWriteBack.GroupBy(z => z.srcBizEntryId).ToDictionary(x => x.Key);
            #region Get Unit Convert Rate
            //1:获取汇总单的分录数据包    moPPBOMLst)   
            //2:获取计算单位转换汇总部分的参数（物料内码， 转换的目标单位和原始单位）
            List<long> lstppBomEntryIds = new List<long>();
            // Four parallel lists, with one entry per distinct PPBomEntryId. Position i describes
            // the same entry in every list, and GetUnitConvertRate relies on that alignment.
            List<long> lstMasterIds = new List<long>();
            List<long> lstUnitIds = new List<long>();
            List<long> lstbaseUnitIds = new List<long>();

            foreach (var row in moPPBOMLst)
            {
                var pbomEntryId = row.GetDynamicValue<long>("PPBomEntryId", 0);
                if (!lstppBomEntryIds.Contains(pbomEntryId))
                {
                    var unitid = row.GetDynamicValue<long>("SubUnitId_Id", 0);
                    var material = row.GetDynamicValue<DynamicObject>("ChildMaterialID");
                    var mstId = material.GetDynamicValue<long>("msterId", 0);
                    var baseUnitId = material.GetDynamicValue<DynamicObjectCollection>("MaterialBase").First().GetDynamicValue<long>("BaseUnitId_Id", 0);
                    lstppBomEntryIds.Add(pbomEntryId);
                    lstMasterIds.Add(mstId);
                    lstUnitIds.Add(unitid);
                    lstbaseUnitIds.Add(baseUnitId);
                }
            }

            //3:  调用获取单位转换汇总部分接口获取转换汇总部分单位转换率；
            Dictionary<long, UnitConvert> unitConvertRate = this.GetUnitConvertRate(lstppBomEntryIds, lstMasterIds, lstUnitIds, lstbaseUnitIds);
            #endregion

            //转出回填数据
            foreach (var row in moPPBOMLst)
            {
                var pbomId = row.GetDynamicValue<long>("Id", 0);
                // moPPBOMLst copies the grid in its original order, so IndexOf gives the grid
                // position that SetValue needs.
                var index = moPPBOMLst.IndexOf(row);
                //转移回写
                IGrouping<long, PRDMoMonTransferOption> data;
                if (dicDataForBack.TryGetValue(pbomId, out data))
                {
                    //转出总量需要等于转移数量
                    decimal qty = data.Sum(x => x.baseQty);
                    var lsPPBomEntryId = row.GetDynamicValue<long>("PPBomEntryId", 0);
                    UnitConvert unitConvert;

                    //单位系数转换
                    if (unitConvertRate.TryGetValue(lsPPBomEntryId, out unitConvert))
                    {
                        qty = unitConvert.ConvertQty(qty, string.Empty);
                    }
                    this.Model.SetValue("FTransOutQty", qty, index);
                    // Status '2' marks the row as transferred out. Undoing the transfer-out sets
                    // it back to "1".
                    this.Model.SetValue("FTransStatus", '2', index);

                    foreach (var d in data)
                    {
                        // Only PRD_ReturnMtrl results fill the return bill fields. When a row has
                        // several, the last one written stays.
                        if (d.billName == "PRD_ReturnMtrl")
                        {
                            this.Model.SetValue("FReturnBillNo", d.retBillNo, index);
                            this.Model.SetValue("FReturnBillId", d.retId, index);
                        }
                    }
                }
            }
            // Marks the header as transferred out and saves through the service helper. The flag
            // then blocks recalculation on rebinding before the view is refreshed and the success
            // message shown.
            this.Model.SetValue("FAdjustStatus", "2");
            Kingdee.BOS.ServiceHelper.BusinessDataServiceHelper.Save(this.Context, this.Model.DataObject);
            IsRecalculation = true;
            this.View.UpdateView();
            this.View.ShowMessage(ResManager.LoadKDString("生产月末在制转移转出成功！", "015078000025188", SubSystemType.PRD));
            return;
        }

        /// <summary>
        /// 转入操作
        /// </summary>
        /// <param name="e"></param>
        private void DoMoOperaTransIn(AfterDoOperationEventArgs e)
        {
            // Every order line must name a transfer-in order. The sequence numbers of lines
            // without one are listed in the error, e.g. "2,5", and nothing is sent to the server.
            var moEntryLst = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity", null).ToList();
            List<long> moversDif = new List<long>();
            string transInMo;
            foreach (var mo in moEntryLst)
            {
                transInMo = mo.GetDynamicValue<string>("TransInMoBillNo", null);
                if (transInMo.IsNullOrEmptyOrWhiteSpace())
                {
                    moversDif.Add(mo.GetDynamicValue<long>("Seq", 0));
                }
            }
            if (!moversDif.IsEmpty())
            {
                this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("订单间转移时，分录{0}的转入生产订单必录", "015078000036370", SubSystemType.PRD), string.Join(",", moversDif)));
                return;
            }
            var moPPBOMLst = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("EntityPPBOMDetail", null).ToList();   //领料汇总单
            // As with transfer-out, every detail row is kept for the write-back, but only rows
            // with a nonzero OwnerID_Id are sent.
            var ppbomEntryLst = moPPBOMLst.Where(z=>z.GetDynamicValue<long>("OwnerID_Id",0) != 0).ToList(); //需要转移的行
            BuildPrdMonEndOption BuildPrdOption = new BuildPrdMonEndOption();
            List<BatchPRDBuildBillParam> batchPRDBuildBillParams = new List<BatchPRDBuildBillParam>();
            BatchPRDBuildBillParam batchPRDBuildBill = new BatchPRDBuildBillParam()
            {
                prdOrgId = this.Model.DataObject.GetDynamicValue<long>("PrdOrgId_Id", 0), //生产组织
                stockId = this.Model.DataObject.GetDynamicValue<long>("StockId_Id", 0), //默认来源仓库
                stockLocId = this.Model.DataObject.GetDynamicValue<long>("StockLocId_Id", 0), //默认来源仓位
                transOutDate = this.Model.DataObject.GetDynamicValue<DateTime>("TransOutDate", new DateTime()), //转出日期
                transInDate = this.Model.DataObject.GetDynamicValue<DateTime>("TransInDate", new DateTime()), //转入日期
                adjustType = this.Model.DataObject.GetDynamicValue<string>("AdjustType", null), //调整类型
            };
            batchPRDBuildBillParams.Add(batchPRDBuildBill);

            BuildPrdOption.moEntryLst = moEntryLst;
            BuildPrdOption.ppbomEntryLst = ppbomEntryLst;
            BuildPrdOption.batchPRDBuildBillParam = batchPRDBuildBillParams;

            TaskProxyItem task = new TaskProxyItem();
            List<object> parameters = new List<object>() { this.Context, BuildPrdOption, task.TaskId };
            task.Parameters = parameters.ToArray();
            task.ClassName = "IxbeNo.MFG.PRD.App.Core.PRDMonTransferService,IxbeNo.MFG.PRD.App.Core";
            // Same task setup as transfer-out, but it calls PrdTransInBills, whose results feed
            // TransInWriteBackData.
            task.MethodName = "PrdTransInBills";
            task.ProgressQueryInterval = 1;
            task.Title = ResManager.LoadKDString("转入", "015078000017901", SubSystemType.PRD);

            FormUtils.ShowLoadingForm(this.View, task, null, true, op =>
            {
                if (op.IsSuccess)
                {
                    var result = (List<PRDMoMonTransferOption>)op.FuncResult;
                    TransInWriteBackData(result, moPPBOMLst);
                }
            });
        }

        private void TransInWriteBackData(List<PRDMoMonTransferOption> backData,List<DynamicObject> moPPBOMLst)
        {                       
            // Uses the same grouping, parallel-list build and unit conversion as the transfer-out
            // write-back. It fills the transfer-in quantity and status '3' instead.
            var groupDic = backData.GroupBy(z => z.srcBizEntryId).ToDictionary(x => x.Key);
            List<long> lstppBomEntryIds = new List<long>();
            List<long> lstMasterIds = new List<long>();
            List<long> lstUnitIds = new List<long>();
            List<long> lstbaseUnitIds = new List<long>();

            foreach (var row in moPPBOMLst)
            {
                var pbomEntryId = row.GetDynamicValue<long>("PPBomEntryId", 0);
                if (!lstppBomEntryIds.Contains(pbomEntryId))
                {
                    var unitid = row.GetDynamicValue<long>("SubUnitId_Id", 0);
                    var material = row.GetDynamicValue<DynamicObject>("ChildMaterialID");
                    var mstId = material.GetDynamicValue<long>("msterId", 0);
                    var baseUnitId = material.GetDynamicValue<DynamicObjectCollection>("MaterialBase").First().GetDynamicValue<long>("BaseUnitId_Id", 0);
                    lstppBomEntryIds.Add(pbomEntryId);
                    lstMasterIds.Add(mstId);
                    lstUnitIds.Add(unitid);
                    lstbaseUnitIds.Add(baseUnitId);
                }
            }

            //3:  调用获取单位转换汇总部分接口获取转换汇总部分单位转换率；
            Dictionary<long, UnitConvert> unitConvertRate = this.GetUnitConvertRate(lstppBomEntryIds, lstMasterIds, lstUnitIds, lstbaseUnitIds);

            foreach (var row in moPPBOMLst)
            {
                var pbomId = row.GetDynamicValue<long>("Id", 0);
                var index = moPPBOMLst.IndexOf(row);
                IGrouping<long, PRDMoMonTransferOption> data;
                if (groupDic.TryGetValue(pbomId, out data))
                {
                    //转入总量需要等于转移数量
                    decimal qty = data.Sum(x => x.baseQty);
                    var lsPPBomEntryId = row.GetDynamicValue<long>("PPBomEntryId", 0);
                    UnitConvert unitConvert;
                    if (unitConvertRate.TryGetValue(lsPPBomEntryId, out unitConvert))
                    {
                        //单位系数转换
                        qty = unitConvert.ConvertQty(qty, string.Empty);
                    }
                    this.Model.SetValue("FTransInQty", qty, index);
                    this.Model.SetValue("FTransStatus", '3', index);

                    foreach (var d in data)
                    {
                        // PRD_PickMtrl results fill the pick bill fields, and any other bill name
                        // fills the feed bill fields. For each kind, the last result written
                        // stays.
                        if (d.billName == "PRD_PickMtrl")
                        {
                            this.Model.SetValue("FPickedBillNo", d.retBillNo, index);
                            this.Model.SetValue("FPickBillId", d.retId, index);
                        }
                        else
                        {
                            this.Model.SetValue("FFeedBillNo", d.retBillNo, index);
                            this.Model.SetValue("FFeedBillId", d.retId, index);
                        }
                    }
                }
            }
            // Marks the header as transferred in, saves, sets the flag that blocks recalculation
            // on rebind, and refreshes.
            this.Model.SetValue("FAdjustStatus", "3");
            Kingdee.BOS.ServiceHelper.BusinessDataServiceHelper.Save(this.Context, this.Model.DataObject);

            IsRecalculation = true;

            this.View.UpdateView();
            this.View.ShowMessage(ResManager.LoadKDString("生产月末在制转移转入成功！", "015078000025193", SubSystemType.PRD));
            return;
        }

        /// 方法功能：获取计算单位转换汇总部分的单位系数
        private Dictionary<long, UnitConvert> GetUnitConvertRate(List<long> lstppBomEntryIds,List<long> lstMasterIds, List<long> lstUnitIds,List<long> lstbaseUnitIds)
        {
            // Builds one request for each position i of the four lists, so the lists must have the
            // same length and order. The source is the base unit and the destination is the row's
            // unit, so the returned converters turn base quantities into row-unit quantities.
            // Callers look the results up by PPBomEntryId, the PrimaryKey set here.
            var lstUnitConvert = new List<GetUnitConvertRateArgs>();
            GetUnitConvertRateArgs unitConvert;
            for (int i = 0; i < lstppBomEntryIds.Count; i++)
            {
                unitConvert = new GetUnitConvertRateArgs();
                unitConvert.PrimaryKey = lstppBomEntryIds[i];
                unitConvert.MasterId = lstMasterIds[i];
                unitConvert.DestUnitId = lstUnitIds[i];//计算后台的单位，为替代领料单位
                unitConvert.SourceUnitId = lstbaseUnitIds[i];
                lstUnitConvert.Add(unitConvert);
            }
            return IxbeNo.BD.ServiceHelper.UnitConvertServiceHelper.GetUnitConvertRateList(this.Context, lstUnitConvert);
        }

    }
}
