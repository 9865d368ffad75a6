/*
 * Extends the DevExpress tree list with tri-state check boxes drawn as state images, keeping each
 * node's CheckState in a dictionary keyed by node Id rather than on the nodes. A pluggable builder
 * fills the tree from designer models and decides, per node, whether it can be focused and
 * toggled. Clicking a node's state image or pressing Space on the focused node toggles it through
 * SetCheckedNode. SetCheckedNode pushes the new state down to every descendant, then recomputes
 * each ancestor as Checked or Indeterminate, raising NodeCheckedChanged for each node it writes.
 * In radio mode, moving focus first clears all nodes with events muted.
 */
using System;
using System.Collections.Generic;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using System.Windows.Forms;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.Designer;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using System.Drawing;
using DevExpress.XtraTreeList.Nodes.Operations;
using DevExpress.XtraVerticalGrid;
using DevExpress.XtraEditors;

namespace Kingdee.BOS.WinForm.Ctrl
{
    public class KDTreeListElement : DevExpress.XtraTreeList.TreeList, IKDControl
    {
        #region 构造函数和私有变量
        /// <summary>
        /// Supplies the tree's content and the per-node enabled test used by focus, painting,
        /// keyboard and mouse handling; the parameterless constructor installs a TreeListBuilder
        /// that accepts every node.
        /// </summary>
        private ITreeListBuilder _treeListBuilder;
        /// <summary>
        /// State images built in the constructor, whose order fixes the indices used by
        /// RaiseGetStateImage: 0 normal box, 1 checked box, 2 inactive box with a gray inner
        /// square, 3 plain inactive box.
        /// </summary>
        private ImageList imageList1;
        /// <summary>
        /// Holds the SelectImageList present at construction so IsCheckBoxNode can restore it when
        /// check boxes are switched off.
        /// </summary>
        private object selectImageList;
        private bool _isCheckBoxNode = false;
        /// <summary>
        /// Check state per node Id; a node with no entry counts as Unchecked. Entries are only
        /// added or overwritten here, never removed.
        /// </summary>
        private Dictionary<int, CheckState> dctNodeState = new Dictionary<int, CheckState>();
        /// <summary>
        /// Delegate chain behind NodeCheckedChanged, read directly by OnNodeCheckedChanged.
        /// </summary>
        private NodeCheckedChangedHandler bs;

        # region 节点选择改变事件
        public class NodeCheckedChangedEventArgs : EventArgs
        {
            public NodeCheckedChangedEventArgs(TreeListNode node, CheckState state)
            {
                Node = node;
                Checked = state;
            }

            public TreeListNode Node { get; private set; }

            public CheckState Checked { get; private set; }
        }

        public delegate void NodeCheckedChangedHandler(object sender, NodeCheckedChangedEventArgs e);

        public event NodeCheckedChangedHandler NodeCheckedChanged
        {
            add
            {
                // Combines the handler into a snapshot and publishes it with CompareExchange; if
                // another thread changed bs in the meantime, the loop retries with the newer chain
                // so no subscription is lost and no lock is taken.
                NodeCheckedChangedHandler obj = this.bs;
                NodeCheckedChangedHandler seenHandlers;
                do
                {
                    seenHandlers = obj;
                    NodeCheckedChangedHandler combinedHandlers = (NodeCheckedChangedHandler)System.Delegate.Combine(seenHandlers, value);
                    obj = System.Threading.Interlocked.CompareExchange<NodeCheckedChangedHandler>(ref this.bs, combinedHandlers, seenHandlers);
                }
                while (obj != seenHandlers);
            }
            remove
            {
                // Same retry loop as add, but removing the handler; removing one that isn't
                // subscribed leaves the chain unchanged.
                NodeCheckedChangedHandler obj = this.bs;
                NodeCheckedChangedHandler currentHandlers;
                do
                {
                    currentHandlers = obj;
                    NodeCheckedChangedHandler remainingHandlers = (NodeCheckedChangedHandler)System.Delegate.Remove(currentHandlers, value);
                    obj = System.Threading.Interlocked.CompareExchange<NodeCheckedChangedHandler>(ref this.bs, remainingHandlers, currentHandlers);
                }
                while (obj != currentHandlers);
            }
        }

        /// <summary>
        /// Raises the event only while _bFireNodeCheckedChanged is true, which lets
        /// RaiseBeforeFocusNode reset states without notifying handlers.
        /// </summary>
        protected virtual void OnNodeCheckedChanged(NodeCheckedChangedEventArgs e)
        {
            if (bs != null && _bFireNodeCheckedChanged)
            {
                bs(this, e);
            }
        }
        # endregion

        public KDTreeListElement()
            : this(new TreeListBuilder())
        {
        }

        public KDTreeListElement(ITreeListBuilder treeListBuilder)
        {
            // Captured before anything changes it, so it can be restored when IsCheckBoxNode
            // becomes false.
            selectImageList = this.SelectImageList;
            imageList1 = new ImageList();
            imageList1.ColorDepth = ColorDepth.Depth32Bit;
            Bitmap tmpImage1 = new Bitmap(16, 16);
            Bitmap tmpImage2 = new Bitmap(16, 16);
            Bitmap rdoCheck = new Bitmap(16, 16);
            Bitmap rdoUnCheck = new Bitmap(16, 16);
            ControlPaint.DrawCheckBox(Graphics.FromImage(tmpImage1), 0, 0, tmpImage1.Width, tmpImage1.Height, ButtonState.Checked);
            ControlPaint.DrawCheckBox(Graphics.FromImage(tmpImage2), 0, 0, tmpImage2.Width, tmpImage2.Height, ButtonState.Normal);
            ControlPaint.DrawCheckBox(Graphics.FromImage(rdoUnCheck), 0, 0, rdoUnCheck.Width, rdoUnCheck.Height, ButtonState.Inactive);
            ControlPaint.DrawCheckBox(Graphics.FromImage(rdoCheck), 0, 0, rdoCheck.Width, rdoCheck.Height, ButtonState.Inactive);
            // Turns this inactive box into the indeterminate image: white interior, then a 5x5
            // gray square outlined at (5,5).
            Graphics.FromImage(rdoCheck).FillRectangle(new SolidBrush(Color.White), 2, 2, rdoCheck.Width - 4, rdoCheck.Height - 4);
            Graphics.FromImage(rdoCheck).DrawRectangle(new Pen(Color.Black), 5, 5, 5, 5);
            Graphics.FromImage(rdoCheck).FillRectangle(new SolidBrush(Color.LightGray), 5, 5, 5, 5);
            // The AddRange order, not the variable names, decides the indices: unchecked box
            // first, checked box second, the gray-square box third, the plain inactive box fourth.
            imageList1.Images.AddRange(new Bitmap[] { tmpImage2, tmpImage1, rdoCheck, rdoUnCheck });
            this._treeListBuilder = treeListBuilder;
        }

        /// <summary>
        /// 是否单选按钮样式
        /// </summary>
        public bool IsRadioChecked { get; set; }

        /// <summary>
        /// 是否选择框样式，不是选择框样式，前面不可选，不可设置选中
        /// </summary>
        public bool IsCheckBoxNode
        {
            get
            {
                return _isCheckBoxNode;
            }
            set
            {
                // The field is set before the try, so the property reports the new value even if
                // switching image lists fails, since the empty catch swallows any exception.
                _isCheckBoxNode = value;
                try
                {
                    if (_isCheckBoxNode)
                    {
                        // Turning check boxes on also calls InitData, which toggles the first
                        // child of the first root; setting true twice therefore flips that node
                        // back.
                        this.StateImageList = imageList1;
                        this.InitData();
                    }
                    else
                    {
                        // Turning them off hides the state images and restores the constructor's
                        // SelectImageList; the states stored in dctNodeState are kept.
                        this.StateImageList = null;
                        this.SelectImageList = selectImageList;
                    }
                }
                catch
                { }
            }
        }
# endregion

        # region 操作

        /// <summary>
        /// 设置树形控件的构造者
        /// </summary>
        /// <param name="treeListBuilder"></param>
        public void SetTreeListBuilder(ITreeListBuilder treeListBuilder)
        {
            // Replaces the builder without refilling the tree; later focus, paint and input checks
            // use the new IsEnabled.
            _treeListBuilder = treeListBuilder;
        }

        /// <summary>
        /// 构建树形控件
        /// </summary>
        /// <param name="model">数据实体</param>
        public virtual void BuildTreeList(IMetaDataDesignerModel model)
        {
            _treeListBuilder.FillTreeList(this, model);
        }

        /// <summary>
        /// 构建多个实体的树形控件
        /// </summary>
        /// <param name="models">数据实体集</param>
        /// <param name="entityPredicate">实体的筛选条件</param>
        /// <param name="fieldPredicate">字段的筛选条件</param>
        /// <param name="isNodeChecked">默认选中的节点规则</param>
        public virtual void BuildTreeListWithMultiModel(IMetaDataDesignerModel[] models, Func<Entity, bool> entityPredicate = null, Func<Field, bool> fieldPredicate = null, Func<TreeListNode, bool> isNodeChecked = null)
        {
            // Only builders implementing ITreeListBuilderEx can fill from several models; with any
            // other builder the tree is left as it is, yet the isNodeChecked pass below still runs
            // over the existing nodes.
            if (_treeListBuilder is ITreeListBuilderEx)
            {
                (_treeListBuilder as ITreeListBuilderEx).FillTreeListWithMultiModel(this, models, entityPredicate, fieldPredicate);
            }
            if (isNodeChecked != null)
            {
                // Every node matching isNodeChecked is set to Checked, so a node already checked
                // by an earlier parent cascade stays checked.
                TreeNodeCheckOperation operation = new TreeNodeCheckOperation(this, isNodeChecked);
                this.NodesIterator.DoOperation(operation);
            }
        }
        
        /// <summary>
        /// Hides the select images so only state images show, then toggles the first child of the
        /// first root node; any exception from indexing into the nodes or from the toggle is
        /// swallowed.
        /// </summary>
        private void InitData()
        {
            this.SelectImageList = null;
            try
            {
                this.SetCheckedNode(this.Nodes[0].Nodes[0]);
            }
            catch
            { }
        }

        /// <summary>
        /// Treats unknown Ids as Unchecked, so nodes never touched paint and toggle as unchecked.
        /// </summary>
        public CheckState GetCheckState(int nodeID)
        {
            if (dctNodeState.ContainsKey(nodeID))
            {
                return dctNodeState[nodeID];
            }
            return CheckState.Unchecked;
        }
        
        bool _bFireNodeCheckedChanged = true;

        /// <summary>
        /// Toggles a node: Unchecked or Indeterminate becomes Checked, Checked becomes Unchecked.
        /// For example, a parent shown Indeterminate because one of its two children is checked
        /// becomes Checked, and the cascade then checks both children.
        /// </summary>
        public void SetCheckedNode(TreeListNode node)
        {
            CheckState checkState = this.GetCheckState(node.Id);
            if (checkState == CheckState.Indeterminate
                || checkState == CheckState.Unchecked)
            {
                checkState = CheckState.Checked;
            }
            else
            {
                checkState = CheckState.Unchecked;
            }
            
            // BeginUpdate and EndUpdate batch the repaint so the tree redraws once, after all
            // descendants and ancestors are written.
            this.BeginUpdate();
            // The node is written before the parent pass so that SetCheckedParentNodes sees the
            // new state among the siblings.
            this.dctNodeState[node.Id] = checkState;
            this.OnNodeCheckedChanged(new NodeCheckedChangedEventArgs(node, checkState));
            this.SetCheckedChildNodes(node, checkState);
            #region 是否对父节点进行选择操作
            this.SetCheckedParentNodes(node, checkState);
            #endregion
            this.EndUpdate();
        }

        /// <summary>
        /// Sets an explicit state with the same cascade; unlike the toggle it can set Indeterminate
        /// directly, which then spreads to every descendant.
        /// </summary>
        public void SetCheckedNode(TreeListNode node, CheckState check)
        {
            this.BeginUpdate();
            this.dctNodeState[node.Id] = check;
            this.OnNodeCheckedChanged(new NodeCheckedChangedEventArgs(node, check));
            this.SetCheckedChildNodes(node, check);
            #region 是否对父节点进行选择操作
            this.SetCheckedParentNodes(node, check);
            #endregion
            this.EndUpdate();
        }

        /// <summary>
        /// Depth-first write of the same state to every descendant, raising the event for each one.
        /// </summary>
        private void SetCheckedChildNodes(TreeListNode node, CheckState check)
        {
            for (int i = 0; i < node.Nodes.Count; i++)
            {
                this.dctNodeState[node.Nodes[i].Id] = check;
                this.OnNodeCheckedChanged(new NodeCheckedChangedEventArgs(node.Nodes[i], check));
                this.SetCheckedChildNodes(node.Nodes[i], check);
            }
        }

        /// <summary>
        /// Walks up from node to the root. A parent takes check when all of its children, the node
        /// included, hold check, and Indeterminate otherwise. Example: children A Checked and B
        /// Unchecked; setting B Checked makes the parent Checked, but had A been Unchecked the
        /// parent would become Indeterminate.
        /// </summary>
        private void SetCheckedParentNodes(TreeListNode node, CheckState check)
        {
            if (node.ParentNode == null) return;
            bool b = false;
            CheckState state;
            for (int i = 0; i < node.ParentNode.Nodes.Count; i++)
            {
                if (!this.dctNodeState.ContainsKey(node.ParentNode.Nodes[i].Id))
                {
                    state = CheckState.Unchecked;
                }
                else
                {
                    state = this.dctNodeState[node.ParentNode.Nodes[i].Id];
                }
                if (!check.Equals(state))
                {
                    // b only ever goes from false to true here, because the loop stops at the
                    // first sibling that differs.
                    b = !b;
                    break;
                }
            }
            this.dctNodeState[node.ParentNode.Id] = b ? CheckState.Indeterminate : check;
            this.OnNodeCheckedChanged(new NodeCheckedChangedEventArgs(node.ParentNode, this.dctNodeState[node.ParentNode.Id]));
            // The original check, not the parent's computed state, is passed up, so an
            // Indeterminate parent differs from check and makes every higher ancestor
            // Indeterminate too.
            this.SetCheckedParentNodes(node.ParentNode, check);
        }
        # endregion

        #region 事件监听
        protected override void RaiseBeforeFocusNode(TreeListNode oldNode, TreeListNode node, ref bool canFocus)
        {
            // Base runs first, but its canFocus result is then overwritten by the builder check
            // below.
            base.RaiseBeforeFocusNode(oldNode, node, ref canFocus);
            //根据_treeListBuilder的IsEnabled方法判断当前节点是否可选
            canFocus = _treeListBuilder.IsEnabled<TreeListNode>().Invoke(node);
            // Events are muted while focus resets states, so handlers get no notifications from
            // this reset.
            _bFireNodeCheckedChanged = false;
            // In radio mode, before any enabled node gets focus, every root is set Unchecked, and
            // through the cascade every node is too, so a later toggle starts from an
            // all-unchecked tree.
            if (canFocus && IsRadioChecked)
            {
                foreach (TreeListNode item in this.Nodes)
                {
                    SetCheckedNode(item, CheckState.Unchecked);
                }
            }
            _bFireNodeCheckedChanged = true;
        }

        protected override void RaiseAfterFocusNode(TreeListNode node)
        {
            base.RaiseAfterFocusNode(node);

        }

        /// <summary>
        /// Paint callback that picks the state image from the stored CheckState; a node with no
        /// entry shows image 0, the plain box.
        /// </summary>
        protected override void RaiseGetStateImage(TreeListNode node, ref int nodeImageIndex)
        {
            base.RaiseGetStateImage(node, ref nodeImageIndex);
            //根据_treeListBuilder的IsEnabled方法判断当前节点是否可选
            nodeImageIndex = _treeListBuilder.IsEnabled<TreeListNode>().Invoke(node) ? 3 : 0;
            CheckState state = this.GetCheckState(node.Id);
            if (state == CheckState.Unchecked)
            {
                nodeImageIndex = 0;         //未选中
            }
            else if (state == CheckState.Checked)
            {
                nodeImageIndex = 1;         //完全选中
            }
            else if (state == CheckState.Indeterminate)
            {
                nodeImageIndex = 2;         //半选
            }
            else
            {
                nodeImageIndex = 3;
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Space toggles the focused node only when the builder enables it; base key handling
            // runs first.
            if (e.KeyData == Keys.Space && this.FocusedNode != null && _treeListBuilder.IsEnabled<TreeListNode>().Invoke(this.FocusedNode))
            {
                this.SetCheckedNode(this.FocusedNode);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
            {
                // Only a left click on an enabled node's state image toggles it; clicks elsewhere
                // get just the normal TreeList behaviour.
                TreeListHitInfo hitInfo = this.CalcHitInfo(new Point(e.X, e.Y));
                if (hitInfo.HitInfoType == HitInfoType.StateImage && _treeListBuilder.IsEnabled<TreeListNode>().Invoke(hitInfo.Node))
                {
                    SetCheckedNode(hitInfo.Node);
                }
            }
        }
        # endregion

        #region IKDControl 成员

        public void LoadSubConfig(JSONObject config)
        {
        }

        public Control GetControl()
        {
            return this;
        }

        #endregion

        #region IKDControl 成员

        public LocaleValue LocalText { get; set; }

        #endregion

    }

    #region Helper类
    /// <summary>
    /// Default builder: it fills nothing and reports every item as visible and enabled, so all
    /// nodes are focusable and checkable.
    /// </summary>
    public class TreeListBuilder : ITreeListBuilder
    {
        public virtual void FillTreeList(DevExpress.XtraTreeList.TreeList treeList, IMetaDataDesignerModel model)
        {
        }

        public virtual Func<T, bool> IsVisible<T>()
        {
            return (i => true);
        }

        public virtual Func<T, bool> IsEnabled<T>()
        {
            return (i => true);
        }
    }

    /// <summary>
    /// Node iterator operation that sets each node accepted by the predicate to Checked.
    /// </summary>
    public class TreeNodeCheckOperation : TreeListOperation
    {
        private Func<TreeListNode, bool> _isNodeChecked;
        private KDTreeListElement _tree;

        public TreeNodeCheckOperation(KDTreeListElement tree, Func<TreeListNode, bool> isNodeChecked)
        {
            this._tree = tree;
            this._isNodeChecked = isNodeChecked;
        }

        /// <summary>
        /// Called by NodesIterator for each node; nodes the predicate rejects are left as they are,
        /// not unchecked.
        /// </summary>
        public override void Execute(TreeListNode node)
        {
            if (_isNodeChecked(node))
            {
                _tree.SetCheckedNode(node, CheckState.Checked);
            }
        }
    }
    #endregion
}
