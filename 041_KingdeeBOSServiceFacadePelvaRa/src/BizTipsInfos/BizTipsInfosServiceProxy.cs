/*
 * Client-side proxy for a remote tips service. Each public method packs its arguments into a
 * positional object array and passes that array to the inherited ExecuteService, together with an
 * operation name and the expected result type. It returns whatever ExecuteService yields. The
 * constructor sets a two-minute TimeOut before any call is made.
 */
using Kingdee.BOS.BizTipsInfo;
using Kingdee.BOS.ServiceFacade;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.ServiceFacade.PelvaRa.BizTipsInfos
{
    public class BizTipsInfosServiceProxy : BaseServiceProxy
    {
        /// <summary>
        /// Fixed stub name that this override exposes to the base proxy.
        /// </summary>
        protected override string ServiceName
        {
            get
            {
                return "Kingdee.BOS.ServiceFacade.ServicesStub.BizTipsInfosService";
            }
        }

        public BizTipsInfosServiceProxy()
        {
            // TimeSpan(0, 2, 0) reads as hours, minutes, seconds, so TimeOut is set to 2 minutes
            // for this instance.
            this.TimeOut = new TimeSpan(0, 2, 0);
        }

        /// <summary>
        /// 获取biztips信息上次下载成功的日期.
        /// </summary>
        /// <param name="bizHost"></param>
        /// <returns></returns>
        public DateTime GetBizTipsLastDate(string bizHost)
        {
            // The array is positional, so bizHost must stay first. The generic argument, not a
            // cast here, types the result as DateTime.
            var ret = ExecuteService<DateTime>("GetBizTipsLastDate", new object[] { bizHost });
            return ret;
        }

        /// <summary>
        /// 根据条件查询BizTipsInofos对象
        /// </summary>
        /// <param name="bizHost">业务主机地址</param>
        /// <param name="param">查询条件</param>
        /// <returns></returns>
        public IDictionary<string, IBizTipsInfos> GetBizTipsInfos(string bizHost, KDBizTipsQueryParameter param)
        {
            // bizHost and the query parameter go in that order. The keys of the returned
            // dictionary are whatever the service sends back.
            var ret = ExecuteService<IDictionary<string, IBizTipsInfos>>("GetBizTipsInfos", new object[] { bizHost,param });
            return ret;
        }

        /// <summary>
        /// 批量保存BizTipsInfos对象，成功后返回文档id以及库是否存在文档的Dictionary，由调用者回传
        /// </summary>
        /// <param name="bizHost">业务主机地址</param>
        /// <param name="tips">业务提示信息对象集合</param>
        /// <returns>成功后返回文档id以及库是否存在文档的Dictionary，由调用者回传</returns>
        public Dictionary<string, bool> SaveBizTipsInfos(string bizHost,List<IBizTipsInfos> tips)
        {
            // The whole tips list is sent as a single argument, so every tip travels in one call.
            var ret = ExecuteService<Dictionary<string,bool>>("SaveBizTipsInfos", new object[] { bizHost, tips });
            return ret;
        }

        /// <summary>
        /// 批量更新业务信息的某些字段
        /// </summary>
        /// <param name="bizHost">需要更新的主机地址</param>
        /// <param name="param">批量更新的参数，包含where条件</param>
        /// <returns></returns>
        public bool UpdateBizTipsInfosField(string bizHost, KDBatchUpdateParameter param)
        {
            // The bool from ExecuteService is returned as is. The where condition travels inside
            // param, not as a separate argument.
            var ret = ExecuteService<bool>("UpdateBizTipsInfosField", new object[] { bizHost,param });
            return ret;
        }

        /// <summary>
        /// 保存调查表数据
        /// </summary>
        /// <param name="ctx">客户的上下文</param>
        /// <param name="bizHost">业务主机</param>
        /// <param name="invstes">调查表数据</param>
        /// <returns></returns>
        public Dictionary<string, bool> SaveInvestigates(Context ctx, string bizHost, List<KDBizTipsInvestigate> invstes)
        {
            // Same shape as SaveBizTipsInfos: one list argument after bizHost, with a
            // string-to-bool map as the result.
            var ret = ExecuteService<Dictionary<string, bool>>("SaveInvestigates", new object[] { bizHost,invstes });
            return ret;
        }

        /// <summary>
        /// 获取调查表数据
        /// </summary>
        /// <param name="ctx">客户的上下文</param>
        /// <param name="bizHost">业务主机</param>
        /// <param name="param">查询条件</param>
        /// <returns></returns>
        public Dictionary<string, KDBizTipsInvestigate> GetInvestigates(Context ctx, string bizHost, KDBizTipInvestigateQueryParameter param)
        {
            // Results are keyed by string, and each value is a full KDBizTipsInvestigate as
            // ExecuteService returns it.
            var ret = ExecuteService<Dictionary<string, KDBizTipsInvestigate>>("GetInvestigates", new object[] { bizHost, param });
            return ret;
        }

    }
}
