/*
 * Holds a serializable, field-by-field copy of one bill code rule entry, so the entry's values can
 * travel with deployment data apart from the BillCodeRuleEntry they came from.
 * BillCodeRuleSurrogate builds one of these for each entry of a rule through the copying
 * constructor. The parameterless constructor leaves every property at its default, for a
 * serializer or caller to fill.
 */
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Resource;
using System;

namespace Kingdee.BOS.Core.Deploy
{
    [Serializable]
    public class BillCodeRuleEntrySurrogate
    {
        /// <summary>
        /// Leaves every property at its type default: null strings, zero numbers and false flags.
        /// </summary>
        public BillCodeRuleEntrySurrogate()
        {
        }

        /// <summary>
        /// Copies all seventeen values from the entry one to one, with no conversion or validation,
        /// so the surrogate reflects the entry only as it stood at construction.
        /// </summary>
        public BillCodeRuleEntrySurrogate(BillCodeRuleEntry bcEntry)
        {
            // A null entry fails here with a localized message rather than with a
            // NullReferenceException on the first property read.
            if (bcEntry == null)
            {
                throw new ArgumentNullException(ResManager.LoadKDString("编码规则单据为Null", "002024030011509", SubSystemType.FORM));
            }
            this.AddChar = bcEntry.AddChar;
            this.AddStyle = bcEntry.AddStyle;
            this.CodeElement = bcEntry.CodeElement;
            this.CodeOnlyBy = bcEntry.CodeOnlyBy;
            this.CutStyle = bcEntry.CutStyle;
            this.EntryId = bcEntry.EntryId;
            this.Format = bcEntry.Format;
            this.Increment = bcEntry.Increment;
            this.Length = bcEntry.Length;

            // The rule-field values are copied as stored. ProjectType and ProjectProperty keep
            // their raw numeric codes, and no mapping is done here.
            this.ProjectID = bcEntry.ProjectID;
            this.ProjectProperty = bcEntry.ProjectProperty;
            this.ProjectType = bcEntry.ProjectType;
            this.ProjectValue = bcEntry.ProjectValue;
            this.ReChar = bcEntry.ReChar;
            this.Seed = bcEntry.Seed;
            this.Seperator = bcEntry.Seperator;
            this.Seq = bcEntry.Seq;
        }

        /// <summary>
        /// 分录ID
        /// </summary>
        public string EntryId { get; set; }

        /// <summary>
        /// 序号
        /// </summary>
        public short Seq { get; set; }

        /// <summary>
        /// 规则类型
        /// </summary>
        public int ProjectType { get; set; }

        /// <summary>
        /// 规则字段ID
        /// </summary>
        public string ProjectID { get; set; }

        /// <summary>
        /// 长度
        /// </summary>
        public short Length { get; set; }

        /// <summary>
        /// 截取方式为TRUE从右往左
        /// </summary>
        public bool CutStyle { get; set; }

        /// <summary>
        /// 分隔符
        /// </summary>
        public string Seperator { get; set; }

        /// <summary>
        /// 公式
        /// </summary>
        public string Format { get; set; }

        /// <summary>
        /// 增补字符
        /// </summary>
        public string AddChar { get; set; }

        /// <summary>
        /// 替换字符
        /// </summary>
        public string ReChar { get; set; }

        /// <summary>
        /// 增补方式为TRUE从右往左
        /// </summary>
        public bool AddStyle { get; set; }

        /// <summary>
        /// 字段属性
        /// </summary>
        public short ProjectProperty { get; set; }

        /// <summary>
        /// 规则字段内容
        /// </summary>
        public string ProjectValue { get; set; }

        /// <summary>
        /// 种子，顺序：1,2,3
        /// </summary>
        public decimal Seed { get; set; }

        /// <summary>
        /// 增量，递增：1;,随机:2,;取种子开始位置:3
        /// </summary>
        public decimal Increment { get; set; }

        /// <summary>
        /// 存在单据ID按单据ID内码取号
        /// </summary>
        public bool CodeOnlyBy { get; set; }

        /// <summary>
        /// 显示在单据中
        /// </summary>
        public bool CodeElement { get; set; }

    }
}
