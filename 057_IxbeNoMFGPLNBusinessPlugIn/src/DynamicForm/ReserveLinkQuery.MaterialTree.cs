/*
 * Drives the material tree side of the reserve link query form. It decides which materials to
 * show, either from the filter screen or from the bills passed in showOption, stores them in the
 * view session, and opens or refreshes an embedded tree form in FTreePanel. For a chosen material
 * it rebuilds the FTopEntity order list from cached reserve data, and CallMaterialTree then loads
 * trace data either for all reserves or for the first row. Clicking a bill-number cell in either
 * trace grid opens that bill read-only after a permission check, export fills lot text before
 * handing both trace entries to the exporter, and closing clears the cache. showOption,
 * filterParam, billDataCache, firstLoad and currentMaterialId are state shared across the partial
 * class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Const;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.ENG.MaterialTree;
using IxbeNo.Core.MFG.PLN;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    public partial class ReserveLinkQuery : AbstractDynamicFormPlugIn
    {
        #region 界面事件处理
        /// <summary>
        /// 点击转换列显示连接
        /// </summary>
        /// <param name="e">事件</param>
        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);
            #region 原单据
            // Only the bill-number cell of each trace entry reacts; clicks on other cells or
            // entries do nothing beyond the base handler.
            if (StringUtils.EqualsIgnoreCase(e.EntryKey, "FTreeFromEntry"))
            {
                if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FFromBillNoAndSeq"))
                {
                    // The row holds the bill number and a form reference; that form's Id is the
                    // FormId used for both the permission check and the query.
                    string billno = Convert.ToString(this.Model.GetValue("FFromBillNo", e.Row));
                    string formId = Convert.ToString((Model.GetValue("FFromId", e.Row) as DynamicObject)["Id"]);
                    // The fixed identifier is passed to the permission check unchanged; when the
                    // check fails a message is shown and no bill is opened.
                    if (!MFGCommonUtil.AuthPermissionBeforeShowF7Form(this.View, formId, "6e44119a58cb4a8e86f6c385e14a17ad"))
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("没有目标单据的“查看”权限！", "015085000002751", SubSystemType.BOS, new object[0]));
                        return;
                    }
                    QueryBuilderParemeter parma = new QueryBuilderParemeter();
                    parma.FormId = formId;
                    parma.SelectItems.Add(new Kingdee.BOS.Core.Metadata.SelectorItemInfo("FID"));
                    // Single quotes in the bill number are doubled so it stays one string literal
                    // inside the filter, e.g. AB'1 becomes 'AB''1'.
                    parma.FilterClauseWihtKey = string.Format(" FBillNo = '{0}' ", billno.Replace("'", "''"));
                    DynamicObjectCollection dyc = QueryServiceHelper.GetDynamicObjectCollection(this.Context, parma);
                    // Only FID is selected, so dyc[0][0] is the primary key; if several bills
                    // share the number only the first is opened, and if none matches nothing
                    // happens.
                    if (dyc != null && dyc.Count > 0)
                    {
                        long intid = Convert.ToInt64(dyc[0][0]);
                        BillShowParameter paramter = new BillShowParameter();
                        paramter.FormId = formId;
                        // The bill opens in view status, so it cannot be edited from this form.
                        paramter.Status = OperationStatus.VIEW;
                        paramter.PKey = intid.ToString();
                        this.View.ShowForm(paramter);     
                    }
                    return;
                }
            }
            #endregion
            else
            {
                #region 目标单
                // Same steps as the source branch, but reading the target-bill fields FToBillNo
                // and FToFromId.
                if (StringUtils.EqualsIgnoreCase(e.EntryKey, "FTreeToEntry") &&
                 StringUtils.EqualsIgnoreCase(e.FieldKey, "FToBillNoAndSeq"))
                {
                    string billno = Convert.ToString(this.Model.GetValue("FToBillNo", e.Row));
                    string formId = Convert.ToString((Model.GetValue("FToFromId", e.Row) as DynamicObject)["Id"]);
                    if (!MFGCommonUtil.AuthPermissionBeforeShowF7Form(this.View, formId, "6e44119a58cb4a8e86f6c385e14a17ad"))
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("没有目标单据的“查看”权限！", "015085000002751", SubSystemType.BOS, new object[0]));
                        return;
                    }
                    QueryBuilderParemeter parma = new QueryBuilderParemeter();
                    parma.FormId = formId;
                    parma.SelectItems.Add(new Kingdee.BOS.Core.Metadata.SelectorItemInfo("FID"));
                    parma.FilterClauseWihtKey = string.Format(" FBillNo = '{0}' ", billno.Replace("'", "''"));
                    DynamicObjectCollection dyc = QueryServiceHelper.GetDynamicObjectCollection(this.Context, parma);
                    if (dyc != null && dyc.Count > 0)
                    {
                        long intid = Convert.ToInt64(dyc[0][0]);
                        BillShowParameter paramter = new BillShowParameter();
                        paramter.FormId = formId;
                        paramter.Status = OperationStatus.VIEW;
                        paramter.PKey = intid.ToString();
                        this.View.ShowForm(paramter);
                    }
                    return;
                }
                #endregion
            }
        }

        /// <summary>
        /// 数据导出前事件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeEntityExport(BeforeEntityExportArgs e)
        {
            base.BeforeEntityExport(e);
            // ToList copies only the list, so the lot text written below also changes the form's
            // own entry rows.
            List<DynamicObject> fromRows = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("TreeFromEntry").ToList();
            List<DynamicObject> toRows = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("TreeToEntry").ToList();

            foreach (DynamicObject fromRow in fromRows)
            {
                // When a row has a lot object but empty lot text, the lot's Name is copied into
                // the text field so the exported column is not blank.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(fromRow.GetDynamicValue<string>("FromLot_Text", null))
                    && fromRow.GetDynamicValue<DynamicObject>("FromLot", null) != null)
                {
                    fromRow.SetDynamicObjectItemValue("FromLot_Text", Convert.ToString(fromRow.GetDynamicValue<DynamicObject>("FromLot", null)["Name"]));
                }
            }
            foreach (DynamicObject toRow in toRows)
            {
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(toRow.GetDynamicValue<string>("ToLot_Text", null))
                    && toRow.GetDynamicValue<DynamicObject>("ToLot", null) != null)
                {
                    toRow.SetDynamicObjectItemValue("ToLot_Text", Convert.ToString(toRow.GetDynamicValue<DynamicObject>("ToLot", null)["Name"]));
                }
            }
            // The data-source keys match ExportEntityKeyList, so exactly these two entries are
            // exported, using the prepared rows.
            Dictionary<string, List<DynamicObject>> export = new Dictionary<string, List<DynamicObject>>();
            export.Add("FTreeFromEntry", fromRows);
            export.Add("FTreeToEntry", toRows);
            e.DataSource = export;
            e.ExportEntityKeyList = new List<string> { "FTreeFromEntry", "FTreeToEntry" };
        }

        /// <summary>
        /// 界面关闭
        /// </summary>
        /// <param name="e">参数</param>
        public override void BeforeClosed(BeforeClosedEventArgs e)
        {
            // The cache is cleared before the base close handling runs.
            this.ClearCache();//清缓存
            base.BeforeClosed(e);
        }

        /// <summary>
        /// 监听数据改变事件
        /// </summary>
        /// <param name="e">数据改变创建</param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            // Only switching FShowAllReserve on reloads trace data; switching it off or changing
            // any other field does nothing here.
            switch (e.Field.Key.ToUpperInvariant())
            {
                case "FSHOWALLRESERVE":
                    if (OtherExtend.ConvertTo<bool>(e.NewValue, false))
                    {
                        this.FillMultiTraceData();
                    }
                    break;

                default:
                    break;
            }
        }
        #endregion

        #region 显示物料树
        /// <summary>
        /// 通过Session的值填充物料树
        /// </summary>
        protected void CallMaterialTree()
        {
            List<object> showMaterials = new List<object>();
            // Without a show option the materials come from the filter screen and the tree is only
            // filled; no order list or trace data is loaded on this path.
            if (this.showOption == null)
            {
                showMaterials = this.GetMaterialByFilter();
                this.FillMaterialTree(showMaterials);
            }
            else
            {
                //需求单据是否展示的情况综合考虑集市按钮+参数配置
                foreach (ReserveQueryBillInfo c in this.showOption.BillInfos)
                {
                    // Each bill's demand flag is recomputed from its form id and the flag it
                    // already had, before the bill infos are resolved.
                    c.IsDemand = ReserveLinkServiceHelper.IsDemand(this.Context, c.BillInfo.FormID, c.IsDemand);
                }
                this.GetBillInfoByMrpMapInfo(this.showOption.BillInfos.Select((ReserveQueryBillInfo c) => c).ToList<ReserveQueryBillInfo>());
                // Material ids are read from billDataCache after GetBillInfoByMrpMapInfo, and
                // Distinct keeps one entry per material.
                showMaterials = this.billDataCache.Select(c => c.Value["MaterialId_Id"]).Distinct().ToList<object>();
                this.FillMaterialTree(showMaterials);
                if (showMaterials.Count > 0)
                {
                    // The smallest material id becomes current; e.g. ids 100520 and 100311 select
                    // 100311. Min compares the boxed values, so they must share one comparable
                    // type.
                    this.currentMaterialId = Convert.ToString(showMaterials.Min());
                    this.FillBillOrderList(this.currentMaterialId);
                    // The FShowAllReserve check box decides between trace data for all reserves
                    // and trace data for the first order row only.
                    if (this.Model.GetValue("FShowAllReserve").ConvertTo<bool>(false))
                    {
                        this.FillMultiTraceData();
                    }
                    else
                    {
                        this.FillTraceData(0);
                    }
                }
            }
        }
        /// <summary>
        /// 把指定的物料赋值到物料树
        /// </summary>
        /// <param name="showMaterials">需显示的物料</param>
        protected void FillMaterialTree(List<object> showMaterials)
        {
            // The tree shows organizations and is expanded down to material level, with only
            // material nodes displayed.
            var treeParameter = new TreeParameters();
            treeParameter.IsShowOrg = true;
            treeParameter.ShowMtrlLevel = 2;//展开到物料
            treeParameter.NodeShowType = 3;//只显示物料
            // The parameters and material list are stored under session keys "1" and "2", and the
            // tree form learns these keys through ShowParam and ShowObject, so both sides must use
            // the same keys.
            this.View.Session["1"] = treeParameter;
            this.View.Session["2"] = showMaterials;
            // An existing tree view under MaterialTree_PageId is reused and refreshed; otherwise
            // the tree form is opened inside the FTreePanel container with that page id.
            var view = View.GetView(MaterialTree_PageId);
            if (view == null)
            {
                DynamicFormShowParameter showparam = new DynamicFormShowParameter();
                showparam.OpenStyle.ShowType = ShowType.InContainer;
                showparam.OpenStyle.TagetKey = "FTreePanel";
                showparam.FormId = FormKey_MaterialTree;
                showparam.PageId = MaterialTree_PageId;
                showparam.CustomParams.Add("ShowParam", "1");
                showparam.CustomParams.Add("ShowObject", "2");
                this.View.ShowForm(showparam);
            }
            else
            {
                view.OpenParameter.SetCustomParameter("ShowParam", "1");
                view.OpenParameter.SetCustomParameter("ShowObject", "2");
                view.Refresh();
                // The refreshed child view's actions are sent through this view so the client
                // picks up the new tree.
                this.View.SendDynamicFormAction(view);
            }
        }
        /// <summary>
        /// 通过过滤条件得到物料
        /// </summary>
        private List<object> GetMaterialByFilter()
        {
            StringBuilder filter = new StringBuilder();
            string fromNumber = string.Empty;
            string toNumber = string.Empty;
            List<object> materialIds = new List<object>();

            DynamicObject fromMaterial = this.filterParam.CustomFilter.GetDynamicObjectItemValue<DynamicObject>("MaterialFrom", null);
            DynamicObject toMaterial = this.filterParam.CustomFilter.GetDynamicObjectItemValue<DynamicObject>("MaterialTo", null);

            // The filter starts with 1=1 so each optional part can begin with And; with bounds A01
            // and A09 it becomes " 1=1  And FNumber >='A01'  And FNumber <='A09' ", a text
            // comparison on the number. Either bound may be missing.
            filter.Append(" 1=1 ");
            if (fromMaterial != null)
            {
                fromNumber = fromMaterial["Number"].ToString();
                filter.AppendFormat(" And FNumber >='{0}' ", fromNumber.Replace("'", "''"));
            }
            if (toMaterial != null)
            {
                toNumber = toMaterial["Number"].ToString();
                filter.AppendFormat(" And FNumber <='{0}' ", toNumber.Replace("'", "''"));
            }
            BOSEnums.Enu_BaseDataPolicyType policy = MFGServiceHelper.GetBaseDataPolicyType(this.Context, "BD_MATERIAL");
            // Organizations restrict the result only when materials are not under the SYS data
            // policy and at least one organization was picked; otherwise materials of every use
            // org match.
            if (policy != BOSEnums.Enu_BaseDataPolicyType.SYS)
            {
                List<long> orgs = this.GetOrgByFilter();
                if (!orgs.IsEmpty<long>())
                {
                    filter.AppendFormat(" And FUseOrgId in ({0})", String.Join<long>(",", orgs));
                }
            }
            FormMetadata meta = (FormMetadata)MetaDataServiceHelper.Load(this.View.Context, "BD_MATERIAL");
            // Only the FId field is loaded, because just each material's Id is collected.
            BusinessInfo info = meta.BusinessInfo.GetSubBusinessInfo(new List<string>() { "FId" }); //子单据体向上RowId默认存在
            DynamicObject[] filterData = BusinessDataServiceHelper.Load(this.View.Context, info.GetDynamicObjectType(),
                    new QueryBuilderParemeter()
                    {
                        BusinessInfo = info,
                        FilterClauseWihtKey = filter.ToString()
                    });
            foreach (DynamicObject row in filterData)
            {
                materialIds.Add(row["Id"]);
            }
            return materialIds;
        }
        /// <summary>
        /// 获取过滤条件界面的库存组织ID
        /// </summary>
        /// <returns></returns>
        private List<long> GetOrgByFilter()
        {
            List<long> orgs = new List<long>();
            // Returns an empty list when no organizations were chosen; a row without an id adds 0.
            DynamicObjectCollection orgRows = this.filterParam.CustomFilter.GetDynamicObjectItemValue<DynamicObjectCollection>("MulOrgId", null);
            if (orgRows.IsEmpty<DynamicObject>())
            {
                return orgs;
            }
            foreach (DynamicObject row in orgRows)
            {
                orgs.Add(row.GetDynamicObjectItemValue<long>("MulOrgId_Id", 0));
            }
            return orgs;
        }
        #endregion

        #region 填充单据列表
        /// <summary>
        /// 填充某个物料的预留数据
        /// </summary>
        protected void FillBillOrderList(string materialId)
        {
            // infos is built one of two ways, depending on showOption, and is then turned into
            // FTopEntity rows.
            List<ReserveQueryBillInfo> infos = new List<ReserveQueryBillInfo>();
            if (this.showOption == null)
            {
                //构造过滤条件的信息
                List<ReserveQueryBillInfo> lstBillInfors = this.GetReserveLinkFromCache(materialId);
                this.ClearTraceEnity();

                // With no cached reserve links for this material the method returns here, before
                // FTopEntity is rebuilt.
                if (lstBillInfors.IsEmpty())
                {
                    return;//数据为空，直接退出
                }
                this.GetBillInfoByMrpMapInfo(lstBillInfors);
                infos = lstBillInfors;

                // If bill types were picked on the filter, only infos whose FormID is among them
                // are kept.
                DynamicObjectCollection dyc = this.filterParam.CustomFilter.GetDynamicObjectItemValue<DynamicObjectCollection>("BillFormId", null);
                if (!dyc.IsNullOrEmpty() && dyc.Count > 0)
                {
                    List<string> lstFormId = dyc.Select(p => p.GetDynamicObjectItemValue<string>("BillFormId_Id", "")).ToList<string>();
                    infos = infos.Where(c => lstFormId.Contains(c.BillInfo.FormID)).ToList<ReserveQueryBillInfo>();
                }
            }
            else
            {
                infos = this.showOption.BillInfos.Select((ReserveQueryBillInfo c) => c).ToList<ReserveQueryBillInfo>();
                this.GetBillInfoByMrpMapInfo(infos);
                Dictionary<string, DynamicObject> cdata = new Dictionary<string, DynamicObject>();
                // On first load every cached bill is matched; later calls keep only cache entries
                // whose MaterialId_Id equals materialId, compared as Int64.
                if (!firstLoad)
                {
                    cdata = this.billDataCache.Where(o => (Convert.ToInt64(o.Value["MaterialId_Id"]) == Convert.ToInt64(materialId))).ToDictionary(k => k.Key, v => v.Value);
                }
                else
                {
                    cdata = this.billDataCache.ToDictionary(k => k.Key, v => v.Value);
                }
                
                List<ReserveQueryBillInfo> lstComparedInfos = new List<ReserveQueryBillInfo>();

                if (cdata !=null && cdata.Count > 0)
                {

                    string key = string.Empty;
                    // An info is kept only if its GetKey value is a key in the selected cache, so
                    // bills without cached data for this material are dropped.
                    foreach (ReserveQueryBillInfo item in infos)
                    {
                        key = item.GetKey();
                        if (cdata.ContainsKey(key))
                        {
                            lstComparedInfos.Add(item);
                        }
                    }
                }
                // infos is a new list from Select/ToList, so clearing it leaves
                // showOption.BillInfos unchanged.
                infos.Clear();
                infos.AddRange(lstComparedInfos);

            }

            EntryEntity esEntity = this.Model.BillBusinessInfo.GetEntryEntity("FTopEntity");
            DynamicObjectCollection topRows = this.Model.GetEntityDataObject(esEntity);
            // Existing order rows are removed and replaced by the CreateOrderListData output; the
            // first row is then made current and the grid refreshed.
            topRows.Clear();
            List<DynamicObject> orders = this.CreateOrderListData(infos);
            foreach (var row in orders)
            {
                topRows.Add(row);
            }
            this.View.Model.SetEntryCurrentRowIndex("FTopEntity", 0);
            this.View.UpdateView("FTopEntity");
        }
        #endregion
    }
}
