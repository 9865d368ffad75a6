/*
 * Carries a bill form id, free search text and a list of Filter conditions as one search request
 * for a single bill form. There is no constructor that sets them, so all three start null and
 * callers assign them through the virtual properties.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.FullTextSearch.Model
{
    /// <summary>
    /// 单据搜索参数
    /// newSearchBillForm方法参数:{billFormId, text, filters}
    /// 搜索单据上的文字和搜索条件字段不规整时会使用到此类
    /// </summary>
    public class BillSearchParam
    {

        private string billFormId;

        private string text;

        /// <summary>
        /// Stores the caller's list reference as given, so later changes to that list show through
        /// Filters.
        /// </summary>
        private IList<Filter> filters;

        public override string ToString()
        {
            return "{billFormId=" + billFormId + ", text=" + text + ", filters=" + filters + "}";
        }

        public virtual string BillFormId
        {
            get
            {
                return billFormId;
            }
            set
            {
                this.billFormId = value;
            }
        }



        public virtual IList<Filter> Filters
        {
            get
            {
                return filters;
            }
            set
            {
                this.filters = value;
            }
        }



        public virtual string Text
        {
            get
            {
                return text;
            }
            set
            {
                this.text = value;
            }
        }



    }
}
