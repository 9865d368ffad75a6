/*
 * Client proxy for the organization service with one lookup. Given a source organization, a
 * business relationship type and two flags, it asks the remote GetOrgByBizRelationship operation
 * for matching organizations and returns them as an object array.
 */
using Kingdee.BOS.ServiceFacade.PelvaRaFx;

namespace Kingdee.BOS.ServiceFacade.PelvaRa.BaseData
{
    /// <summary>
    /// 基础资料，组织关系WebServices服务的客户端代理类
    /// </summary>
    public class OrganizationServiceProxy : BaseServiceProxy
    {

        /// <summary>
        /// 返回组织服务的名称
        /// </summary>
        protected override string ServiceName
        {
            get
            {
                return "Kingdee.BOS.ServiceFacade.ServicesStub.BaseData.OrganizationService";
            }
        }


        #region 获取指定财务组织、业务关系类型下的指定类型的财务组织
        /// <summary>
        /// 获取指定财务组织、业务关系类型下的给定类型财务组织
        /// </summary>
        /// <param name="sourceOrgId"></param>
        /// <param name="bizRelationshipTypeId"></param>
        /// <param name="isPositive"></param>
        /// <param name="isOnlyDefault"></param>
        /// <returns></returns>
        public object[] GetOrgByBizRelationship(long sourceOrgId, long bizRelationshipTypeId, bool isPositive, bool isOnlyDefault)
        {
            // The four values are packed into one object array in the order sourceOrgId,
            // bizRelationshipTypeId, isPositive, isOnlyDefault before the call. The result is
            // returned without inspection.
            var arr = ExecuteService<object[]>("GetOrgByBizRelationship", new object[] { sourceOrgId, bizRelationshipTypeId, isPositive, isOnlyDefault });
            return arr;
        }
        #endregion

    }
}
