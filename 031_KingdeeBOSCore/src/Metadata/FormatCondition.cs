/*
 * Holds one conditional-formatting rule for a field: the comparison code, one or two comparison
 * values, and the colors and bold style to apply to the cell or the whole row. MatchValue chooses
 * the comparison from Condition and passes it to CompareValue with the rule's FieldType.
 * FormatConditionSysVariableConst names the system variables a rule can refer to.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using Newtonsoft.Json.Linq;

namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// 字段条件格式
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class FormatCondition : object
    {
        /// <summary>
        /// Starts the extension list empty rather than null, so callers can add to it at once.
        /// </summary>
        public FormatCondition()
        {
            CompareValueType = 0;
            FormatConditionAdvs = new List<FormatConditionAdv>();
        }

        /// <summary>
        /// 主键
        /// </summary>
        [SimpleProperty(true)]
        public virtual string Id
        {
            get
            {
                // An empty id gets a new GUID on read, and that GUID is kept, so later reads
                // return the same key. Setting it to null or empty makes the next read generate
                // another.
                this.id = (string.IsNullOrEmpty(this.id) ? Guid.NewGuid().ToString() : this.id);
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }

        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            return ObjectUtils.CreateCopy(this);
        }

        /// <summary>
        /// 描述
        /// </summary>
        [SimpleProperty]
        public LocaleValue Desc { get; set; }

        /// <summary>
        /// 序号
        /// </summary>
        [SimpleProperty]
        public int Seq { get; set; }

        /// <summary>
        /// 字段标识
        /// </summary>
        [SimpleProperty]
        public string Key { get; set; }

        /// <summary>
        /// 比较值1
        /// </summary>
        [SimpleProperty]
        public string Cellvalue1 { get; set; }

        /// <summary>
        /// 比较值2
        /// </summary>
        [SimpleProperty]
        public string Cellvalue2 { get; set; }

        /// <summary>
        /// 1：等于；2：不等于；3：介于；4：不介于；5：小于；6：大于；7：小于等于；8：大于等于；
        /// </summary>
        [SimpleProperty]
        public int Condition { get; set; }

        /// <summary>
        /// 是否作用整行
        /// </summary>
        [SimpleProperty]
        public bool ApplayRow { get; set; }

        /// <summary>
        /// 背景色
        /// </summary>
        [SimpleProperty]
        public string BackColor { get; set; }

        /// <summary>
        /// 前景色
        /// </summary>
        [SimpleProperty]
        public string ForeColor { get; set; }

        /// <summary>
        /// 是否加粗
        /// </summary>
        [SimpleProperty]
        public bool FontBold { get; set; }

        /// <summary>
        /// 字段数据类型
        /// </summary>
        [SimpleProperty]
        public int FieldType { get; set; }

        /// <summary>
        /// The DefaultValue matches the value the constructor assigns.
        /// </summary>
        [DefaultValue(0)]
        [SimpleProperty]
        public int CompareValueType { get; set; }

        [SimpleProperty]
        public string ColorField { get; set; }

        [SimpleProperty]
        public int ColorFieldType { get; set; }

        /// <summary>
        /// 扩展配置项
        /// </summary>
        [CollectionProperty]
        public List<FormatConditionAdv> FormatConditionAdvs { get; set; }


        /// <summary>
        /// 主键
        /// </summary>
        protected string id;

        /// <summary>
        /// Each condition code is tested in turn, and at most one branch can match. Codes 3 and 4
        /// compare against both Cellvalue1 and Cellvalue2, and the others use only Cellvalue1. With
        /// Condition 3, Cellvalue1 "10" and Cellvalue2 "20", the test is Between(value, "10", "20",
        /// FieldType).
        /// </summary>
        public bool MatchValue(string value)
        {
            CompareValue compareValue = new CompareValue();
            if (this.Condition == 1 && compareValue.Equal(value, this.Cellvalue1, this.FieldType))
            {
                return true;
            }
            if (this.Condition == 2 && compareValue.NotEqual(value, this.Cellvalue1, this.FieldType))
            {
                return true;
            }
            if (this.Condition == 3 && compareValue.Between(value, this.Cellvalue1, this.Cellvalue2, this.FieldType))
            {
                return true;
            }
            if (this.Condition == 4 && compareValue.NotBetween(value, this.Cellvalue1, this.Cellvalue2, this.FieldType))
            {
                return true;
            }
            if (this.Condition == 5 && compareValue.Less(value, this.Cellvalue1, this.FieldType))
            {
                return true;
            }
            if (this.Condition == 8 && compareValue.LessOrEqual(value, this.Cellvalue1, this.FieldType))
            {
                return true;
            }
            if (this.Condition == 6 && compareValue.Greater(value, this.Cellvalue1, this.FieldType))
            {
                return true;
            }
            if (this.Condition == 7 && compareValue.GreaterOrEqual(value, this.Cellvalue1, this.FieldType))
            {
                return true;
            }
            // Codes outside 1–8, including the default 0, never match.
            return false;
        }
    }

    /// <summary>
    /// 条件格式条件的系统变量
    /// </summary>
    public class FormatConditionSysVariableConst
    {
        /// <summary>
        /// 系统日期
        /// </summary>
        public const string Today = "Today";

        /// <summary>
        /// 系统日期之前
        /// </summary>
        public const string BeforeToday = "BeforeToday";

        /// <summary>
        /// 系统日期之后
        /// </summary>
        public const string AfterToday = "AfterToday";

        /// <summary>
        /// 当前操作人
        /// </summary>
        public const string CurUser = "CurUser";
    }
}
