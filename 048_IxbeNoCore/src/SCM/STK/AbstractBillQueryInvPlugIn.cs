/*
 * Base class for bill plug-ins that query available inventory. It holds the bill form id, material
 * field key, current inventory header key and bill view service, and offers virtual hooks around
 * showing the inventory list, fetching returned rows, switching quantities and writing bill rows.
 * Every hook has an empty body, so a subclass overrides only the hooks it needs.
 */
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceHelper;
using System.Collections.Generic;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Resource;
using IxbeNo.Core.SCM.Args;

namespace IxbeNo.Core.SCM.STK
{
    /// <summary>
    /// 单据查询可用库存抽象基类
    /// </summary>
    public abstract class AbstractBillQueryInvPlugIn
    {
        /// <summary>
        /// These are plain settable properties with no defaults; the keys and BillView are null
        /// until assigned.
        /// </summary>
        public string BillFormId { get; set; }

        public string MatFieldKey { get; set; }

        public string CurFieldInvHeadKey { get; set; }

        public IBillViewService BillView { get; set; }

        /// <summary>
        /// 打开可用量查询列表前,设置过滤条件和排序条件
        /// 如需构造复杂表头,请在该方法内添加
        /// </summary>
        public virtual void BeforeShowInvList(long queryOrgId, List<long> orgIdList, ref string filter, ref string sortString, Dictionary<string, InvQueryHeaderArgs> headers)
        {
        }

        /// <summary>
        /// 回传数据 - 调用BillPlugIn方法前
        /// </summary>
        public virtual void BeforeGetReturnData(string returnType, bool onlySatisfyDemandQty, List<string> retInvEntryIds)
        {
        }
        public virtual void BeforeApplyReturnData(string returnType, bool onlySatisfyDemandQty, IEnumerable<InvQueryRetRecordExt> retDatas)
        {
        }
        /// <summary>
        /// This hook receives the base and secondary quantity properties and the ReturnQtyField
        /// name for the row at index, so an override can inspect them before quantities are
        /// switched.
        /// </summary>
        public virtual void BeforeSwitchQty(int index, InvQueryRetRecordExt data, DynamicProperty baseQtyPty, DynamicProperty secQtyPty, string ReturnQtyField)
        {
        }
        public virtual void BeforeSetBillRowData(int index, InvQueryRetRecordExt data, decimal leftQty, decimal leftSecQty, string ReturnQtyField, bool useInvQty)
        {
        }
        public virtual void AfterSetBillRowData(int index, InvQueryRetRecordExt data)
        {
        }
        public virtual void AfterApplyReturnData(string returnType, bool onlySatisfyDemandQty, IEnumerable<InvQueryRetRecordExt> retDatas)
        {
        }
    }
}
