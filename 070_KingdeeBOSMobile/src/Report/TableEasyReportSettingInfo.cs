/*
 * Settings for a table-based easy report: the source form id, the selected, sorted and filtered
 * GridFieldInfo lists, chart fields, SQL text and type, a stored-procedure flag, keywords and a
 * filter setting. FieldList is built lazily from SelectedFields. Each entry is turned into a
 * GridField whose Field object GetField creates from the numeric element type. The object copies
 * itself through ObjectUtils.CreateCopy.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Mobile.Report
{
    [Serializable]
    public class TableEasyReportSettingInfo : ICloneable, ITableFieldDataSource
    {
        /// <summary>
        /// 数据源报表FormId
        /// </summary>
        [SimpleProperty]
        public string SourceFormId { get; set; }

        /// <summary>
        /// 已选字段列表
        /// </summary>
        [CollectionProperty]
        public List<GridFieldInfo> SelectedFields { get; set; }
        private bool _isStoredProc;

        /// <summary>
        /// 图表字段
        /// </summary>
        private List<GridField> _chartFieldList = new List<GridField>();

        /// <summary>
        /// 图表字段
        /// </summary>
        [CollectionProperty]
        public List<GridField> ChartFieldList
        {
            get
            {
                return this._chartFieldList;
            }
            set
            {
                this._chartFieldList = value;
            }
        }
        /// <summary>
        /// 排序字段列表
        /// </summary>
        [CollectionProperty]
        public List<GridFieldInfo> SortedFields { get; set; }

        /// <summary>
        /// 过滤字段列表
        /// </summary>
        [CollectionProperty]
        public List<GridFieldInfo> FilterFields { get; set; }

        /// <summary>
        /// 字段列表
        /// </summary>
        private List<GridField> _fieldList = new List<GridField>();

        /// <summary>
        /// Has no setter; the list is filled on first read and is then reused as a cache.
        /// </summary>
        public List<GridField> FieldList
        {
            get
            {
                // Once the cache holds any field it is returned as is, so SelectedFields changes
                // made after the first read are not reflected. When SelectedFields is empty
                // nothing is cached and the loop simply runs again on the next read. A null
                // SelectedFields makes the foreach throw NullReferenceException.
                if (!ListUtils.IsEmpty<GridField>(this._fieldList))
                    return this._fieldList;
                foreach (GridFieldInfo selectedField in this.SelectedFields)
                {
                    // GridField's constructor sets its own defaults, and every one of them that
                    // matters here, including AxisType, is then overwritten with the selected
                    // entry's values.
                    GridField gridField = new GridField();
                    gridField.Id = selectedField.Id;
                    gridField.Visible = selectedField.Visible;
                    gridField.Thousands = selectedField.Thousands;
                    gridField.Digits = selectedField.Digits;
                    gridField.RowSpan = selectedField.RowSpan;
                    gridField.Seq = selectedField.Seq;
                    // Field must be assigned here, because GridField's FieldName, Caption and
                    // FieldType read from it without a null check.
                    gridField.Field = this.GetField(selectedField);
                    // PerWidth on the settings entry becomes Width on the grid field; this is the
                    // only property whose name differs between the two classes.
                    gridField.Width = selectedField.PerWidth;
                    gridField.ColAlign = selectedField.ColAlign;
                    gridField.AxisType = selectedField.AxisType;
                    gridField.StatisticType = selectedField.StatisticType;
                    this._fieldList.Add(gridField);
                }
                return this._fieldList;
            }
        }

        /// <summary>
        /// Only the three GridFieldInfo lists are created here; ChartFieldList, KeyWordList and the
        /// SQL text get their starting values from field initializers.
        /// </summary>
        public TableEasyReportSettingInfo()
        {
            this.SelectedFields = new List<GridFieldInfo>();
            this.SortedFields = new List<GridFieldInfo>();
            this.FilterFields = new List<GridFieldInfo>();
        }

        private Field GetField(GridFieldInfo gridFieldInfo)
        {
            Field field = (Field) null;
            // Groups element type numbers into four field classes. For example, a FieldElementType
            // of 21 produces a DecimalField, so the resulting GridField's FieldType returns the
            // decimal label. Any number not listed produces a TextField, so the switch always
            // leaves field non-null.
            switch (gridFieldInfo.FieldElementType)
            {
                case 2:
                case 20:
                case 21:
                case 22:
                case 55:
                case 1062:
                    field = (Field) new DecimalField();
                    break;
                case 3:
                    field = (Field) new IntegerField();
                    break;
                case 4:
                case 5:
                case 26:
                case 28:
                    field = (Field) new DateTimeField();
                    break;
                default:
                    field = (Field) new TextField();
                    break;
            }
            // Copies the key, database column name and caption onto the new field, so a GridField
            // built from it reports the same FieldName and Caption as the source entry.
            field.Key = gridFieldInfo.FieldKey;
            field.FieldName = gridFieldInfo.FieldName;
            field.Name = new LocaleValue(gridFieldInfo.Caption);
            return field;
        }

        /// <summary>
        /// 数据SQL
        /// </summary>
        private string _sql = string.Empty;

        /// <summary>
        /// 数据SQL
        /// </summary>
        public string SQL { 
            get
            {
                return this._sql;
            }
            set
            {
                this._sql = value;
            }
        }

        /// <summary>
        /// 参数集列表
        /// </summary>
        private List<KeyWordField> _keyWordList = new List<KeyWordField>();

        /// <summary>
        /// 参数集列表
        /// </summary>
        public List<KeyWordField> KeyWordList {
            get
            {
                return this._keyWordList;
            }
            set
            {
                _keyWordList = value;
            }
        }
        [SimpleProperty]
        public string FilterSetting { get; set; }
        /// <summary>
        /// SQL类型
        /// </summary>
        private int _sqlType = 3;

        /// <summary>
        /// SQL类型
        /// </summary>
        public int SQLType { 
            get
            {
                return this._sqlType;
            }
            set
            {
                this._sqlType = value;
            }
        }
        /// <summary>
        /// 是否存储SQL
        /// </summary>
        public bool IsStoredProc { 
            get
            {
                return this._isStoredProc;
            }
            set
            {
                _isStoredProc = value;
            }
        }

        /// <summary>
        /// The copy is made by ObjectUtils.CreateCopy. How far the cached FieldList is carried into
        /// the copy depends on that utility, not on code in this class.
        /// </summary>
        public object Clone()
        {
            return ObjectUtils.CreateCopy(this);
        }
    }
}
