/*
 * Restricts the list to one process instance's rows whose FStatus is 1, sorted oldest completion
 * first, taking the instance id from the view's open parameter.
 */
using System;
using Kingdee.BOS;
using System.Data.SqlClient;
using System.Web;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;

namespace Kingdee.BOS.Workflow.PlugIns
{
    public class AssignmentResultList : AbstractListPlugIn
    {
        /// <summary>
        /// The field persists across calls, so a call without the parameter reuses the last id.
        /// </summary>
        String _procInstId;
        public override void PrepareFilterParameter(FilterArgs e)
        {
            var param = this.View.OpenParameter.GetCustomParameter("procInstId");
            if (param != null)
            {
                _procInstId = param.ToString();
            }

            // Doubling single quotes keeps the id inside the quoted SQL literal below, and null
            // becomes empty.
            string safeProcInstId = (_procInstId ?? string.Empty).Replace("'", "''");
            e.AppendQueryFilter(string.Format(" t0.FProcInstId ='{0}' And t0.FStatus = 1", safeProcInstId));
            e.AppendQueryOrderby(" FCompletedTime Asc ");
        }
    }

}
