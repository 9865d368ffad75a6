/*
 * Client-side proxy for a remote business-tips service: each public method forwards its arguments,
 * led by the bizHost instance key, to base.ExecuteService under a method-name string and returns
 * the typed reply unchanged. The service name in _ServiceName is exposed through the ServiceName
 * override and also copied into the inherited serviceName field by OnSetServiceName, so both paths
 * name the same remote stub. Besides that name the proxy keeps no state, so its calls carry no
 * required order.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.BizTipsInfo;
using Kingdee.BOS.ServiceFacade.PelvaRaFx;

namespace Kingdee.BOS.MC.ServiceFacade.PelvaRa
{
    /// <summary>
    /// 业务提示显示/跳转服务
    /// </summary>
    public class BizTipsServiceProxy : RouterServiceProxy
    {
        /// <summary>
        /// Shared by ServiceName and OnSetServiceName; changing it redirects every call in this
        /// class to a different remote stub.
        /// </summary>
        private static string _ServiceName = "Kingdee.BOS.MC.ServiceFacade.ServicesStub.BizTipsService";

        protected override string ServiceName
        {
            get { return _ServiceName; }
        }

        /// <summary>
        /// Sets the inherited serviceName field to the same value ServiceName returns, keeping the
        /// two in step.
        /// </summary>
        protected override void OnSetServiceName()
        {
            this.serviceName = _ServiceName;
        }

        /// <summary>
        /// 获取最后更新时间
        /// </summary>
        /// <param name="bizHost">BizTip实例标识</param>
        public DateTime GetBizTipsLastDate(string bizHost)
        {
            // The first string is the remote operation name and must match the stub's method, and
            // the arguments after it are passed by position, so their order here must match the
            // remote signature.
            var retValue = base.ExecuteService<DateTime>("GetBizTipsLastDate", bizHost);

            return retValue;
        }

        /// <summary>
        /// 获取Biz提示信息（只显示）
        /// </summary>
        /// <param name="bizHost">BizTip实例标识</param>
        /// <param name="param">查询条件</param>
        /// <returns>提示信息Key：主键，T,元数据，Value：提示实体</returns>
        public IDictionary<string, IBizTipsInfos> GetBizTipsInfos(string bizHost, KDBizTipsQueryParameter param)
        {
            var retValue = base.ExecuteService<IDictionary<string, IBizTipsInfos>>("GetBizTipsInfos", bizHost, param);

            return retValue;
        }

        /// <summary>
        /// 保存提示信息（只保存，不作处理，请处理好是否权限过滤等问题（当前上下文是否合法））
        /// </summary>
        /// <param name="bizHost">BizTip实例标识</param>
        /// <param name="tips">提示实体，仅保存当前上下文的配置（单据、单据分录、当前用户）</param>
        /// <returns>成功或失败列表，Key：FormID, Value:是否成功</returns>
        public Dictionary<string, bool> SaveBizTipsInfos(string bizHost, List<IBizTipsInfos> tips)
        {
            var retValue = base.ExecuteService<Dictionary<string, bool>>("SaveBizTipsInfos", bizHost, tips);

            return retValue;
        }

        /// <summary>
        /// 更新指定的字段值【可连续调用】
        /// </summary>
        /// <param name="bizHost">BizTip实例标识</param>
        /// <param name="param">批量更新参数</param>
        /// <returns>true,成功;false,失败</returns>
        public bool UpdateBizTipsInfosField(string bizHost, KDBatchUpdateParameter param)
        {
            // Only a single true or false comes back for the whole batch, so a caller cannot tell
            // from this reply which fields were updated.
            var retValue = base.ExecuteService<bool>("UpdateBizTipsInfosField", bizHost, param);

            return retValue;
        }

        /// <summary>
        /// 保存意见反馈
        /// </summary>
        public Dictionary<string, bool> SaveInvestigates(string bizHost, List<KDBizTipsInvestigate> invests)
        {
            // The reply is keyed in the same way as SaveBizTipsInfos, giving one success flag per
            // entry rather than a single result.
            var retValue = base.ExecuteService<Dictionary<string, bool>>("SaveInvestigates", bizHost, invests);

            return retValue;
        }

        /// <summary>
        /// 获取意见反馈
        /// Key = formid
        /// </summary>
        /// <param name="param">查询条件，单据id不传默认全部</param>
        public Dictionary<string, KDBizTipsInvestigate> GetInvestigates(string bizHost, KDBizTipInvestigateQueryParameter param)
        {
            var retValue = base.ExecuteService<Dictionary<string, KDBizTipsInvestigate>>("GetInvestigates", bizHost, param);

            return retValue;
        }

    }

}
