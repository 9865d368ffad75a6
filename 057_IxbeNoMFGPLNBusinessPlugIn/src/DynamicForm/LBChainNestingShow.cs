/*
 * Shows, as a tree in the FEntity grid, how materials in a chain of substitutions nest back into
 * one another. OnLoad takes a list of rows from the parent form's session. Rows whose Subsid ends
 * with "(Relation)" are indexed by child material number and by Subsid, and ShowChainNesting walks
 * them breadth-first from each plain row, then removes every branch that does not lead to a
 * searched material. When no plain row carries a child material, ShowParentChildNesting builds a
 * two-row parent and child loop instead. The findMtr and lstFindMtr fields carry state between
 * these steps, so the tree must be built before it is pruned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    /// <summary> 
    /// 替代物料链式展示套件嵌套环路展示表单
    /// </summary>
    [Description("低位码链式替代嵌套环路展示")]
    public class LBChainNestingShow : AbstractDynamicFormPlugIn
    {
        #region 属性
        /// <summary>
        /// 链式替代数据
        /// </summary>
        private List<DynamicObject> lstNestingData = new List<DynamicObject>();

        /// <summary>
        /// 父子物料缓存以加速查询
        /// </summary>
        private Dictionary<string, IGrouping<string, DynamicObject>> dicMtr = new Dictionary<string, IGrouping<string, DynamicObject>>();

        /// <summary>
        /// 套件缓存以加速查询
        /// </summary>
        private Dictionary<string, IGrouping<string, DynamicObject>> dicSUBGROPU = new Dictionary<string, IGrouping<string, DynamicObject>>();

        /// <summary>
        /// 链式展示实体
        /// </summary>
        private Entity chainEntry;

        /// <summary>
        /// 查找的物料
        /// </summary>
        private string findMtr = string.Empty;

        /// <summary>
        /// 查找的物料
        /// </summary>
        private List<string> lstFindMtr = new List<string>();

        #endregion 属性

        #region 重写方法
        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="e"></param>
        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The parent form passes its rows in the session under FormInputParam; if that value
            // is not a List<DynamicObject>, the as cast yields null and nothing is drawn.
            this.lstNestingData = MFGBillUtil.GetParentFormSession<object>(this.View, "FormInputParam") as List<DynamicObject>;
            if (ListUtils.IsEmpty(this.lstNestingData))
            {
                return;
            }

            this.ShowChainNesting();
        }

        /// <summary>
        /// 录入界面按钮点击事件
        /// </summary>
        /// <param name="e">事件</param>
        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            base.EntryBarItemClick(e);
            // Only the tbExpandAll button is handled here.
            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbExpandAll"))
            {
                this.ExpandedAllRows();
            }
        }

        /// <summary>
        /// 	双击列
        /// </summary>
        /// <param name="e">事件</param>
        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            base.EntityRowDoubleClick(e);
            // Column keys are compared case-insensitively by upper-casing both sides. The BOM
            // column and the kit column both pass their cell value to ShowBomEdit as a BOM id.
            if (e.ColKey.ToUpper() == "FBomId".ToUpper()) // BOM代码
            {
                long bomId = MFGBillUtil.GetValue<long>(this.View.Model, "FBomId", e.Row);
                this.ShowBomEdit(bomId);
            }
            else if (e.ColKey.ToUpper() == "FSubsId".ToUpper()) // 套件
            {
                long subsId = MFGBillUtil.GetValue<long>(this.View.Model, "FSubsId", e.Row);
                this.ShowBomEdit(subsId);
            }
        }

        /// <summary>
        ///  	执行导出之前执行。可用于执行业务逻辑处理，修改导出文件名，序列化传到前端的导出数据包等。
        /// </summary>
        /// <param name="e">事件</param>
        public override void BeforeEntityExport(BeforeEntityExportArgs e)
        {
            base.BeforeEntityExport(e);
            var export = new Dictionary<string, List<DynamicObject>>();

            // 导出需要重新构造序列化存储结构，导出时用
            Entity entryEntity = this.View.BusinessInfo.GetEntity("FEntity");
            // Rows are copied out of the grid's live collection into a plain list, so the export
            // gets the tree exactly as it is currently shown.
            DynamicObjectCollection dyRows = this.Model.GetEntityDataObject(entryEntity);
            var lstTreeItems = new List<DynamicObject>();
            if (!ListUtils.IsEmpty(dyRows))
            {
                foreach (DynamicObject erow in dyRows)
                {
                    lstTreeItems.Add(erow);
                }
            }

            export.Add("FEntity", lstTreeItems);
            e.DataSource = export;
            // Naming only FEntity in the key list makes the export read just this entity from
            // DataSource.
            e.ExportEntityKeyList = new List<string>() { "FEntity" };
        }
        #endregion 重写方法

        #region 自有方法
        /// <summary>
		/// 显示链式替代嵌套数据
		/// </summary>
		public void ShowChainNesting()
        {
            if (ListUtils.IsEmpty(this.lstNestingData))
            {
                return;
            }

            this.chainEntry = this.View.BusinessInfo.GetEntity("FEntity");

            // 关系
            var lstRelation = this.lstNestingData.Where(p => !string.IsNullOrWhiteSpace(p.GetDynamicValue<string>("Subsid"))
                                                  && p.GetDynamicValue<string>("Subsid").StringNullTrim().EndsWith("(Relation)")).ToList();
            // Rows whose Subsid ends with "(Relation)" are the links between materials; without
            // any of them there is no chain to show.
            if (ListUtils.IsEmpty(lstRelation))
            {
                return; // 非有效数据
            }

            // 其他行
            var othRows = this.lstNestingData.Except(lstRelation).ToList();

            // 获取第一个展示行
            var firstRow = othRows.FirstOrDefault(p => string.IsNullOrWhiteSpace(p.GetDynamicValue<string>("Subsid")) && p.GetDynamicValue<long>("SonMasterId_Id") > 0);
            // The root is the first plain row (blank Subsid) that has a child material. When no
            // such row exists, the data describes a parent and child loop, so it is drawn by
            // ShowParentChildNesting instead.
            if (firstRow == null)
            {
                // 是父项子项展示 SonMasterId_Id ==0
                this.ShowParentChildNesting();
                return;
            }
            else
            {
                // 缓存查找子项物料
                foreach (var orow in othRows)
                {
                    // lstFindMtr gathers the child material numbers of every plain row, the root
                    // included; RemoveNotNesttingNote later keeps only the branches that end at
                    // one of them.
                    if (orow.GetDynamicValue<long>("SonMasterId_Id") > 0)
                    {
                        this.lstFindMtr.Add((orow["SonMasterId"] as DynamicObject)["Number"].ToString());
                    }
                }
            }

            // Both lookups must exist before CreateTreeData runs, because it reads only these
            // dictionaries and never lstRelation.
            this.CreateDicCache(lstRelation);

            DynamicObjectCollection dyRows = this.Model.DataObject["Entity"] as DynamicObjectCollection;
            // The grid rows are rebuilt from scratch on each call.
            dyRows.Clear();

            // 展示的根节点，主1子1展开
            DynamicObject rootShowRow = this.CreateShowRowData(string.Empty, firstRow);
            // Only the root keeps its parent material, because CreateShowRowData copies the child
            // side only.
            rootShowRow["ParentMasterId"] = firstRow["ParentMasterId"];
            rootShowRow["ParentMasterId_Id"] = firstRow["ParentMasterId_Id"];
            // findMtr is the root's child material. CreateTreeData stops a chain as soon as a kit
            // group contains this material again, which is how a nesting loop is detected.
            this.findMtr = (firstRow["SonMasterId"] as DynamicObject)["Number"].ToString();
            dyRows.Add(rootShowRow);

            // 逐个生成需要层层展示的替代层
            HashSet<string> lstAllFindSubGroup = new HashSet<string>();
            foreach (var orow in othRows)
            {
                if (!firstRow.Equals(orow))
                {
                    long sonmasterId = orow.GetDynamicValue<long>("SonMasterId_Id");
                    if (sonmasterId > 0) // 只需要判断子项为物料的链式替代
                    {
                        DynamicObject showRow = this.CreateShowRowData(string.Empty, orow);

                        string subgroup = orow.GetDynamicValue<string>("Subsid").StringNullTrim();
                        // Each further plain row with a child material starts its own subtree. A
                        // non-blank Subsid is expanded only the first time it is met, so two rows
                        // of the same kit give one subtree. A blank Subsid always passes this
                        // check. The show row is built before the check, so a skipped row is
                        // simply discarded.
                        if (string.IsNullOrWhiteSpace(subgroup) || !lstAllFindSubGroup.Contains(subgroup))
                        {
                            // 替代组展示 套件去重复
                            lstAllFindSubGroup.Add(subgroup);

                            // 生成树形结构行 
                            this.CreateTreeData(dyRows, showRow);
                        }
                    }
                }
            }

            // Pruning must run before the loop below, because it reads the SonMasterId objects
            // that the loop clears.
            this.RemoveNotNesttingNote(dyRows);
            // The array is taken after pruning, so only the surviving rows get their references
            // loaded.
            DynamicObject[] arrayRows = dyRows.ToArray();
            foreach (var row in dyRows)
            {
                // 设置套件组编码
                this.SetBomGroupNo(row);

                // 置空无意义的关联
                row["ParentMasterId"] = null;
                // SetBomGroupNo has already read the BOM number, so the reference objects can be
                // dropped here. The _Id fields are kept, and LoadReferenceObject then loads the
                // references again for the rows in the array.
                row["SonMasterId"] = null;
                row["BomId"] = null;
            }

            // 加载关联属性哪怕为空
            DBServiceHelper.LoadReferenceObject(this.View.Context, arrayRows, dyRows.DynamicCollectionItemPropertyType, false);
        }

        /// <summary>
        /// 显示父项子项展示
        /// </summary>
        private void ShowParentChildNesting()
        {
            // 展示链式替代BOM链表，物料替代的是子项关系
            var firstRow = this.lstNestingData.Where(p => string.IsNullOrWhiteSpace(p.GetDynamicValue<string>("Subsid")) && !(p.GetDynamicValue<long>("SonMasterId_Id") > 0)).FirstOrDefault();
            // Here the start row is a plain row without a child material, and its parent material
            // becomes findMtr.
            if (firstRow == null)
            {
                return; // 非有效数据
            }

            DynamicObjectCollection dyRows = this.Model.DataObject["Entity"] as DynamicObjectCollection;
            dyRows.Clear();

            this.findMtr = (firstRow["ParentMasterId"] as DynamicObject)["Number"].ToString();
            // The root is the first row whose parent is that material (matched case-insensitively)
            // and which has a child material.
            var relationRow = this.lstNestingData.FirstOrDefault(p => Convert.ToString((p["ParentMasterId"] as DynamicObject)?["Number"]).EqualsIgnoreCase(this.findMtr) && p.GetDynamicValue<long>("SonMasterId_Id") > 0);

            if (relationRow == null)
            {
                return; // 非有效数据
            }

            // 展示的根节点，替代 父项-子项展开
            DynamicObject rootShowRow = this.CreateShowRowData(string.Empty, relationRow);
            rootShowRow["ParentMasterId"] = relationRow["ParentMasterId"];
            rootShowRow["ParentMasterId_Id"] = relationRow["ParentMasterId_Id"];
            dyRows.Add(rootShowRow);
            string rootRowId = rootShowRow.GetDynamicValue<string>("ROWID");

            // 展示最后一行为子项，父项为最后一个替代
            var lastRow = this.lstNestingData.FirstOrDefault(p => p.GetDynamicValue<long>("SonMasterId_Id") > 0 && (p["SonMasterId"] as DynamicObject)["Number"].ToString().EqualsIgnoreCase(this.findMtr));
            // The closing row is one that has findMtr as its child, so the two rows show the
            // material leading back to itself. When no such row exists, only the root is shown.
            if (lastRow == null)
            {
                return;
            }

            // It hangs under the root through rootRowId.
            DynamicObject lastShowRow = this.CreateShowRowData(rootRowId, lastRow);
            lastShowRow["ParentMasterId"] = lastRow["ParentMasterId"];
            lastShowRow["ParentMasterId_Id"] = lastRow["ParentMasterId_Id"];
            dyRows.Add(lastShowRow);
            this.findMtr = string.Empty;
        }

        /// <summary>
        /// 设置套件组编码
        /// </summary>
        /// <param name="rowData">行数据</param>
        private void SetBomGroupNo(DynamicObject rowData)
        {
            string subGroup = rowData.GetDynamicValue<string>("Subsid").StringNullTrim();
            if (string.IsNullOrWhiteSpace(subGroup))
            {
                return;
            }

            // With no BOM reference the number stays empty, so the result starts with the slash.
            var bomObj = rowData["BomId"] as DynamicObject;
            string bomNumber = string.Empty;
            if (bomObj != null)
            {
                bomNumber = bomObj["Number"].ToString().StringNullTrim();
            }

            // For example, Subsid "G-12 (Relation)" with BOM number B01: the text after the first
            // hyphen is "12 (Relation)", its part before the first parenthesis is "12 ", which
            // trims to "12", so BomGroupNo becomes "B01/12". Without a hyphen nothing is set;
            // without a parenthesis the whole trimmed tail is used.
            int index = subGroup.IndexOf("-");
            if (index < 0)
            {
                return;
            }

            string startStr = subGroup.Substring(index + 1);
            int index2 = startStr.IndexOf("(");
            if (index2 < 0)
            {
                rowData["BomGroupNo"] = bomNumber + "/" + startStr.StringNullTrim();
                return;
            }

            string id = startStr.Substring(0, index2);
            rowData["BomGroupNo"] = bomNumber + "/" + id.StringNullTrim();
        }

        /// <summary>
        /// 创建树形数据
        /// </summary>
        /// <param name="treeData">树形数据</param>
        /// <param name="rootRow">根节点数据</param>
        private void CreateTreeData(DynamicObjectCollection treeData, DynamicObject rootRow)
        {
            // 头部数据
            treeData.Add(rootRow);
            // Kit groups already expanded in this call. The check keeps the breadth-first walk
            // from looping forever when substitutions form a cycle. It is local to the call, so
            // separate subtrees can still show the same group.
            HashSet<string> lstAllFindSubGroup = new HashSet<string>();
            IGrouping<string, DynamicObject> find = null;
            Queue<DynamicObject> queue = new Queue<DynamicObject>();
            queue.Enqueue(rootRow);

            while (queue.Count > 0)
            {
                DynamicObject currentRow = queue.Dequeue();
                string parentROWId = currentRow.GetDynamicValue<string>("ROWID");
                string subGroup = currentRow.GetDynamicValue<string>("Subsid").StringNullTrim();
                string mtrNumber = (currentRow["SonMasterId"] as DynamicObject)["Number"].ToString();
                // The root is a plain row, so its Subsid gets the " (Relation)" suffix to find its
                // relation group. Queued rows are relation rows and already carry the suffix.
                if (currentRow.Equals(rootRow))
                {
                    subGroup += " (Relation)";
                }

                if (lstAllFindSubGroup.Contains(subGroup))
                {
                    continue;
                }

                lstAllFindSubGroup.Add(subGroup);

                // A group with no relation rows adds nothing.
                if (!this.dicSUBGROPU.TryGetValue(subGroup, out find))
                {
                    continue; // 未找到跳出本轮循环
                }

                // anySubNumber marks a group that contains the searched material findMtr, which
                // means the chain has come back to it.
                bool anySubNumber = find.Any(p => (p["SonMasterId"] as DynamicObject)["Number"].ToString().EqualsIgnoreCase(this.findMtr));
                foreach (DynamicObject row in find)
                {
                    string rowMtrNumebr = (row["SonMasterId"] as DynamicObject)["Number"].ToString();
                    // Rows for the current row's own material are skipped, so a material is not
                    // listed as substituting for itself.
                    if (mtrNumber.EqualsIgnoreCase(rowMtrNumebr)) // 相同物料不处理
                    {
                        continue;
                    }

                    DynamicObject showRow = this.CreateShowRowData(parentROWId, row);

                    // 展示
                    treeData.Add(showRow);
                    // Once the loop material is in this group, its rows are still listed but not
                    // expanded further.
                    if (anySubNumber)
                    {
                        continue;
                    }

                    // Every relation row whose child is this row's material is placed under it and
                    // queued, so its kit group is expanded in a later round.
                    List<DynamicObject> lstAddShowNote = this.FindChildRowsbyMtr(lstAllFindSubGroup, showRow);
                    foreach (var addrow in lstAddShowNote)
                    {
                        string parentRowId = showRow.GetDynamicValue<string>("ROWID");
                        DynamicObject addShowRow = this.CreateShowRowData(parentRowId, addrow);
                        treeData.Add(addShowRow);
                        queue.Enqueue(addShowRow);
                    }
                }

                // The break ends the whole walk, and any rows still queued stay unexpanded.
                if (anySubNumber)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// 查找子行
        /// </summary>
        /// <param name="lstAllFindSubGroup">查找过的套件</param>
        /// <param name="mtrParentRow">父项数据</param>
        /// <returns>树形展示的数据</returns>
        private List<DynamicObject> FindChildRowsbyMtr(HashSet<string> lstAllFindSubGroup, DynamicObject mtrParentRow)
        {
            List<DynamicObject> lstFindChildRows = new List<DynamicObject>();

            string mtrNumber = (mtrParentRow["SonMasterId"] as DynamicObject)["Number"].ToString();
            IGrouping<string, DynamicObject> subRelations = null;
            // dicMtr groups relation rows by child material number; a number that is not in it
            // yields an empty list.
            if (this.dicMtr.TryGetValue(mtrNumber, out subRelations))
            {
                lstFindChildRows = subRelations.ToList();
            }

            return lstFindChildRows;
        }

        /// <summary>
        /// 使用字典保存，替代构建过程的循环查询
        /// </summary>
        /// <param name="lstRelation">展示的数据行</param>
        private void CreateDicCache(List<DynamicObject> lstRelation)
        {
            // 用子项物料编码为键
            this.dicMtr = lstRelation.GroupBy(p => (p["SonMasterId"] as DynamicObject)["Number"].ToString()).ToDictionary(d => d.Key);
            // dicSUBGROPU groups the same relation rows by their raw Subsid, so a lookup must use
            // the exact text, including the "(Relation)" suffix. The dictionary above keys these
            // rows by child material number.
            this.dicSUBGROPU = lstRelation.GroupBy(p => p.GetDynamicValue<string>("Subsid")).ToDictionary(d => d.Key); // 套件替代
        }

        /// <summary>
        /// 创建一行展示数据
        /// </summary>
        /// <param name="parentRowId">父项ID</param>
        /// <param name="nestingRowData">单据体行数据</param>
        /// <returns>展示行数据</returns>
        private DynamicObject CreateShowRowData(string parentRowId, DynamicObject nestingRowData)
        {
            // The entity is resolved on first use, because ShowParentChildNesting can call this
            // before chainEntry is set.
            if (this.chainEntry == null)
            {
                this.chainEntry = this.View.BusinessInfo.GetEntity("FEntity");
            }

            DynamicObject rowData = new DynamicObject(this.chainEntry.DynamicObjectType);
            rowData["PARENTROWID"] = parentRowId;
            // Each shown row gets a fresh GUID as its ROWID, so one source row can appear as
            // several distinct tree nodes. PARENTROWID links a row to its parent and is empty for
            // a root.
            rowData["ROWID"] = Guid.NewGuid().ToString();
            rowData["GroupNo"] = nestingRowData["GroupNo"];
            rowData["SonMasterId"] = nestingRowData["SonMasterId"];
            rowData["SonMasterId_Id"] = nestingRowData["SonMasterId_Id"];
            rowData["BomId"] = nestingRowData["BomId"];
            rowData["BomId_Id"] = nestingRowData["BomId_Id"];
            rowData["Subsid"] = nestingRowData["Subsid"];
            return rowData;
        }

        /// <summary>
        /// 删除不在嵌套环上的节点
        /// </summary>
        /// <param name="lstTree">展示的所有替代</param>
        private void RemoveNotNesttingNote(DynamicObjectCollection lstTree)
        {
            if (ListUtils.IsEmpty(lstTree))
            {
                return;
            }

            List<DynamicObject> lstAllRows = lstTree.ToList();

            // 取出数据中的物料父项
            List<DynamicObject> lstParentMaterial = lstTree.Where(p => this.lstFindMtr.Contains((p["SonMasterId"] as DynamicObject)["Number"].ToString())).ToList();
            if (ListUtils.IsEmpty(lstParentMaterial))
            {
                return;
            }

            // 建id和行数据字典
            Dictionary<string, DynamicObject> dicIdRow = lstTree.ToDictionary(d => d["ROWID"].ToString());

            // 保存嵌套环的ROWID，只保存ID
            HashSet<string> lstNesttingRowId = new HashSet<string>();

            // 选择替代父项数据用于逐级查找
            foreach (DynamicObject parentRow in lstParentMaterial)
            {
                string parentRowId = parentRow["ROWID"].ToString();
                lstNesttingRowId.Add(parentRowId);

                // 取出父项ID，循环取父项，直到空为终点
                string parentID = parentRow["PARENTROWID"].ToString();
                while (!string.IsNullOrEmpty(parentID))
                {
                    DynamicObject parentRowData = null;
                    dicIdRow.TryGetValue(parentID, out parentRowData);
                    if (parentRowData == null)
                    {
                        // 切断
                        parentID = string.Empty;
                        continue;
                    }

                    lstNesttingRowId.Add(parentRowData["ROWID"].ToString());
                    parentID = parentRowData["PARENTROWID"].ToString();
                }
            }

            // Any row that is not on a path from a root to an end point is dropped. The surviving
            // rows keep their original order when they are put back.
            lstAllRows.RemoveAll(p => !lstNesttingRowId.Contains(p["ROWID"].ToString()));

            // 重新赋值集合
            lstTree.Clear();
            foreach (var row in lstAllRows)
            {
                lstTree.Add(row);
            }
        }

        /// <summary>
		/// 显示Bom修改界面
		/// </summary>
		/// <param name="bomId">BOMID</param>
		private void ShowBomEdit(long bomId)
        {
            Context ctx = base.Context;
            // The BOM view permission is checked before the id, so a user without rights sees the
            // warning even when the cell is empty.
            var permissionAuthResult = PermissionServiceHelper.FuncPermissionAuth(ctx, new BusinessObject
            {
                Id = "ENG_BOM"
            }, "6e44119a58cb4a8e86f6c385e14a17ad");

            if (!permissionAuthResult.Passed)
            {
                this.View.ShowWarnningMessage(ResManager.LoadKDString("当前用户没有物料清单的查看权限！", "015098000002919", SubSystemType.MFG));
                return;
            }

            // Zero means the row has no BOM, so nothing opens.
            if (bomId == 0)
            {
                return;
            }

            var showParameter = new BillShowParameter();
            showParameter.FormId = "ENG_BOM";
            // The BOM opens read-only, as a child of this page.
            showParameter.ParentPageId = base.View.PageId;
            showParameter.MultiSelect = false;
            showParameter.Status = OperationStatus.VIEW;
            showParameter.PKey = bomId.ToString();

            this.View.ShowForm(showParameter);
        }

        /// <summary>
        /// 展开所有行
        /// </summary>
        private void ExpandedAllRows()
        {
            TreeEntryGrid tree = this.View.GetControl<TreeEntryGrid>("FEntity");
            int rowCount = this.View.Model.GetEntryRowCount("FEntity");
            // Rows are expanded by index across all current rows; nothing happens when the grid
            // holds one row or none.
            if (rowCount > 1)
            {
                for (int i = 0; i < rowCount; i++)
                {
                    tree.ExpandedRow(i);
                }
            }
        }
        #endregion 自有方法
    }
}
