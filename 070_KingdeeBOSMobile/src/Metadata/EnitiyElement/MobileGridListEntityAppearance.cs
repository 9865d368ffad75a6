/*
 * Renders a mobile grid list entry as a view-grid control. CreateControl adds layout, paging and
 * behaviour settings to the base entry JSON. CreateDefaultColumns and CreateDataColumns build the
 * same column sequence: a hidden FIndex column at index 0, then the system inner columns, then the
 * columns of each bill-visible field. The first takes its fields from the layout controls, the
 * second from a passed list. GetBindValue writes the data columns into the data object of the base
 * bind value, using the layout controls stored in fieldsAp.
 */
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Mobile.Metadata.EnitiyElement
{
    [Serializable]
    public class MobileGridListEntityAppearance : EntryEntityAppearance
    {
        /// <summary>
        /// Holds the layout control list that GetBindValue last used to build data columns.
        /// </summary>
        private List<ControlAppearance> fieldsAp;
        public MobileGridListEntityAppearance() : this("")
        {
            Init();
        }

        public MobileGridListEntityAppearance(string key) : base(key)
        {
            Init();
        }

        [SimpleProperty]
        public int ColumnCount { get; set; }

        [SimpleProperty]
        public bool IsClearColor { get; set; }

        [SimpleProperty]
        [DefaultValue(false)]
        public bool DisabledPostBack { get; set; }

        [SimpleProperty]
        [DefaultValue(0)]
        public int IsFill { get; set; }

        [Obsolete("该属性已废弃，请使用插件绑定数据源及操作。")]
        [CollectionProperty]
        public List<MobListGrid> MobListGridValue { get; set; }

        public override JSONObject CreateControl()
        {
            JSONObject jsonObject = base.CreateControl();
            jsonObject.Put("xtype", "kdmobilegridlist");
            jsonObject.Put("isFill", IsFill);
            jsonObject.Put("gridtype", "VIEWGRID");

            // 分页相关属性
            if (this.IsSplitPage && this.PageRows > 0)
            {
                // Paging keys are written only when IsSplitPage is on and PageRows is positive. So
                // with PageRows 0, no isSplitPage or pageSize key is sent, even though Init turns
                // IsSplitPage on.
                jsonObject.Put("isSplitPage", this.IsSplitPage);
                jsonObject.Put("pageSize", this.PageRows);
            }
            jsonObject.Put("IsClearColor", this.IsClearColor);
            // Pull-to-refresh and the quick filter are always switched off for this grid.
            jsonObject.Put("isPullFresh", false);
            jsonObject.Put("isShowQKFilter", false);
            jsonObject.Put("colCount", this.ColumnCount);
            // The obsolete MobListGridValue list is written only when it is set.
            if (this.MobListGridValue != null)
            {
                jsonObject.Put("mobListGridValue", this.MobListGridValue);
            }
            if (this.DisabledPostBack)
            {
                // disabledPostBack is written only when it is true. Otherwise the key is absent.
                jsonObject.Put("disabledPostBack", true);
            }

            return jsonObject;
        }

        public override JSONArray CreateDefaultColumns()
        {
            // With no Entity bound, the result is an empty array.
            var columns = new JSONArray();
            if (Entity != null)
            {
                int colIndex = 0;
                // The hidden FIndex column always takes colIndex 0. CreateSysInnerColumns then
                // advances colIndex by ref past any system columns it adds.
                var field = this.CreateHiddenColumn("FIndex");
                field.Put("colIndex", colIndex);
                columns.Add(field);
                colIndex++;

                this.CreateSysInnerColumns(columns, ref colIndex);

                foreach (ControlAppearance control in this.Layoutinfo.Controls)
                {
                    FieldAppearance FieldAp = control as FieldAppearance;
                    if (FieldAp != null)
                    {
                        FieldAp.Key.ToUpper();
                        // Controls that are not FieldAppearance, and fields not visible on the
                        // bill, produce no column and use no index.
                        if (control.IsBillVisible())
                        {
                            // colIndex grows by one per visible field, even when CreateColumns
                            // returns several JSON columns for that field. If no system columns
                            // are added, three visible fields get indexes 1, 2 and 3.
                            var jsonColumns = FieldAp.CreateColumns(colIndex);
                            columns.AddRange(jsonColumns);
                            colIndex++;
                        }
                    }
                }
            }
            return columns;
        }

        public override JSONObject GetBindValue(ControlBindValueArgs arg)
        {
            // The base bind value has to contain a data object. The columns are written into that
            // object in place, so the returned json carries them.
            JSONObject json = base.GetBindValue(arg);
            JSONObject data = new JSONObject();
            data = json.GetJSONObject("data");
            // fieldsAp is set from the layout controls before the columns are built, so data
            // columns follow the same layout as the view columns.
            this.fieldsAp = this.Layoutinfo.Controls;
            data.Put("columns", this.CreateDataColumns(fieldsAp));
            return json;
        }
        public override JSONObject GetBindStateCore(IDynamicFormView view)
        {
            return base.GetBindStateCore(view);
        }
        #region Method
        /// <summary>
        /// Both constructors run this. It turns paging on, clears DisabledPostBack and sets IsFill
        /// to 0.
        /// </summary>
        private void Init()
        {
            this.IsSplitPage = true;
            this.DisabledPostBack = false;
            this.IsFill = 0;
        }

        /// <summary>
        /// Builds the same column sequence as CreateDefaultColumns, but from the given control list;
        /// keep the two in step so data columns line up with view columns.
        /// </summary>
        public JSONArray CreateDataColumns(List<ControlAppearance> fieldsAp)
        {
            var columns = new JSONArray();
            if (Entity != null)
            {
                int colIndex = 0;
                var field = this.CreateHiddenColumn("FIndex");
                field.Put("colIndex", colIndex);
                columns.Add(field);
                colIndex++;

                this.CreateSysInnerColumns(columns, ref colIndex);

                // fieldsAp must not be null when Entity is set, because foreach over a null list
                // throws.
                foreach (ControlAppearance control in fieldsAp)
                {
                    FieldAppearance FieldAp = control as FieldAppearance;
                    if (FieldAp != null)
                    {
                        FieldAp.Key.ToUpper();
                        if (control.IsBillVisible())
                        {
                            var jsonColumns = FieldAp.CreateColumns(colIndex);
                            columns.AddRange(jsonColumns);
                            colIndex++;
                        }
                    }
                }
            }
            return columns;
        }
        #endregion Method
    }
}
