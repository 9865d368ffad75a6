/*
 * Selector item for a dotted reference path such as field.property. IsSupport accepts strings
 * matching Regex_RefPropPattern. Parse splits the key into the field key and the referenced
 * property, and GetSelectFieldKey joins them back together.
 */
using System;

namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// 表示参考属性选择字段
    /// 
    /// 例如：物料明细.字段.Number 或 物料明细.字段.名称
    /// </summary>
    [Serializable]
    public class SelectorRefItemInfo : SelectorItemInfo
    {
        public SelectorRefItemInfo(string key) : base(key)
        {
        }

        public SelectorRefItemInfo() : base()
        {
        }

        /// <summary>
        /// 参考属性
        /// </summary>
        public string RefPropertyKey { get; set; }

        /// <summary>
        /// 对于核算组件允许带编号时，是否需要显示编号。区分上下级显示关系问题
        /// true: 显示
        /// false : 不显示
        /// 例如：物料.上级物料.Number,物料是引用另外一个物料的编号，本字段为true时在带出编号基础数据后，还要带出编号
        ///       物料.上级物料.Name，   物料是引用另外一个物料的名称，本字段为false时在带出名称值后，可以不带出编号
        /// </summary>

        public bool DspNumber4Third { get; set; }

        protected override void Parse(string strSelItem)
        {
            // Runs the base parse first and then re-splits the Key it leaves behind. That Key must
            // contain at least one dot, because arrs[1] is read unconditionally.
            base.Parse(strSelItem);

            string[] arrs = Key.Split('.');

            this.Key = arrs[0].Trim();
            this.RefPropertyKey = arrs[1].Trim();

            // A third segment is folded into RefPropertyKey: "FMaterialId.FParentId.FNumber" gives
            // Key "FMaterialId" and RefPropertyKey "FParentId.FNumber". Any segments after the
            // third are dropped.
            if (arrs.Length == 3)
            {
                this.RefPropertyKey = string.Format("{0}.{1}", this.RefPropertyKey, arrs[2].Trim());
            }

            // A display name is derived only when none was given. For example,
            // "FMaterialId.FNumber" yields "FMaterialId_FNumber".
            if (String.IsNullOrWhiteSpace(_propertyName))
            {
                //默认的显示字段名为 fkey_f1(特别说明：fkey指引用字段的key)
                this.PropertyName = string.Format("{0}_{1}", this.Key, this.RefPropertyKey);
            }


        }

        protected override bool IsSupport(string strSelItem)
        {
            return Regex_RefPropPattern.IsMatch(strSelItem);
        }

        public override string GetSelectFieldKey()
        {
            // Yields the trimmed path, with a third segment included through RefPropertyKey.
            return string.Format("{0}.{1}", this.Key, this.RefPropertyKey);
        }
    }
}
