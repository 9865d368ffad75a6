/*
 * Holds a pivot report layout: the chosen fields, split into row titles, column titles and
 * measures, plus grand-total and expand flags. Each SettingField wraps a metadata Field and reads
 * its key, caption and type straight from it, adding its own order number, sum type and display
 * format. The static factories build column and measure entries, and GetBindingFields collects the
 * Fields behind SelectedFields for fetching data. Both classes clone through
 * ObjectUtils.CreateCopy.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.GroupElement;

namespace Kingdee.BOS.Core.Report.PivotReport
{
    /// <summary>
    /// 透视表设置
    /// </summary>
    [Serializable]
    public class PivotReportSettingInfo : ICloneable
    {
        /// <summary>
        /// All three total flags start true, so a new setting shows totals until a caller turns
        /// them off.
        /// </summary>
        private bool isShowGrandTotal = true;
        private bool showRowGrandTotals = true;
        private bool showColumnGrandTotals = true;

        /// <summary>
        /// The constructor fills all four lists with empty ones, so entries can be added at once;
        /// the setters still accept null, which GetBindingFields checks for.
        /// </summary>
        public PivotReportSettingInfo()
        {
            SelectedFields = new List<SettingField>();
            RowTitleFields = new List<SettingField>();
            ColTitleFields = new List<SettingField>();
            AggregateFields = new List<SettingField>();
        }

        /// <summary>
        /// 所有字段
        /// </summary>
        [CollectionProperty]
        public List<SettingField> SelectedFields { get; set; }

        /// <summary>
        /// 行标题
        /// </summary>
        [CollectionProperty]
        public List<SettingField> RowTitleFields { get; set; }

        /// <summary>
        /// 列标题
        /// </summary>
        [CollectionProperty]
        public List<SettingField> ColTitleFields { get; set; }

        /// <summary>
        /// 度量
        /// </summary>
        [CollectionProperty]
        public List<SettingField> AggregateFields { get; set; }

        /// <summary>
        /// 是否显示全局汇总
        /// </summary>
        public bool IsShowGrandTotal
        {
            get { return isShowGrandTotal; }
            set { isShowGrandTotal = value; }
        }

        /// <summary>
        /// 行总计
        /// </summary>
        public bool ShowRowGrandTotals
        {
            get { return showRowGrandTotals; }
            set { showRowGrandTotals = value; }
        }

        /// <summary>
        /// 列总计
        /// </summary>
        public bool ShowColumnGrandTotals
        {
            get { return showColumnGrandTotals; }
            set { showColumnGrandTotals = value; }
        }

        private bool _allowExpand = true;

        /// <summary>
        /// 取数对应的所有字段，包含行列度量
        /// </summary>
        public List<Field> GetBindingFields()
        {
            // Only SelectedFields is read; the row, column and measure lists are not merged in, so
            // a field must also be in SelectedFields to be fetched. A null list gives an empty
            // result, and an entry whose Field is unset adds a null.
            List<Field> list = new List<Field>();
            if (SelectedFields != null)
            {
                foreach (SettingField item in SelectedFields)
                {
                    list.Add(item.Field);
                }
            }
            return list;
        }

        /// <summary>
        /// 创建一个列标题字段
        /// </summary>
        public static SettingField CreateColumnSettingField(Field field, int seq)
        {
            // Only Field and Seq are set here; SumType stays 0 and DisplayFormatString stays null,
            // while the constructor sets the drag and total flags to true.
            SettingField pField = new SettingField(field);
            pField.Seq = seq;

            return pField;
        }

        /// <summary>
        /// 创建一个度量字段
        /// </summary>
        public static SettingField CreateDataSettingField(DecimalField field, int seq, GroupSumType sumType, string displayFormatString = "N10")
        {
            // The enum is stored as its number in SumType; the default format N10 shows ten
            // decimal places under .NET numeric formatting.
            SettingField pField = new SettingField(field);
            pField.Seq = seq;
            pField.SumType = (ushort)sumType;
            pField.DisplayFormatString = displayFormatString;

            return pField;
        }

        /// <summary>
        /// 是否可展开的。
        /// 对应的数据库字段，必须为index，否则此参数无效。
        /// </summary>
        public bool AllowExpand
        {
            get { return _allowExpand; }
            set { _allowExpand = value; }
        }

        public object Clone()
        {
            // Clone returns object, so callers cast the result back to PivotReportSettingInfo.
            return ObjectUtils.CreateCopy(
                    this
                );
        }

    }

    /// <summary>
    /// 设置报表字段
    /// </summary>
    [Serializable]
    public class SettingField : ICloneable
    {
        /// <summary>
        /// Backing store for Id; it stays empty until it is first read or set.
        /// </summary>
        protected string id;
        private Field _field;

        public SettingField()
        {
            IsAllowDrag = true;
            IsShowTotal = true;
        }

        public SettingField(Field field)
        {
            _field = field;
            IsAllowDrag = true;
            IsShowTotal = true;
        }

        /// <param name="seq"></param>
        /// <param name="sumType">分组汇总类型</param>
        /// <param name="field">字段</param>
        public SettingField(int seq, int sumType, Field field)
        {
            _field = field;
            Seq = seq;
            SumType = sumType;
            IsAllowDrag = true;
            IsShowTotal = true;
        }

        /// <summary>
        /// 标识
        /// </summary>
        [SimpleProperty(true)]
        public string Id
        {
            get
            {
                // A null or empty id is replaced by a new Guid string on first read and kept, so
                // later reads return the same value; for example, setting Id to an empty string
                // makes the next read generate a fresh Guid.
                id = string.IsNullOrEmpty(id) ? Guid.NewGuid().ToString() : id;
                return id;
            }
            set
            {
                id = value;
            }
        }

        /// <summary>
        /// 字段类型
        /// </summary>
        public int FieldElementType
        {
            get
            {
                // This and the other read-only properties forward to the wrapped Field, so Field
                // must be set before they are read when the parameterless constructor was used.
                return _field.ElementType;
            }
        }

        /// <summary>
        /// 字段ID
        /// </summary>
        public string FieldKey
        {
            get
            {
                return _field.Key;
            }
        }

        /// <summary>
        /// 字段名
        /// </summary>
        public string FieldName
        {
            get
            {
                // FieldName returns the same Key as FieldKey and BindingFieldName, not a separate
                // name.
                return _field.Key;
            }
        }

        /// <summary>
        /// 字段标题
        /// </summary>
        public string Caption
        {
            get
            {
                // The caption is the Field's Name converted with ToString; ToString below returns
                // the same text.
                return _field.Name.ToString();
            }
        }

        /// <summary>
        /// 排序号
        /// </summary>
        [SimpleProperty]
        public int Seq
        {
            get;
            set;
        }

        /// <summary>
        /// 绑定字段名
        /// </summary>
        public string BindingFieldName
        {
            get
            {
                return _field.Key;
            }
        }

        /// <summary>
        /// 计算类型
        /// </summary>
        [SimpleProperty]
        public int SumType
        {
            get;
            set;
        }

        /// <summary>
        /// 打印时用到的打印方法
        /// </summary>
        public override string ToString()
        {
            return Caption.ToString();
        }

        /// <summary>
        /// Field is the only settable link to metadata; reassigning it changes every derived key,
        /// caption and type at once.
        /// </summary>
        [ComplexProperty]
        public Field Field
        {
            get { return _field; }
            set { _field = value; }
        }

        /// <summary>
        /// 字段显示格式化信息 N2
        /// </summary>
        [SimpleProperty]
        public string DisplayFormatString { get; set; }

        /// <summary>
        /// 是否允许配置
        /// </summary>
        [SimpleProperty]
        public bool IsAllowDrag { get; set; }

        /// <summary>
        /// 是否显示合计（度量）
        /// </summary>
        public bool IsShowTotal { get; set; }


        public object Clone()
        {
            return ObjectUtils.CreateCopy(
                (object)this
                );
        }
    }

}
