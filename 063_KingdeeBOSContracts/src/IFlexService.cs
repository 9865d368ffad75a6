using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Rpc;
using Kingdee.BOS.Orm.DataEntity;

using System.Collections.Generic;
using System.ServiceModel;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 辅助资料框架服务
    /// </summary>
    [RpcServiceError]
    [ServiceContract]
    public interface IFlexService
    {

        /// <summary>
        /// 获取物料辅助属性类别
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns>辅助属性类别</returns>
        FlexType GetFlexType(Context ctx, string formId);

        /// <summary>
        ///获取启用的物料辅助属性信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="flexDataFormId"></param>
        /// <returns></returns>
        List<DynamicObject> GetInUseFlexItemInfo(Context ctx, string flexDataFormId);

        /// <summary>
        /// 获取单据的辅助属性Id，如果该单据上不存在该辅助属性，则返回0
        /// </summary>
        /// <param name="ctx"></param> 
        /// <param name="obj"></param> 
        /// <param name="flexDataFormId">辅助属性数据FormId,如FLEX_ASSISTANTDATA</param>
        /// <returns></returns>
        long GetFlexDataId(Context ctx, DynamicObject obj, string flexDataFormId);

        /// <summary>
        /// 取得组织Id对应的OrgId-AuxProp
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgId"></param>
        /// <returns></returns>
        Dictionary<long, string> GetAuxPropIdByOrgId(Context ctx, long orgId);

        /// <summary>
        /// 取得所有组织对应的OrgId-AuxProp
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        Dictionary<long,Dictionary<long, string>> GetAuxPropIdInAllOrgs(Context ctx);

        /// <summary>
        /// 取仓位辅助属性
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        Dictionary<long, string> GetStockLocId(Context ctx);

        /// <summary>
        /// 获取启用的辅助属性数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="flexDataFormId">辅助属性数据表单标识，如FLEX_ASSISTANTDATA</param>
        /// <returns></returns>
        List<DynamicObject> GetFlexItemInfo(Context ctx,string flexDataFormId);

        /// <summary>
        /// 获取启用的辅助属性数据(不取缓存)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="flexDataFormId">辅助属性数据表单标识，如FLEX_ASSISTANTDATA</param>
        /// <returns></returns>
        List<DynamicObject> GetFlexItemInfoWithNoCache(Context ctx, string flexDataFormId);

        /// <summary>
        /// 获取所有辅助属性的名称
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns>key:辅助属性表单标识 -> value:name</returns>
        Dictionary<string, string> GetFlexTypeName(Context ctx);

        /// <summary>
        /// 获取所有辅助属性所有语言的值
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns>key:辅助属性表单标识 -> value:多语言值 如:en-US=XX</returns>
        Dictionary<string, LocaleValue> GetFlexTypeNameAllLang(Context ctx);
    }
}
