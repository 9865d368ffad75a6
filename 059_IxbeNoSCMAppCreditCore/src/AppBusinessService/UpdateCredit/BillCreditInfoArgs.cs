/*
 * Bundles the inputs for updating credit from one bill: its business metadata and data entity, the
 * plug-in proxy, credit system parameters, the update service configuration and the bill's credit
 * settings. It also carries flags for external, query-driven or change-bill calls and the row IDs
 * that produce credit.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Core.Metadata.FormElement;
using IxbeNo.SCM.Core.CRE;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.SCM.Contracts;
using Kingdee.BOS.Core.DynamicForm.Business;

namespace IxbeNo.SCM.App.Credit.Core.AppBusinessService.UpdateCredit
{
    public class BillCreditInfoArgs
    {
        public BusinessInfo BillBusinessInfo;

        /// <summary>
        /// 是否由外部调用
        /// </summary>
        public Boolean IsCallByExternal { get; set; }

        public CreditServicePlugInProxy PlugInProxy;

        public CreditSystemParam CreditSysParam;

        public DynamicObject DataEntity;

        public UpdateCreditBusinessServiceMeta ServerConfig;

        public DynamicObject BillCreditSet;

        public Boolean IsOrderChangeBillStart;

        /// <summary>
        /// 是否通过查询来初始化
        /// </summary>
        public Boolean IsCallByQuery;

        /// <summary>
        /// 产生授信的行号
        /// </summary>
        public List<Int64> OperatingRow;
    }
}
