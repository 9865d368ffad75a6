using Kingdee.BOS;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace IxbeNo.MFG.Contracts.SFC
{
    /// <summary>
    /// 工序在制对账服务类接口
    /// </summary>
    [ServiceContract]
    public interface IOperWIPCheckService
    {
        /// <summary>
        /// 根据下面条件，获取满足条件数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="filterParam">通用过滤类</param>
        /// <param name="checkWippedData">是否已经产生在制数据</param>
        /// <param name="customizeFilter">自定义过滤条件</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetOpInfoColls(Context ctx, FilterParameter filterParam, Boolean checkWippedData, string customizeFilter);

        /// <summary>
        /// 根据对账数据，获取满足条件的子单据体数据，用于生成单据数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="opInfoColls">对账数据</param>
        /// <param name="checkTranInQty">是否进行领料执行、转入差异检查</param>
        /// <param name="checkMtrl">是否进行物料消耗差异检查</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<DynamicObject> GetSubEntrys(Context ctx, DynamicObjectCollection opInfoColls, bool checkTranInQty, bool checkMtrl);
        
        /// <summary>
        /// 生成在制对账单数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="filterParam">通用过滤类</param>
        /// <param name="subEntryColls">对账数据</param>
        /// <param name="realWIPDefVal">实际有效在制默认值方式</param>
        /// <param name="checkTranInQty">是否进行领料执行、转入差异检查</param>
        /// <param name="checkMtrl">是否进行物料消耗差异检查</param>
        /// <param name="isAllCheck">是否进行全量对账（包含不满足条件的数据）</param>
        /// <param name="rowLimit">商品模式单据条数</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<DynamicObject> CreateCheckBill(Context ctx,
        FilterParameter filterParam, IEnumerable<DynamicObject> subEntryColls,
        string realWIPDefVal, string checkTranInQty, string checkMtrl, bool isAllCheck, string yearMonth = "", int rowLimit = 0);
        
        /// <summary>
        /// 保存在制对账单数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="metadata">表单</param>
        /// <param name="bills">数据</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject[] SaveCheckBill(Context ctx, FormMetadata metadata, List<DynamicObject> bills);
    }
}
