/*
 * Describes how an entity is shown: paging and sequence settings, the paging bar's buttons, and a
 * layout for the entity's own fields. ReSortSeqField renumbers the model's rows for the linked
 * entity. CreateSysInnerColumns and InsertSysColValue are paired hooks that subclasses fill in
 * step. CreateHiddenColumn and GetDecimalControlFields help those subclasses build hidden columns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.BarElement;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.EntityElement
{
    /// <summary>
    /// 实体的外观：单据头、子单据头、单据体在界面上的控件；
    /// 实体下各字段的外观放在它自己的布局 Layoutinfo 里
    /// </summary>
    [Serializable]
    public class EntityAppearance : ControlAppearance
    {
        private LayoutInfo _layoutinfo;

        public EntityAppearance()
            : this("")
        {
        }

        public EntityAppearance(string key)
            : base(key)
        {
            // The layout takes the same key as the appearance, and PageButtons starts empty so
            // callers can add buttons without a null check.
            this._layoutinfo = new LayoutInfo(key);
            this.PageButtons = new List<BarItem>();
        }

        /// <summary>外观对应的实体（运行时由表单元数据关联）</summary>
        public Entity Entity { get; set; }

        /// <summary>实体下字段与控件的布局</summary>
        public LayoutInfo Layoutinfo
        {
            get { return this._layoutinfo; }
            set { this._layoutinfo = value; }
        }

        /// <summary>是否分页显示</summary>
        [SimpleProperty]
        [DefaultValue(false)]
        public bool IsSplitPage { get; set; }

        /// <summary>是否显示序号列</summary>
        [SimpleProperty]
        [DefaultValue(false)]
        public bool IsShowSeq { get; set; }

        /// <summary>分页时每页行数</summary>
        [SimpleProperty]
        [DefaultValue(0)]
        public int PageRows { get; set; }

        /// <summary>不分页时一次最多加载的行数，0 表示取缺省值</summary>
        [SimpleProperty]
        [DefaultValue(0)]
        public int MaxPageRows { get; set; }

        /// <summary>分页条上的按钮</summary>
        [CollectionProperty]
        public List<BarItem> PageButtons { get; set; }

        /// <summary>按行的位置重排序号（Seq 从 1 起）</summary>
        public virtual void ReSortSeqField(IDynamicFormView view)
        {
            // Renumbering needs the entity to have a sequence field and a live model; if any of
            // these is missing, the call does nothing.
            if (this.Entity == null || string.IsNullOrEmpty(this.Entity.SeqFieldKey) || view == null || view.Model == null)
            {
                return;
            }
            DynamicObjectCollection rows = view.Model.GetEntityDataObject(this.Entity);
            // Only the first row's type is checked for a Seq property; an empty collection has
            // nothing to renumber.
            if (rows == null || rows.Count == 0 || !rows[0].DynamicObjectType.Properties.ContainsKey("Seq"))
            {
                return;
            }
            for (int i = 0; i < rows.Count; i++)
            {
                // The value is written to the property named Seq, not to SeqFieldKey, which only
                // has to be non-empty. Example: after the second of four rows is removed, Seq
                // values 1,3,4 become 1,2,3.
                rows[i]["Seq"] = i + 1;
            }
        }

        /// <summary>在配置列之前加入的系统列的定义；本类没有系统列，由子类加入</summary>
        public virtual void CreateSysInnerColumns(JSONArray cols, ref int colIdx, string seqFieldKey = "")
        {
        }

        /// <summary>系统列的行值，顺序须与 CreateSysInnerColumns 一致；本类没有系统列</summary>
        protected virtual void InsertSysColValue(ControlBindValueArgs arg, JSONArray entryRow)
        {
        }

        /// <summary>一列隐藏列的定义</summary>
        protected JSONObject CreateHiddenColumn(string colKey)
        {
            // Both dataIndex and key take the column key, and the column is flagged hidden and not
            // visible, so it carries data without being shown.
            JSONObject col = new JSONObject();
            col.Put("dataIndex", colKey);
            col.Put("key", colKey);
            col.Put("hidden", true);
            col.Put("visible", false);
            return col;
        }

        /// <summary>
        /// 本实体中数值字段所受控的字段（如金额字段的币别）的标识；这些字段隐藏时也要把值送到前端
        /// </summary>
        protected HashSet<string> GetDecimalControlFields()
        {
            // Keys compare ignoring case, so FX and fx collapse into one entry; the set is empty,
            // never null, when the entity or its fields are missing.
            HashSet<string> keys = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            if (this.Entity == null || this.Entity.Fields == null)
            {
                return keys;
            }
            foreach (Field field in this.Entity.Fields)
            {
                if (field is DecimalField && !string.IsNullOrWhiteSpace(field.ControlFieldKey))
                {
                    keys.Add(field.ControlFieldKey);
                }
            }
            return keys;
        }
    }
}
