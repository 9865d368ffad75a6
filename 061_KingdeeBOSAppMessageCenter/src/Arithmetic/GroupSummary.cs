/*
 * Combines an optional grouping step with an optional summary step over one
 * DataKeyValueCollection. When grouping is set, ExecuteSummary groups the rows through
 * GroupingArithmetic.Group in its default separate mode and wraps each bucket in a
 * GroupSummaryResult. With no grouping set, it wraps the whole input as a single result. When a
 * SummaryArithmetic is set, each result is given a SummaryResultCollection from it; otherwise that
 * property stays null. GroupSummaryResultCollection is a plain list of these results.
 */
using Kingdee.BOS.App.MessageCenter.Arithmetic.Group;
using Kingdee.BOS.App.MessageCenter.Arithmetic.Summary;
using Kingdee.BOS.MessageCenter.Model;
using System.Collections.Generic;

namespace Kingdee.BOS.App.MessageCenter.Arithmetic
{
    /// <summary>
    /// 分组汇总
    /// </summary>
    public class GroupSummary
    {
        /// <summary>
        /// 分组算法
        /// </summary>
        public GroupingArithmetic GroupingArithmetic
        {
            get;
            set;
        }

        /// <summary>
        /// 汇总算法
        /// </summary>
        public SummaryArithmetic SummaryArithmetic
        {
            get;
            set;
        }

        public GroupSummary(GroupingArithmetic groupingArithmetic, SummaryArithmetic summaryArithmetic)
        {
            this.GroupingArithmetic = groupingArithmetic;
            this.SummaryArithmetic = summaryArithmetic;
        }

        /// <summary>
        /// Always returns a collection. With grouping absent it holds exactly one entry, and with
        /// grouping present it holds one entry per bucket, which means none if the input has no
        /// rows.
        /// </summary>
        public GroupSummaryResultCollection ExecuteSummary(DataKeyValueCollection dataKeyValueCollection)
        {
            var resultCollection = new GroupSummaryResultCollection();

            if (this.GroupingArithmetic != null)
            {
                var groupResults = this.GroupingArithmetic.Group(dataKeyValueCollection);
                foreach (var groupResult in groupResults)
                {
                    // The result keeps the bucket's own field list and row collection rather than
                    // copies.
                    var groupSummaryResult = new GroupSummaryResult()
                    {
                        GroupFields = groupResult.GroupFields,
                        DataKeyValueCollection = groupResult.DataKeyValueCollection,
                    };

                    if (this.SummaryArithmetic != null)
                    {
                        groupSummaryResult.SummaryResultCollection = this.SummaryArithmetic.Sumary(dataKeyValueCollection);
                    }

                    resultCollection.Add(groupSummaryResult);
                }
            }
            else
            {
                // GroupFields stays as the empty list from the constructor, which is how an
                // ungrouped result differs from a grouped one.
                var summaryResult = new GroupSummaryResult()
                {
                    DataKeyValueCollection = dataKeyValueCollection,
                };

                if (this.SummaryArithmetic != null)
                {
                    summaryResult.SummaryResultCollection = this.SummaryArithmetic.Sumary(dataKeyValueCollection);
                }

                resultCollection.Add(summaryResult);
            }

            return resultCollection;
        }
    }

    /// <summary>
    /// 分组结果
    /// </summary>
    public class GroupSummaryResult
    {
        /// <summary>
        /// Starting with an empty list lets callers read GroupFields without a null check.
        /// SummaryResultCollection has no such default.
        /// </summary>
        public GroupSummaryResult()
        {
            this.GroupFields = new List<string>();
        }

        /// <summary>
        /// 分组字段
        /// </summary>
        public List<string> GroupFields
        {
            get;
            set;
        }

        /// <summary>
        /// 汇总结果
        /// </summary>
        public SummaryResultCollection SummaryResultCollection
        {
            get;
            set;
        }

        /// <summary>
        /// 数据行键值集合
        /// </summary>
        public DataKeyValueCollection DataKeyValueCollection { get; set; }
    }

    /// <summary>
    /// 分组结果集
    /// </summary>
    public class GroupSummaryResultCollection:List<GroupSummaryResult>
    {
    }
}
