/*
 * Shows either a material tree or an expanded BOM tree inside two entry grids, taking its settings
 * from the parent form's session and reporting the user's picks back to the parent through custom
 * events. OnLoad fills one entry, depending on ShowType. The material entry is filled from a
 * material-tree service in batches of up to 1000 ids, with a placeholder row for loading more. The
 * BOM entry is filled from a BOM expansion service. After every fill, the rows are grouped by
 * parent row id into materialTreeDic, which the checkbox rules use to copy a row's check value to
 * its direct children. The tab index set by SetTabVisble decides which entry the click handlers
 * and the choose logic read.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.ENG.BomExpand;
using IxbeNo.Core.MFG.ENG.MaterialTree;
using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.MFG.ServiceHelper.ENG;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IxbeNo.MFG.BusinessCommon.BillPlugIn.Common
{
    /// <summary>
    /// 基于树形单据体的树形展示界面插件
    /// </summary>
    [Description("基于树形单据体的树形展示界面插件")]
    public class TreeByEntryShowEditPlugin : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Last material id sent to the parent in a select-change event; it starts empty, so the
        /// first click on a row with a non-empty id is always reported.
        /// </summary>
        private string lastSelMaterialId = "";
        /// <summary>
        /// Read from the parent view's session; when it is null, OnInitialize and OnLoad stop early
        /// and no rules, tabs or trees are set up.
        /// </summary>
        private TreeByEntryShowOption showOption;
        private Entity _materialEntry;
        private Entity _bomEntry;
        private Field _materialCheckBoxField;
        private Field _bomCheckBoxField;
        /// <summary>
        /// 0 for the material tab and 1 for the BOM tab; it is set only in SetTabVisble and picks
        /// the entry that row clicks and the choose event read.
        /// </summary>
        private int _curSelecttabIndex;
        /// <summary>
        /// Number of material ids already loaded into the material tree; FillMaterialTree resets it
        /// and GetCurShowItems advances it by each batch size.
        /// </summary>
        private int curShowIndex;

        /// <summary>
        /// Maps a parent row id to the rows that name it as their parent, built from MParentRowId
        /// or BParentRowId depending on which tree was filled. Each grouping holds the rows present
        /// when it was built, so it must be rebuilt after rows are added.
        /// </summary>
        private Dictionary<string, IGrouping<string, DynamicObject>> materialTreeDic = new Dictionary<string, IGrouping<string, DynamicObject>>();


        /// <summary>
        /// Resolved from the bill metadata on first use and cached for the plug-in's lifetime; the
        /// other three properties follow the same pattern.
        /// </summary>
        public Entity MaterialEntry
        {
            get
            {
                if (_materialEntry == null) {
                    _materialEntry = View.BillBusinessInfo.GetEntity("FMaterialEntity");
                }
                return _materialEntry; ;
            }
        }

        public Entity BomEntry
        {
            get
            {
                if (_bomEntry == null) {
                    _bomEntry = View.BillBusinessInfo.GetEntity("FBomEntity");
                }
                return _bomEntry; ;
            }
        }


        /// <summary>
        /// The checkbox field handed to Model.SetValue when a material row's check value is copied
        /// to its children.
        /// </summary>
        public Field materialCheckBox
        {
            get
            {
                if (_materialCheckBoxField == null)
                {
                    _materialCheckBoxField = View.BillBusinessInfo.GetField("FMChoose");
                }
                return _materialCheckBoxField; ;
            }
        }

        public Field bomCheckBox
        {
            get
            {
                if (_bomCheckBoxField == null)
                {
                    _bomCheckBoxField = View.BillBusinessInfo.GetField("FBchoose");
                }
                return _bomCheckBoxField; ;
            }
        }


        /// <summary>
        /// Rules are registered only when options exist: adding a head item reapplies tab
        /// visibility, and a change to either checkbox column copies the new value to that row's
        /// children.
        /// </summary>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            GetShowOption();
            if (showOption == null) {
                return;
            }
            // SetTabVisble reads showOption.ShowType, which is why this rule is added only after
            // the null check.
            View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.ItemAdded, SetTabVisble, new string[0]);
            View.RuleContainer.AddPluginRule("FMaterialEntity", RaiseEventType.ValueChanged, SetMaterialCheckBox, new string[] { "FMChoose" });        
            View.RuleContainer.AddPluginRule("FBomEntity", RaiseEventType.ValueChanged, SetBomCheckBox, new string[] { "FBchoose" });
        }

        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Reads the session option again on its own, so a missing option also skips everything
            // below.
            GetShowOption();
            if (showOption == null) {
                return;
            }
            // The checkbox column of each grid is passed with false, so users cannot move or
            // resize it.
            JSONArray bomChooseColumns = new JSONArray();
            bomChooseColumns.Add("FBchoose");

            SetColMovingAndResizing("FBomEntity", bomChooseColumns, false);
            JSONArray materialChooseColumns = new JSONArray();
            materialChooseColumns.Add("FMChoose");
            SetColMovingAndResizing("FMaterialEntity", materialChooseColumns, false);

            // Selects the tab and sets _curSelecttabIndex before any tree rows exist, so later
            // clicks read the right entry.
            SetTabVisble(null, null);

            //根据树形参数填充树形控件数据
            if (showOption.ShowType == 0)
            {
                //物料
                List<object> materialIds = showOption.MaterialIds;
                // With no ids, no rows are added and materialTreeDic stays empty, so ticking a box
                // copies nothing.
                if (ListUtils.IsEmpty(materialIds)) {
                    return;
                }

                FillMaterialTree(materialIds);

                DynamicObjectCollection materilEntryData = this.Model.GetEntityDataObject(this.MaterialEntry);
                // Example: an org row "Org_100" has parent "0", and the materials under it have
                // parent "Org_100". The key "Org_100" then lists those material rows as children.
                materialTreeDic = materilEntryData.GroupBy(p => (p["MParentRowId"]).ToString()).ToDictionary(d=>d.Key);


            }
            else
            {

                // Any ShowType other than 0 fills the BOM tree, but SetTabVisble only switches
                // tabs for 0 and 1.
                List<BomForwardSourceDynamicRow> bomExpandSource = showOption.BomExpandSource;

                // The query option may be null; FillBomTree then uses the defaults from
                // GetBomQueryOption.
                FillBomTree(showOption.BomQueryOption, bomExpandSource);

                DynamicObjectCollection bomEntryData = this.Model.GetEntityDataObject(this.BomEntry);
                // BOM children are found by looking up a row's BRowId among these BParentRowId
                // keys.
                materialTreeDic = bomEntryData.GroupBy(p => (p["BParentRowId"]).ToString()).ToDictionary(d => d.Key);

            }


        }

        /// <summary>
        /// The choose-material event name is handled the same way as a double-click on a
        /// non-placeholder row.
        /// </summary>
        public override void CustomEvents(CustomEventsArgs e)
        {
            base.CustomEvents(e);
            if (e.EventName.Equals(TreeByEntryShowOption.CONST_EVENT_CHOOSEMATERIAL))
            {
                FireChooseMaterialEeven();
            }
        }


        /// <summary>
        /// A single click reports the clicked row's material to the parent. The entry is chosen by
        /// _curSelecttabIndex, not by the clicked grid's key.
        /// </summary>
        public override void EntityRowClick(EntityRowClickEventArgs e)
        {
            base.EntityRowClick(e);
            FireMaterialChangeEven(e.Row);
            
        }

        /// <summary>
        /// Double-clicking the material placeholder row loads the next batch of ids; any other
        /// double-click, including one on a BOM row, fires the choose event with the checked
        /// materials.
        /// </summary>
        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {

            base.EntityRowDoubleClick(e);
            // The entity comes from the clicked grid's key; the placeholder check only applies
            // when that key is the material entry.
            var entry = View.BusinessInfo.GetEntity(e.Key);
            DynamicObjectCollection materilEntryData = this.Model.GetEntityDataObject(entry);
            // The placeholder is removed before the new batch is appended. If ids still remain,
            // the batch brings its own placeholder, which then sits at the end again.
            if (e.Key.Equals("FMaterialEntity", StringComparison.InvariantCultureIgnoreCase)
                && ((DynamicObject)materilEntryData[e.Row])["MRowId"].ToString().Equals("expandrow"))
            {


                //点开以展示更多

                //删除当前点开行
                materilEntryData.RemoveAt(e.Row);

                //计算需要添加的行
                List<DynamicObject> lstShowTreeRow = this.GetCurShowItems(showOption.MaterialIds, curShowIndex);
                // Rows are compared by MRowId through TreeViewRowCompare. Org and group rows
                // repeated by a later batch (the same "Org_" id) are skipped, and only their new
                // material rows are added.
                foreach (var showRow in lstShowTreeRow)
                {
                    if (!materilEntryData.Contains(showRow, new TreeViewRowCompare())) {
                        materilEntryData.Add(showRow);
                    }
                }
                // The data collection was changed directly, so the grid must be refreshed to show
                // the added rows.
                View.UpdateView("FMaterialEntity");

                // Regrouping is needed so that ticking an org or group row also reaches the
                // children added by this batch.
                materialTreeDic = materilEntryData.GroupBy(p => (p["MParentRowId"]).ToString()).ToDictionary(d => d.Key);

            } else
            {
                FireChooseMaterialEeven();
            }

        }

        /// <summary>
        /// 触发选中行变化事件
        /// </summary>
        public void FireMaterialChangeEven(int rowIndex)
        {
            string materialId = string.Empty;
            // Reads the same row index from whichever entry the active tab shows; an empty entry
            // returns without notifying the parent.
            if (_curSelecttabIndex == 0)
            {
                DynamicObjectCollection materilEntryData = this.Model.GetEntityDataObject(this.MaterialEntry);
                if (ListUtils.IsEmpty(materilEntryData))
                {
                    return;
                }
                materialId = materilEntryData[rowIndex]["MaterialId"].ToString();
            }
            else
            {
                DynamicObjectCollection bomEntryData =  this.Model.GetEntityDataObject(this.BomEntry);
                if (ListUtils.IsEmpty(bomEntryData))
                {
                    return;
                }
                materialId = bomEntryData[rowIndex]["BMaterialId"].ToString();
            }

            // Only a change of material is reported; clicking the same material again, or another
            // row holding the same id, sends nothing.
            if (!materialId.Equals(lastSelMaterialId))
            {
                lastSelMaterialId = materialId;
                (View.ParentFormView as IDynamicFormViewService).CustomEvents(TreeByEntryShowOption.CONST_EVENT_SELECTMATERIALCHANGE, TreeByEntryShowOption.CONST_EVENT_SELECTMATERIALCHANGE, lastSelMaterialId);
                View.SendDynamicFormAction(View.ParentFormView);
            }
        }

        /// <summary>
        /// 触发选中物料行事件
        /// </summary>
        public void FireChooseMaterialEeven()
        {
            string entryKey = string.Empty;
            // The active tab picks the entry key, which GetChooseMaterial compares against the
            // material entry key.
            if (_curSelecttabIndex == 0) {
                entryKey = MaterialEntry.Key;
            }
            else
            {
                entryKey = BomEntry.Key;
            }

            string materialIds = GetChooseMaterial(entryKey);
            // When no checked row has a positive material id, a message is shown and the parent
            // gets no event.
            if (string.IsNullOrWhiteSpace(materialIds)) {
                View.ShowMessage(ResManager.LoadKDString("请至少选择一个物料", "015065000002538", SubSystemType.MFG, new object[] { }));
                return;
            }

            //触发父窗口选中事件
            (View.ParentFormView as IDynamicFormViewService).CustomEvents(TreeByEntryShowOption.CONST_EVENT_CHOOSEMATERIAL, TreeByEntryShowOption.CONST_EVENT_CHOOSEMATERIAL,materialIds);
        }

        /// <summary>
        /// 获取选中的物料主键
        /// </summary>
        /// <returns>物料主键，多个使用英文逗号分割</returns>
        private string GetChooseMaterial(string entryKey)
        {
            // Returns an empty string when nothing qualifies, which FireChooseMaterialEeven treats
            // as no selection.
            string ids = string.Empty;
            List<string> lstMaterial = new List<string>();

            // Any key other than the material entry's key is treated as the BOM entry.
            if (StringUtils.EqualsIgnoreCase(entryKey, this.MaterialEntry.Key))
            {
                DynamicObjectCollection materilEntryData = this.Model.GetEntityDataObject(this.MaterialEntry);
                // Keeps checked rows with a material id above zero, in row order and with
                // duplicates kept. Example: checked rows holding 101, 0 and 101 give "101,101".
                lstMaterial = materilEntryData.Where(p => Convert.ToInt64(p["MaterialId"]) > 0 && p.GetDynamicObjectItemValue("MChoose", false))
                    .Select(p => p["MaterialId"].ToString()).ToList();
                if (!ListUtils.IsEmpty(lstMaterial))
                {
                    ids = string.Join(",", lstMaterial);
                }
            }
            else
            {
                DynamicObjectCollection bomEntryData = this.Model.GetEntityDataObject(this.BomEntry);
                lstMaterial = bomEntryData.Where(p => Convert.ToInt64(p["BMaterialId"]) > 0 && p.GetDynamicObjectItemValue("Bchoose", false))
                    .Select(p => p["BMaterialId"].ToString()).ToList();
                if (!ListUtils.IsEmpty(lstMaterial))
                {
                    ids = string.Join(",", lstMaterial);
                }
            }
            return ids;
        }


        /// <summary>
        /// 获取树视图参数设置
        /// </summary>
        protected void GetShowOption()
        {
            // The option is stored in the parent view's session under CONST_SESSION; if it is
            // absent or of another type, the cast yields null.
            showOption = View.ParentFormView.Session[TreeByEntryShowOption.CONST_SESSION] as TreeByEntryShowOption;
        }

        /// <summary>
        /// 填充物料树
        /// </summary>
        /// <param name="materialIds"></param>
        private void FillMaterialTree(IEnumerable<object> materialIds)
        {
            if (ListUtils.IsEmpty(materialIds))
            {
                return;
            }

            //分批获取物料
            curShowIndex = 0;
            // Loads only the first batch: the ids at positions 0 to 999 after the counter is
            // reset.
            List<DynamicObject> lstEntryData = GetCurShowItems(materialIds, curShowIndex);
            if (ListUtils.IsEmpty(lstEntryData))
            {
                return;
            }

            //填充物料树
            DynamicObjectCollection materilEntryData = this.Model.GetEntityDataObject(this.MaterialEntry);
            // The existing rows are cleared, so the tree is replaced rather than merged.
            materilEntryData.Clear();
            // Rows are appended in the order GetCurShowItems built them, so org rows come before
            // the groups and materials that refer to them.
            lstEntryData.ForEach(p =>
            {
                materilEntryData.Add(p);
            });

            //填充辅助数据
            DBServiceHelper.LoadReferenceObject(this.Context, materilEntryData.ToArray(), this.MaterialEntry.DynamicObjectType, false);
        }

        /// <summary>
        /// 填充BOM树
        /// </summary>
        /// <param name="bomExpandSource"></param>
        private void FillBomTree(MemBomExpandOption bomQueryOption, List<BomForwardSourceDynamicRow> bomExpandSource)
        {

            // With no sources, the BOM entry keeps whatever rows it already had.
            if (ListUtils.IsEmpty(bomExpandSource))
            {
                return;
            }

            // A missing caller option is replaced by the defaults in GetBomQueryOption.
            if (bomQueryOption == null) {
                bomQueryOption =  GetBomQueryOption();
            }

            //调用展BOM开服务
            List<DynamicObject> lstBom = new List<DynamicObject>();

            //名字
            List<BomForwardSourceDynamicRow> lstNameData = bomExpandSource.Where(p => p.BomId_Id <= 0).ToList();
            //物料+BOM
            List<BomForwardSourceDynamicRow> lstBomData = bomExpandSource.Where(p => p.BomId_Id > 0).ToList();

            // Sources are reordered before expansion: those with a BOM id above zero come first,
            // then those without, each keeping its original order.
            if (!ListUtils.IsEmpty(lstBomData))
            {
                lstBom.AddRange(lstBomData.Select(p => p.DataEntity));
            }

            if (!ListUtils.IsEmpty(lstNameData))
            {
                lstBom.AddRange(lstNameData.Select(p => p.DataEntity));
            }

            // The service result carries the expanded rows in its BomExpandResult collection; a
            // null result leaves the BOM entry untouched.
            DynamicObject retObj = BomExpandServiceHelper.ExpandBomForwardMen(this.View.Context, lstBom, bomQueryOption);

            if (retObj == null)
            {
                return;
            }

            DynamicObjectCollection expandResult = retObj["BomExpandResult"] as DynamicObjectCollection;

            //填充BOM树
            DynamicObjectCollection bomEntryData = this.Model.GetEntityDataObject(this.BomEntry);
            // Cleared only after a result arrives. Each expanded row then becomes one tree row, in
            // result order.
            bomEntryData.Clear();
            foreach (DynamicObject bomchildRow in expandResult)
            {
                DynamicObject bomTreeRow = CreateBomTreeRow(bomchildRow);
                bomEntryData.Add(bomTreeRow);
            }

            //填充辅助数据
            DBServiceHelper.LoadReferenceObject(this.Context, bomEntryData.ToArray(), this.BomEntry.DynamicObjectType, false);
        }

        /// <summary>
        /// 创建物料树节点的父级组织
        /// </summary>
        /// <param name="orgNode"></param>
        /// <returns></returns>
        private DynamicObject CreateOrgRow(TreeNode orgNode)
        {
            // Org rows are roots under "0" with row id "Org_" plus the org id, e.g. node id 100
            // gives "Org_100". OrgId needs a numeric node id.
            DynamicObject groupRow = new DynamicObject(MaterialEntry.DynamicObjectType);
            groupRow["MParentRowId"] = "0";
            groupRow["MRowId"] = "Org_" + orgNode.id.ToString();
            groupRow["OrgId"] = Convert.ToInt64(orgNode.id);
            groupRow["MShowText"] = orgNode.text;
            groupRow["MRowExpandType"] = 32;

            return groupRow;
        }

        /// <summary>
        /// 创建展开节点
        /// </summary>
        /// <returns></returns>
        private DynamicObject CreateExpandRow()
        {
            // The placeholder is a root with the fixed row id "expandrow", which is what
            // EntityRowDoubleClick looks for.
            DynamicObject groupRow = new DynamicObject(MaterialEntry.DynamicObjectType);
            groupRow["MParentRowId"] = "0";
            groupRow["MRowId"] = "expandrow";
            groupRow["OrgId"] = "0";
            groupRow["MShowText"] = ResManager.LoadKDString("点开以展示更多", "015065000003360", SubSystemType.MFG, new object[] { });
            groupRow["MRowExpandType"] = 64;

            return groupRow;
        }

        /// <summary>
        /// 创建物料树节点的父级分组
        /// </summary>
        /// <param name="groupNode"></param>
        private void CreateGroupRow(TreeNode groupNode, ref List<DynamicObject> lstEntryData)
        {
            // Group rows share the "Org_" prefix with org rows, so a group under org 100 gets
            // parent "Org_100". Recursion adds each group before its subgroups, depth first.
            DynamicObject groupRow = new DynamicObject(MaterialEntry.DynamicObjectType);
            groupRow["MParentRowId"] = "Org_" + groupNode.parentid; ;
            groupRow["MRowId"] = "Org_" + groupNode.id;
            groupRow["MShowText"] = groupNode.text;
            groupRow["MRowExpandType"] = 32;

            lstEntryData.Add(groupRow);


            if (!ListUtils.IsEmpty(groupNode.children))
            {
                foreach (var child in groupNode.children)
                {
                    CreateGroupRow(child, ref lstEntryData);
                }
            }
        }

        /// <summary>
        /// 创建物料树节点
        /// </summary>
        /// <param name="materialNode"></param>
        private DynamicObject CreateMaterialRow(TreeNode materialNode)
        {
            DynamicObject materialRow = new DynamicObject(MaterialEntry.DynamicObjectType);
            // The parent is "Org_" plus the node's parent id, which hangs the material under the
            // matching org or group row.
            materialRow["MParentRowId"] = "Org_" + materialNode.parentid.ToString();
            materialRow["MRowId"] = materialNode.id.ToString();

            // The numeric id is taken from the text after the first "m" in the node id. For
            // "m123", the start is 1 and the length is 3, which gives 123.
            string strIdWithT = materialNode.id.Substring(materialNode.id.IndexOf("m") + 1, materialNode.id.Length - 1);
            long materialId = Convert.ToInt64(strIdWithT);

            materialRow["MaterialId"] = materialId;
            materialRow["MMaterialId_Id"] = materialId;

            //处理名称，编码，规格
            string[] strText = materialNode.text.Split(new string[] { "$%$" }, StringSplitOptions.None);
            // The node text carries three parts split by "$%$". For example, "Bolt$%$B-01$%$M6"
            // sets the name Bolt, the number B-01 and the specification M6.
            materialRow["MShowText"] = strText[0];
            materialRow["Number"] = strText[1];
            materialRow["Specification"] = strText[2];

            return materialRow;
        }

        /// <summary>
        /// 创建BOM树节点
        /// </summary>
        /// <param name="bomChildRow"></param>
        /// <returns></returns>
        private DynamicObject CreateBomTreeRow(DynamicObject bomChildRow)
        {
            DynamicObject bomTreeRow = new DynamicObject(BomEntry.DynamicObjectType);
            // The generic row is assigned to a typed result view so its fields can be read as
            // properties.
            MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.BomExpandResult tempBomChildRow = bomChildRow;
            // Copying the parent entry id and row id lets the BParentRowId grouping link each
            // child to its parent row.
            bomTreeRow["BParentRowId"] = tempBomChildRow.ParentEntryId;
            bomTreeRow["BRowId"] = tempBomChildRow.RowId;
            bomTreeRow["BomId"] = tempBomChildRow.BomId_Id;
            bomTreeRow["BMaterialId"] = tempBomChildRow.MaterialId_Id;
            bomTreeRow["PMaterialId_Id"] = tempBomChildRow.MaterialId_Id;

            string strMaterial = string.Empty;
            // The display text is the material name in the user's locale, followed by the BOM
            // number in parentheses when there is a BOM, e.g. "Frame(B001)".
            if (tempBomChildRow.MaterialId != null)
            {
                strMaterial = tempBomChildRow.MaterialId.Name.ToString(Context.UserLocale);
            }

            if (tempBomChildRow.BomId != null)
            {
                string strBomNumber = tempBomChildRow.BomId.Number.ToString();
                bomTreeRow["BShowText"] = strMaterial + string.Format("({0})", strBomNumber);
            }
            else
            {
                bomTreeRow["BShowText"] = strMaterial;
            }

            return bomTreeRow;
        }

        /// <summary>
        /// 获取展BOM服务所需要的参数
        /// </summary>
        /// <returns></returns>
        private MemBomExpandOption GetBomQueryOption()
        {
            // Defaults: expand down to level 100, keep virtual materials and expand through them,
            // and use the Calculate type.
            MemBomExpandOption expandOption = new MemBomExpandOption();
            expandOption.ExpandLevelTo = 100;
            expandOption.DeleteVirtualMaterial = false;
            expandOption.ExpandVirtualMaterial = true;
            expandOption.BomExpandCalType = Enums.Enu_BomExpandCalType.Calculate;

            return expandOption;
        }

        /// <summary>
        /// 设置选中框
        /// </summary>
        /// <param name="dyObj"></param>
        /// <param name="obj"></param>
        private void SetMaterialCheckBox(DynamicObject dyObj, object obj)
        {
            DynamicObjectCollection materilEntryData = this.Model.GetEntityDataObject(this.MaterialEntry);
            // The rule passes the changed row; its new check value is copied to the row's
            // children.
            var chkValue = dyObj.GetDynamicObjectItemValue("MChoose", false);
            SetMaterialCheckBoxByParent(dyObj, chkValue);
        }

        /// <summary>
        /// 递归设置选中框
        /// </summary>
        /// <param name="rowData">数据行</param>
        /// <param name="checkValue">选中值</param>
        private void SetMaterialCheckBoxByParent(DynamicObject rowData,bool checkValue)
        {
            // Only the row's direct children are looked up here. A row that no other row names as
            // its parent, such as a material row, has no entry, so nothing is set.
            var rowId = rowData.GetDynamicObjectItemValue("MRowId", "");
            IGrouping<string, DynamicObject> listChildRow = null;
            if (materialTreeDic.TryGetValue(rowId, out listChildRow))
            {
                if (ListUtils.IsEmpty(listChildRow))
                {
                    return;
                }

                foreach (var childRow in listChildRow)
                {
                    // Each direct child's checkbox is written through the model using the parent's
                    // value.
                    View.Model.SetValue(materialCheckBox,childRow, checkValue);
                }
            }
        }

        /// <summary>
        /// 设置选中框
        /// </summary>
        /// <param name="dyObj"></param>
        /// <param name="obj"></param>
        private void SetBomCheckBox(DynamicObject dyObj, object obj)
        {
            DynamicObjectCollection bomEntryData = this.Model.GetEntityDataObject(this.BomEntry);
            var chkValue = dyObj.GetDynamicObjectItemValue("Bchoose", false);
            SetBomCheckBoxByParent(dyObj, chkValue);
        }

        /// <summary>
        /// 递归设置选中框
        /// </summary>
        /// <param name="rowData">数据行</param>
        /// <param name="checkValue">选中值</param>
        private void SetBomCheckBoxByParent(DynamicObject rowData, bool checkValue)
        {
            // The BOM counterpart: children are the rows whose BParentRowId equals this row's
            // BRowId.
            var rowId = rowData.GetDynamicObjectItemValue("BRowId", "");
            IGrouping<string, DynamicObject> listChildRow = null;
            if (materialTreeDic.TryGetValue(rowId, out listChildRow))
            {
                if (ListUtils.IsEmpty(listChildRow))
                {
                    return;
                }

                foreach (var childRow in listChildRow)
                {
                    View.Model.SetValue(bomCheckBox, childRow, checkValue);
                }
            }
        }

        //设置TAB显示
        private void SetTabVisble(DynamicObject dyObj, object obj)
        {
            var materialShowOption = View.LayoutInfo.GetControlAppearance("FTabMaterial");
            var bomShowOption = View.LayoutInfo.GetControlAppearance("FTabBom");
            
            // ShowType 0 shows the material tab and 1 shows the BOM tab. Any other value changes
            // no tab and leaves _curSelecttabIndex at its current value.
            switch (showOption.ShowType)
            {
                //物料label
                case 0:
                    View.StyleManager.SetVisible(materialShowOption, "ShowMore", true);
                    View.StyleManager.SetVisible(bomShowOption, "ShowMore", false);
                    _curSelecttabIndex = 0;
                    View.GetControl<TabControl>("FTab").SelectedIndex = 0;
                    break;
                //BOM
                case 1:
                    View.StyleManager.SetVisible(materialShowOption, "ShowMore", false);
                    View.StyleManager.SetVisible(bomShowOption, "ShowMore", true);                    
                    _curSelecttabIndex = 1;
                    View.GetControl<TabControl>("FTab").SelectedIndex = 1;
                    break;
            }
        }

        //设置单据体列可拖动
        private void SetColMovingAndResizing(string entityKey, JSONArray cols, bool allowMoveingAndResizing)
        {
            // Despite the variable name, this works on whichever grid the key names.
            var bomEntryGrid = View.GetControl<EntryGrid>(entityKey);
            // Calls a client-side grid method with the column list and the flag.
            bomEntryGrid.InvokeControlMethod("SetAllowMovingAndResizing", cols, allowMoveingAndResizing);
        }

        /// <summary>
        /// 循环获取新一批的数据
        /// </summary>
        /// <param name="materialIds">物料ID</param>
        /// <param name="curIndex">物料ID起始位</param>
        private List<DynamicObject> GetCurShowItems(IEnumerable<object> materialIds, int curIndex)
        {
            // Ids are handed out in batches of at most 1000. With 2500 ids, the calls load 0–999,
            // then 1000–1999, then 2000–2499. Only the first two batches get a placeholder row.
            var count = materialIds.Count();
            if (curIndex >= count)
            {
                return null;
            }
            // The skip uses the field curShowIndex, the same value the callers pass in as
            // curIndex.
            var curIds = materialIds.Skip(curShowIndex).Take(1000).ToList();
            // The counter moves forward before the service call, so the placeholder check below
            // compares against the ids loaded so far.
            curShowIndex += curIds.Count;
            MaterialTreeObject materialTreeObject = new MaterialTreeObject();
            materialTreeObject = MaterialTreeServiceHelper.GetMaterialTree(base.Context, curIds, 1);

            List<DynamicObject> lstEntryData = new List<DynamicObject>();
            // Rows are built as org rows first, then group rows depth first, then material rows.
            foreach (var orgNode in materialTreeObject.OrgNodes)
            {
                lstEntryData.Add(CreateOrgRow(orgNode));
            }

            foreach (TreeNode groupNode in materialTreeObject.GroupNodes)
            {
                CreateGroupRow(groupNode, ref lstEntryData);
            }

            foreach (var materialNoe in materialTreeObject.MaterialNodes)
            {
                lstEntryData.Add(CreateMaterialRow(materialNoe));
            }

            // The placeholder is added only while some ids are still unloaded.
            if (count > curShowIndex)
            {
                lstEntryData.Add(CreateExpandRow());
            }

            return lstEntryData;
        }

    }

    /// <summary>
    /// 树形算法比对器（根据父级ID）
    /// </summary>
    public class TreeViewRowCompare : IEqualityComparer<DynamicObject>
    {
        /// <summary>
        /// Two rows are equal when their MRowId matches, ignoring case; this is only used to skip
        /// rows that are already present when a batch is appended.
        /// </summary>
        public bool Equals(DynamicObject x, DynamicObject y)
        {
            var xId = x.GetDynamicObjectItemValue("MRowId", "");
            var yId = y.GetDynamicObjectItemValue("MRowId", "");
            return xId.Equals(yId, StringComparison.CurrentCultureIgnoreCase);

        }
        /// <summary>
        /// The hash is that of the MRowId text, the same field that Equals compares.
        /// </summary>
        public int GetHashCode(DynamicObject obj)
        {
            var objId = obj.GetDynamicObjectItemValue("MRowId", "");
            return objId.GetHashCode();
        }
    }
}
