using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;


namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// Language and data-centre permission service. It is not marked ServiceContract, so it is not
    /// exposed through WCF the way the report contracts are. In GetDbObjTrees, a userId of 0 stands
    /// for all users.
    /// </summary>
    public interface ILangSysManagerService
    {
        /// <summary>
        /// 为了兼容9000,提供的返回 指定读取库中指定用户有权限的数据中心表名
        /// 主要给加载所有表名
        /// </summary>
        /// <param name="mlCtx"></param>
        /// <param name="userId"></param>
        List<String> GetDataCenters(Context ctx,Int32 userId);

        /// <summary>
        /// 刷新数据中心元数据索引表
        /// </summary>
        /// <param name="mlCtx"></param>
        /// <param name="iDbs"></param>
        void UpdateDbObjectsIndex(Context mlCtx, List<String> iDbs);

        /// <summary>
        /// 指定读取库中,指定类型(动态对象集合,动态对象视图)
        /// 用户(所有用户)有权限的树状数据表
        /// </summary>
        /// <param name="mlCtx"></param>
        /// <param name="userId">0 代表所有用户</param>
        /// <param name="iDbs">指定读取库</param>
        /// <param name="?"></param>
        Dictionary<String, DynamicObjectCollection> GetDbObjTrees(Context mlCtx, Int32 userId,List<String> iDbs,
            Int32 expandType,DynamicObjectType dyObjType);


        #region 树状：新增，修改, 删除权限设置

        /// <summary>
        /// 为用户设置，修改,删除数据权限
        /// </summary>
        /// <param name="mlCtx"></param>
        /// <param name="userid">用户ID</param>
        /// <param name="types">对象类型 动态对象集合:JH,动态对象视图:SJ,视图:SITU,动态窗体基础资料类:JCZL</param>
        /// <param name="selMetaRows">数据表选择项</param>
        bool ProcessPermissionInfoForUsers(Context mlCtx, Int32 userid, List<DynamicObject> selMetaRows);

        /// <summary>
        /// 基础数据设置-权限设置-》指定读取库，指定用户的元数据表对象权限记录集合
        /// </summary>
        /// <param name="mlCtx">上下文 </param>
        /// <param name="iDbs">用户数据中心</param>
        /// <param name="userid">人员ID</param>
        /// <param name="dyObjType">动态对象类型</param>
        void ClearPermissionInfoForUsers(Context mlCtx, Int32 userid, List<String> iDbs);

        /// <summary>
        /// 基础数据设置-权限设置-》指定读取库，指定特殊动态对象集合
        /// </summary>
        /// <param name="mlCtx"></param>
        /// <param name="iDbs"></param>
        Dictionary<String, DynamicObjectCollection> GetPermissionInfo(Context mlCtx, List<String> iDbs);
        #endregion

    }
}
