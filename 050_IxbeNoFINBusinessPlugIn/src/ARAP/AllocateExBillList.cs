/*
 * Restricts the list to the bill IDs given in the "FIDS" open parameter on its first filter
 * preparation and turns org isolation off for that load. Later filtering, or an open without
 * usable IDs, turns isolation back on. The ID text is reduced to parsed numbers before it goes
 * into the filter string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using IxbeNo.FIN.ServiceHelper.ARAP;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.FIN.Business.PlugIn.ARAP
{
    /// <summary>
    /// 期末调汇单插件
    /// </summary>
    [Description("期末调汇单插件")]
   public class AllocateExBillList : AbstractListPlugIn
    {
        /// <summary>
        /// Cleared after the first FIDS filter, so later refreshes no longer apply the ID
        /// restriction.
        /// </summary>
        bool isFirst = true;

        public override void PrepareFilterParameter(FilterArgs e)
        {
            base.PrepareFilterParameter(e);
            var fids = this.View.OpenParameter.GetCustomParameter("FIDS");
            // An empty or whitespace parameter takes the else branch, like any call after the
            // first.
            if (this.isFirst && fids != null && !string.IsNullOrWhiteSpace(fids.ToString()))
            {
                isFirst = false;
                e.FilterString = string.Format(" FID IN ({0}) ", ToSafeIdList(fids.ToString()));
                IListModelService bom = (IListModelService)this.Model;
                bom.IsIsolationOrg = false;
            }
            else
            {
                IListModelService bom = (IListModelService)this.Model;
                bom.IsIsolationOrg = true;
            }
           
        }

        /// <summary>
        /// 只保留数字ID，防止拼接到过滤条件中的非法内容
        /// </summary>
        private static string ToSafeIdList(string fids)
        {
            List<string> ids = new List<string>();
            foreach (string item in fids.Split(','))
            {
                long id;
                // Spaces and single quotes are stripped, so "'12', 34,abc" becomes "12,34".
                // Entries that do not parse as long are dropped.
                if (long.TryParse(item.Trim().Trim('\''), out id))
                {
                    ids.Add(id.ToString());
                }
            }
            // When no ID parses, "-1" keeps the IN list from being empty.
            return ids.Count > 0 ? string.Join(",", ids) : "-1";
        }
    }
}
