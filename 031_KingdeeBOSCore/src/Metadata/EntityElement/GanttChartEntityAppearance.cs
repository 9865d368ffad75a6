/*
 * Turns a Gantt chart entry entity into the client grid description. That description is the
 * control JSON (xtype kdganttgrid, primary key and column map), a fixed set of default task
 * columns, and a hidden key column with its value on each row. CreateControl rebuilds the entity's
 * column map from the layout's field controls before serializing it, so any stored map is
 * overwritten. CreateSysInnerColumns creates the columns and InsertSysColValue fills each row.
 * Both put the base system entries first and then apply the same key rules, so row values line up
 * with the columns. IsNoVisible's three results (missing, visible, hidden) decide whether the
 * hidden key column and its value are emitted.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Enums;

namespace Kingdee.BOS.Core.Metadata.EntityElement
{

    [Serializable]
    public class GanttChartEntityAppearance : EntryEntityAppearance
    {
        public GanttChartEntityAppearance() : this("") { }
        public GanttChartEntityAppearance(string key)
            : base(key)
        {
            ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_GANTTCHART;
        }
        /// <summary>
        /// Hides the base Entity with a typed view. The getter casts, so a base entity of another
        /// type throws InvalidCastException.
        /// </summary>
        public new GanttChartEntity Entity
        {
            get
            {
                return (GanttChartEntity)base.Entity;
            }
            set
            {
                base.Entity = value;
            }
        }

        public override Kingdee.BOS.JSON.JSONObject CreateControl()
        {
            // The base control JSON is built first, and the Gantt-specific keys are added on top
            // of it.
            var res = base.CreateControl();

            // The map is rebuilt from the layout controls before it is serialized into colmap, so
            // the stored map is replaced on every call.
            Entity.ColumnMap = CreateColMapList();

            res.Put("xtype", "kdganttgrid");
            if (!string.IsNullOrWhiteSpace(Entity.KeyFieldName))
            {
                // The key is upper-cased with the invariant culture, e.g. FEntryId becomes
                // FENTRYID. No primaryKey entry is written when the key, including its primary-key
                // fallback, is blank.
                res.Put("primaryKey", Entity.KeyFieldName.ToUpperInvariant());
            }
            res.Put("colmap", CreateColumnMap(Entity.ColumnMap));
            return res;
        }

        /// <summary>
        /// 重写fetchfields_底层用
        /// </summary>
        /// <returns></returns>
        public override JSONArray CreateDefaultColumns()
        {
            // Builds ten descriptors. Each has an element type, a key, a localized caption and
            // name, the data property it binds, the inherit flag and a width.
            JSONArray cols = new JSONArray();
            JSONObject tReturn = new JSONObject();

            tReturn["eltype"] = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_TEXTFIELD;
            tReturn["Key"] = "FTaskName";
            tReturn["Caption"] = ResManager.LoadKDString("任务名称","002024030011749",SubSystemType.BOS);
            tReturn["Name"] = ResManager.LoadKDString("任务名称", "002024030011749",SubSystemType.BOS);
            tReturn["PropertyName"] = "Content";
            tReturn["IsInheritElement"] = true;
            tReturn["Width"] = 80;
            cols.Add(tReturn);
            
            tReturn = new JSONObject();
            tReturn["eltype"] = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_DATEFIELD;
            tReturn["Key"] = "FStart";
            tReturn["Caption"] = ResManager.LoadKDString("开始时间", "002024030011752", SubSystemType.BOS); 
            tReturn["Name"] = ResManager.LoadKDString("开始时间", "002024030011752", SubSystemType.BOS); 
            tReturn["PropertyName"] = "Start";
            tReturn["IsInheritElement"] = true;
            tReturn["Width"] = 80;
            cols.Add(tReturn);

            tReturn = new JSONObject();
            tReturn["eltype"] = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_DATEFIELD;
            tReturn["Key"] = "FFinish";
            tReturn["Caption"] = ResManager.LoadKDString("完成时间", "002024030011755", SubSystemType.BOS);
            tReturn["Name"] = ResManager.LoadKDString("完成时间", "002024030011755", SubSystemType.BOS);
            tReturn["PropertyName"] = "Finish";
            tReturn["IsInheritElement"] = true;
            tReturn["Width"] = 80; 
            cols.Add(tReturn);

            tReturn = new JSONObject();
            tReturn["eltype"] = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_CHECKBOXFIELD;
            tReturn["Key"] = "FIsMilestone";
            tReturn["Caption"] = ResManager.LoadKDString("是里程碑", "002024030024267", SubSystemType.BOS); 
            tReturn["Name"] = ResManager.LoadKDString("是里程碑", "002024030024267", SubSystemType.BOS); 
            tReturn["PropertyName"] = "IsMilestone";
            tReturn["IsInheritElement"] = true;
            tReturn["Width"] = 60; 
            cols.Add(tReturn);

            tReturn = new JSONObject();
            tReturn["eltype"] = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_CHECKBOXFIELD;
            tReturn["Key"] = "FIsCompleted";
            tReturn["Caption"] = ResManager.LoadKDString("已完成", "002024030024268", SubSystemType.BOS); 
            tReturn["Name"] = ResManager.LoadKDString("已完成", "002024030024268", SubSystemType.BOS); 
            tReturn["PropertyName"] = "IsCompleted";
            tReturn["IsInheritElement"] = true;
            tReturn["Width"] = 60; 
            cols.Add(tReturn);

            tReturn = new JSONObject();
            tReturn["eltype"] = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_PROGRESSFIELD;
            tReturn["Key"] = "FCompletion";
            tReturn["Caption"] = ResManager.LoadKDString("进度", "002024030011761", SubSystemType.BOS); 
            tReturn["Name"] = ResManager.LoadKDString("进度", "002024030011761", SubSystemType.BOS);
            tReturn["PropertyName"] = "Completion";
            tReturn["IsInheritElement"] = true;
            tReturn["Width"] = 30; 
            cols.Add(tReturn);

            tReturn = new JSONObject();
            tReturn["eltype"] = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_TEXTFIELD;
            tReturn["Key"] = "FPredecessors";
            tReturn["Caption"] = ResManager.LoadKDString("前置任务", "002024030011764", SubSystemType.BOS); 
            tReturn["Name"] = ResManager.LoadKDString("前置任务", "002024030011764", SubSystemType.BOS); 
            tReturn["PropertyName"] = "Predecessors";
            tReturn["IsInheritElement"] = true;
            tReturn["Width"] = 80;
            cols.Add(tReturn);


            tReturn = new JSONObject();
            tReturn["eltype"] = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_TEXTFIELD;
            tReturn["Key"] = "FAssignments";
            tReturn["Caption"] = ResManager.LoadKDString("关联资源", "002024030011767", SubSystemType.BOS); 
            tReturn["Name"] = ResManager.LoadKDString("关联资源", "002024030011767", SubSystemType.BOS); 
            // The assignments column binds AssignmentsContent rather than a property named after
            // its key.
            tReturn["PropertyName"] = "AssignmentsContent";
            tReturn["IsInheritElement"] = true;
            tReturn["Width"] = 80;
            cols.Add(tReturn);

            //以下是内置字段
            tReturn = new JSONObject();
            tReturn["eltype"] = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_PROGRESSFIELD;
            tReturn["Key"] = "FIndentation";
            tReturn["Caption"] = ResManager.LoadKDString("层次", "002024030024269", SubSystemType.BOS); 
            tReturn["Name"] = ResManager.LoadKDString("层次", "002024030024269", SubSystemType.BOS); 
            tReturn["PropertyName"] = "Indentation";
            tReturn["IsInheritElement"] = true;
            tReturn["Width"] = 30;
            cols.Add(tReturn);

            tReturn = new JSONObject();
            tReturn["eltype"] = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_DATEFIELD;
            tReturn["Key"] = "FCompletedFinish";
            tReturn["Caption"] = ResManager.LoadKDString("完成日期", "002024030024270", SubSystemType.BOS); 
            tReturn["Name"] = ResManager.LoadKDString("完成日期", "002024030024270", SubSystemType.BOS); 
            tReturn["PropertyName"] = "CompletedFinish";
            tReturn["IsInheritElement"] = true;
            tReturn["Width"] = 80;
            cols.Add(tReturn);

            return cols;
        }

        /// <summary>
        /// Adds at most one hidden key column after the base system columns. With a shared key it
        /// is added unless the field is visible (IsNoVisible returns 0; a missing field gives -1
        /// and is added too).
        /// </summary>
        public override void CreateSysInnerColumns(JSONArray cols, ref int colIdx, string seqFieldKey = "")
        {
            // Base system columns come first so that colIdx continues after them.
            // InsertSysColValue appends its key value after the base values in the same order.
            base.CreateSysInnerColumns(cols, ref colIdx, seqFieldKey);
            if (this.Entity.IsSameKey())
            {
                FieldAppearance fa = Layoutinfo.GetFieldAppearance(this.Entity.KeyFieldName);
                if (IsNoVisible(fa) != 0)
                {
                    colIdx = this.CreateHideEditColumnCore(cols, this.Entity.KeyFieldName, colIdx);
                }
            }
            else
            {
                // With separate keys, the hidden column is added only when the key field exists in
                // the layout and is not visible in bills.
                colIdx = this.CreateHideEditColumn(cols, this.Entity.KeyFieldName, colIdx);
            }
        }

        protected override void InsertSysColValue(ControlBindValueArgs arg, JSONArray entryRow)
        {
            // Base values go first to line up with the base system columns made in
            // CreateSysInnerColumns.
            base.InsertSysColValue(arg, entryRow);
            int curIndex = entryRow.Count;
            // In a bill view with a shared key, the row's Id is appended as a long whenever the
            // row type has an Id property.
            if (this.Entity.IsSameKey() && arg.View is Bill.IBillView && arg.RowData != null && arg.RowData.DynamicObjectType.Properties.ContainsKey("Id"))
            {
                entryRow.Add((long)arg.RowData["Id"]);
                curIndex++;
                return;
            }
            // A shared key without a field has its column on every view, so it gets the row Id (or
            // null) here too.
            if (this.Entity.IsSameKey() && Layoutinfo.GetFieldAppearance(this.Entity.KeyFieldName) == null)
            {
                entryRow.Add(arg.RowData != null && arg.RowData.DynamicObjectType.Properties.ContainsKey("Id") ? arg.RowData["Id"] : null);
                return;
            }
            // Otherwise a value is appended only for a key field that exists in the layout and is
            // hidden, matching CreateHideEditColumn.
            curIndex = GetHideEditBindValue(arg, this.Entity.KeyFieldName, entryRow, curIndex);
        }

        /// <summary>
        /// pc端专用，自动生成pkid字段的隐藏列
        /// </summary>
        /// <param name="cols"></param>
        /// <param name="colKey"></param>
        /// <param name="colIdx"></param>
        /// <returns></returns>
        private int CreateHideEditColumnCore(JSONArray cols, string colKey, int colIdx)
        {
            // The column key is upper-cased. With colIdx 5, the column records colIndex 5 and 6 is
            // returned for the next column.
            var fa = this.CreateHiddenColumn(colKey.ToUpperInvariant());
            fa.Put("colIndex", colIdx);

            JSONObject hideEditor = new JSONObject();
            hideEditor["xtype"] = "textfield";
            // The editor is a read-only text field, so the key travels with the row but cannot be
            // edited in the grid.
            hideEditor["editable"] = false;
            fa.Put("editor", hideEditor);
            cols.Add(fa);
            colIdx++;
            return colIdx;
        }

        protected int CreateHideEditColumn(JSONArray cols, string colKey, int colIdx)
        {
            // A missing field (-1) or a visible one (0) adds nothing and returns colIdx unchanged.
            FieldAppearance fa = Layoutinfo.GetFieldAppearance(colKey);
            if (IsNoVisible(fa) == 1)
            {
                colIdx = this.CreateHideEditColumnCore(cols, colKey, colIdx);
            }
            return colIdx;
        }

        /// <summary>
        /// Returns -1 when the field has no appearance, 0 when it is visible in bills, and 1 when
        /// it exists but is hidden.
        /// </summary>
        private int IsNoVisible(FieldAppearance fa)
        {
            if (fa == null)
            {
                return -1;
            }
            if (fa.IsBillVisible())
            {
                return 0;
            }
            return 1;
        }

        protected int GetHideEditBindValue(ControlBindValueArgs arg, string colKey, JSONArray entryRow, int colIndex)
        {
            FieldAppearance fa = Layoutinfo.GetFieldAppearance(colKey);
            if (IsNoVisible(fa) == 1)
            {
                // Only the value entry of the bound structure goes into the row. The field
                // appearance also records the column index it was given.
                JSONObject keyValueStruct = fa.GetBindValue(arg);
                fa.ColIndex = colIndex;
                entryRow.Add(keyValueStruct["value"]);
                colIndex++;
            }
            return colIndex;
        }

        /// <summary>
        /// 前端控件动态创建（属性映射关系）
        /// </summary>
        /// <param name="columnMaps"></param>
        public virtual void CreateColumnsMap(List<GanttColumnMap> columnMaps)
        {
            if (null == columnMaps || columnMaps.Count == 0)
            {
                columnMaps = new List<GanttColumnMap>();
            }

            // Replaces the entity's map with one built from the layout controls, the same way
            // CreateControl does.
            Entity.ColumnMap = CreateColMapList();
        }


        private List<GanttColumnMap> CreateColMapList()
        {
            // Makes one map per control in Layoutinfo.Controls, in that order, pairing the field's
            // property name with the appearance key. Each call makes new GUID Ids.
            List<GanttColumnMap> columnMaps = new List<GanttColumnMap>();
            //使用默认，每个FIELD自动关联GANTT字段
            foreach (var item in Layoutinfo.Controls)
            {
                var fieldAppearance = item as FieldAppearance;
                string propertyName = fieldAppearance.Field.PropertyName;
                string mapColName = fieldAppearance.Key;

                GanttColumnMap map = new GanttColumnMap(propertyName, mapColName);
                columnMaps.Add(map);
            }
            return columnMaps;
        }

        private JSONArray CreateColumnMap(IEnumerable<GanttColumnMap> colmap)
        {
            JSONArray list = new JSONArray();
            // A null map gives an empty array, so CreateControl writes colmap as an array in every
            // case.
            if (colmap != null)
            {
                foreach (var item in colmap)
                {
                    var jobj = new JSONObject();
                    jobj.Put("propertyName", item.PropertyName);
                    jobj.Put("mapColumnName", item.MapColumnName);

                    list.Add(jobj);
                }
            }
            return list;
        }
    }
}
