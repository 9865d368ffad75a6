/*
 * Describes one report column or chart axis field built around a metadata Field object. The
 * constructor sets display defaults: visible, left-aligned, no statistic and an axis type.
 * FieldName, Caption and FieldType all read from Field, so Field must be assigned before they are
 * used. TableEasyReportSettingInfo builds instances from GridFieldInfo entries and overwrites
 * AxisType and the other settings after construction.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using System;

namespace Kingdee.BOS.Mobile.Report
{
    /// <summary>
    /// 报表字段定义
    /// </summary>
    [Serializable]
    public class GridField
    {
        public GridField()
        {
            // During construction Field has not been assigned yet, so AxisType starts as
            // "Category". Code that needs "Value" sets it afterwards, as
            // TableEasyReportSettingInfo.FieldList does when it copies AxisType from
            // GridFieldInfo.
            if(this.Field is DecimalField || this.Field is IntegerField)
            {
                AxisType = "Value";
            }
            else
            {
                AxisType = "Category";
            }
            this.StatisticType = "No";
            this.Visible = true;
            this.ColAlign = "left";
        }

        /// <summary>
        /// Id
        /// </summary>
        protected string id;
        /// <summary>
        /// Id
        /// </summary>
        [SimpleProperty(true)]
        public string Id
        {
            get
            {
                // The first read of an empty Id creates a new GUID string and stores it, so later
                // reads return the same value. Setting Id to null or an empty string makes the
                // next read create a fresh GUID.
                id = string.IsNullOrEmpty(id) ? Guid.NewGuid().ToString() : id;
                return id;
            }
            set
            {
                id = value;
            }
        }

        /// <summary>
        /// 隐藏
        /// </summary>
        [SimpleProperty]
        [System.ComponentModel.DefaultValue(true)]
        public bool Visible { get; set; }

        /// <summary>
        /// 千分位
        /// </summary>
        [SimpleProperty]
        public bool Thousands { get; set; }

        /// <summary>
        /// 数字精度
        /// </summary>
        [SimpleProperty]
        public int Digits { get; set; }

        /// <summary>
        /// 跨行合并
        /// </summary>
        [SimpleProperty]
        public bool RowSpan { get; set; }

        /// <summary>
        /// 序号
        /// </summary>
        [SimpleProperty]
        public int Seq { get; set; }

        /// <summary>
        /// 字段对象定义
        /// </summary>
        [ComplexProperty]
        public Kingdee.BOS.Core.Metadata.FieldElement.Field Field { get; set; }

        /// <summary>
        /// 数据库字段名称
        /// </summary>
        public string FieldName
        {
            get
            {
                // There is no null check, so reading FieldName before Field is set throws
                // NullReferenceException; the same holds for Caption and its setter.
                return Field.FieldName;
            }
        }

        /// <summary>
        /// 字段定义
        /// </summary>
        public string Caption
        {
            get
            {
                return (string)this.Field.Name;
            }
            set
            {
                // The setter wraps the plain string in a new LocaleValue and replaces the whole
                // Name object on Field.
                this.Field.Name = new LocaleValue(value);
            }
        }

        /// <summary>
        /// 数据类型
        /// </summary>
        public string FieldType
        {
            get
            {
                // The type checks run in order and fall through to the text label. For example, a
                // GridField whose Field is a DecimalField returns the localized "小数" resource,
                // while a TextField, or any field type not listed, returns "文本".
                if (this.Field is DateTimeField)
                {
                    return ResManager.LoadKDString("日期", "002496030028546", SubSystemType.DESIGN);
                }
                if (this.Field is DecimalField)
                {
                    return ResManager.LoadKDString("小数", "002496030028547", SubSystemType.DESIGN);
                }
                if (this.Field is IntegerField)
                {
                    return ResManager.LoadKDString("整数", "002496030028548", SubSystemType.DESIGN);
                }
                return ResManager.LoadKDString("文本", "002496030028549", SubSystemType.DESIGN);
            }
        }


        /// <summary>
        /// 用户自定义宽度
        /// </summary>
        [SimpleProperty]
        public int Width { get; set; }

        /// <summary>
        /// 排列方式
        /// </summary>
        [SimpleProperty]
        public string ColAlign { get; set; }

        /// <summary>
        /// 轴类型
        /// </summary>
        [SimpleProperty]
        public string AxisType { get; set; }

        /// <summary>
        /// 统计类型
        /// </summary>
        [SimpleProperty]
        public string StatisticType { get; set; }
    }
}
