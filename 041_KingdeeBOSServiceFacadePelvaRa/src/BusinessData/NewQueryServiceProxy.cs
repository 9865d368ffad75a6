/*
 * Queries business data for a QueryBuilderParemeter. Each method first fills an empty FormId from
 * the form of BusinessInfo, so the server receives the identifier. GetQueryObject and GetDataTable
 * are then sent by this instance itself in KDSVCJson, and GetDynamicObjectCollection is routed
 * through one QueryServiceProxy kept for the instance's lifetime. GetOldProxy reapplies this
 * instance's settings to that inner proxy through InitProxyPara before every use.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;
using System.Data;
using System;
using Kingdee.BOS.ServiceFacade.BrariRia;
namespace Kingdee.BOS.ServiceFacade.PelvaRa.BusinessData
{
    /// <summary>
    /// 查询服务调用代理。
    /// </summary>
    /// <exclude />
    [Obsolete("请使用Kingdee.BOS.App.Core.ServiceHelper中相应的方法")]
    public class NewQueryServiceProxy : BaseServiceProxy
    {
        /// <summary>
        /// Created once in the constructor and reused by every GetDynamicObjectCollection call,
        /// unlike the business data proxy, which builds a new inner proxy each time.
        /// </summary>
        private QueryServiceProxy _oldProxy = null;

        #region 构造函数
        /// <summary>
        /// 默认构造函数。
        /// </summary> 
        /// <exclude />
        public NewQueryServiceProxy()
        {
            this.Format = MessageFormats.KDSVCJson;
            _oldProxy = new QueryServiceProxy();
        }
        /// <summary>
        /// 把自身相关参数传到旧的代理中，如压缩等配置
        /// </summary>
        /// <returns></returns>
        private QueryServiceProxy GetOldProxy()
        {
            // Runs before each use, so settings changed on this instance after construction reach
            // the reused inner proxy.
            this.InitProxyPara(_oldProxy);
            return _oldProxy;
        }
        #endregion

        protected override string ServiceName
        {
            get { return "Kingdee.BOS.ServiceFacade.ServicesStub.BusinessData.QueryService"; }
        }

        #region 方法
        /// <summary>
        /// 获得查询对象。
        /// </summary>
        /// <param name="para">查询条件参数。</param>
        /// <returns>查询对象。</returns>
        public QueryObject GetQueryObject(QueryBuilderParemeter para)
        {
            // If BusinessInfo is set and FormId is empty or whitespace, FormId becomes the form's
            // Id; a non-blank FormId is kept. The caller's object is changed in place, and a null
            // para throws NullReferenceException.
            if (para.BusinessInfo != null && string.IsNullOrWhiteSpace(para.FormId))
            {
                para.FormId = para.BusinessInfo.GetForm().Id;
            }
            return ExecuteService<QueryObject>("GetQueryObject", para);
        }

        /// <summary>
        /// 获得动态对象集合。
        /// </summary>
        /// <param name="para">外部参数。</param>
        /// <param name="paramList">sql参数。</param>
        /// <returns>动态对象集合。</returns>
        public DynamicObjectCollection GetDynamicObjectCollection(QueryBuilderParemeter para, List<SqlParam> paramList = null)
        {
            if (para.BusinessInfo != null && string.IsNullOrWhiteSpace(para.FormId))
            {
                para.FormId = para.BusinessInfo.GetForm().Id;
            }
            // Uses the V9 entry point, which sends para and paramList as JSON strings, rather than
            // calling this instance's own service.
            return GetOldProxy().GetDynamicObjectCollectionV9(para, paramList);
        }

        /// <summary>
        /// 获得DataTable数据表。
        /// </summary>
        /// <param name="para">外部参数。</param>
        /// <param name="paramList">sql参数。</param>
        /// <returns>DataTable数据表。</returns>
        public DataTable GetDataTable(QueryBuilderParemeter para, List<SqlParam> paramList = null)
        {
            if (para.BusinessInfo != null && string.IsNullOrWhiteSpace(para.FormId))
            {
                para.FormId = para.BusinessInfo.GetForm().Id;
            }
            return ExecuteService<DataTable>("GetDataTable", para, paramList);
        }
        #endregion
    }
}
