using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm;
using System.ServiceModel;
using IxbeNo.MFG.Contracts;
using Kingdee.BOS.Rpc;
using Kingdee.BOS.Core.Metadata;

namespace IxbeNo.MFG.Contracts.SFC
{
    /// <summary>
    /// Every operation on this contract declares a ServiceFault fault contract, so a server-side
    /// failure reaches the client as that typed fault. The two CreateRecordObjectEntries and the
    /// two CalcFormula overloads share a name, and WCF rejects duplicate operation names within one
    /// contract unless each overload is given its own Name.
    /// </summary>
    [ServiceContract]
    public interface IProcessInspectService
    {
        /// <summary>
        /// 获取记录对象，与一级记录项对应的二级记录项(组)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="operId"></param>
        /// <param name="checkSchemaId"></param>
        /// <param name="checkSchemaEntryId"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        Dictionary<string, object> GetRecordObjectAndSecondGroups(Context ctx, string formId, long operId, long checkSchemaId, long checkSchemaEntryId);

        /// <summary>
        /// 自动生成记录项集合
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="recordObj"></param>
        /// <param name="checkSchemaEntry"></param>
        /// <param name="secondGroup"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        DynamicObject CreateRecordObjectEntries(Context ctx, FormMetadata metadata, DynamicObject recordObj, DynamicObject checkSchemaEntry, DynamicObject secondGroup);

        /// <summary>
        /// 自动生成记录项集合
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="metadata"></param>
        /// <param name="recordObj"></param>
        /// <param name="checkSchemaEntry"></param>
        /// <param name="secondGroup"></param>
        /// <param name="isOnlyRecord"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        DynamicObject CreateRecordObjectEntries(Context ctx, FormMetadata metadata, DynamicObject recordObj, DynamicObject checkSchemaEntry, DynamicObject secondGroup, bool isOnlyRecord);

        /// <summary>
        /// 计算表达式
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strExpress">公式</param>
        /// <param name="checkSchemaSubEntry">检验表第二级分录</param>
        /// <param name="entries"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void CalcFormula(Context ctx, string strExpress, DynamicObject checkSchemaSubEntry, List<DynamicObject> entries, ref List<DynamicObject> recordEntries);

        /// <summary>
        /// 表单计算公式
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strExpress">公式</param>
        /// <param name="currentRecordEntry"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void CalcFormula(Context ctx, string strExpress, ref DynamicObject currentRecordEntry);

        /// <summary>
        /// 根据判定规则和记录项标准值自动判定记录项检验结果
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="itemEntity"></param>
        /// <param name="checkSchemaSubEntry"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void AutoJudgeInspectResult(Context ctx, DynamicObject itemEntity, DynamicObject checkSchemaSubEntry);
        #region ProcessNoLisanHousing

        /// <summary>
        /// 更新追踪号
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstRecord"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void UpdateTrackNo(Context ctx, List<DynamicObject> lstRecord);

        #endregion

    }
}
