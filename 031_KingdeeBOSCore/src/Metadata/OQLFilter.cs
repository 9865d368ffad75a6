/*
 * Holds OQL filter clauses in a serializable collection, each clause pairing an entity key with a
 * filter string. OQLFilterHeadEntityItem pins its key to the bill head, and CreateHeadEntityFilter
 * builds a one-clause filter from a single string.
 */
using System;
using System.Collections.ObjectModel;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// OQL过滤
    /// 如：表头：FBillHead.FDate > '2019-1-1' , 分录:FEntityDetail.FQty>2
    /// </summary>
    [Serializable]
    public class OQLFilter : Collection<OQLFilterItem>
    {
        /// <summary>
        /// The cast sends the call to Collection.Add, not back into this overload.
        /// </summary>
        public void Add(OQLFilterHeadEntityItem item)
        {
            this.Add((OQLFilterItem)item);
        }

        /// <summary>
        /// 表头实体过滤
        /// filter= "FEntryOP.FActionDate >='2019-12-1' AND FEntryOP.FActionDate <= '2019-12-24'"
        /// </summary>
        /// <param name="strFilter"></param>
        /// <returns></returns>
        public static OQLFilter CreateHeadEntityFilter(string strFilter)
        {
            // The collection initializer calls Add with the head item, so the result holds exactly
            // one clause whose EntityKey reads "FBillHead".
            return new OQLFilter
            {
                new OQLFilterHeadEntityItem
                {
                    FilterString = strFilter
                }
            };
        }
    }

    /// <summary>
    /// OQLFilter数据项
    /// </summary>
    [Serializable]
    [JsonWithInstClassName]
    public class OQLFilterItem
    {
        /// <summary>
        /// 实体标识-支持Master、Detail1、Detail2、Z_RELADOC等
        /// </summary>
        public virtual string EntityKey { get; set; }

        /// <summary>
        /// 过滤语句
        /// </summary>
        public string FilterString { get; set; }
    }

    /// <summary>
    /// 表头实体表
    /// </summary>
    [Serializable]
    public class OQLFilterHeadEntityItem : OQLFilterItem
    {
        /// <summary>
        /// The key is fixed: the getter ignores stored state and the setter discards the value it
        /// is given.
        /// </summary>
        public override string EntityKey
        {
            get
            {
                return "FBillHead";
            }
            set
            {
                base.EntityKey = "FBillHead";
            }
        }
    }
}
