using System.Collections.Generic;
using Kingdee.BOS.DataCenterInfo;
using Kingdee.BOS.Install.Core;
using Kingdee.BOS.ServiceFacade.PelvaRaFx;

namespace Kingdee.BOS.MC.ServiceFacade.PelvaRa
{
    /// <summary>
    /// 管理中心服务接口
    /// </summary>
    public interface IManagementCenterServiceProxy : IAbstractProxy
    {
        /// <summary>
        /// 实体部署记录列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dcId"></param>
        /// <returns></returns>
        List<DeployItem> GetDeploySites(Context ctx, string dcId);

        /// <summary>
        /// 获取当前ISV
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        ISV GetCurrentISV(Context ctx);

        /// <summary>
        /// 获取ISV列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        List<ISV> GetISVList(Context ctx);

        /// <summary>
        /// 保存ISV
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="isv"></param>
        /// <returns></returns>
        bool SaveISV(Context ctx, ISV isv);

        /// <summary>
        /// 设置当前ISV
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="isv"></param>
        /// <returns></returns>
        bool SetCurrentISV(Context ctx, ISV isv);

        /// <summary>
        /// 获取QueryParamCenter数据中心ID
        /// </summary>
        /// <param name="dataCenterId"></param>
        /// <returns></returns>
        string GetQueryDbId(string dataCenterId);

        /// <summary>
        /// 获取某ID的QueryParamCenter数据中心ID的信息
        /// </summary>
        /// <param name="queryDbId"></param>
        /// <returns></returns>
        AbstarctDataCenterInfo GetQueryDbInfo(string queryDbId);

        /// <summary>
        /// 企业ID
        /// </summary>
        /// <param name="gdcid"></param>
        /// <returns></returns>
        string GetDbidByGDCID(string gdcid);


        /// <summary>
        /// 多语言服务器版本
        /// </summary>
        /// <param name="dbId"></param>
        /// <returns></returns>
        string GetMulLangVersion(string dbId);

    


    }
}
