/*
 * Flat, serializable description of one report column, keyed by a numeric FieldElementType rather
 * than a Field object. It holds display settings such as visibility, precision, width, alignment
 * and sort and sum modes, plus axis and statistic types for charts. It also carries a transient
 * Tag. TableEasyReportSettingInfo keeps lists of these and turns the selected ones into GridField
 * objects.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.Mobile.Report
{
    [Serializable]
    public class GridFieldInfo : ICloneable
    {
        public GridFieldInfo()
        {
            // Only ColAlign is given a default. Visible starts as false here, unlike GridField,
            // which sets Visible to true in its constructor.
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
                // Id is created lazily as a GUID on first read and then kept; an empty value set
                // later is replaced again on the next read.
                id = string.IsNullOrEmpty(id) ? Guid.NewGuid().ToString() : id;
                return id;
            }
            set
            {
                id = value;
            }
        }

        /// <summary>
        /// Marked NonSerialized, so the Tag value is not written by binary serialization and comes
        /// back null after a serialize and deserialize round trip.
        /// </summary>
        [NonSerialized]
        private object _tag;

        /// <summary>
        /// tag扩展字段
        /// </summary>
        public object Tag
        {
            get
            {
                return this._tag;
            }
            set
            {
                this._tag = value;
            }
        }

        /// <summary>
        /// 选择器主键
        /// </summary>
        [SimpleProperty]
        public string SelectKey { get; set; }

        /// <summary>
        /// 属性的绑定名称
        /// </summary>
        [SimpleProperty]
        public string BindingFieldName { get; set; }

        /// <summary>
        /// 基础资料关联的链接表单ID
        /// </summary>
        [SimpleProperty]
        public string BaseDataFormId { get; set; }

        /// <summary>
        /// 是否允许在过滤条件中使用此字段过滤
        /// </summary>
        [SimpleProperty]
        public bool CanFilter { get; set; }

        /// <summary>
        /// 格式化字符串
        /// </summary>
        [SimpleProperty]
        public string DisplayFormatString { get; set; }

        /// <summary>
        /// 显示名称
        /// </summary>
        [SimpleProperty]
        public string Caption { get; set; }

        /// <summary>
        /// 实体属性标识
        /// </summary>
        [SimpleProperty]
        public string FieldKey { get; set; }


        /// <summary>
        /// 实体属性类型
        /// </summary>
        [SimpleProperty]
        public int FieldElementType { get; set; }

        /// <summary>
        /// 实体数据库字段
        /// </summary>
        [SimpleProperty]
        public string FieldName { get; set; }

        /// <summary>
        /// 实体属性类型
        /// </summary>
        public string FieldType 
        { 
            get
            {
                // Maps the element type number to a localized label; any number not listed falls
                // back to the text label. Types 20, 21, 22, 55 and 1062 get the text label here,
                // even though TableEasyReportSettingInfo.GetField builds a DecimalField for them.
                switch (FieldElementType)
                {
                    case 2:
                        return ResManager.LoadKDString("小数", "002496030028547", SubSystemType.DESIGN);
                    case 3:
                        return ResManager.LoadKDString("整数", "002496030028548", SubSystemType.DESIGN);
                    case 4:
                    case 5:
                    case 26:
                    case 28:
                        return ResManager.LoadKDString("日期", "002496030028546", SubSystemType.DESIGN);

                    case 12:
                        return ResManager.LoadKDString("单据编号", "002496030035036", SubSystemType.DESIGN);
                    case 44:
                        return ResManager.LoadKDString("单据类型", "002496030035037", SubSystemType.DESIGN);
                    case 40:
                        return ResManager.LoadKDString("单据状态", "002496030035038", SubSystemType.DESIGN);
                    default:
                        return ResManager.LoadKDString("文本", "002496030028549", SubSystemType.DESIGN);
                }

            }
        }
        /// <summary>
        /// 隐藏
        /// </summary>
        [SimpleProperty]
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
        /// 排列方式
        /// </summary>
        [SimpleProperty]
        public string ColAlign { get; set; }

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
        /// 合计方式
        /// </summary>
        [SimpleProperty]
        public int SumType { get; set; }

        /// <summary>
        /// 排序方式
        /// </summary>
        [SimpleProperty]
        public int OrderType { get; set; }

        /// <summary>
        /// 用户自定义宽度
        /// </summary>
        [SimpleProperty]
        public int PerWidth { get; set; }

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

        /// <summary>
        /// Returns Caption as it is, so an entry without a caption displays as null.
        /// </summary>
        public override string ToString()
        {
            return Caption;
        }

        public object Clone()
        {
            return ObjectUtils.CreateCopy(this);
        }
    }
}
