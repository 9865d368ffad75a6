using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Objects;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 用于表单定义服务接口
    /// </summary>
    public interface IViewService : IOperationService
    {
        /// <summary>
        /// 一次性加载，不执行脏数据处理
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="pk"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject LoadSingleNoDirty(Context ctx, object pk, DynamicObjectType type, OperateOption option);

        /// <summary>
        /// 加载指定单据
        /// </summary>
        /// <param name="pk">指定单据内码</param>
        /// <returns>动态属性对象</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject LoadSingle(Context ctx, object pk, DynamicObjectType type);

        /// <summary>
        /// 加载指定单据
        /// </summary>
        /// <param name="pk">指定单据内码</param>
        /// <returns>动态属性对象</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject LoadSingle(Context ctx, object pk, DynamicObjectType type, OperateOption option);

        /// <summary>
        /// 加载指定单据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="pk">指定单据内码</param>
        /// <param name="businessInfo">元数据业务对象</param>
        /// <param name="ofilter">OQL过虑条件</param>
        /// <returns>动态属性对象</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject LoadSingle(Context ctx,object pk, BusinessInfo businessInfo, OQLFilter ofilter = null);

        /// <summary>
        /// 加载指定单据集合
        /// </summary>
        /// <param name="pkArray">指定单据内码集合</param>
        /// <returns>动态属性对象集合</returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        DynamicObject[] Load(Context ctx, object[] pkArray, DynamicObjectType type);

        /// <summary>
        /// Takes the same arguments as Load(ctx, pkArray, type) but is a separate contract
        /// operation, so the two can behave differently.
        /// </summary>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        DynamicObject[] Load4Private(Context ctx, object[] pkArray, DynamicObjectType type);


        /// <summary>
        /// 【主要提供自定义列表加载数据使用】先不用，你们 先别用，如果用出问题，你们自己解决，否则这个接口就要废弃，
        /// 从缓存中加载；
        /// 请注意：如果没有缓存以及缓存因为个性化过载造成数据无效后，服务层会自动处理缓存，缓存会自动更新。业务缓存与个性化缓存的
        /// 同步，由WebApi自己维护；业务方只需要关注需要加载的列；由于可以缓存字段添加变更造成缓存无效，依然由WebAPI去处理缓存；用这
        /// 个接口进行业务的时候，自定义列表都已经添加了缓存的接口过滤，你继续判断就可以，里面其实已经判断了缓存已经存在不存在的问题，
        /// 外部用这个接口直接调用IBusinessService.QueryBusinessInfoListFromCache对外业务方不能用
        /// 如果需要查询的是多组织的权限数据，你传AllowControlBOIds进去数据权限就生效
        /// 默认需要数据都依然从数据库中加载
        /// </summary>
        /// <param name="ctx">登录者信息</param>
        /// <param name="pkArray">单据内码数组，不再这个数组内的缓存中的数据都不会返回</param>
        /// <param name="type">动态树</param>
        /// <returns>所有要求添加到缓存中的业务对象</returns>
        DynamicObject[] LoadFromCache(Context ctx, object[] pkArray, DynamicObjectType type);

        /// <summary>
        /// 【主要是为业务方提供】对外业务方更多时候使用这个接口进行数据的缓存加载；业务中只需要知道要用哪些列，根据你要用哪个列就告知WebAPI缓存你就可以使用这个接口进行业务数据的加载；
        /// IBusinessService.QueryBusinessInfoListFromCache这个接口不允许对外业务方用；自定义列表加载数据 也不推荐使用这个接口 因为这个缓存的杀伤力比较大 需要谨慎使用
        /// 你只传业务要用到的字段列 缓存返回的DynamicObject只有这些列；那么当你用到数据层外的东西的时候请注意自定义字段的长度问题，有需要的你自己截取自定义字段的值;
        /// 有需要的请你自己追加whr数据权限，及要加载的数据集合过长的问题；如果有缓存就返回，如果没有元数据那么该方法会依然检查而且如果数据是无效的那么该方法有会自动重新去构建缓存；
        /// 请放心使用，使用的异常情况你可以参考自定义列表的使用 他们调用的就是这个接口，那为出问题数加判断就可以而已；默认需要数据都依然从数据库中加载
        /// </summary>
        /// <param name="formid">业务对象标识【优先这个参数】</param>
        /// <param name="selector">要加载的列【必填这个参数】</param>
        /// <param name="ofilter"></param>
        /// <returns></returns>
        DynamicObject[] LoadFromCache(Context ctx, string formid, List<SelectorItemInfo> selector, OQLFilter ofilter);

        /// <summary>
        /// 加载多个单据
        /// </summary>
        /// <param name="formid">标识</param>
        /// <param name="selector">加载的列</param>
        /// <param name="ofilter">过滤条件</param>
        /// <returns>动态属性对象集合</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject[] Load(Context ctx, string formid, List<SelectorItemInfo> selector = null, OQLFilter ofilter = null);

        /// <summary>
        /// 加载多个
        /// </summary>
        /// <param name="businessInfo">元数据业务对象</param>
        /// <param name="selector">加载的列</param>
        /// <param name="ofilter">过滤条件</param>
        /// <returns>动态属性对象集合</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject[] Load(Context ctx, BusinessInfo businessInfo, List<SelectorItemInfo> selector, OQLFilter ofilter);

        /// <summary>
        /// 多组织多基础资料数据加载【Builder加载方式】
        /// 多资源：
        /// 1 表列可以自定义：通过QueryBuilderParemeter参数化传入支持各种形式的Sql语句主要是了支持数据报表的泛Sql的服务层使用
        /// 比如说集合的元数据定义 或者复杂的跨模块的语句都可以通过QueryBuilderParemeter传入同时支持SqlBuilder（长文本）和SqlParam（带参数的Sql）两种形式
        /// </summary>
        /// <param name="ctx">登录者信息</param>
        /// <param name="type">动态类型【可能是单据头，单据体，动态树】都可以</param>
        /// <param name="queryParemeter">有参的Sql</param>
        /// <returns>加载出来的DynamicObject集合【扁平的动态类型集合】</returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        DynamicObject[] Load(Context ctx, DynamicObjectType type, QueryBuilderParemeter queryParemeter);

        /// <summary>
        /// 从缓存中加载数据 和ViewService。LoadFromCache（pk）类似，这里只是可以加载其他业务数据列而已
        /// 【主要是为业务方提供】对外业务方更多时候使用这个接口进行数据的缓存加载；业务中只需要知道要用哪些列，根据你要用哪个列就告知WebAPI缓存你就可以使用这个接口进行业务数据的加载；
        /// IBusinessService.QueryBusinessInfoListFromCache这个接口不允许对外业务方用；自定义列表加载数据 也不推荐使用这个接口 因为这个缓存的杀伤力比较大 需要谨慎使用
        /// 你只传业务要用到的字段列 缓存返回的DynamicObject只有这些列；那么当你用到数据层外的东西的时候请注意自定义字段的长度问题，有需要的你自己截取自定义字段的值;
        /// 有需要的请你自己追加whr数据权限，及要加载的数据集合过长的问题；如果有缓存就返回，如果没有元数据那么该方法会依然检查而且如果数据是无效的那么该方法有会自动重新去构建缓存；
        /// 请放心使用，使用的异常情况你可以参考自定义列表的使用 他们调用的就是这个接口，那为出问题数加判断就可以而已；默认需要数据都依然从数据库中加载
        /// </summary>
        /// <param name="ctx">登录者信息</param>
        /// <param name="queryParemeter">查询需要的设置通过绑定的方式传递过来，主要用于解析业务对象 以及要过滤的数据集合，当ParamObject不为空时是参数化的情况</param>
        /// <returns>所有要求添加到缓存中的业务对象</returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        DynamicObject[] LoadFromCache(Context ctx, DynamicObjectType type, QueryBuilderParemeter queryParemeter);


        /// <summary>
        /// loadReferenceData defaults to false and option to null, so callers get no reference data
        /// and no operation options unless they ask for them.
        /// </summary>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        DynamicObject[] LoadWithCache(Context ctx, object[] pkArray, DynamicObjectType dt, bool loadReferenceData = false, OperateOption option = null);

    }
}
