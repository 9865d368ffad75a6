/*
 * Records which columns a query must fetch for a field beyond those the user picks: the row key,
 * and optionally the form id, number and name columns, each with a flag saying whether to show it.
 * The four-argument constructor fills these. It upper-cases the form id, number and name keys, and
 * drops the name column when it equals the number column. Clone copies all eight properties into a
 * fresh instance.
 */
using System;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.QueryElement
{
    /// <summary>
    /// 书写控件必须查询属性，比如编码\名称\formid等
    /// 
    /// 一般情况下是领域模型解析时，底层根据配置关系自动加上的
    /// </summary>
    [System.Serializable]
    public class MustSelectedField
    {
        /// <summary>
        /// Leaves every string null and every flag false; Clone builds on this and then sets each
        /// property.
        /// </summary>
        public MustSelectedField() { }

        /// <summary>
        /// 自动填充编码、名称、FormID
        /// </summary>
        /// <param name="pkFieldName"></param>
        /// <param name="formIdFieldName"></param>
        /// <param name="numberFieldKey"></param>
        /// <param name="nameFieldKey"></param>
        public MustSelectedField(string pkFieldName, string formIdFieldName, string numberFieldKey, string nameFieldKey)
        {
            // Stored exactly as given, unlike the other three keys, and set even when null or
            // empty.
            PkFieldName = pkFieldName;

            // A null or empty key leaves both the key and its Display flag at their defaults, null
            // and false.
            if (!String.IsNullOrEmpty(formIdFieldName))
            {
                DisplayFormID = true;
                FormIdFieldName = formIdFieldName.ToUpperInvariant();
            }
            if (!String.IsNullOrEmpty(numberFieldKey))
            {
                DisplayNumber = true;
                NumberFieldKey = numberFieldKey.ToUpperInvariant();
            }
            // The name is skipped when it matches the number key ignoring case. For example,
            // number "FNUMBER" with name "fNumber" sets only DisplayNumber, so the same column is
            // not selected twice.
            if (!String.IsNullOrEmpty(nameFieldKey) && !nameFieldKey.EqualsIgnoreCase(numberFieldKey))
            {
                DisplayName = true;
                NameFieldKey = nameFieldKey.ToUpperInvariant();
            }
        }
        /// <summary>
        /// 不用展示，只当前数据Id属性
        /// </summary>
        public string PkFieldName { get; set; }
        /// <summary>
        /// 单据体主键
        /// </summary>
        public string EntryPkFieldName { get; set; }
        /// <summary>
        /// 展示formId列属性
        /// </summary>
        public string FormIdFieldName { get; set; }
        /// <summary>
        /// 是否显式FormID
        /// </summary>
        public bool DisplayFormID { get; set; }
        /// <summary>
        /// 编码列属性
        /// </summary>
        public string NumberFieldKey { get; set; }
        /// <summary>
        /// 是否显示编码
        /// </summary>
        public bool DisplayNumber { get; set; }
        /// <summary>
        /// 名称列属性
        /// </summary>
        public string NameFieldKey { get; set; }
        /// <summary>
        /// 是否显示名称
        /// </summary>
        public bool DisplayName { get; set; }
        /// <summary>
        /// A member-wise copy is enough because every property is a string or a bool; the copy can
        /// be changed without touching the original.
        /// </summary>
        public MustSelectedField Clone()
        {
            return new MustSelectedField()
            {
                PkFieldName = PkFieldName,
                EntryPkFieldName = EntryPkFieldName,
                FormIdFieldName = FormIdFieldName,
                DisplayFormID = DisplayFormID,
                NumberFieldKey = NumberFieldKey,
                DisplayNumber = DisplayNumber,
                NameFieldKey = NameFieldKey,
                DisplayName = DisplayName
            };
        }
    }
}
