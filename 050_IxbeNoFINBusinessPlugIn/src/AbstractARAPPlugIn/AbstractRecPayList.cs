/*
 * Limits a receipt or payment list to specific entry rows whose IDs arrive in the
 * "BillPrimaryKeys" custom open parameter. The parameter name matches the one OpenUsedBillList in
 * the base class places on the list it opens. The inherited filter preparation runs first. The
 * extra condition is then added only when the list was opened with a ListOpenParameter that
 * carries at least one numeric ID. The entry key field name comes from the base class's
 * BillRecPayBillInfo, so the condition follows whichever bill form the view shows.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.DataEntity;
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using System.Runtime.InteropServices;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.FIN.ServiceHelper;

namespace IxbeNo.FIN.Business.PlugIn.AbstractARAPPlugIn
{
    /// <summary>  
    /// 收款单、付款单序时薄通用抽象插件
    /// </summary>
    [Description("收款单、付款单序时薄通用抽象插件")]
    public abstract class AbstractRecPayList : AbstractRecPayRefundList
    {
        # region AbstractListPlugIn Method
        /// <summary>
        /// 过滤数据
        /// </summary>
        /// <param name="e"></param>
        public override void PrepareFilterParameter(FilterArgs e)
        {
            base.PrepareFilterParameter(e);
            if (!(View.OpenParameter is ListOpenParameter listOpenParameter))
            {
                return;
            }
            if (listOpenParameter == null)
            {
                return;
            }
            // 分录表的Fid等于当前单据Id，才是当前单据Id对应的记录
            string strEntryPK = this.BillRecPayBillInfo.FBILLENTRY + "_FENTRYID";
            var priKeyValue = string.Empty;
            //获取动态暂存参数
            var dynamicParam = listOpenParameter.GetCustomParameter("BillPrimaryKeys");
            if (!dynamicParam.IsNullOrEmptyOrWhiteSpace())
            {
                // Each piece is trimmed and only pieces that parse as long survive, so " 101, abc
                // ,102" becomes "101,102" and non-numeric text never reaches the filter string.
                priKeyValue = string.Join(",", dynamicParam.ToString().Split(',').Select(s => s.Trim()).Where(s => long.TryParse(s, out _)));
            }

            // When no numeric ID survived, the filter is left as the base class built it rather
            // than getting an empty "in ( )" clause.
            if (!string.IsNullOrWhiteSpace(priKeyValue))
            {
                // The IN condition is joined to any existing filter with AND, so it narrows the
                // list rather than widening it.
                e.FilterString = e.FilterString.JoinFilterString(string.Format(" {0} in ( {1} )", strEntryPK, priKeyValue), "AND");
            }
        }
        #endregion

    }
}
