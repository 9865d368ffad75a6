/*
 * Backs a selection form where the user picks source bills into the FSelEntity entry. The
 * comma-separated FObjectTypeIds value drives the rest: LockSelBarItems enables only the picker
 * buttons whose bill type is listed, and DeleteSelEntrys removes grid rows whose source form is no
 * longer listed. A button click goes through SelBillByFromId, which opens a multi-select lookup
 * list of one form, filtered by data rules and by FOrgIds. Its callback collects the keys of rows
 * already in the grid and dispatches to one Sel* method per form, which loads the chosen bills and
 * appends mapped rows. Rows whose form|header|entry key is already in the grid are skipped.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Permission.Objects;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.Core.MFG.EntityHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// The class keeps no fields of its own; all state lives in the view model (FObjectTypeIds,
    /// FOrgIds and the FSelEntity rows), so every handler reads those values again instead of
    /// caching them. SelBillByFromId and the Sel* methods are protected virtual, so a subclass can
    /// change one form's list filter or field mapping without touching the dispatch.
    /// </summary>
    [Description("订单供需状态 - 选单表单")]
    public class OrderDSStateSelEdit : AbstractMFGDynamicFormPlugIn
    {
        /// <summary>
        /// Runs once the model is bound, so the picker buttons already match the FObjectTypeIds
        /// value the form opened with before the user can click any of them.
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            this.LockSelBarItems();
        }

        /// <summary>
        /// Only FObjectTypeIds is handled. Changing it prunes rows whose source form is no longer
        /// allowed and then recomputes which picker buttons are enabled, so the grid and the
        /// toolbar stay consistent with the chosen types. Changes to any other field go to the base
        /// handler only.
        /// </summary>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            switch (e.Field.Key)
            {
                case "FObjectTypeIds":
                    this.DeleteSelEntrys();
                    this.LockSelBarItems();
                    break;
            }
        }

        #region 单据体工具栏
        /// <summary>
        /// Each select button maps to one source form id that SelBillByFromId opens as a lookup
        /// list. These are the same keys LockSelBarItems toggles, so a button is only enabled when
        /// its type is in FObjectTypeIds. Button keys and object type ids do not map one to one:
        /// the PRD_PPBOM and SUB_PPBOM types enable tbSelMo and tbSelSubReqOrder, which open PRD_MO
        /// and SUB_SUBREQORDER.
        /// </summary>
        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            base.EntryBarItemClick(e);

            switch (e.BarItemKey)
            {
                // tbDelEntity acts on the whole FSelEntity entry and ignores FObjectTypeIds.
                // DeleteSelEntrys differs: it removes only rows of types that are no longer
                // selected.
                case "tbDelEntity":
                    View.Model.DeleteEntryData("FSelEntity");
                    break;
                case "tbSelSOBill":
                    // The form id is passed in mixed case here. SelBillByFromId upper-cases it
                    // before dispatching, so it still reaches SelSAL_SALEORDER.
                    SelBillByFromId("SAL_SaleOrder");
                    break;
                case "tbSelFOBill":
                    SelBillByFromId("PLN_FORECAST");
                    break;
                case "tbSelPLBill":
                    SelBillByFromId("PLN_PLANORDER");
                    break;
                case "tbSelRoBill":
                    SelBillByFromId("PLN_REQUIREMENTORDER");
                    break;
                case "tbSelMo":
                    SelBillByFromId("PRD_MO");
                    break;
                case "tbSelSubReqOrder":
                    SelBillByFromId("SUB_SUBREQORDER");
                    break;
                case "tbSelTSABill":
                    SelBillByFromId("STK_TRANSFERAPPLY");
                    break;
                case "tbSelOSABill":
                    SelBillByFromId("STK_OutStockApply");
                    break;
            }
            #endregion
        }

        #region 锁定页签按钮
        /// <summary>
        /// Disables all eight picker buttons first and then enables one per recognized type, so a
        /// type removed from FObjectTypeIds loses its button on the next call. For example,
        /// "SAL_SaleOrder,PRD_PPBOM" enables tbSelSOBill and tbSelMo and leaves the other six
        /// disabled.
        /// </summary>
        private void LockSelBarItems()
        {
            // 锁住所有页签的按钮
            View.GetBarItem<BarItemControl>("FSelEntity", "tbSelSOBill").Enabled = false;
            View.GetBarItem<BarItemControl>("FSelEntity", "tbSelFOBill").Enabled = false;
            View.GetBarItem<BarItemControl>("FSelEntity", "tbSelPLBill").Enabled = false;
            View.GetBarItem<BarItemControl>("FSelEntity", "tbSelRoBill").Enabled = false;
            View.GetBarItem<BarItemControl>("FSelEntity", "tbSelMo").Enabled = false;
            View.GetBarItem<BarItemControl>("FSelEntity", "tbSelSubReqOrder").Enabled = false;
            View.GetBarItem<BarItemControl>("FSelEntity", "tbSelTSABill").Enabled = false;
            View.GetBarItem<BarItemControl>("FSelEntity", "tbSelOSABill").Enabled = false;

            // 获取基本单据类型
            string type = MFGBillUtil.GetValue<string>(this.View.Model, "FObjectTypeIds");
            // Split keeps empty parts, such as a trailing comma, and those parts match no case
            // below. A null value is treated as an empty list.
            List<string> types = (type ?? string.Empty).Split(',').ToList();

            // 根据选择的类型，按需加载相应按钮
            foreach (var t in types)
            {
                // Upper-casing makes the match ignore case, but the parts are not trimmed. A part
                // such as " PLN_FORECAST" with a leading space therefore matches no case, and
                // unknown types are ignored without notice.
                switch (t.ToUpperInvariant())
                {
                    case "SAL_SALEORDER":
                        View.GetBarItem<BarItemControl>("FSelEntity", "tbSelSOBill").Enabled = true;
                        break;
                    case "PLN_FORECAST":
                        View.GetBarItem<BarItemControl>("FSelEntity", "tbSelFOBill").Enabled = true;
                        break;
                    case "PLN_PLANORDER":
                        View.GetBarItem<BarItemControl>("FSelEntity", "tbSelPLBill").Enabled = true;
                        break;
                    case "PLN_REQUIREMENTORDER":
                        View.GetBarItem<BarItemControl>("FSelEntity", "tbSelRoBill").Enabled = true;
                        break;
                    // The PPBOM object types enable the buttons that open PRD_MO and
                    // SUB_SUBREQORDER lists. DeleteSelEntrys applies the same type-to-form mapping
                    // when it decides which rows to keep, so both places must change together.
                    case "PRD_PPBOM":
                        View.GetBarItem<BarItemControl>("FSelEntity", "tbSelMo").Enabled = true;
                        break;
                    case "SUB_PPBOM":
                        View.GetBarItem<BarItemControl>("FSelEntity", "tbSelSubReqOrder").Enabled = true;
                        break;
                    case "STK_TRANSFERAPPLY":
                        View.GetBarItem<BarItemControl>("FSelEntity", "tbSelTSABill").Enabled = true;
                        break;
                    case "STK_OUTSTOCKAPPLY":
                        View.GetBarItem<BarItemControl>("FSelEntity", "tbSelOSABill").Enabled = true;
                        break;
                }
            }
        }
        #endregion

        #region 删除已选分录
        /// <summary>
        /// 删除已选分录
        /// </summary>
        private void DeleteSelEntrys()
        {
            // 获取单据体数据行
            var entityRows = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("SelEntity");
            // With no rows there is nothing to prune, so FObjectTypeIds is not read at all.
            if (entityRows.IsEmpty())
            {
                return;
            }
            // 获取基本单据类型
            string type = MFGBillUtil.GetValue<string>(this.View.Model, "FObjectTypeIds");
            // An empty type list allows no source form, so every row is cleared at once instead of
            // being tested one by one.
            if (type.IsNullOrEmptyOrWhiteSpace())
            {
                entityRows.Clear();
                View.UpdateView("FSelEntity");
                return;
            }

            // Rows store the source form id, not the object type id, so the two PPBOM types are
            // rewritten to the form ids their buttons open before comparing. Upper-casing matches
            // the upper-cased row ids below. Example: "SAL_SaleOrder,PRD_PPBOM" becomes the set
            // {SAL_SALEORDER, PRD_MO}.
            type = type.Replace("PRD_PPBOM", "PRD_MO").Replace("SUB_PPBOM", "SUB_SUBREQORDER").ToUpperInvariant();
            HashSet<string> hsTypes = new HashSet<string>(type.Split(','));

            bool isDel = false;
            // Walking backwards keeps RemoveAt from shifting rows that have not been checked yet.
            // A forward loop would skip the row that follows each removed one.
            for (int i = entityRows.Count - 1; i >= 0; i--)
            {
                // The stored form id is upper-cased to compare with the upper-cased set, so a row
                // saved as "SAL_SaleOrder" still matches the SAL_SaleOrder type.
                string rFormId = entityRows[i].GetDynamicValue<string>("RelationFormId_Id").ToUpperInvariant();
                if (!hsTypes.Contains(rFormId))
                {
                    entityRows.RemoveAt(i); // 删除行
                    isDel = true;
                }
            }
            // Seq is rewritten to 1..n only when something was removed, which closes the gaps.
            // Rows with Seq 1, 2 and 3 where row 2 was removed end up as 1 and 2.
            if (isDel)
            {
                // 重设行号
                int rowNo = 1;
                foreach (var entityRow in entityRows)
                {
                    entityRow.SetDynamicObjectItemValue("Seq", rowNo++);
                }
                // The refresh happens only on change, because rows were edited directly on the
                // data object collection and the view does not see that by itself.
                View.UpdateView("FSelEntity");
            }
        }
        #endregion

        /// <summary>
        /// 根据单据类型选择基础单据
        /// </summary>
        /// <param name="formId"></param>
        protected virtual void SelBillByFromId(string formId)
        {
            // The given form opens as a multi-select lookup list. The rows the user picks come
            // back to the callback below as a ListSelectedRowCollection of header and entry keys.
            ListShowParameter lp = new ListShowParameter
            {
                FormId = formId,
                PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad",
                ListType = 3, // 普通单据
                IsShowApproved = true, // 是否显示已审核过
                MultiSelect = true, // 是否支持多选
                IsLookUp = true, // 是否以查找界面打开列表（不显示新增）
                IsShowUsed = true, // 被使用过的记录是否可以被选取
            };
            // The list opens with the default show type. The callback passed to ShowForm receives
            // the result when the list closes.
            lp.OpenStyle.ShowType = Kingdee.BOS.Core.DynamicForm.ShowType.Default;
            
            // 基础过滤条件、权限过滤条件、组织过滤条件等
            FormMetadata meta = MetaDataServiceHelper.Load(this.Context, formId, true) as FormMetadata;
            // The same permission item id as the list parameter is used, so the data rule filter
            // matches the permission the list is opened under.
            DataRuleFilterParamenter filterPara = new DataRuleFilterParamenter(formId)
            {
                PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad", // 权限项标识
                BusinessInfo = meta.BusinessInfo
            };
            DataRuleFilterObject filterDo = PermissionServiceHelper.LoadDataRuleFilter(this.Context, filterPara);
            // The data rule filter is joined with AND onto whatever filter the list already has.
            // Records outside the user's data rules are left out of the list.
            lp.ListFilterParameter.Filter = StringUtils.JoinFilterString(lp.ListFilterParameter.Filter, filterDo.FilterString, "AND");

            // FOrgIds is a comma-separated list of organization ids on this form. An organization
            // filter is added only when that list is not blank and the target form has a main
            // organization field.
            string orgids = MFGBillUtil.GetValue<string>(this.View.Model, "FOrgIds");
            // 主界面有组织，且基础单据界面也有组织，则默认以主界面组织过滤
            if (!orgids.IsNullOrEmptyOrWhiteSpace() && !meta.BusinessInfo.MainOrgField.IsNullOrEmpty())
            {
                // 只保留数字形式的组织内码
                string safeOrgIds = string.Join(",", orgids.Split(',').Select(s => s.Trim()).Where(s => { long id; return long.TryParse(s, out id); }));
                // Only the trimmed parts that parse as long are kept, so "1001, abc ,1002" becomes
                // "1001,1002". If nothing parses, no organization filter is added and only the
                // data rule filter applies.
                if (!safeOrgIds.IsNullOrEmptyOrWhiteSpace())
                {
                    // The condition is put on the key of the target form's main organization
                    // field, with the numeric id list inserted as it stands. string.Join over the
                    // one-element array returns safeOrgIds unchanged.
                    string filter = (orgids.Count() == 1)
                        ? string.Format(" {0} = ({1}) ", meta.BusinessInfo.MainOrgField.Key, string.Join(",", new[] { safeOrgIds }))
                        : string.Format(" {0} IN ({1}) ", meta.BusinessInfo.MainOrgField.Key, string.Join(",", new[] { safeOrgIds }));
                    // The organization condition is joined with AND after the data rule filter, so
                    // a record must pass both to appear in the list.
                    lp.ListFilterParameter.Filter = StringUtils.JoinFilterString(lp.ListFilterParameter.Filter, filter, "AND");
                }
            }

            // This callback runs after the list closes. Rows already in FSelEntity are first
            // turned into a key set, and then the form-specific method appends only the selected
            // entries that are not yet present.
            this.View.ShowForm(lp, result =>
            {
                ListSelectedRowCollection rCol = result.ReturnData as ListSelectedRowCollection; // 选中的行
                // Closing the list without choosing anything returns no rows, and the grid is left
                // unchanged.
                if (rCol.IsEmpty())
                {
                    return;
                }

                // 获取页面单据体队列
                var entityEntity = View.BusinessInfo.GetEntryEntity("FSelEntity"); // 标识单据体
                // These are the live entry rows of the model. The Sel* methods append to this same
                // collection, which is why they finish by refreshing FSelEntity themselves.
                var entityRows = View.Model.GetEntityDataObject(entityEntity);
                // 原单据单据体的引用
                HashSet<string> hasBills = new HashSet<string>(entityRows.Select(
                    s =>
                    {
                        // Each existing row becomes "formId|headerId|entryId". IsContainBill
                        // builds its keys the same way, so any change to the separators or
                        // trimming here must be mirrored there, or entries already listed would be
                        // added again.
                        return String.Format("{0}|{1}|{2}", s.GetDynamicValue<string>("RelationFormId_Id"), s.GetDynamicValue<string>("RelationInterId").Trim(), s.GetDynamicValue<string>("RelationEntryId").Trim());
                    })
                );

                // Upper-casing lets mixed-case ids from the toolbar, such as "SAL_SaleOrder" and
                // "STK_OutStockApply", match. PRD_MO and SUB_SUBREQORDER are routed to the methods
                // named after the PPBOM object types.
                switch (formId.ToUpperInvariant())
                {
                    case "SAL_SALEORDER":
                        SelSAL_SALEORDER(rCol, entityRows, hasBills);
                        break;
                    case "PLN_FORECAST":
                        SelPLN_FORECAST(rCol, entityRows, hasBills);
                        break;
                    case "PLN_PLANORDER":
                        SelPLN_PLANORDER(rCol, entityRows, hasBills);
                        break;
                    case "PLN_REQUIREMENTORDER":
                        SelPLN_REQUIREMENTORDER(rCol, entityRows, hasBills);
                        break;
                    case "PRD_MO":
                        SelPRD_PPBOM(rCol, entityRows, hasBills);
                        break;
                    case "SUB_SUBREQORDER":
                        SelSUB_PPBOM(rCol, entityRows, hasBills);
                        break;
                    case "STK_TRANSFERAPPLY":
                        SelSTK_TRANSFERAPPLY(rCol, entityRows, hasBills);
                        break;
                    case "STK_OUTSTOCKAPPLY":
                        SelSTK_OUTSTOCKAPPLY(rCol, entityRows, hasBills);
                        break;
                }

                // Once the rows are added, an operation named AfterSelectBill (matched ignoring
                // case) is invoked, but only if the form defines one. This gives form
                // configuration a hook to react to new rows. Forms without that operation skip
                // this step.
                if (this.View != null && !this.View.BusinessInfo.GetForm().FormOperations.IsEmpty())
                {
                    var ops = this.View.BusinessInfo.GetForm().FormOperations.Where(w => w.Operation.EqualsIgnoreCase("AfterSelectBill")).FirstOrDefault();
                    if (ops != null)
                    {
                        this.View.InvokeFormOperation("AfterSelectBill"); // 触发操作
                    }
                }
            });
        }

        /// <summary>
        /// 销售订单
        /// </summary>
        /// <param name="lsRows"></param>
        /// <param name="entityRows"></param>
        /// <param name="hasBills"></param>
        protected virtual void SelSAL_SALEORDER(ListSelectedRowCollection lsRows, DynamicObjectCollection entityRows, HashSet<string> hasBills)
        {
            // 待选择的单据
            string formId = "SAL_SaleOrder";

            // 获取基础单据的字段
            FormMetadata meta = MetaDataServiceHelper.Load(this.Context, formId, true) as FormMetadata;
            // Only the listed field keys are loaded, and the row mapping below reads the
            // properties they produce. Mapping a further source value therefore needs its field
            // key added to this list as well.
            BusinessInfo subBusinessInfo = meta.BusinessInfo.GetSubBusinessInfo(new List<string>()
            {
                "FID", "FBillNo", "FFORMID", "FOBJECTTYPEID", "FDocumentStatus", // 表头
                "FEntryID", "FSeq", "FMaterialId", "FDeliveryDate", "FStockQty", "FStockUnitID", "FPriority", "FReserveType", "FBomId", // 单据体
                "FSaleOrgId", "FSupplyOrgId", // 需求组织和供应组织
                "FAuxPropId",
            });

            // 根据选择的行的主键ID，获取完整的基础单据
            object[] pkIds = lsRows.Select(row =>
            {
                return row.PrimaryKeyValue; // 获取基础单据单据头的主键ID
            }).Distinct().ToArray();
            // Several selected entries of one bill share a header key, and Distinct makes each
            // bill load once. An empty key list stops here before anything is loaded.
            if (pkIds.Length <= 0)
            {
                return;
            }
            // Loads whole bills, restricted to the sub business info fields. Entries the user did
            // not pick are filtered out below by IsValidRow.
            var coll = BusinessDataServiceHelper.Load(this.Context, pkIds, subBusinessInfo.GetDynamicObjectType());
            if (coll.IsEmpty())
            {
                return;
            }

            var entityEntity = View.BusinessInfo.GetEntryEntity("FSelEntity"); // 标识单据体

            // 按单据编码从大到小排序
            List<DynamicObject> dyColl = coll.OrderByDescending(o => o.GetDynamicValue<string>("BillNo")).ToList();

            // 遍历取值
            int rowNo = entityRows.Count + 1;
            // New rows take Seq numbers that continue after the existing rows. Bills are walked in
            // descending BillNo order compared as strings. With three existing rows and bills SO9
            // and SO10, SO9 sorts first and its entries start at Seq 4.
            foreach (var dy in dyColl)
            {
                // 获取基础单据的单据体
                DynamicObjectCollection baseRows = dy.GetDynamicObjectItemValue<DynamicObjectCollection>("SaleOrderEntry");
                foreach (var baseRow in baseRows)
                {
                    // The header id is trimmed, like the ids in the existing-row keys, so that
                    // IsValidRow and IsContainBill compare like with like.
                    string pkId = Convert.ToString(dy["Id"]).Trim();
                    string entryId = Convert.ToString(baseRow["Id"]).Trim();
                    // An entry passes if the user picked that entry, or picked its bill without an
                    // entry key. In the second case every entry of that bill is brought in.
                    bool isPass = IsValidRow(lsRows, pkId, entryId);
                    // True means the key is absent from the grid. An entry that is already present
                    // is skipped even if the user selected it again.
                    bool isNotHasBill = IsContainBill(formId, pkId, entryId, hasBills);
                    if (isPass && isNotHasBill)
                    {
                        // 封装新增行
                        DynamicObject entityRow = new DynamicObject(entityEntity.DynamicObjectType);
                        // Seq is set only when the entry defines a sequence property. rowNo
                        // advances for each added row either way.
                        if (entityEntity.SeqDynamicProperty != null)
                        {
                            entityEntity.SeqDynamicProperty.SetValue(entityRow, rowNo);
                        }
                        // FFormId is read from the bill header. Later duplicate keys and
                        // DeleteSelEntrys compare against this stored value.
                        entityRow.SetDynamicObjectItemValue("RelationFormId_Id", dy["FFormId"]);
                        entityRow.SetDynamicObjectItemValue("RelationInterId", dy["Id"]);
                        entityRow.SetDynamicObjectItemValue("RelationBillNo", dy["BillNo"]);
                        entityRow.SetDynamicObjectItemValue("RelationEntryId", baseRow["Id"]);
                        entityRow.SetDynamicObjectItemValue("RelationSeqNo", baseRow["Seq"]);
                        entityRow.SetDynamicObjectItemValue("MaterialId_Id", baseRow["MaterialId_Id"]);
                        entityRow.SetDynamicObjectItemValue("DemandDate", baseRow["DeliveryDate"]);
                        entityRow.SetDynamicObjectItemValue("Qty", baseRow["StockQty"]);
                        entityRow.SetDynamicObjectItemValue("UnitID_Id", baseRow["StockUnitId_Id"]);
                        entityRow.SetDynamicObjectItemValue("Priority", baseRow["Priority"]);
                        entityRow.SetDynamicObjectItemValue("ReserveType", baseRow["ReserveType"]);
                        entityRow.SetDynamicObjectItemValue("BomId_Id", baseRow["BomId_Id"]);
                        // Demand organization comes from the header's sale organization, while
                        // supply organization comes from each entry, so the entries of one order
                        // can carry different supply organizations.
                        entityRow.SetDynamicObjectItemValue("DemandOrgId_Id", dy["SaleOrgId_Id"]);
                        entityRow.SetDynamicObjectItemValue("SupplyOrgId_Id", baseRow["SupplyOrgId_Id"]);
                        entityRow["AuxPropID_Id"] = baseRow["AuxPropId_Id"];
                        entityRows.Add(entityRow); // 新增行
                        rowNo++; // 行号+1
                    }
                }
            }
            // Reference objects are loaded for every row, including rows that were already there,
            // so the base data behind the newly set _Id values can be shown. The view refresh
            // comes after it so the display picks up those objects.
            DBServiceHelper.LoadReferenceObject(this.Context, entityRows.ToArray(), entityEntity.DynamicObjectType, false); // 加载引用属性
            View.UpdateView("FSelEntity");
        }

        /// <summary>
        /// 预测单
        /// </summary>
        /// <param name="lsRows"></param>
        /// <param name="entityRows"></param>
        /// <param name="hasBills"></param>
        protected virtual void SelPLN_FORECAST(ListSelectedRowCollection lsRows, DynamicObjectCollection entityRows, HashSet<string> hasBills)
        {
            // 待选择的单据
            string formId = "PLN_FORECAST";

            // 获取基础单据的字段
            FormMetadata meta = MetaDataServiceHelper.Load(this.Context, formId, true) as FormMetadata;
            // Forecast bills use FStartDate as the demand date and the header FForeOrgId as the
            // demand organization. Otherwise they follow the same load-and-map steps as sales
            // orders.
            BusinessInfo subBusinessInfo = meta.BusinessInfo.GetSubBusinessInfo(new List<string>()
            {
                "FID", "FBillNo", "FFORMID", "FDocumentStatus", // 表头
                "FEntryID", "FSeq", "FMaterialID", "FStartDate", "FQty", "FUnitID", "FPriority", "FReserveType", "FBomID", // 单据体
                "FForeOrgId", "FSupplyOrgId", // 需求组织和供应组织
                "FAuxPropId",
            });

            // 根据选择的行的主键ID，获取完整的基础单据
            object[] pkIds = lsRows.Select(row =>
            {
                return row.PrimaryKeyValue; // 获取基础单据单据头的主键ID
            }).Distinct().ToArray();
            // Each forecast bill is loaded once, however many of its entries were picked. With no
            // keys there is nothing to load.
            if (pkIds.Length <= 0)
            {
                return;
            }
            var coll = BusinessDataServiceHelper.Load(this.Context, pkIds, subBusinessInfo.GetDynamicObjectType());
            if (coll.IsEmpty())
            {
                return;
            }

            var entityEntity = View.BusinessInfo.GetEntryEntity("FSelEntity"); // 标识单据体

            // 按单据编码从大到小排序
            List<DynamicObject> dyColl = coll.OrderByDescending(o => o.GetDynamicValue<string>("BillNo")).ToList();

            // 遍历取值
            int rowNo = entityRows.Count + 1;
            // Seq numbering continues after the existing rows, and bills are walked in descending
            // BillNo order, as for sales orders.
            foreach (var dy in dyColl)
            {
                // 获取基础单据的单据体
                DynamicObjectCollection baseRows = dy.GetDynamicObjectItemValue<DynamicObjectCollection>("PLN_FORECASTENTRY");
                foreach (var baseRow in baseRows)
                {
                    string pkId = Convert.ToString(dy["Id"]).Trim();
                    string entryId = Convert.ToString(baseRow["Id"]).Trim();
                    // Entries come from the PLN_FORECASTENTRY collection. Selection filtering and
                    // the duplicate check follow the same rules as for sales orders.
                    bool isPass = IsValidRow(lsRows, pkId, entryId);
                    bool isNotHasBill = IsContainBill(formId, pkId, entryId, hasBills);
                    if (isPass && isNotHasBill)
                    {
                        // 封装新增行
                        DynamicObject entityRow = new DynamicObject(entityEntity.DynamicObjectType);
                        if (entityEntity.SeqDynamicProperty != null)
                        {
                            entityEntity.SeqDynamicProperty.SetValue(entityRow, rowNo);
                        }
                        entityRow.SetDynamicObjectItemValue("RelationFormId_Id", dy["FFormId"]);
                        entityRow.SetDynamicObjectItemValue("RelationInterId", dy["Id"]);
                        entityRow.SetDynamicObjectItemValue("RelationBillNo", dy["BillNo"]);
                        entityRow.SetDynamicObjectItemValue("RelationEntryId", baseRow["Id"]);
                        entityRow.SetDynamicObjectItemValue("RelationSeqNo", baseRow["Seq"]);
                        entityRow.SetDynamicObjectItemValue("MaterialId_Id", baseRow["MaterialId_Id"]);
                        entityRow.SetDynamicObjectItemValue("DemandDate", baseRow["StartDate"]);
                        entityRow.SetDynamicObjectItemValue("Qty", baseRow["Qty"]);
                        entityRow.SetDynamicObjectItemValue("UnitID_Id", baseRow["UnitID_Id"]);
                        entityRow.SetDynamicObjectItemValue("Priority", baseRow["Priority"]);
                        entityRow.SetDynamicObjectItemValue("ReserveType", baseRow["ReserveType"]);
                        entityRow.SetDynamicObjectItemValue("BomId_Id", baseRow["BomId_Id"]);
                        // Demand organization is the header's forecast organization, while supply
                        // organization is read per entry.
                        entityRow.SetDynamicObjectItemValue("DemandOrgId_Id", dy["ForeOrgId_Id"]);
                        entityRow.SetDynamicObjectItemValue("SupplyOrgId_Id", baseRow["SupplyOrgId_Id"]);
                        entityRow["AuxPropID_Id"] = baseRow["AuxPropId_Id"];
                        entityRows.Add(entityRow); // 新增行

                        rowNo++; // 行号+1
                    }
                }
            }
            DBServiceHelper.LoadReferenceObject(this.Context, entityRows.ToArray(), entityEntity.DynamicObjectType, false); // 加载引用属性
            View.UpdateView("FSelEntity");
        }

        /// <summary>
        /// 计划订单
        /// </summary>
        /// <param name="lsRows"></param>
        /// <param name="entityRows"></param>
        /// <param name="hasBills"></param>
        protected virtual void SelPLN_PLANORDER(ListSelectedRowCollection lsRows, DynamicObjectCollection entityRows, HashSet<string> hasBills)
        {
            // 待选择的单据
            string formId = "PLN_PLANORDER";

            // 获取基础单据的字段
            FormMetadata meta = MetaDataServiceHelper.Load(this.Context, formId, true) as FormMetadata;
            // Plan orders are mapped from the bill object itself, with no entry collection.
            // Material, date, quantity, unit and organization are all read from fields listed
            // here.
            BusinessInfo subBusinessInfo = meta.BusinessInfo.GetSubBusinessInfo(new List<string>()
            {
                "FID", "FBillNo", "FFORMID", "FDocumentStatus", // 表头
                "FMaterialId", "FSupplyMaterialId", "FFirmStartDate", "FFirmQty", "FUnitId", "FBomId", // 单据体
                "FDemandOrgId", "FSupplyOrgId", // 供应组织和需求组织
                "FAuxPropId"
            });

            // 根据选择的行的主键ID，获取完整的基础单据
            object[] pkIds = lsRows.Select(row =>
            {
                return row.PrimaryKeyValue; // 获取基础单据单据头的主键ID
            }).Distinct().ToArray();
            if (pkIds.Length <= 0)
            {
                return;
            }
            var coll = BusinessDataServiceHelper.Load(this.Context, pkIds, subBusinessInfo.GetDynamicObjectType());
            if (coll.IsEmpty())
            {
                return;
            }

            var entityEntity = View.BusinessInfo.GetEntryEntity("FSelEntity"); // 标识单据体

            // 按单据编码从大到小排序
            List<DynamicObject> dyColl = coll.OrderByDescending(o => o.GetDynamicValue<string>("BillNo")).ToList();

            // 遍历取值
            int rowNo = entityRows.Count + 1;
            // Each loaded plan order becomes at most one row. IsValidRow is not consulted, because
            // selection works by header only.
            foreach (var dy in dyColl)
            {
                string pkId = Convert.ToString(dy["Id"]).Trim();
                string entryId = "0"; // 计划订单，无单据体，所以单据体ID设置默认0
                // The duplicate key uses "0" as the entry part. For example, a plan order with id
                // 1001 checks "PLN_PLANORDER|1001|0".
                bool isNotHasBill = IsContainBill(formId, pkId, entryId, hasBills);
                if (isNotHasBill)
                {
                    // 封装新增行
                    DynamicObject entityRow = new DynamicObject(entityEntity.DynamicObjectType);
                    if (entityEntity.SeqDynamicProperty != null)
                    {
                        entityEntity.SeqDynamicProperty.SetValue(entityRow, rowNo);
                    }
                    // These rows get no RelationEntryId or RelationSeqNo, and Priority and
                    // ReserveType are not copied.
                    entityRow.SetDynamicObjectItemValue("RelationFormId_Id", dy["FFormId"]);
                    entityRow.SetDynamicObjectItemValue("RelationInterId", dy["Id"]);
                    entityRow.SetDynamicObjectItemValue("RelationBillNo", dy["BillNo"]);
                    // The material comes from SupplyMaterialId. MaterialId is loaded too but is
                    // not mapped.
                    entityRow.SetDynamicObjectItemValue("MaterialId_Id", dy["SupplyMaterialId_Id"]);
                    entityRow.SetDynamicObjectItemValue("DemandDate", dy["FirmStartDate"]);
                    entityRow.SetDynamicObjectItemValue("Qty", dy["FirmQty"]);
                    entityRow.SetDynamicObjectItemValue("UnitID_Id", dy["UnitID_Id"]);
                    entityRow.SetDynamicObjectItemValue("BomId_Id", dy["BomId_Id"]);
                    // DemandOrgId and SupplyOrgId both take the plan order's SupplyOrgId value.
                    // FDemandOrgId is loaded but not read.
                    entityRow.SetDynamicObjectItemValue("DemandOrgId_Id", dy["SupplyOrgId_Id"]);
                    entityRow.SetDynamicObjectItemValue("SupplyOrgId_Id", dy["SupplyOrgId_Id"]);
                    entityRow["AuxPropID_Id"] = dy["AuxPropId_Id"];
                    entityRows.Add(entityRow); // 新增行

                    rowNo++; // 行号+1
                }
            }
            DBServiceHelper.LoadReferenceObject(this.Context, entityRows.ToArray(), entityEntity.DynamicObjectType, false); // 加载引用属性
            View.UpdateView("FSelEntity");
        }

        /// <summary>
        /// 组织间需求单
        /// </summary>
        /// <param name="lsRows"></param>
        /// <param name="entityRows"></param>
        /// <param name="hasBills"></param>
        protected virtual void SelPLN_REQUIREMENTORDER(ListSelectedRowCollection lsRows, DynamicObjectCollection entityRows, HashSet<string> hasBills)
        {
            // 待选择的单据
            string formId = "PLN_REQUIREMENTORDER";

            // 获取基础单据的字段
            FormMetadata meta = MetaDataServiceHelper.Load(this.Context, "PLN_REQUIREMENTORDER", true) as FormMetadata;
            // Requirement orders are mapped from the bill object itself, with no entry collection.
            // Both organization fields are loaded so the supply organization below can fall back
            // from one to the other.
            BusinessInfo subBusinessInfo = meta.BusinessInfo.GetSubBusinessInfo(new List<string>()
            {
                "FID", "FBillNo", "FFORMID", "FDocumentStatus", // 表头
                "FSupplyOrgId", "FSupplyOrganId", "FSupplyMaterialId", "FDemandDate", "FFirmFinishDate", "FFirmQty", "FUnitId", "FBomId", // 单据体
                "FDemandOrgId",  // 需求组织
                "FPriority",
                "FAuxPropId",
            });

            // 根据选择的行的主键ID，获取完整的基础单据
            object[] pkIds = lsRows.Select(row =>
            {
                return row.PrimaryKeyValue; // 获取基础单据单据头的主键ID
            }).Distinct().ToArray();
            if (pkIds.Length <= 0)
            {
                return;
            }
            // Each requirement order is loaded once. An empty selection has already returned.
            var coll = BusinessDataServiceHelper.Load(this.Context, pkIds, subBusinessInfo.GetDynamicObjectType());
            if (coll.IsEmpty())
            {
                return;
            }

            var entityEntity = View.BusinessInfo.GetEntryEntity("FSelEntity"); // 标识单据体

            // 按单据编码从大到小排序
            List<DynamicObject> dyColl = coll.OrderByDescending(o => o.GetDynamicValue<string>("BillNo")).ToList();

            // 遍历取值
            int rowNo = entityRows.Count + 1;
            foreach (var dy in dyColl)
            {
                string pkId = Convert.ToString(dy["Id"]).Trim();
                string entryId = "0"; // 组织间需求单，无单据体，所以单据体ID设置默认0
                // As with plan orders, the key ends in "|0" and no entry-level selection check
                // applies.
                bool isNotHasBill = IsContainBill(formId, pkId, entryId, hasBills);
                if (isNotHasBill)
                {
                    // 封装新增行
                    DynamicObject entityRow = new DynamicObject(entityEntity.DynamicObjectType);
                    if (entityEntity.SeqDynamicProperty != null)
                    {
                        entityEntity.SeqDynamicProperty.SetValue(entityRow, rowNo);
                    }
                    entityRow.SetDynamicObjectItemValue("RelationFormId_Id", dy["FFormId"]);
                    entityRow.SetDynamicObjectItemValue("RelationInterId", dy["Id"]);
                    entityRow.SetDynamicObjectItemValue("RelationBillNo", dy["BillNo"]);
                    entityRow.SetDynamicObjectItemValue("MaterialId_Id", dy["SupplyMaterialId_Id"]);
                    // The demand date is FirmFinishDate. FDemandDate is loaded but not mapped.
                    entityRow.SetDynamicObjectItemValue("DemandDate", dy["FirmFinishDate"]);
                    entityRow.SetDynamicObjectItemValue("Qty", dy["FirmQty"]);
                    entityRow.SetDynamicObjectItemValue("UnitID_Id", dy["UnitID_Id"]);
                    entityRow.SetDynamicObjectItemValue("BomId_Id", dy["BomId_Id"]);
                    // DemandOrgId takes the SupplyOrgId value. The supply organization is decided
                    // separately below.
                    entityRow.SetDynamicObjectItemValue("DemandOrgId_Id", dy["SupplyOrgId_Id"]);

                    // 供应组织如果为空，取需求组织
                    long pk = dy.GetDynamicValue<long>("SupplyOrganId_Id", 0);
                    if (pk == 0)
                    {
                        pk = dy.GetDynamicValue<long>("SupplyOrgId_Id", 0);
                    }
                    entityRow.SetDynamicObjectItemValue("SupplyOrgId_Id", pk);

                    entityRow["AuxPropID_Id"] = dy["AuxPropId_Id"];
                    entityRows.Add(entityRow); // 新增行
                    rowNo++; // 行号+1
                }
            }
            DBServiceHelper.LoadReferenceObject(this.Context, entityRows.ToArray(), entityEntity.DynamicObjectType, false); // 加载引用属性
            View.UpdateView("FSelEntity");
        }

        /// <summary>
        /// 生产订单
        /// </summary>
        /// <param name="lsRows"></param>
        /// <param name="entityRows"></param>
        /// <param name="hasBills"></param>
        protected virtual void SelPRD_PPBOM(ListSelectedRowCollection lsRows, DynamicObjectCollection entityRows, HashSet<string> hasBills)
        {
            // 待选择的单据
            string formId = "PRD_MO";

            // 获取基础单据的字段
            FormMetadata meta = MetaDataServiceHelper.Load(this.Context, formId, true) as FormMetadata;
            // Production orders read material, plan start date, base yield quantity and base unit
            // from each TreeEntity entry. Both organizations come from the header's FPrdOrgId.
            BusinessInfo subBusinessInfo = meta.BusinessInfo.GetSubBusinessInfo(new List<string>()
            {
                "FID", "FBillNo", "FFORMID","FBillType", "FDocumentStatus", // 表头
                "FEntryId", "FSeq", "FPrdOrgId", "FMaterialId", "FPlanStartDate", "FBaseYieldQty", "FBaseUnitId", "FBomId", // 需要的单据体字段
                "FPrdOrgId", // 需求组织、供应组织
                 "FPriority",
                "FAuxPropId",
            });

            // 根据选择的行的主键ID，获取完整的基础单据
            object[] pkIds = lsRows.Select(row =>
            {
                return row.PrimaryKeyValue; // 获取基础单据单据头的主键ID
            }).Distinct().ToArray();
            if (pkIds.Length <= 0)
            {
                return;
            }
            // The bills are loaded with only the listed fields. An empty selection has already
            // returned.
            var coll = BusinessDataServiceHelper.Load(this.Context, pkIds, subBusinessInfo.GetDynamicObjectType());
            if (coll.IsEmpty())
            {
                return;
            }

            var entityEntity = View.BusinessInfo.GetEntryEntity("FSelEntity"); // 标识单据体

            // 按单据编码从大到小排序
            List<DynamicObject> dyColl = coll.OrderByDescending(o => o.GetDynamicValue<string>("BillNo")).ToList();

            // 遍历取值
            int rowNo = entityRows.Count + 1;
            foreach (var dy in dyColl)
            {
                // 获取基础单据的单据体
                DynamicObjectCollection baseRows = dy.GetDynamicObjectItemValue<DynamicObjectCollection>("TreeEntity");
                foreach (var baseRow in baseRows)
                {
                    string pkId = Convert.ToString(dy["Id"]).Trim();
                    string entryId = Convert.ToString(baseRow["Id"]).Trim();
                    // Entry-level selection and duplicate checks use the TreeEntity entry id,
                    // keyed under "PRD_MO".
                    bool isPass = IsValidRow(lsRows, pkId, entryId);
                    bool isNotHasBill = IsContainBill(formId, pkId, entryId, hasBills);
                    if (isPass && isNotHasBill)
                    {
                        // 封装新增行
                        DynamicObject entityRow = new DynamicObject(entityEntity.DynamicObjectType);
                        if (entityEntity.SeqDynamicProperty != null)
                        {
                            entityEntity.SeqDynamicProperty.SetValue(entityRow, rowNo);
                        }
                        entityRow.SetDynamicObjectItemValue("RelationFormId_Id", dy["FFormId"]);
                        entityRow.SetDynamicObjectItemValue("RelationInterId", dy["Id"]);
                        entityRow.SetDynamicObjectItemValue("RelationBillNo", dy["BillNo"]);
                        // Demand and supply organization are the same production organization for
                        // every entry of one order.
                        entityRow.SetDynamicObjectItemValue("DemandOrgId_Id", dy["PrdOrgId_Id"]);
                        entityRow.SetDynamicObjectItemValue("SupplyOrgId_Id", dy["PrdOrgId_Id"]);

                        entityRow.SetDynamicObjectItemValue("RelationEntryId", baseRow["Id"]);
                        entityRow.SetDynamicObjectItemValue("RelationSeqNo", baseRow["Seq"]);
                        entityRow.SetDynamicObjectItemValue("MaterialId_Id", baseRow["MaterialId_Id"]);
                        entityRow.SetDynamicObjectItemValue("DemandDate", baseRow["PlanStartDate"]);
                        // Quantity is the base yield quantity, so UnitID_Id is set to the base
                        // unit to match it. ReserveType is not copied for these rows.
                        entityRow.SetDynamicObjectItemValue("Qty", baseRow["BaseYieldQty"]);
                        entityRow.SetDynamicObjectItemValue("UnitID_Id", baseRow["BaseUnitId_Id"]);
                        entityRow.SetDynamicObjectItemValue("Priority", baseRow["Priority"]);
                        entityRow.SetDynamicObjectItemValue("BomId_Id", baseRow["BomId_Id"]);
                        entityRow["AuxPropID_Id"] = baseRow["AuxPropId_Id"];
                        entityRows.Add(entityRow); // 新增行

                        rowNo++; // 行号+1
                    }
                }
            }
            DBServiceHelper.LoadReferenceObject(this.Context, entityRows.ToArray(), entityEntity.DynamicObjectType, false); // 加载引用属性
            View.UpdateView("FSelEntity");
        }

        /// <summary>
        /// 委外订单
        /// </summary>
        /// <param name="lsRows"></param>
        /// <param name="entityRows"></param>
        /// <param name="hasBills"></param>
        protected virtual void SelSUB_PPBOM(ListSelectedRowCollection lsRows, DynamicObjectCollection entityRows, HashSet<string> hasBills)
        {
            // 待选择的单据
            string formId = "SUB_SUBREQORDER";

            // 获取基础单据的字段
            FormMetadata meta = MetaDataServiceHelper.Load(this.Context, formId, true) as FormMetadata;
            // Subcontract requests follow the same mapping as production orders, with FSubOrgId in
            // place of the production organization.
            BusinessInfo subBusinessInfo = meta.BusinessInfo.GetSubBusinessInfo(new List<string>()
            {
                "FID", "FBillNo", "FFORMID","FBillType", "FDocumentStatus", // 表头
                "FEntryId", "FSeq", "FSubOrgId", "FMaterialId", "FPlanStartDate", "FBaseYieldQty", "FBaseUnitId", "FBomId", // 需要的单据体字段
                "FSubOrgId", // 需求、供应组织
                 "FPriority",
                "FAuxPropID",
            });

            // 根据选择的行的主键ID，获取完整的基础单据
            object[] pkIds = lsRows.Select(row =>
            {
                return row.PrimaryKeyValue; // 获取基础单据单据头的主键ID
            }).Distinct().ToArray();
            if (pkIds.Length <= 0)
            {
                return;
            }
            // The bills are loaded with only the listed fields. An empty selection has already
            // returned.
            var coll = BusinessDataServiceHelper.Load(this.Context, pkIds, subBusinessInfo.GetDynamicObjectType());
            if (coll.IsEmpty())
            {
                return;
            }

            var entityEntity = View.BusinessInfo.GetEntryEntity("FSelEntity"); // 标识单据体

            // 按单据编码从大到小排序
            List<DynamicObject> dyColl = coll.OrderByDescending(o => o.GetDynamicValue<string>("BillNo")).ToList();

            // 遍历取值
            int rowNo = entityRows.Count + 1;
            foreach (var dy in dyColl)
            {
                // 获取基础单据的单据体
                DynamicObjectCollection baseRows = dy.GetDynamicObjectItemValue<DynamicObjectCollection>("TreeEntity");
                foreach (var baseRow in baseRows)
                {
                    string pkId = Convert.ToString(dy["Id"]).Trim();
                    string entryId = Convert.ToString(baseRow["Id"]).Trim();
                    // Entry-level selection and duplicate checks use the TreeEntity entry id,
                    // keyed under "SUB_SUBREQORDER".
                    bool isPass = IsValidRow(lsRows, pkId, entryId);
                    bool isNotHasBill = IsContainBill(formId, pkId, entryId, hasBills);
                    if (isPass && isNotHasBill)
                    {
                        // 封装新增行
                        DynamicObject entityRow = new DynamicObject(entityEntity.DynamicObjectType);
                        if (entityEntity.SeqDynamicProperty != null)
                        {
                            entityEntity.SeqDynamicProperty.SetValue(entityRow, rowNo);
                        }
                        entityRow.SetDynamicObjectItemValue("RelationFormId_Id", dy["FFormId"]);
                        entityRow.SetDynamicObjectItemValue("RelationInterId", dy["Id"]);
                        entityRow.SetDynamicObjectItemValue("RelationBillNo", dy["BillNo"]);
                        // Both organizations take the header's SubOrgId value for every entry.
                        entityRow.SetDynamicObjectItemValue("DemandOrgId_Id", dy["SubOrgId_Id"]);
                        entityRow.SetDynamicObjectItemValue("SupplyOrgId_Id", dy["SubOrgId_Id"]);

                        entityRow.SetDynamicObjectItemValue("RelationEntryId", baseRow["Id"]);
                        entityRow.SetDynamicObjectItemValue("RelationSeqNo", baseRow["Seq"]);
                        entityRow.SetDynamicObjectItemValue("MaterialId_Id", baseRow["MaterialId_Id"]);
                        entityRow.SetDynamicObjectItemValue("DemandDate", baseRow["PlanStartDate"]);
                        entityRow.SetDynamicObjectItemValue("Qty", baseRow["BaseYieldQty"]);
                        entityRow.SetDynamicObjectItemValue("UnitID_Id", baseRow["BaseUnitId_Id"]);
                        entityRow.SetDynamicObjectItemValue("Priority", baseRow["Priority"]);
                        entityRow.SetDynamicObjectItemValue("BomId_Id", baseRow["BomId_Id"]);
                        // The auxiliary property is read as AuxPropID_Id, to match the FAuxPropID
                        // key in the field list.
                        entityRow["AuxPropID_Id"] = baseRow["AuxPropID_Id"];
                        entityRows.Add(entityRow); // 新增行

                        rowNo++; // 行号+1
                    }
                }
            }
            DBServiceHelper.LoadReferenceObject(this.Context, entityRows.ToArray(), entityEntity.DynamicObjectType, false); // 加载引用属性
            View.UpdateView("FSelEntity");
        }

        /// <summary>
        /// 调拨申请单
        /// </summary>
        /// <param name="lsRows"></param>
        /// <param name="entityRows"></param>
        /// <param name="hasBills"></param>
        protected virtual void SelSTK_TRANSFERAPPLY(ListSelectedRowCollection lsRows, DynamicObjectCollection entityRows, HashSet<string> hasBills)
        {
            // 待选择的单据
            string formId = "STK_TRANSFERAPPLY";

            // 获取基础单据的字段
            FormMetadata meta = MetaDataServiceHelper.Load(this.Context, formId, true) as FormMetadata;
            // Entry id and sequence are requested with the FEntity_ prefix. The demand date comes
            // from the header FDate, so every entry of one transfer request gets the same date.
            BusinessInfo subBusinessInfo = meta.BusinessInfo.GetSubBusinessInfo(new List<string>()
            {
                "FID", "FBillNo", "FFORMID", "FDocumentStatus", // 表头
                "FDate", "FEntity_FEntryId", "FEntity_FSeq", "FMaterialID", "FQty", "FUnitID",
                "FBomID", "FMtoNo", "FAuxPropId", // 单据体
                "FStockOrgId", "FAuxPropId",// 供应组织、需求组织
            });

            // 根据选择的行的主键ID，获取完整的基础单据
            object[] pkIds = lsRows.Select(row =>
            {
                return row.PrimaryKeyValue; // 获取基础单据单据头的主键ID
            }).Distinct().ToArray();
            if (pkIds.Length <= 0)
            {
                return;
            }
            // The bills are loaded with only the listed fields. An empty selection has already
            // returned.
            var coll = BusinessDataServiceHelper.Load(this.Context, pkIds, subBusinessInfo.GetDynamicObjectType());
            if (coll.IsEmpty())
            {
                return;
            }

            var entityEntity = View.BusinessInfo.GetEntryEntity("FSelEntity"); // 标识单据体

            // 按单据编码从大到小排序
            List<DynamicObject> dyColl = coll.OrderByDescending(o => o.GetDynamicValue<string>("BillNo")).ToList();

            // 遍历取值
            int rowNo = entityRows.Count + 1;
            foreach (var dy in dyColl)
            {
                // 获取基础单据的单据体
                DynamicObjectCollection baseRows = dy.GetDynamicObjectItemValue<DynamicObjectCollection>("STK_STKTRANSFERAPPENTRY");
                foreach (var baseRow in baseRows)
                {
                    string pkId = Convert.ToString(dy["Id"]).Trim();
                    string entryId = Convert.ToString(baseRow["Id"]).Trim();
                    // Entries come from STK_STKTRANSFERAPPENTRY. Selection and duplicate checks
                    // are keyed under "STK_TRANSFERAPPLY".
                    bool isPass = IsValidRow(lsRows, pkId, entryId);
                    bool isNotHasBill = IsContainBill(formId, pkId, entryId, hasBills);
                    if (isPass && isNotHasBill)
                    {
                        // 封装新增行
                        DynamicObject entityRow = new DynamicObject(entityEntity.DynamicObjectType);
                        if (entityEntity.SeqDynamicProperty != null)
                        {
                            entityEntity.SeqDynamicProperty.SetValue(entityRow, rowNo);
                        }
                        entityRow.SetDynamicObjectItemValue("RelationFormId_Id", dy["FFormId"]);
                        entityRow.SetDynamicObjectItemValue("RelationInterId", dy["Id"]);
                        entityRow.SetDynamicObjectItemValue("RelationBillNo", dy["BillNo"]);

                        entityRow.SetDynamicObjectItemValue("RelationEntryId", baseRow["Id"]);
                        entityRow.SetDynamicObjectItemValue("RelationSeqNo", baseRow["Seq"]);
                        entityRow.SetDynamicObjectItemValue("MaterialId_Id", baseRow["MaterialId_Id"]);
                        // The demand date is the header date, not a date on the entry.
                        entityRow.SetDynamicObjectItemValue("DemandDate", dy["Date"]);
                        entityRow.SetDynamicObjectItemValue("Qty", baseRow["Qty"]);
                        entityRow.SetDynamicObjectItemValue("UnitID_Id", baseRow["UnitID_Id"]);
                        entityRow.SetDynamicObjectItemValue("BomId_Id", baseRow["BomId_Id"]);
                        // The demand organization is the stock organization on each entry.
                        // SupplyOrgId, Priority and ReserveType are not set for these rows.
                        entityRow.SetDynamicObjectItemValue("DemandOrgId_Id", baseRow["StockOrgId_Id"]);
                        entityRow["AuxPropID_Id"] = baseRow["AuxPropId_Id"];
                        entityRows.Add(entityRow); // 新增行

                        rowNo++; // 行号+1
                    }
                }
            }
            DBServiceHelper.LoadReferenceObject(this.Context, entityRows.ToArray(), entityEntity.DynamicObjectType, false); // 加载引用属性
            View.UpdateView("FSelEntity");
        }

        /// <summary>
        /// 出库申请单
        /// </summary>
        /// <param name="lsRows"></param>
        /// <param name="entityRows"></param>
        /// <param name="hasBills"></param>
        protected virtual void SelSTK_OUTSTOCKAPPLY(ListSelectedRowCollection lsRows, DynamicObjectCollection entityRows, HashSet<string> hasBills)
        {
            // 待选择的单据
            string formId = "STK_OutStockApply";

            // 获取基础单据的字段
            FormMetadata meta = MetaDataServiceHelper.Load(this.Context, formId, true) as FormMetadata;
            // Outstock requests take their organization from the entry field FStockOrgIdEntry. As
            // with transfer requests, the demand date comes from the header FDate.
            BusinessInfo subBusinessInfo = meta.BusinessInfo.GetSubBusinessInfo(new List<string>()
            {
                "FID", "FBillNo", "FFORMID", "FDocumentStatus", // 表头
                "FDate", "FEntity_FEntryId", "FEntity_FSeq", "FMaterialID", "FQty", "FUnitID",
                "FBomID", "FMtoNo", "FAuxPropId", // 单据体
                "FStockOrgIdEntry", "FAuxPropId", // 供应组织、需求组织
            });

            // 根据选择的行的主键ID，获取完整的基础单据
            object[] pkIds = lsRows.Select(row =>
            {
                return row.PrimaryKeyValue; // 获取基础单据单据头的主键ID
            }).Distinct().ToArray();
            if (pkIds.Length <= 0)
            {
                return;
            }
            // The bills are loaded with only the listed fields. An empty selection has already
            // returned.
            var coll = BusinessDataServiceHelper.Load(this.Context, pkIds, subBusinessInfo.GetDynamicObjectType());
            if (coll.IsEmpty())
            {
                return;
            }

            var entityEntity = View.BusinessInfo.GetEntryEntity("FSelEntity"); // 标识单据体

            // 按单据编码从大到小排序
            List<DynamicObject> dyColl = coll.OrderByDescending(o => o.GetDynamicValue<string>("BillNo")).ToList();

            // 遍历取值
            int rowNo = entityRows.Count + 1;
            foreach (var dy in dyColl)
            {
                // 获取基础单据的单据体
                DynamicObjectCollection baseRows = dy.GetDynamicObjectItemValue<DynamicObjectCollection>("BillEntry");
                // The entries walked are the BillEntry collection of each loaded request.
                foreach (var baseRow in baseRows)
                {
                    string pkId = Convert.ToString(dy["Id"]).Trim();
                    string entryId = Convert.ToString(baseRow["Id"]).Trim();
                    bool isPass = IsValidRow(lsRows, pkId, entryId);
                    // Duplicate keys here use the "STK_OutStockApply" spelling held in formId, so
                    // they match existing rows only when the stored form id is spelled the same
                    // way.
                    bool isNotHasBill = IsContainBill(formId, pkId, entryId, hasBills);
                    if (isPass && isNotHasBill)
                    {
                        // 封装新增行
                        DynamicObject entityRow = new DynamicObject(entityEntity.DynamicObjectType);
                        if (entityEntity.SeqDynamicProperty != null)
                        {
                            entityEntity.SeqDynamicProperty.SetValue(entityRow, rowNo);
                        }
                        entityRow.SetDynamicObjectItemValue("RelationFormId_Id", dy["FFormId"]);
                        entityRow.SetDynamicObjectItemValue("RelationInterId", dy["Id"]);
                        entityRow.SetDynamicObjectItemValue("RelationBillNo", dy["BillNo"]);

                        entityRow.SetDynamicObjectItemValue("RelationEntryId", baseRow["Id"]);
                        entityRow.SetDynamicObjectItemValue("RelationSeqNo", baseRow["Seq"]);
                        entityRow.SetDynamicObjectItemValue("MaterialId_Id", baseRow["MaterialId_Id"]);
                        entityRow.SetDynamicObjectItemValue("DemandDate", dy["Date"]);
                        entityRow.SetDynamicObjectItemValue("Qty", baseRow["Qty"]);
                        entityRow.SetDynamicObjectItemValue("UnitID_Id", baseRow["UnitID_Id"]);
                        entityRow.SetDynamicObjectItemValue("BomId_Id", baseRow["BomId_Id"]);
                        // The demand organization is each entry's StockOrgIdEntry. No supply
                        // organization, priority or reserve type is set.
                        entityRow.SetDynamicObjectItemValue("DemandOrgId_Id", baseRow["StockOrgIdEntry_Id"]);
                        entityRow["AuxPropID_Id"] = baseRow["AuxPropId_Id"];
                        entityRows.Add(entityRow); // 新增行

                        rowNo++; // 行号+1
                    }
                }
            }
            DBServiceHelper.LoadReferenceObject(this.Context, entityRows.ToArray(), entityEntity.DynamicObjectType, false); // 加载引用属性
            View.UpdateView("FSelEntity");
        }

        /// <summary>
        /// 是否为有效行
        /// </summary>
        /// <param name="lsRows"></param>
        /// <param name="pkId"></param>
        /// <param name="entryId"></param>
        /// <returns></returns>
        private bool IsValidRow(ListSelectedRowCollection lsRows, string pkId, string entryId)
        {
            // Returns true when some selected row has the same header key and either the same
            // entry key or a blank one. With a selection {pk "1001", entry ""}, every entry of
            // bill 1001 passes; with {pk "1001", entry "5"}, only entry 5 does. The comparison is
            // exact string equality against the trimmed ids.
            bool rst = lsRows.FirstOrDefault(row
                => row.PrimaryKeyValue == pkId
                    && (row.EntryPrimaryKeyValue == entryId || row.EntryPrimaryKeyValue.IsNullOrEmptyOrWhiteSpace())
            ) != null;
            return rst;
        }

        /// <summary>
        /// 原单据是否未引用过该单据
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="pkId"></param>
        /// <param name="entryId"></param>
        /// <param name="hasBills"></param>
        private bool IsContainBill(string formId, string pkId, string entryId, HashSet<string> hasBills)
        {
            // Returns true when the key is absent, meaning the entry may be added, and false when
            // the grid already holds it. The key must be built like the existing-row keys in
            // SelBillByFromId's callback: "PRD_MO|1001|5" already in the set gives false.
            string billKey = string.Format("{0}|{1}|{2}", formId, pkId, entryId);
            if (hasBills.Contains(billKey))
            {
                return false;
            }
            return true;
        }
    }
}
