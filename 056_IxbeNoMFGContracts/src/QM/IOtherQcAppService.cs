using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;

namespace IxbeNo.MFG.Contracts.QM
{
    /// <summary>
    /// 其他质检服务类
    /// </summary>  
    public interface IOtherQcAppService
    {
        /// <summary>
        /// 根据来源单据获取对应的序列号内码
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="fids">单据内码</param>
        /// <returns>序列号信息集合</returns>
        DynamicObjectCollection GetBillSerialIds(Context ctx, List<long> fids);

        /// <summary>
        /// 获取可以删除的序列号
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="snIds">序列号内码</param>
        /// <param name="deleteEntryIds">要删除的检验单明细id</param>
        /// <returns></returns>
        List<long> GetCanDeleteSerialsForSnMaster(Context ctx, List<long> snIds, List<long> deleteEntryIds);

        /// <summary>
        /// 批量删除序列号
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="delSnInfo">序列号信息</param>
        /// <param name="entryIds">明细Id</param>
        /// <param name="orgId">组织Id</param>
        void DeleteSerialsFromSNMaster(Context ctx, Dictionary<long, List<string>> delSnInfo, List<long> entryIds, long orgId);

		/// <summary>
		/// 根据序列号编码批量获取序列号状态
		/// </summary>
		/// <param name="ctx">Context</param>
		/// <param name="orgId">组织ID集</param>
		/// <param name="serialNos">序列号编码</param>
		/// <param name="materialIds">物料ID</param>
		/// <returns></returns>
		DynamicObjectCollection GetSerialStatus(Context ctx, List<long> orgId, List<string> serialNos, List<long> materialIds);

		/// <summary>
		/// 检查物料对应序列号是否存在
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="materialId">物料Id</param>
		/// <param name="orgId">库存组织ID</param>
		/// <param name="_snEntity">序列号明细实体对象</param>
		/// <returns>序列号集合</returns>
		List<string> GetValidateSerials(Context ctx, long materialId, long orgId, SNSubEntryEntity _snEntity);

		/// <summary>
		/// 检查物料对应序列号是否合法
		/// </summary>
		/// <param name="ctx">Context</param>
		/// <param name="snObj">序列号动态对象</param>
		/// <param name="_snEntity">序列号实体对象</param>
		/// <returns>成功返回true, 失败返回false</returns>
		bool CheckSNValidate(Context ctx, DynamicObject snObj, SNSubEntryEntity _snEntity);
    }
}
