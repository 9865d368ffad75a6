/*
 * Holds a list query's regular filter settings (selected fields and entities, a filter expression,
 * a status filter, an order-by clause and merge flags) and folds another filter parameter into
 * itself. The constructor starts with empty lists and empty strings so MergeFilter can append to
 * its own side without null checks; StatusFilter is left null. MergeFilter resets FilterChanged on
 * each call and raises it whenever something from the other parameter is merged, so callers can
 * read it right after the call to learn whether the query changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.CommonFilter;

namespace Kingdee.BOS.Core.CommonFilter {
    [Serializable]
    public class ListRegularFilterParameter : IRegularFilterParameter {

        public ListRegularFilterParameter() {
            SelectFields = new List<string>();
            SelectEntitys = new List<string>();
            Filter = "";
            OrderBy = "";
            // Merging of the incoming Filter is on by default; with false, MergeFilter leaves
            // Filter untouched but still merges OrderBy and the lists.
            IsMegerListFilter = true;
        }

        public List<string> SelectFields { get; set; }

        public List<string> SelectEntitys { get; set; }

        public string Filter { get; set; }

        public string StatusFilter { get; set; }

        public string OrderBy { get; set; }

        public bool FilterChanged { get; set; }

        public bool IsMegerListFilter { get; set; }

        public bool IsMegerListStatusFilter { get; set; }
        /// <summary>
        /// 强制查询标志
        /// </summary>
        public bool ForceSelectFieldVisible { get; set; }
      
        /// <summary>
        /// 合并过滤对象
        /// </summary>
        /// <param name="lstFilter"></param>
        public void MergeFilter( IRegularFilterParameter lstFilter) {

            // Reset before the null check so a null input reports no change.
            FilterChanged = false;

            if ( lstFilter == null ) {
                return;
            }

            if ( IsMegerListFilter && !string.IsNullOrEmpty( lstFilter.Filter ) ) {
                if ( !string.IsNullOrEmpty( Filter ) ) {
                    // Both sides are wrapped in parentheses so an OR inside either one cannot bind
                    // across the AND; e.g. "A=1 OR B=2" and "C=3" give "(A=1 OR B=2) AND (C=3)".
                    Filter = string.Format( "({0}) AND ({1})", Filter, lstFilter.Filter );
                }
                else {
                    Filter = lstFilter.Filter;
                }
                FilterChanged = true;
            }

            if ( !string.IsNullOrEmpty( lstFilter.OrderBy ) ) {
                if ( !string.IsNullOrEmpty( OrderBy ) ) {
                    // Incoming sort keys go after the existing ones, which keep priority; e.g.
                    // "FDATE" and "FID DESC" give "FDATE,FID DESC".
                    OrderBy = string.Format( "{0},{1}", OrderBy, lstFilter.OrderBy );
                }
                else {
                    OrderBy = lstFilter.OrderBy;
                }
                FilterChanged = true;
            }

            if ( lstFilter.SelectFields != null && lstFilter.SelectFields.Count > 0 ) {
                // Entries are appended with no de-duplication, so a field in both lists appears
                // twice.
                this.SelectFields.AddRange( lstFilter.SelectFields );
                FilterChanged = true;
            }

            if ( lstFilter.SelectEntitys != null && lstFilter.SelectEntitys.Count > 0 ) {
                this.SelectEntitys.AddRange( lstFilter.SelectEntitys );
                FilterChanged = true;
            }            
        }
    }
}
