/*
 * Queries business data in one of two ways. When EnabledInputKingdeeXML is true it calls the
 * service directly through ExecuteService; when it is false it hands the call to a new
 * NewQueryServiceProxy that first receives this instance's settings. GetDynamicObjectCollectionV9
 * is the method NewQueryServiceProxy calls back into, and it never checks the flag, so a call
 * cannot pass back and forth between the two classes.
 */
using System.Collections.Generic;
using System.Data;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core;
using Kingdee.BOS.ServiceFacade.BrariRia;

namespace Kingdee.BOS.ServiceFacade.PelvaRa.BusinessData
{
    /// <summary>
	/// 查询服务调用代理。
	/// </summary>
    public class QueryServiceProxy : BaseServiceProxy
    {
        protected override string ServiceName
        {
            get { return "Kingdee.BOS.ServiceFacade.ServicesStub.BusinessData.QueryService"; }
        }

        #region 方法
        /// <summary>
        /// 获得查询对象。
        /// </summary>
        /// <param name="para">查询条件参数包括：模式类型，信息对象，过滤器字符串。</param>
        /// <returns>查询对象。</returns>
        public QueryObject GetQueryObject(QueryBuilderParemeter para)
        {
            // When the flag is false, a fresh NewQueryServiceProxy is built for each call, and its
            // constructor also creates its own inner QueryServiceProxy.
            if (!EnabledInputKingdeeXML)
            {
                var p = new NewQueryServiceProxy();
                this.InitProxyPara(p);
                return p.GetQueryObject(para);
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
            if (!EnabledInputKingdeeXML)
            {
                var p = new NewQueryServiceProxy();
                this.InitProxyPara(p);
                return p.GetDynamicObjectCollection(para, paramList);
            }
            return ExecuteService<DynamicObjectCollection>("GetDynamicObjectCollection", para, paramList);
        }

        /// <summary>
        /// 专供向新平台传参，勿改参数类型
        /// </summary>
        /// <param name="para"></param>
        /// <param name="paramList"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetDynamicObjectCollectionV9(QueryBuilderParemeter para, List<SqlParam> paramList = null)
        {
            // Both arguments are serialized to JSON strings here, and a null argument is sent as
            // null rather than as serialized text. For example, with para set and paramList null,
            // a JSON string and null are sent.
            string paraJson = para == null ? null : KDJsonConverterHelper.Serialize(para, null);
            string sqlParams = paramList == null ? null : KDJsonConverterHelper.Serialize(paramList, null);
            return ExecuteService<DynamicObjectCollection>("GetDynamicObjectCollectionV9", paraJson, sqlParams);
        }

        /// <summary>
        /// 获得DataTable数据表。
        /// </summary>
        /// <param name="para">外部参数。</param>
        /// <param name="paramList">sql参数。</param>
        /// <returns>DataTable数据表。</returns>
        public DataTable GetDataTable(QueryBuilderParemeter para, List<SqlParam> paramList = null)
        {
            if (!EnabledInputKingdeeXML)
            {
                var p = new NewQueryServiceProxy();
                this.InitProxyPara(p);
                return p.GetDataTable(para, paramList);
            }
            // Reached only when EnabledInputKingdeeXML is true. Here para and paramList are sent
            // as objects, not as the pre-serialized strings of the V9 method.
            return ExecuteService<DataTable>("GetDataTable", para, paramList);
        }

        #endregion
    }
}
