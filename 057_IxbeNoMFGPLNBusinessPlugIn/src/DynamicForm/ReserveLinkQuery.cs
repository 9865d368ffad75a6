/*
 * Drives a reservation-link query form with three ways in. The form can open from another form
 * that passes a ReserveQueryOption in the parent session. It can also open from the menu, where
 * the filter is shown unless a direct-in scheme applies. The third way is that a later click on a
 * material node in the left tree clears the trace area, refills the bill list for that material
 * and, when FShowAllReserve is checked, fills the multi-level trace. A click on a bill row in
 * FTopEntity fills the trace for that row when FShowAllReserve is off. The toolbar refreshes,
 * reopens the filter or opens trace-back, and the Find button searches the active tree entry by
 * material number or name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.MFG.Common.BusinessEntity;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.Core.MFG;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Const;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Contracts;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.PLN.Reserved;
using System.Data.SqlClient;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    [Description("预留关系综合查询插件")]
	public partial class ReserveLinkQuery : AbstractDynamicFormPlugIn
    {

        #region 模型常量定义
        /// <summary>
        /// Compared with e.Key in CustomEvents, so only events raised by the material tree are
        /// handled there.
        /// </summary>
        protected const String FormKey_MaterialTree = "MFG_MaterialTree";
        #endregion
        #region 变量定义
        /// <summary>
        /// 物料树控件标识
        /// </summary>
        private String _materialTree_PageId;
        /// <summary>
        /// Set in OnLoad from the parent form's "FormInputParam" session value; a non-null value
        /// means the form was opened by another form rather than from the menu.
        /// </summary>
        protected ReserveQueryOption showOption;
        /// <summary>
        /// Id of the material node last handled; CustomEvents ignores a second click on the same
        /// material, and refresh reloads with it. It stays empty until a material node is clicked.
        /// </summary>
        private string currentMaterialId = string.Empty;
        /// <summary>
        /// True only while the first OnLoad runs; cleared at its end.
        /// </summary>
        private bool firstLoad = true;
        private FormMetadata materialMeta;
        /// <summary>
        /// Per-material, per-bill and per-bill-data caches keyed by string; the shown code only
        /// creates them.
        /// </summary>
        private Dictionary<string, List<ReserveQueryBillInfo>> billListByMaterialId = new Dictionary<string, List<ReserveQueryBillInfo>>();
        protected Dictionary<string, List<ReserveLinkView>> traceReserveLinkCacheDataByBillInfo = new Dictionary<string, List<ReserveLinkView>>();
        private Dictionary<string, DynamicObject> billDataCache = new Dictionary<string, DynamicObject>();
        protected Kingdee.BOS.Core.CommonFilter.FilterParameter filterParam = new Kingdee.BOS.Core.CommonFilter.FilterParameter();
        /// <summary>
        /// Together with endTime this defaults to the full DateTime range, so there is no date
        /// bound until one is assigned.
        /// </summary>
        private DateTime startTime= DateTime.MinValue;
        private DateTime endTime = DateTime.MaxValue;
        /// <summary>
        /// Filled once in OnInitialize from the query field list returned by
        /// GetMrpCalBillQueryField.
        /// </summary>
        List<String> lstExceptField = new List<string>();
        /// <summary>
        /// Maps a bill form id to a second form id and is filled in the constructor. For example,
        /// "PRD_MO" gives "PRD_PPBOM", while "PLN_PLANORDER" maps to itself.
        /// </summary>
        private Dictionary<string, string> ppbomFormId = new Dictionary<string, string>();
        private List<ReserveLinkView> currentReserveLinkInfo = new List<ReserveLinkView>();
        /// <summary>
        /// Six link caches in pairs (supply, demand, parent, each with a "Src" twin); the shown
        /// code only creates them.
        /// </summary>
        private Dictionary<string, List<ReserveLinkView>> dicSupplyLinkCache = new Dictionary<string, List<ReserveLinkView>>();
        private Dictionary<string, List<ReserveLinkView>> dicSrcSupplyLinkCache = new Dictionary<string, List<ReserveLinkView>>();
        private Dictionary<string, List<ReserveLinkView>> dicDemandLinkCache = new Dictionary<string, List<ReserveLinkView>>();
        private Dictionary<string, List<ReserveLinkView>> dicSrcDemandLinkCache = new Dictionary<string, List<ReserveLinkView>>();
        private Dictionary<string, List<ReserveLinkView>> dicParentLinkCache = new Dictionary<string, List<ReserveLinkView>>();
        private Dictionary<string, List<ReserveLinkView>> dicSrcParentLinkCache = new Dictionary<string, List<ReserveLinkView>>();
        #endregion 变量定义

        #region 初始化逻辑

        /// <summary>
        /// Each instance gets its own sequential GUID as the material tree page id, so two open
        /// query forms do not share a tree page.
        /// </summary>
        public ReserveLinkQuery()
        {
            this._materialTree_PageId = SequentialGuid.NewGuid().ToString();
            this.ppbomFormId.Add("PRD_MO", "PRD_PPBOM");
            this.ppbomFormId.Add("SUB_SUBREQORDER", "SUB_PPBOM");
            this.ppbomFormId.Add("PLN_PLANORDER", "PLN_PLANORDER");
        }
        /// <summary>
        /// 物料树控件标识
        /// </summary>
        protected String MaterialTree_PageId
        {
            get
            {
                return this._materialTree_PageId;
            }
        }

        #region 页面初始化
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // The reservation-link metadata is loaded only when the property is still null, so a
            // value already assigned is kept.
            if (linkMetaData == null)
            {
                linkMetaData = Kingdee.BOS.ServiceHelper.MetaDataServiceHelper.Load(this.View.Context, "PLN_RESERVELINK", true) as FormMetadata;
            }
            // Runs after the metadata load above, and the except-field list is built from the
            // query field list in the next two steps.
            this.LinkQuerySubBusinessInfo = GetLinkQuerySubBusinessInfo();
            List<String> mrpCalBillQueryField = GetMrpCalBillQueryField();
            this.lstExceptField = this.GetMrpCalBillExceptField(mrpCalBillQueryField);
        }
        #endregion

        #region 物料Meta
        /// <summary>
        /// 物料Meta
        /// </summary>
        protected FormMetadata MaterialMeta
        {
            get
            {
                // Material metadata is loaded lazily on first access and reused for the life of
                // this instance.
                if (materialMeta == null)
                {
                    materialMeta = Kingdee.BOS.ServiceHelper.MetaDataServiceHelper.Load(this.View.Context, "BD_MATERIAL", true) as FormMetadata;
                }
                return materialMeta;
            }
        }
        #endregion
        /// <summary>
        /// 预留关系元数据对象
        /// </summary>
        protected FormMetadata linkMetaData
        {
            // Assigned in OnInitialize, which loads "PLN_RESERVELINK" only when this is null.
            get;
            set;
        }
        /// <summary>
        /// 预留关系实体
        /// </summary>
        protected BusinessInfo LinkQuerySubBusinessInfo
        {
            get;
            set;
        }
        #endregion 初始化逻辑

        // 当前选中页签标识
        private Boolean currentIsFromTab = true;

        #region 页面生命周期

        /// <summary>
        /// 界面加载
        /// </summary>
        /// <param name="e"></param>
        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // 判断是否是从正查历史传过来的参数
            this.showOption = MFGBillUtil.GetParentFormSession<object>(this.View, "FormInputParam") as ReserveQueryOption;
            // A non-null option means another form passed its query settings. Otherwise the form
            // came from the menu, and the filter dialog opens only when GetDirectInScheme returns
            // false.
            if (this.showOption != null)
            {
                ShowFromOtherForm();
            }
            else // 从菜单直接显示
            {
                // 判断是否为单据分配直接查询方式
                if (!GetDirectInScheme())
                {
                    this.ShowFilter(false);
                }
            }

            // 必须加上此行，否则OnFilterDataChanged事件不会触发
            this.View.GetControl<TabControl>("FTabFrom").SetFireSelChanged(true);

            // Cleared after the first load completes, so code reading it can tell the initial load
            // from later refreshes.
            this.firstLoad = false;
        }
        /// <summary>
        /// 单据体工具栏按钮
        /// </summary>
        /// <param name="e"></param>
        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            base.EntryBarItemClick(e);

            // Upper-casing the key with the invariant culture makes the case labels match
            // regardless of how the key is cased.
            switch (e.BarItemKey.ToUpperInvariant())
            {
                // 需求关系树：展开全部
                case "TBDOWNEXPANDALLROWS":
                    {
                        // Iterates over a copied list and looks up each row's index in the live
                        // collection, then expands that row in the demand tree grid, one row at a
                        // time.
                        var toEntryCol = this.View.Model.DataObject["TreeToEntry"] as DynamicObjectCollection;
                        var toEntryColList = toEntryCol.ToList();
                        foreach (var item in toEntryColList)
                        {
                            int index = toEntryCol.IndexOf(item);
                            this.View.GetControl<TreeEntryGrid>("FTreeToEntry").ExpandedRow(index);
                        }
                        break;
                    }

                // 供应关系树：展开全部
                case "TBUPEXPANDALLROWS":
                    {
                        // Same approach as the demand tree, applied to the supply tree entry and
                        // its grid.
                        var fromEntryCol = this.View.Model.DataObject["TreeFromEntry"] as DynamicObjectCollection;
                        var fromEntryColList = fromEntryCol.ToList();
                        foreach (var item in fromEntryColList)
                        {
                            int index = fromEntryCol.IndexOf(item);
                            this.View.GetControl<TreeEntryGrid>("FTreeFromEntry").ExpandedRow(index);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// 页签切换时触发
        /// </summary>
        /// <param name="e"></param>
        public override void TabItemSelectedChange(TabItemSelectedChangeEventArgs e)
        {
            base.TabItemSelectedChange(e);
            // "FTab_P0" sets the flag true and "FTabFrom_P" sets it false; any other tab key
            // leaves it unchanged. The Find button reads this flag to choose which tree entry to
            // search.
            if (StringUtils.EqualsIgnoreCase(e.TabKey, "FTab_P0"))
            {
                currentIsFromTab = true;
            }
            else if(StringUtils.EqualsIgnoreCase(e.TabKey, "FTabFrom_P"))
            {
                currentIsFromTab = false;
            }
        }
        

        /// <summary>
        /// 表头工具条按钮
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);

            // Every handled key sets e.Cancel = true after its own action, so the platform's
            // default handling for that button does not also run. Unknown keys fall through
            // untouched.
            switch (e.BarItemKey.ToUpper())
            {
                //刷新
            case "TBREFRESH":
                    // Reloads with the material last chosen in the tree, which is still an empty
                    // string if no material node has been clicked yet.
                    this.ReloadDataFromDb(this.currentMaterialId);
                    e.Cancel = true;
                    break;

                case "TBFILTER": // 查询方案
                    this.ShowFilter(false);
                    e.Cancel = true;
                    break;

                case "TBRESERVETRACEBACK":
                    this.ShowTraceBackForm();
                    e.Cancel = true;
                    break;
               
            }
        }

        #endregion 页面生命周期


        #region 单据区切换逻辑
        /// <summary>
        /// 点击左侧树节点
        /// </summary>
        /// <param name="e"></param>
        public override void CustomEvents(CustomEventsArgs e)
        {
            base.CustomEvents(e);
            // Only tree events named "TreeNodeClick" are processed; other tree events and other
            // keys do nothing here.
            if (e.Key == FormKey_MaterialTree)
            {
                if (e.EventName == "TreeNodeClick")
                {
                    // 多级预留，清理数据，只处理当前选中物料
                    string eventArgs = e.EventArgs;
                    // Node arguments containing "_" are ignored outright, so only material nodes
                    // of the form "m<id>" reach the loading steps below.
                    if (eventArgs.Contains("_"))
                    {
                        return;
                    }
                    if (eventArgs.Contains("m"))
                    {
                        // Drops the first character to get the id, for example "m100234" gives
                        // "100234". The drop happens even when the "m" is not the first character,
                        // because the check above only tests that "m" occurs anywhere.
                        string materialId = eventArgs.Substring(1, eventArgs.Length - 1);
                        // Clicking the already-selected material does nothing, which avoids
                        // clearing and reloading the same data.
                        if (this.currentMaterialId == materialId)
                        {
                            return;
                        }
                        this.currentMaterialId = materialId;
                        // Order matters: the trace area is cleared first, then the bill list is
                        // filled for the new material, and only then is the multi-level trace
                        // filled when "show all" is on.
                        this.ClearTraceEnity();
                        this.FillBillOrderList(materialId);
                        // The value falls back to false when FShowAllReserve cannot be converted
                        // to a bool.
                        bool showAllResult = OtherExtend.ConvertTo<bool>(this.Model.GetValue("FShowAllReserve"), false);
                        if (showAllResult)
                        {
                            this.FillMultiTraceData();
                        }
                    }
                }
            }
        }

        #endregion

        #region 行单击
        /// <summary>
        /// 单据行单击事件
        /// </summary>
        /// <param name="e"></param>
        public override void EntityRowClick(EntityRowClickEventArgs e)
        {
            base.EntityRowClick(e);
            // 非分录区域不处理
            if (!StringUtils.EqualsIgnoreCase(e.Key, "FTopEntity"))
            {
                return;
            }
            //只处理单据数据
            if (MFGBillUtil.GetValue(this.View.Model, "FBillInterId", e.Row, "0") == "0")
            {
                return;
            }
            bool showAllResult = OtherExtend.ConvertTo<bool>(this.Model.GetValue("FShowAllReserve"), false);
            // With "show all" on, the tree click has already filled the full trace, so a row click
            // fills the trace only when that option is off.
            if (!showAllResult)
            {
                //取数据刷新界面
                FillTraceData(e.Row);
            }
        }
        #endregion

        #region 按钮点击

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            #region 查找
            // A blank or whitespace search text returns silently without a message.
            if (StringUtils.EqualsIgnoreCase(e.Key, "FBtnFind"))  //查找
            {
                string strMtlFindText = MFGBillUtil.GetValue<string>(this.View.Model, "FMtlFindText");
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(strMtlFindText))
                {
                    return;
                }
                // The flag set in TabItemSelectedChange picks the tree. True searches
                // FTreeFromEntry by FromMaterialId; false searches FTreeToEntry by ToMaterialId.
                if (this.currentIsFromTab)
                {
                    Entity entry = this.View.BusinessInfo.GetEntity("FTreeFromEntry");
                    DynamicObjectCollection colObjs = this.View.Model.GetEntityDataObject(entry);
                    if (ListUtils.IsEmpty(colObjs))
                    {
                        return;
                    }

                    // The search wraps around, first from the row after the current one to the
                    // end, then from row 0 up to just before the current one, so the current row
                    // itself is never tested. For example, with 5 rows and current row 2, it
                    // checks rows 3 and 4, then 0 and 1.
                    int currRowIndex = this.View.Model.GetEntryCurrentRowIndex("FTreeFromEntry");
                    // 从当前行往下找
                    for (int i = currRowIndex + 1; i < colObjs.Count; i++)
                    {
                        DynamicObject materialRow = colObjs[i]["FromMaterialId"] as DynamicObject;
                        // The match is a case-insensitive substring test on either the material
                        // number or its name, and the first hit gets the focus.
                        if (Convert.ToString(materialRow["Number"]).ToUpper().Contains(strMtlFindText.ToUpper()) 
                            ||Convert.ToString(materialRow["Name"]).ToUpper().Contains(strMtlFindText.ToUpper()))
                        {
                            this.View.SetEntityFocusRow("FTreeFromEntry", i);
                            return;
                        }
                    }
                    // 从起始行往当前行找
                    for (int i = 0; i < currRowIndex; i++)
                    {
                        DynamicObject materialRow = colObjs[i]["FromMaterialId"] as DynamicObject;
                        if (Convert.ToString(materialRow["Number"]).ToUpper().Contains(strMtlFindText.ToUpper()) 
                            ||Convert.ToString(materialRow["Name"]).ToUpper().Contains(strMtlFindText.ToUpper()))
                        {
                            this.View.SetEntityFocusRow("FTreeFromEntry", i);
                            return;
                        }
                    }
                    // Shown only when no row other than the current one matches.
                    this.View.ShowMessage(ResManager.LoadKDString("没有找到想要的结果！", "015098000018635", SubSystemType.MFG), MessageBoxType.Advise);
                }
                else
                {
                    Entity entry = this.View.BusinessInfo.GetEntity("FTreeToEntry");
                    DynamicObjectCollection colObjs = this.View.Model.GetEntityDataObject(entry);
                    if (ListUtils.IsEmpty(colObjs))
                    {
                        return;
                    }

                    // Mirrors the supply-tree search on the demand tree, using the same
                    // wrap-around order and matching rule.
                    int currRowIndex = this.View.Model.GetEntryCurrentRowIndex("FTreeToEntry");
                    // 从当前行往下找
                    for (int i = currRowIndex + 1; i < colObjs.Count; i++)
                    {
                        DynamicObject materialRow = colObjs[i]["ToMaterialId"] as DynamicObject;
                        if (Convert.ToString(materialRow["Number"]).ToUpper().Contains(strMtlFindText.ToUpper()) 
                            || Convert.ToString(materialRow["Name"]).ToUpper().Contains(strMtlFindText.ToUpper()))
                        {
                            this.View.SetEntityFocusRow("FTreeToEntry", i);
                            return;
                        }
                    }
                    // 从起始行往当前行找
                    for (int i = 0; i < currRowIndex; i++)
                    {
                        DynamicObject materialRow = colObjs[i]["ToMaterialId"] as DynamicObject;
                        if (Convert.ToString(materialRow["Number"]).ToUpper().Contains(strMtlFindText.ToUpper()) 
                            || Convert.ToString(materialRow["Name"]).ToUpper().Contains(strMtlFindText.ToUpper()))
                        {
                            this.View.SetEntityFocusRow("FTreeToEntry", i);
                            return;
                        }
                    }
                    // Shown only when no row other than the current demand-tree row matches.
                    this.View.ShowMessage(ResManager.LoadKDString("没有找到想要的结果！", "015098000018635", SubSystemType.MFG), MessageBoxType.Advise);
                }
            }
            #endregion
        }
        #endregion 
    }
}
