/*
 * Sets up a read-only, single-column tree in LoadSubConfig, with no headers, grid lines, indicator
 * or focus frame. It applies any non-empty margin from the config, which is the only value read
 * from it. The tree is then filled with a fixed localized sample: one root node with two child
 * nodes, all expanded.
 */
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Kingdee.BOS.WinForm.Ctrl
{
    public class KDTreeView : DevExpress.XtraTreeList.TreeList, IKDControl
    {
        public virtual void LoadSubConfig(JSONObject config)
        {
            // The Begin calls here are matched by EndInit and EndUnboundLoad at the end of the
            // method, so updates are deferred while the column and nodes are added.
            this.BeginUnboundLoad();
            ((ISupportInitialize)this).BeginInit();
            this.OptionsBehavior.AutoPopulateColumns = false;
            this.OptionsBehavior.Editable = false;
            this.OptionsView.ShowFocusedFrame = false;
            this.OptionsView.ShowColumns = false;
            this.OptionsView.ShowHorzLines = false;
            this.OptionsView.ShowIndicator = false;
            this.OptionsView.ShowVertLines = false;
            this.OptionsSelection.InvertSelection = true;
            Padding margin = Utils.GetMargin(config);
            if (margin != Padding.Empty)
            {
                this.Margin = margin;
            }

            // The column is added before any node, so the single value passed to each AppendNode
            // fills this column by position.
            TreeListColumn col = new TreeListColumn();
            this.Columns.AddRange(new TreeListColumn[] { col });

            TreeListNode node0 = this.AppendNode(new object[] { ResManager.LoadKDString("根节点", "002427030007516", SubSystemType.BOS) }, null);
            TreeListNode node1 = this.AppendNode(new object[] { ResManager.LoadKDString("节点1", "002427030007519", SubSystemType.BOS) }, node0);
            node1.ExpandAll();
            TreeListNode node2 = this.AppendNode(new object[] { ResManager.LoadKDString("节点2", "002427030007522", SubSystemType.BOS) }, node0);
            node2.ExpandAll();
            node0.ExpandAll();
            col.Caption = "treeListColumn1";
            col.FieldName = "treeListColumn1";
            col.Name = "treeListColumn1";
            col.VisibleIndex = 0;
            ((ISupportInitialize)this).EndInit();
            this.EndUnboundLoad();
        }

        public System.Windows.Forms.Control GetControl()
        {
            return this;
        }

        public LocaleValue LocalText { get; set; }
    }
}
