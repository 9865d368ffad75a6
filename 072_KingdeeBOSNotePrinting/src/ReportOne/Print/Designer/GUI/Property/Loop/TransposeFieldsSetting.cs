/*
 * Runs a modal WinForms dialog for choosing an ordered list of fields from one data source to
 * transpose. The constructor fills the left tree with that source's fields from the data manager
 * and preloads the right list with the fields already in the given model. A left click on a
 * base-data or flex-group node lazily loads its subfields from form metadata. The arrow buttons
 * move leaf fields into, out of and within the list, and getModifiedModel turns the final list
 * order into a new TransposeDataModel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Loop;
using Kingdee.BOS.ServiceFacade.PelvaRa.Metadata;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using Field = Kingdee.BOS.Core.Metadata.FieldElement.Field;
using TreeNode = System.Windows.Forms.TreeNode;
using KDMessageBox = Kingdee.BOS.WinForm.KDMessageBox;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Loop
{
    public class TransposeFieldsSetting : System.Windows.Forms.Form
    {
        /// <summary>
        /// Supplies the data-source description and field list that LeftRightSelector shows in the
        /// tree.
        /// </summary>
        private ReportOne.Common.Data.IR1DataManager _dataManager;
        /// <summary>
        /// Data-source name, compared with the Name of each root tree node and passed to the data
        /// manager.
        /// </summary>
        private string _ds;
        /// <summary>
        /// Only read, to preload the list; edits are returned through a new model from
        /// getModifiedModel.
        /// </summary>
        private TransposeDataModel _transModel;
        private Button btnDeleteAll;
        private Button btnDelete;
        private Button btnSelect;
        private TreeView lstSupply;
        private ListBox selectedlist;
        private Label label2;
        private Label label1;
        private Button btnDownMove;
        private Button btnUpMove;
        private GroupBox groupBox1;
        private Button btnOK;
        private Button btnCancel;
        private System.ComponentModel.IContainer components = null;

        public TransposeFieldsSetting(ReportOne.Common.Data.IR1DataManager dm, string ds,
            TransposeDataModel model)
        {
            // Must run first, because LeftRightSelector uses the tree and list controls this call
            // creates.
            InitializeComponent();

            _dataManager = dm;
            _ds = ds;
            _transModel = model;

            LeftRightSelector();
        }

        /// <summary>
        /// Copies the list items into a new model in on-screen order, so index 0 is the top entry.
        /// An empty list leaves the transpose fields of the new model unset. ExceptZero is always
        /// false here, whatever the input model held.
        /// </summary>
        public TransposeDataModel getModifiedModel()
        {
            TransposeDataModel column_0 = new TransposeDataModel();
            ListBox.ObjectCollection column_1 = selectedlist.Items;
            if (column_1.Count > 0)
            {
                ReportOne.Common.Data.Field[] column_2 = new ReportOne.Common.Data.Field[column_1.Count];
                for (int column_3 = 0; column_3 < column_1.Count; column_3++)
                {
                    column_2[column_3] = (ReportOne.Common.Data.Field)column_1[column_3];
                }
                column_0.setTransposeFields(column_2);
            }
            column_0.setExceptZero(false);
            return column_0;
        }

        /// <summary>
        /// Internal accessor so other classes in the assembly can reach the right-hand list.
        /// </summary>
        internal ListBox getSelectedList()
        {
            return selectedlist;
        }

        internal TreeView getSupplyCtrl()
        {
            return lstSupply;
        }

        /// <summary>
        /// Builds the tree for _ds unless a root node with that Name already exists, then appends
        /// the model's existing fields to the list.
        /// </summary>
        private void LeftRightSelector()
        {
            var columnVar_0 = this.getSupplyCtrl();

            var columnVar_1 = false;
            foreach (TreeNode columnVarForeachArray0 in columnVar_0.Nodes)
            {
                if (columnVarForeachArray0.Name.Equals(this._ds))
                {
                    columnVar_1 = true;
                    break;
                }
            }
            if (!columnVar_1)
            {
                // Removes any other root so the tree holds just the one data-source node built
                // below.
                columnVar_0.Nodes.Clear();
                var dataext = _dataManager.GetDataExtend(_ds);
                var columnVar_2 = _dataManager.GetObject(_ds);
                var treeNode = new TreeNode(dataext.Alias);
                treeNode.Name = dataext.Name;
                treeNode.Expand();

                // The object from GetObject is cast with "as", so anything other than a List of
                // Field gives null, and AddDataNode then adds no children.
                AddDataNode(treeNode, columnVar_2 as List<ReportOne.Common.Data.Field>, null);
                columnVar_0.Nodes.Add(treeNode);
                columnVar_0.SelectedNode = treeNode;
            }

            // These items are added without the duplicate check that btnSelect_Click applies.
            ReportOne.Common.Data.Field[] columnVar_3 = _transModel.getTransposeFields();
            if (columnVar_3 != null)
            {
                for (int columnVar_4 = 0; columnVar_4 < columnVar_3.Length; columnVar_4++)
                {
                    getSelectedList().Items.Add(columnVar_3[columnVar_4]);
                }
            }
        }

        /// <summary>
        /// Internal entry point so outside callers can refresh the button states.
        /// </summary>
        internal void syncButton()
        {
            syncListViewButton();
        }

        /// <summary>
        /// Delete needs at least one selected item and DeleteAll needs a non-empty list; the up and
        /// down buttons are not touched.
        /// </summary>
        private void syncListViewButton()
        {
            if (selectedlist.SelectedItems.Count == 0)
            {
                btnDelete.Enabled = false;
            }
            else
            {
                btnDelete.Enabled = true;
            }
            if (selectedlist.Items.Count > 0)
            {
                btnDeleteAll.Enabled = true;
            }
            else
            {
                btnDeleteAll.Enabled = false;
            }
        }

        /// <summary>
        /// Loads subfields on demand. It acts only on left clicks on nodes whose Tag is a Field
        /// carrying a FieldObject, the kind AddDataNode gives a child or placeholder.
        /// </summary>
        protected void lstSupply_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
            {
                TreeView columnVar_0 = (TreeView)sender;
                TreeNode column_1 = columnVar_0.GetNodeAt(e.X, e.Y);
                columnVar_0.SelectedNode = column_1;
                ReportOne.Common.Data.Field column_2 = column_1.Tag as ReportOne.Common.Data.Field;
                if (column_2 != null && column_2.FieldObject != null)
                {
                    columnVar_0.BeginUpdate();
                    // Expansion runs only when the node has exactly one child, such as the loading
                    // placeholder. After a load the count changes, so a later click does not load
                    // again.
                    if (column_1.Nodes.Count == 1)
                    {
                        column_1.Nodes.Clear();
                        if (column_2.FieldObject is BaseDataField)
                        {
                            BaseDataField column_3 = column_2.FieldObject as BaseDataField;
                            if (column_3 != null)
                            {
                                // Looks up the metadata of the form that the base-data field
                                // points to.
                                FormMetadata column_4 = GetBaseDataFieldLinkInfo((BaseDataField)column_2.FieldObject);
                                // Multi-select base data adds only its name and number fields;
                                // other base data adds every field of the linked form.
                                if (column_3 is MulBaseDataField)
                                {
                                    if (column_3.NameProperty != null)
                                    {
                                        Field column_5 = column_4.BusinessInfo.GetField(column_3.NameProperty.Key);
                                        if (column_5 != null)
                                        {
                                            AddNode(column_1, column_2, column_5);
                                        }
                                    }
                                    if (column_3.NumberProperty != null)
                                    {
                                        Field column_6 = column_4.BusinessInfo.GetField(column_3.NumberProperty.Key);
                                        if (column_6 != null)
                                        {
                                            AddNode(column_1, column_2, column_6);
                                        }
                                    }
                                }
                                else
                                {
                                    foreach (Field column_7 in column_4.BusinessInfo.GetFieldList())
                                    {
                                        // Proxy fields are skipped and get no node.
                                        if (column_7 is ProxyField)
                                        {
                                        }
                                        else
                                            AddNode(column_1, column_2, column_7);
                                    }
                                }
                            }
                        }
                        else if (column_2.FieldObject is RelatedFlexGroupField)
                        {
                            RelatedFlexGroupField column_8 = column_2.FieldObject as RelatedFlexGroupField;
                            var column_9 = column_8.RelateFlexBusinessInfo.GetFieldList();
                            if (column_9 != null && column_9.Count > 0)
                            {
                                var field_list = new List<Field>();
                                // Drops the field whose key is "FOPCODE" from the flex group's
                                // field list.
                                field_list = column_9.Where(p => !p.Key.Equals("FOPCODE")).ToList();

                                // Adds one "combined value" node that keeps the parent's plain
                                // Name, ahead of the per-field nodes.
                                ReportOne.Common.Data.Field column_10 = ReportOne.Common.Data.Field.ValueOf(string.Format("{0}", column_2.Name),
                                    string.Format(ResManager.LoadKDString("{0}组合值","002479030026450", SubSystemType.BOS), column_2.Alias.ToString()));
                                var column_11 = new TreeNode(column_10.GetAliasName());
                                column_11.Tag = column_10;
                                column_1.Nodes.Add(column_11);
                                foreach (Field column_7 in field_list)
                                {
                                    AddNode(column_1, column_2, column_7);
                                }
                            }
                        }
                    }
                    // Pairs with BeginUpdate above so the tree repaints once after the nodes
                    // change.
                    columnVar_0.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Adds the selected tree node's field to the list after three checks, and each failure
        /// shows a message box.
        /// </summary>
        private void btnSelect_Click(object sender, EventArgs e)
        {
            // An empty tree has nothing to select.
            if (getSupplyCtrl().GetNodeCount(false) <= 0)
            {
                return;
            }
            ReportOne.Common.Data.Field column_0 = getSupplyCtrl().SelectedNode.Tag as ReportOne.Common.Data.Field;
            // Nodes without a Field tag, such as the loading placeholder, are rejected.
            if (column_0 == null)
            {
                KDMessageBox.Show(ResManager.LoadKDString("请选择字段节点。", "002479030015196", SubSystemType.BOS), ResManager.LoadKDString("Contoso提示", "002479030015004", SubSystemType.BOS));
                return;
            }
            else if (column_0.FieldObject != null)
            {
                KDMessageBox.Show(ResManager.LoadKDString("您选择的节点不是字段, 请重新选择。", "002479030015199", SubSystemType.BOS), ResManager.LoadKDString("Contoso提示", "002479030015004", SubSystemType.BOS));
                return;
            }
            foreach (Object columnVar_0 in selectedlist.Items)
            {
                ReportOne.Common.Data.Field column_2 = (ReportOne.Common.Data.Field)columnVar_0;
                // Duplicates are found by comparing ToString values, not references, so picking
                // the same node twice is refused.
                if (column_2.ToString() == column_0.ToString())
                {
                    KDMessageBox.Show(ResManager.LoadKDString("不能重复选择。", "002479030015202", SubSystemType.BOS), ResManager.LoadKDString("Contoso提示", "002479030015004", SubSystemType.BOS));
                    return;
                }
            }
            selectedlist.Items.Add(column_0);
            syncListViewButton();
        }

        /// <summary>
        /// Removes every selected entry after a yes/no confirmation.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (selectedlist.SelectedItems.Count <= 0)
            {
                return;
            }
            if (KDMessageBox.Show(ResManager.LoadKDString("确实要删除所选内容吗？", "002479030015109", SubSystemType.BOS),
                    ResManager.LoadKDString("Contoso提示", "002479030015004", SubSystemType.BOS), MessageBoxButtons.YesNo) == DialogResult.No)
            {
                return;
            }
            // The selected items are copied into an array first, because removing from Items while
            // enumerating SelectedItems would change the collection being read.
            Object[] arrayToRemove = new Object[selectedlist.SelectedItems.Count];
            Int32 i = 0;
            foreach (Object item in selectedlist.SelectedItems)
            {
                arrayToRemove[i++] = item;
            }
            foreach (Object itemToRemove in arrayToRemove)
            {
                selectedlist.Items.Remove(itemToRemove);
            }
            syncListViewButton();
        }

        /// <summary>
        /// Empties the list after the same confirmation prompt that btnDelete_Click uses.
        /// </summary>
        private void btnDeleteAll_Click(object sender, EventArgs e)
        {
            if (selectedlist.Items.Count <= 0)
            {
                return;
            }
            if (KDMessageBox.Show(ResManager.LoadKDString("确实要删除所选内容吗？", "002479030015109", SubSystemType.BOS), ResManager.LoadKDString("Contoso提示", "002479030015004", SubSystemType.BOS),
                MessageBoxButtons.YesNo) == DialogResult.No)
            {
                return;
            }
            selectedlist.Items.Clear();
            syncListViewButton();
        }

        /// <summary>
        /// Swaps the first selected entry with the one above it. For example, index 2 is removed
        /// and reinserted at 1, and index 0 stays put.
        /// </summary>
        private void btnUpMove_Click(object sender, EventArgs e)
        {
            if (selectedlist.SelectedItems.Count <= 0)
            {
                return;
            }
            int column_0 = selectedlist.SelectedIndices[0];
            if (column_0 > 0)
            {
                object column_1 = selectedlist.SelectedItems[0];
                selectedlist.Items.RemoveAt(column_0);
                selectedlist.Items.Insert(column_0 - 1, column_1);
                // Reselects the moved item so repeated clicks keep moving the same entry.
                selectedlist.SelectedItem = column_1;
            }
        }

        /// <summary>
        /// Mirror of btnUpMove_Click. With 3 items, index 2 is the last slot and does not move.
        /// </summary>
        private void btnDownMove_Click(object sender, EventArgs e)
        {
            if (selectedlist.SelectedItems.Count <= 0)
            {
                return;
            }
            int column_0 = selectedlist.SelectedIndices[0];
            if (column_0 < selectedlist.Items.Count - 1)
            {
                object column_1 = selectedlist.SelectedItems[0];
                selectedlist.Items.RemoveAt(column_0);
                selectedlist.Items.Insert(column_0 + 1, column_1);
                selectedlist.SelectedItem = column_1;
            }
        }

        private void selectedlist_SelectedIndexChanged(object sender, EventArgs e)
        {
            syncListViewButton();
        }

        /// <summary>
        /// Creates a child node under sNode with a dotted name and alias built from the parent
        /// field. A parent named F1 and a key of FNumber give the name "F1.FNumber".
        /// </summary>
        protected void AddNode(TreeNode sNode, ReportOne.Common.Data.Field parentField, Field refField)
        {
            Kingdee.BOS.NotePrinting.ReportOne.Common.Data.Field column_3 = ReportOne.Common.Data.Field.ValueOf(
                string.Format("{0}.{1}", parentField.Name, refField.Key),
                string.Format("{0}.{1}", parentField.Alias.ToString(), refField.Name.ToString()));
            // Flags decimal fields through IsDecimal on the new Field.
            if (refField is DecimalField)
            {
                column_3.IsDecimal = true;
            }
            TreeNode column_4 = new TreeNode(column_3.GetAliasName());
            column_4.Tag = column_3;
            sNode.Nodes.Add(column_4);
        }

        /// <summary>
        /// Returns null when the field has no LookUpObject or its FormId is null or empty.
        /// Otherwise it asks a new metadata service proxy for the linked form's metadata.
        /// </summary>
        protected FormMetadata GetBaseDataFieldLinkInfo(BaseDataField baseDataField)
        {
            FormMetadata columnVar_0 = null;
            string columnVar_1 = null;
            if (baseDataField.LookUpObject != null)
            {
                columnVar_1 = baseDataField.LookUpObject.FormId;
            }
            if (!string.IsNullOrEmpty(columnVar_1))
            {
                MetadataServiceV9Proxy column_2 = new MetadataServiceV9Proxy();
                columnVar_0 = column_2.GetFormMetadata(columnVar_1, true);
            }
            return columnVar_0;
        }

        /// <summary>
        /// Builds one tree level under parentNode, and does nothing when fields is null.
        /// </summary>
        public void AddDataNode(TreeNode parentNode, List<ReportOne.Common.Data.Field> fields, Icon fieldIcon)
        {
            if (fields == null) return;

            // A name without a dot counts as a top-level field; dotted names are shown only as
            // children.
            List<ReportOne.Common.Data.Field> rootFields =
                fields.Where(p => !p.Name.Contains(".")).ToList();
            foreach (ReportOne.Common.Data.Field column_0 in rootFields)
            {
                // Null entries and fields that have EntityFields get no node.
                if (column_0 is null
                    || column_0.EntityFields != null) continue;
                TreeNode rootNode = new TreeNode(column_0.GetAliasName());
                rootNode.Tag = column_0;
                if (column_0.FieldObject != null)
                {
                    // Attaches any field whose name contains this root's name followed by a dot.
                    var childFields = fields.Where(p => p.Name.Contains(column_0.Name + "."))
                        .ToList();
                    foreach (ReportOne.Common.Data.Field fchild in childFields)
                    {
                        TreeNode nodef = new TreeNode(fchild.GetAliasName());
                        nodef.Tag = fchild;
                        rootNode.Nodes.Add(nodef);
                    }
                    // With no children found, a loading placeholder gives the node one child. The
                    // node can then show as expandable, and that single child is what
                    // lstSupply_NodeMouseClick checks before loading.
                    if (rootNode.GetNodeCount(false) == 0)
                    {
                        TreeNode nodef = new TreeNode(ResManager.LoadKDString("正在读取数据...","002479030015100", SubSystemType.BOS));
                        rootNode.Nodes.Add(nodef);
                    }
                }
                parentNode.Nodes.Add(rootNode);
            }
        }

        /// <summary>
        /// Sets the Cancel result before closing so the caller can tell the dialog was dismissed.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Sets the OK result before closing; reading the choice is left to getModifiedModel.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Releases the components container when disposing, then lets the base Form dispose its
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out the controls and wires each button and list event to the handlers
        /// above. The "-&gt;", "&lt;-" and "&lt;&lt;" buttons add, remove and clear, and the arrow
        /// buttons reorder the list.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnDownMove = new System.Windows.Forms.Button();
            this.btnDeleteAll = new System.Windows.Forms.Button();
            this.btnUpMove = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.btnSelect = new System.Windows.Forms.Button();
            this.lstSupply = new System.Windows.Forms.TreeView();
            this.selectedlist = new System.Windows.Forms.ListBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // btnDownMove
            this.btnDownMove.Location = new System.Drawing.Point(416, 15);
            this.btnDownMove.Name = "btnDownMove";
            this.btnDownMove.Size = new System.Drawing.Size(25, 24);
            this.btnDownMove.TabIndex = 18;
            this.btnDownMove.Text = "↓";
            this.btnDownMove.UseVisualStyleBackColor = true;
            this.btnDownMove.Click += new System.EventHandler(this.btnDownMove_Click);
            // btnDeleteAll
            this.btnDeleteAll.Location = new System.Drawing.Point(213, 199);
            this.btnDeleteAll.Name = "btnDeleteAll";
            this.btnDeleteAll.Size = new System.Drawing.Size(28, 26);
            this.btnDeleteAll.TabIndex = 21;
            this.btnDeleteAll.Text = "<<";
            this.btnDeleteAll.UseVisualStyleBackColor = true;
            this.btnDeleteAll.Click += new System.EventHandler(this.btnDeleteAll_Click);
            // btnUpMove
            this.btnUpMove.Location = new System.Drawing.Point(388, 15);
            this.btnUpMove.Name = "btnUpMove";
            this.btnUpMove.Size = new System.Drawing.Size(25, 24);
            this.btnUpMove.TabIndex = 19;
            this.btnUpMove.Text = "↑";
            this.btnUpMove.UseVisualStyleBackColor = true;
            this.btnUpMove.Click += new System.EventHandler(this.btnUpMove_Click);
            // btnDelete
            this.btnDelete.Location = new System.Drawing.Point(213, 173);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(28, 26);
            this.btnDelete.TabIndex = 22;
            this.btnDelete.Text = "<-";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // btnSelect
            this.btnSelect.Location = new System.Drawing.Point(213, 103);
            this.btnSelect.Name = "btnSelect";
            this.btnSelect.Size = new System.Drawing.Size(28, 26);
            this.btnSelect.TabIndex = 20;
            this.btnSelect.Text = "->";
            this.btnSelect.UseVisualStyleBackColor = true;
            this.btnSelect.Click += new System.EventHandler(this.btnSelect_Click);
            // lstSupply
            this.lstSupply.Location = new System.Drawing.Point(12, 41);
            this.lstSupply.Name = "lstSupply";
            this.lstSupply.Size = new System.Drawing.Size(198, 280);
            this.lstSupply.TabIndex = 18;
            this.lstSupply.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.lstSupply_NodeMouseClick);
            // selectedlist
            this.selectedlist.ItemHeight = 12;
            this.selectedlist.Location = new System.Drawing.Point(244, 41);
            this.selectedlist.Name = "selectedlist";
            this.selectedlist.Size = new System.Drawing.Size(198, 280);
            this.selectedlist.TabIndex = 19;
            this.selectedlist.SelectedIndexChanged += new System.EventHandler(this.selectedlist_SelectedIndexChanged);
            // label2
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(242, 21);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(89, 12);
            this.label2.TabIndex = 17;
            this.label2.Text = ResManager.LoadKDString("用于转置的字段", "002425000001323", SubSystemType.BOS);
            // label1
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(11, 21);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(89, 12);
            this.label1.TabIndex = 16;
            this.label1.Text = ResManager.LoadKDString("数据源所有字段", "002425000001324", SubSystemType.BOS);
            // groupBox1
            this.groupBox1.Controls.Add(this.btnDownMove);
            this.groupBox1.Controls.Add(this.btnSelect);
            this.groupBox1.Controls.Add(this.btnDeleteAll);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.btnUpMove);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.btnDelete);
            this.groupBox1.Controls.Add(this.selectedlist);
            this.groupBox1.Controls.Add(this.lstSupply);
            this.groupBox1.Location = new System.Drawing.Point(9, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(460, 337);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            // btnOK
            this.btnOK.Location = new System.Drawing.Point(283, 364);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = ResManager.LoadKDString("确 定", "002425000001325", SubSystemType.BOS);
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // btnCancel
            this.btnCancel.Location = new System.Drawing.Point(375, 364);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = ResManager.LoadKDString("取 消", "002425000001326", SubSystemType.BOS);
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // TransposeFieldsSetting
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(479, 399);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.groupBox1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TransposeFieldsSetting";
            this.Text = ResManager.LoadKDString("数据源转置", "002425000001327", SubSystemType.BOS);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
