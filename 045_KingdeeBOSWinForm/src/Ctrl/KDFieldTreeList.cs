/*
 * A two-column tree (name and key) that shows the structure of a business object. LoadSubConfig,
 * or BuildTree when no columns exist yet, creates the columns. The caller then sets
 * ShowBusinessInfo, plus ShowLayoutInfo when IsShowOthers is on, and calls BuildTree. BuildTree
 * adds a root node for the form, one child per entity, and that entity's fields, with each node's
 * Tag set to the metadata element it stands for. The IsShow* flags decide which entities and
 * fields are filtered out. CurrentValue reads back the Tag of the focused node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Kingdee.BOS.Core.Metadata;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.WinForm.Ctrl
{
    public class KDFieldTreeList : KDTreeView
    {
        private BusinessInfo _businessInfo;
        private LayoutInfo _layoutInfo;

        /// <summary>
        /// The margin is only applied when the config gives a non-empty one.
        /// </summary>
        public override void LoadSubConfig(Kingdee.BOS.JSON.JSONObject config)
        {
            Padding margin = Utils.GetMargin(config);
            if (margin != Padding.Empty)
            {
                Margin = margin;
            }

            LoadColumns();
        }

        /// <summary>
        /// Options and columns are set between Begin and End calls, so the tree lays itself out
        /// once at the end instead of after each change.
        /// </summary>
        private void LoadColumns()
        {
            this.BeginUnboundLoad();
            this.BeginInit();
            OptionsBehavior.Editable = false;
            OptionsView.ShowFocusedFrame = false;
            OptionsBehavior.AutoChangeParent = false;
            OptionsBehavior.AutoNodeHeight = false;
            OptionsBehavior.CanCloneNodesOnDrop = true;
            OptionsBehavior.CloseEditorOnLostFocus = false;
            OptionsBehavior.DragNodes = false;
            OptionsBehavior.KeepSelectedOnClick = false;
            OptionsBehavior.ShowEditorOnMouseUp = false;
            OptionsBehavior.SmartMouseHover = false;
            OptionsView.ShowColumns = true;
            OptionsSelection.InvertSelection = true;
            // The columns are added in the order Name, Key, which matches the order of the value
            // arrays that BuildTree and AddField pass to AppendNode.
            TreeListColumn BOSName = new TreeListColumn();
            TreeListColumn Key = new TreeListColumn();
            this.Columns.AddRange(new TreeListColumn[] { BOSName, Key });

            BOSName.Caption = ResManager.LoadKDString("名称", "002427030007525",SubSystemType.WinForm,new object[0]);
            BOSName.FieldName = "Name";
            BOSName.Name = "colName";
            BOSName.Visible = true;
            BOSName.VisibleIndex = 0;
            BOSName.OptionsColumn.AllowEdit = false;
            BOSName.Width = 120;

            Key.Caption = ResManager.LoadKDString("标识", "002427030007528",SubSystemType.WinForm,new object[0]);
            Key.FieldName = "Key";
            Key.Name = "colKey";
            Key.Visible = true;
            Key.VisibleIndex = 1;
            Key.OptionsColumn.AllowEdit = false;
            Key.Width = 120;

            this.EndInit();
            this.EndUnboundLoad();
        }

        public Control GetControl()
        {
            return this;
        }

        public LocaleValue LocalText
        {
            get;
            set;
        }

        public bool IsShowListEntry
        {
            get;
            set;
        }

        public bool IsShowOthers
        {
            get;
            set;
        }

        public bool IsShowBaseDataPropertyField
        {
            get;
            set;
        }

        public bool IsShowNoneDataBaseField
        {
            get;
            set;
        }

        public bool IsShowBaseDataExtend
        {
            get;
            set;
        }

        /// <summary>
        /// 当前选择
        /// </summary>
        public object CurrentValue
        {
            get
            {
                // When no node is focused this throws. For the root node and the "Others" node it
                // returns null, because those nodes are appended without a tag.
                return this.FocusedNode.Tag;
            }
        }

        /// <summary>
        /// 业务对象
        /// </summary>
        public BusinessInfo ShowBusinessInfo
        {
            get
            {
                return this._businessInfo;
            }
            set
            {
                this._businessInfo = value;
            }
        }

        /// <summary>
        /// 布局对象
        /// </summary>
        public LayoutInfo ShowLayoutInfo
        {
            get
            {
                return this._layoutInfo;
            }
            set
            {
                this._layoutInfo = value;
            }
        }

        /// <summary>
        /// Does nothing until ShowBusinessInfo has been set.
        /// </summary>
        public void BuildTree()
        {
            if (_businessInfo == null)
            {
                return;
            }
            

            // Lets BuildTree work even when LoadSubConfig was never called.
            if (Columns.Count == 0)
            {
                LoadColumns();
            }

            // All nodes are cleared first, so each call rebuilds the tree from scratch.
            this.Nodes.Clear();
            this.BeginUnboundLoad();
            this.BeginInit();

            //添加主实体

            object[] temp = new object[] { _businessInfo.GetForm().Name.ToString(), _businessInfo.GetForm().Key };

            // The root node stores only the form's name and key and has no tag.
            TreeListNode tempTreeListNode = AppendNode(temp, null);


            //添加实体
            foreach (var item in _businessInfo.Entrys)
            {
                //如果不显示列表节点，且元素类型为列表类型
                if (this.IsShowListEntry == false && item.ElementType== 35)
                {
                    continue;
                }

                object[] nameOfEntity = new object[] { item.Name.ToString(), item.Key };
               
                // The entity itself becomes the tag, so CurrentValue returns it when this node is
                // focused.
                TreeListNode childTreeListNode = AppendNode(nameOfEntity, tempTreeListNode, item);
                
                AddField(item.Fields.ToList(), childTreeListNode);

                // Only the head entity is fully expanded; other entities stay collapsed under the
                // root.
                if (item is Kingdee.BOS.Core.Metadata.EntityElement.HeadEntity)
                {
                    childTreeListNode.ExpandAll();
                }
            }


            //添加其他（界面上的控件）
            if (this.IsShowOthers)
            {
                // IsShowOthers needs ShowLayoutInfo to be set, because _layoutInfo is read without
                // a null check. Only ControlAppearance entries are listed under this node.
                TreeListNode otherNode = AppendNode(new object[] { ResManager.LoadKDString("其他", "002427000001604",SubSystemType.WinForm, new object[0]) }, tempTreeListNode, null);
                var appearanceDatas = _layoutInfo.Appearances.Where(c => c is ControlAppearance);
                foreach (var item in appearanceDatas)
                {
                    AppendNode(new object[] { item.Caption.ToString(), item.Key }, otherNode, item);
                }
            }



            this.EndInit();
            this.EndUnboundLoad();
            // The root node is expanded after loading ends, so the entities are visible straight
            // away.
            if (Nodes.Count > 0)
            {
                Nodes[0].Expanded = true;
            }
        }

        /// <summary>
        /// Fields are filtered in this order: base-data property fields, fields with a blank
        /// FieldName, then standard invisible fields. The first filter that matches skips the
        /// field.
        /// </summary>
        private void AddField(List<Field> fields, TreeListNode entityNode)
        {
            foreach (var item in fields)
            {
                if (item !=null)
                {
                    //如果不显示基础资料属性字段，且字段基类为基础资料属性字段
                    if (this.IsShowBaseDataPropertyField == false && item is Kingdee.BOS.Core.Metadata.FieldElement.BaseDataPropertyField)
                    {
                        continue;
                    }
                    //如果不显示无FieldName的字段，且字段FieldName为空
                    if (this.IsShowNoneDataBaseField == false && item.FieldName.Trim().Length==0)
                    {
                        continue;
                    }
                    //如果是标准的不可见字段
                    if (item.IsStandardUnVisibleField(fields))
                    {
                        // This check is made against the same entity's field list and is not
                        // applied to the referenced fields added below.
                        continue;
                    }

                    // This node becomes the parent of any fields taken from the referenced object.
                    TreeListNode tempTreeList = AppendNode(new object[] { item.Name.ToString(), item.Key }, entityNode, item);

                    //是否显示基础资料引用的对象
                    if (this.IsShowBaseDataExtend && item is Kingdee.BOS.Core.Metadata.FieldElement.BaseDataField)
                    {
                        // The referenced form metadata is loaded for each base-data field. When it
                        // is null, the field is added without children.
                        Kingdee.BOS.Core.Metadata.FormMetadata formMetadata = (FormMetadata)MCacheManager.Instance.Load(((Kingdee.BOS.Core.Metadata.FieldElement.BaseDataField)item).LookUpObjectID, false);
                        if (formMetadata != null)
                        {


                            // BasePropertyField instances are always excluded. After that the same
                            // list-entry, property-field and blank-FieldName switches apply, but
                            // the standard-invisible check does not.
                            foreach (var tempAddField in formMetadata.BusinessInfo.GetFieldList().Where(p => !(p is BasePropertyField)))
                            {
                                //如果不显示列表节点，且元素类型为列表类型
                                if (this.IsShowListEntry == false && tempAddField.Entity.ElementType == 35)
                                {
                                    continue;
                                }
                                //如果不显示基础资料属性字段，且字段基类为基础资料属性字段
                                if (this.IsShowBaseDataPropertyField == false && tempAddField is Kingdee.BOS.Core.Metadata.FieldElement.BaseDataPropertyField)
                                {
                                    continue;
                                }
                                //如果不显示无FieldName的字段，且字段FieldName为空
                                if (this.IsShowNoneDataBaseField == false && tempAddField.FieldName.Trim().Length==0)
                                {
                                    continue;
                                }

                                // The referenced field is added as the tag, so CurrentValue gives
                                // that field rather than the base-data field above it.
                                AppendNode(new object[] {tempAddField.Name.ToString(), tempAddField.Key }, tempTreeList, tempAddField);
                            }
                        }
                    }
                }
            }
        }
    }
}
