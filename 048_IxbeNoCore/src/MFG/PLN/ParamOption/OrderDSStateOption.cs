/*
 * Bundles the filter and the working data for evaluating the DS states of orders. Filter fields
 * narrow the rows by organization, object type, state, material, date range, customer and
 * salesperson. The data fields pair each loaded list of rows (orders, RL rows, supply bills,
 * source demands and parent demands) with a dictionary of groups keyed by string. Result gathers
 * the outcome of the operation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using static IxbeNo.Core.MFG.EnumConst.Enums;

namespace IxbeNo.Core.MFG.PLN.ParamOption
{
    [Serializable]
    public class OrderDSStateOption
    {
        /// <summary>
        /// Creates every list and dictionary empty, so readers need no null check unless a caller
        /// later assigns null. The group dictionaries are not derived from the lists here; both
        /// start empty and stay independent of each other.
        /// </summary>
        public OrderDSStateOption()
        {
            this.OrgIds = new List<long>();
            this.ObjectTypeIds = new List<string>();
            this.DSStates = new List<Enu_DSStates>();
            this.MtrlMasterIds = new List<long>();
            this.Option = OperateOption.Create();
            this.OrderDatas = new List<DynamicObject>();
            this.OrderDataGroups = new Dictionary<string, IGrouping<string, DynamicObject>>();
            this.RLDatas = new List<DynamicObject>();
            this.RLDataGroups = new Dictionary<string, IGrouping<string, DynamicObject>>();
            this.SupplyBillDatas = new List<DynamicObject>();
            this.SupplyBillDataGroups = new Dictionary<string, IGrouping<string, DynamicObject>>();
            this.SrcDemandDatas = new List<DynamicObject>();
            this.SrcDemandDataGroups = new Dictionary<string, IGrouping<string, DynamicObject>>();
            this.ParentDemandDatas = new List<DynamicObject>();
            this.ParentDemandDataGroups = new Dictionary<string, IGrouping<string, DynamicObject>>();
            this.SelBillObjs = new List<DynamicObject>();
            //初始化
            this.Result = new OperationResult();
        }

        public List<long> OrgIds { get; set; }

        public List<string> ObjectTypeIds { get; set; }
        public List<Enu_DSStates> DSStates { get; set; }

        public List<long> MtrlMasterIds { get; set; }

        /// <summary>
        /// Unset dates stay at DateTime.MinValue, because DateTime is a value type.
        /// </summary>
        public DateTime BeginDate { get; set; }

        public DateTime EndDate { get; set; }

        /// <summary>
        /// 客户
        /// </summary>
        public long CustMasterId { get; set; }

        /// <summary>
        /// 业务员
        /// </summary>
        public long SalerId { get; set; }

        /// <summary>
        /// 跟单显示展开
        /// </summary>
        public Boolean DisTreeOrder { get; set; }

        /// <summary>
        /// 服务Option
        /// </summary>
        public OperateOption Option { get; set; }

        public List<DynamicObject> OrderDatas { get; set; }

        public List<DynamicObject> RLDatas { get; set; }

        public Dictionary<string, IGrouping<string, DynamicObject>> RLDataGroups { get; set; }

        public Dictionary<string, IGrouping<string, DynamicObject>> OrderDataGroups { get; set; }

        public List<DynamicObject> SupplyBillDatas { get; set; }

        public Dictionary<string, IGrouping<string, DynamicObject>> SupplyBillDataGroups { get; set; }

        public List<DynamicObject> SrcDemandDatas { get; set; }

        public Dictionary<string, IGrouping<string, DynamicObject>> SrcDemandDataGroups { get; set; }

        public List<DynamicObject> ParentDemandDatas { get; set; }

        public Dictionary<string, IGrouping<string, DynamicObject>> ParentDemandDataGroups { get; set; }

        /// <summary>
        /// Declared as IEnumerable, so it can hold a deferred query, but it starts as an empty
        /// List.
        /// </summary>
        public IEnumerable<DynamicObject> SelBillObjs { get; set; }

        /// <summary>
        /// Starts as a new OperationResult, so results can be appended without a null check.
        /// </summary>
        public IOperationResult Result { get; set; }
    }
}
