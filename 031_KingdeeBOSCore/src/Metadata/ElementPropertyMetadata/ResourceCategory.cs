/*
 * Describes one resource category with its id, its parent category id, and a per-language name
 * table keyed by the MultiLangKey codes.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Metadata.ElementPropertyMetadata
{
    /// <summary>
    /// 描述资源分类的实体类
    /// </summary>
    public class ResourceCategory
    {
        /// <summary>
        /// 分类内码
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 父分类的内码
        /// </summary>
        public int ParentID { get; set; }

        /// <summary>
        /// Backing store for Name; it stays null until the getter first runs.
        /// </summary>
        private Dictionary<string, string> dctName;
        /// <summary>
        /// 资源分类名
        /// </summary>
        public Dictionary<string, string> Name
        {
            get
            {
                // Created lazily with one empty entry for each of the three language keys, so
                // lookups by those keys find an entry. Name has no setter, so callers fill in this
                // same dictionary.
                if (dctName == null)
                {
                    dctName = new Dictionary<string, string>();
                    dctName[MultiLangKey.Lang_CHS] = string.Empty;
                    dctName[MultiLangKey.Lang_CHT] = string.Empty;
                    dctName[MultiLangKey.Lang_EN] = string.Empty;
                }
                return dctName;
            }
        }
    }

    /// <summary>
    /// 多语言新增语言类型需要新增加的配置
    /// </summary>
    public class MultiLangKey
    {
        public MultiLangKey()
        {
        }
        /// <summary>
        /// Language codes used as keys in the Name and Description dictionaries.
        /// </summary>
        public static readonly string Lang_CHS = "l1";
        public static readonly string Lang_CHT = "l2";
        public static readonly string Lang_EN = "l3";
    }
}
