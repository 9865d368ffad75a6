/*
 * Describes how a schedule chart entry grid is rendered: it exposes the referenced entity as a
 * GanttChartEntity and emits the client control under the xtype "kdganttgrid". CreateControl first
 * rebuilds the entity's ColumnMap from the field controls in the current layout. It then writes
 * the uppercased primary key name and serialises that map as "colmap", so the emitted map follows
 * the layout rather than any map stored on the entity. CreateDefaultColumns supplies the fixed set
 * of task columns a new grid starts with.
 */
namespace Kingdee.BOS.Core.Metadata.EntityElement
{
    using System;
    using System.Collections.Generic;
    using Kingdee.BOS.Core.Metadata.ControlElement;
    using Kingdee.BOS.JSON;
    using Kingdee.BOS.Resource;

    /// <summary>
    /// 甘特图实体外形
    /// </summary>
    [Serializable]
    public class ScheduleChartEntityAppearance : EntryEntityAppearance
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ScheduleChartEntityAppearance() : this(string.Empty)
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="key"></param>
        public ScheduleChartEntityAppearance(string key) : base(key)
        {
            // Only the element type is set here; the entity binding comes later through the Entity
            // property.
            this.ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_SCHEDULECHART;
        }
        /// <summary>
        /// 引用的实体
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

        /// <summary>
        /// 创建外形
        /// </summary>
        /// <returns></returns>
        public override JSONObject CreateControl()
        {
            JSONObject json = base.CreateControl();

            // Overwrites Entity.ColumnMap as a side effect of rendering, replacing any map loaded
            // with the entity; it has to run before the colmap Put below, which reads the rebuilt
            // list.
            this.Entity.ColumnMap = CreateColMapList();

            json.Put("xtype", "kdganttgrid");

            // A blank key name omits primaryKey; otherwise the name is sent in upper case, e.g.
            // "FEntryID" becomes "FENTRYID".
            if (!string.IsNullOrWhiteSpace(this.Entity.KeyFieldName))
            {
                json.Put("primaryKey", this.Entity.KeyFieldName.ToUpperInvariant());
            }
            json.Put("colmap", CreateColumnMap(this.Entity.ColumnMap));
            return json;
        }

        /// <summary>
        /// 创建默认列(甘特图创建一个显示名称列)
        /// </summary>
        /// <returns></returns>
        public override JSONArray CreateDefaultColumns()
        {
            // Returns ten columns in this order: task name, start, finish, milestone flag,
            // completed flag, progress, predecessors, assignments, indentation and completed date.
            // For each column, Caption and Name load the same localised string. Widths are 80 for
            // text and date columns, 60 for checkboxes and 30 for the two numeric columns.
            JSONArray columns = new JSONArray();

            JSONObject column = new JSONObject();

            // Every column object uses the same seven keys (eltype, Key, Caption, Name,
            // PropertyName, IsInheritElement, Width), so adding a column means repeating all
            // seven.
            column.Put("eltype", Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_TEXTFIELD); // 文本
            column.Put("Key", "FTaskName"); // 字器ID
            column.Put("Caption", ResManager.LoadKDString("任务名称", "002024030011749", SubSystemType.BOS)); // 字段caption
            column.Put("Name", ResManager.LoadKDString("任务名称", "002024030011749", SubSystemType.BOS)); // 字段name
            column.Put("PropertyName", "Content");    // 属性名
            column.Put("IsInheritElement", true);     // 继承控件属性
            column.Put("Width", 80); // 列宽

            columns.Add(column);
            column = new JSONObject();

            column.Put("eltype", Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_DATETIMEFIELD);
            column.Put("Key", "FStart"); // 字器ID
            column.Put("Caption", ResManager.LoadKDString("开始时间", "002024030011752", SubSystemType.BOS));
            column.Put("Name", ResManager.LoadKDString("开始时间", "002024030011752", SubSystemType.BOS)); // 字段name
            column.Put("PropertyName", "Start");    //  属性名
            column.Put("IsInheritElement", true);     // 继承控件属性
            column.Put("Width", 80); // 列宽
            columns.Add(column);

            column = new JSONObject();
            column.Put("eltype", Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_DATETIMEFIELD);
            column.Put("Key", "FFinish"); 
            column.Put("Caption", ResManager.LoadKDString("完成时间", "002024030011755", SubSystemType.BOS)); 
            column.Put("Name", ResManager.LoadKDString("完成时间", "002024030011755", SubSystemType.BOS)); 
            column.Put("PropertyName", "Finish");
            column.Put("IsInheritElement", true);     // 继承控件属性
            column.Put("Width", 80); // 列宽
            columns.Add(column);

            column = new JSONObject();
            column.Put("eltype", Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_CHECKBOXFIELD); // 复选框
            column.Put("Key", "FIsMilestone"); // 字器ID
            column.Put("Caption", ResManager.LoadKDString("是里程碑", "002024030024267", SubSystemType.BOS)); // 字段caption
            column.Put("Name", ResManager.LoadKDString("是里程碑", "002024030024267", SubSystemType.BOS)); // 字段name
            column.Put("PropertyName", "IsMilestone");    // 属性名
            column.Put("IsInheritElement", true);     // 继承控件属性
            column.Put("Width", 60); // 列宽
            columns.Add(column);

            column = new JSONObject();
            column.Put("eltype", Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_CHECKBOXFIELD);
            column.Put("Key", "FIsCompleted"); // 字器ID
            column.Put("Caption", ResManager.LoadKDString("已完成", "002024030024268", SubSystemType.BOS)); // 字段caption
            column.Put("Name", ResManager.LoadKDString("已完成", "002024030024268", SubSystemType.BOS)); // 字段name
            column.Put("PropertyName", "IsCompleted");    // 属性名
            column.Put("IsInheritElement", true);     // 继承控件属性
            column.Put("Width", 60); // 列宽
            columns.Add(column);

            column = new JSONObject();
            column.Put("eltype", Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_DECIMALFIELD); // 数字
            column.Put("Key", "FCompletion"); // 字器ID
            column.Put("Caption", ResManager.LoadKDString("进度", "002024030011761", SubSystemType.BOS)); // 字段caption
            column.Put("Name", ResManager.LoadKDString("进度", "002024030011761", SubSystemType.BOS)); // 字段name
            column.Put("PropertyName", "Completion");    // 属性名
            column.Put("IsInheritElement", true);     // 继承控件属性
            column.Put("Width", 30); // 列宽
            columns.Add(column);

            column = new JSONObject();
            column.Put("eltype", Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_TEXTFIELD); // 文本
            column.Put("Key", "FPredecessors"); // 字器ID
            column.Put("Caption", ResManager.LoadKDString("前置任务", "002024030011764", SubSystemType.BOS)); // 字段caption
            column.Put("Name", ResManager.LoadKDString("前置任务", "002024030011764", SubSystemType.BOS)); // 字段name
            column.Put("PropertyName", "Predecessors");    // 属性名
            column.Put("IsInheritElement", true);     // 继承控件属性
            column.Put("Width", 80); // 列宽
            columns.Add(column);

            column = new JSONObject();
            column.Put("eltype", Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_TEXTFIELD); // 文本
            // Unlike the other columns, whose PropertyName is the key without its leading F, this
            // column maps to AssignmentsContent.
            column.Put("Key", "FAssignments"); // 字器ID
            column.Put("Caption", ResManager.LoadKDString("关联资源", "002024030011767", SubSystemType.BOS)); // 字段caption
            column.Put("Name", ResManager.LoadKDString("关联资源", "002024030011767", SubSystemType.BOS)); // 字段name
            column.Put("PropertyName", "AssignmentsContent");    // 关联资源的属性名
            column.Put("IsInheritElement", true);     // 继承控件属性
            column.Put("Width", 80); // 列宽
            columns.Add(column);

            column = new JSONObject();
            column.Put("eltype", Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_DECIMALFIELD); // 数字
            column.Put("Key", "FIndentation"); // 字器ID
            column.Put("Caption", ResManager.LoadKDString("层次", "002024030024269", SubSystemType.BOS)); // 字段caption
            column.Put("Name", ResManager.LoadKDString("层次", "002024030024269", SubSystemType.BOS)); // 字段name
            column.Put("PropertyName", "Indentation");    // 属性名
            column.Put("IsInheritElement", true);     // 继承控件属性
            column.Put("Width", 30); // 列宽
            columns.Add(column);

            column = new JSONObject();
            column.Put("eltype", Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_DATETIMEFIELD); // 日期
            column.Put("Key", "FCompletedFinish"); // 字器ID
            column.Put("Caption", ResManager.LoadKDString("完成日期", "002024030024270", SubSystemType.BOS)); // 字段caption
            column.Put("Name", ResManager.LoadKDString("完成日期", "002024030024270", SubSystemType.BOS)); // 字段name
            column.Put("PropertyName", "CompletedFinish");    // 属性名
            column.Put("IsInheritElement", true);     // 继承控件属性
            column.Put("Width", 80); // 列宽
            columns.Add(column);

            return columns;
        }

        /// <summary>
        /// Replaces Entity.ColumnMap with the map built from the current layout, the same step
        /// CreateControl performs before rendering.
        /// </summary>
        public virtual void CreateColumnsMap(List<GanttColumnMap> columnMaps)
        {
            if (columnMaps == null || columnMaps.Count == 0)
            {
                columnMaps = new List<GanttColumnMap>();
            }

            this.Entity.ColumnMap = CreateColMapList();
        }

        #region PrivateMethods

        /// <summary>
        /// Walks Layoutinfo.Controls in order and keeps only FieldAppearance instances, pairing
        /// each field's PropertyName with its control Key; for example, a layout holding a text
        /// field, a non-field control and a date field gives two entries.
        /// </summary>
        private List<GanttColumnMap> CreateColMapList()
        {
            List<GanttColumnMap> list = new List<GanttColumnMap>();

            foreach (ControlAppearance con in this.Layoutinfo.Controls)
            {
                var field = con as Core.Metadata.FieldElement.FieldAppearance;
                if (field == null)
                {
                    continue;
                }
                // field.Field has to be non-null here, or reading PropertyName throws.
                string propertyName = field.Field.PropertyName;
                string key = field.Key;
                GanttColumnMap map = new GanttColumnMap(propertyName, key);

                list.Add(map);
            }

            return list;
        }


        /// <summary>
        /// A null map yields an empty array, so "colmap" is always present in the control JSON;
        /// entries keep the map's order and carry propertyName and mapColumnName.
        /// </summary>
        private JSONArray CreateColumnMap(IEnumerable<GanttColumnMap> colmap)
        {
            JSONArray jonsArray = new JSONArray();

            if (colmap != null)
            {
                JSONObject jsonObj;
                foreach (var item in colmap)
                {
                    jsonObj = new JSONObject();
                    jsonObj.Put("propertyName", item.PropertyName);
                    jsonObj.Put("mapColumnName", item.MapColumnName);
                    jonsArray.Add(jsonObj);
                }
            }

            return jonsArray;
        }

        #endregion
    }
}
