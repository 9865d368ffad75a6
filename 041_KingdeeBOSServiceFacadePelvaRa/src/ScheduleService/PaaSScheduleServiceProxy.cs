/*
 * Client for the separately deployed scheduled-task service, built on RouterServiceProxy. The
 * constructor sets a one-minute timeout and DirectThrowException. TimeOut lives on the instance
 * and persists between calls. That means IsRemoteServerConnect and SetTimeout change the timeout
 * for every later call made through the same object. The service name is a static string that
 * feeds both the ServiceName property and the serviceName field.
 */
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Schedules;
using Kingdee.BOS.ServiceFacade.PelvaRaFx;
using System;
using System.Collections.Generic;
using Kingdee.BOS;

namespace Kingdee.BOS.ServiceFacade.PelvaRa.ScheduleService
{
    /// <summary>
    ///  控制台定时任务 服务端独立部署模式 服务代理
    /// </summary>
    public class PaaSScheduleServiceProxy : RouterServiceProxy
    {
        public PaaSScheduleServiceProxy()
        {
            // The one-minute default holds until IsRemoteServerConnect or SetTimeout replaces it.
            this.TimeOut = new TimeSpan(0, 1, 0);
            this.DirectThrowException = true;
        }
        /// <summary>
        /// Static, so every instance shares it; both ServiceName and OnSetServiceName read this one
        /// value.
        /// </summary>
        static string _paassServiceName = "Kingdee.BOS.ServiceFacade.ServicesStub.ScheduleService.PaaSScheduleService";

        protected override string ServiceName
        {
            get { return _paassServiceName; }
        }
        protected override void OnSetServiceName()
        {
            // Keeps the base class's serviceName field equal to what ServiceName returns.
            this.serviceName = _paassServiceName;
        }

        /// <summary>
        /// 取得全部定时任务的信息列表
        /// </summary>
        public IList<Kingdee.BOS.Core.Schedule> GetAllScheduleList(Kingdee.BOS.Context ctx, List<string> lstProvider)
        {
            return this.ExecuteService<IList<Kingdee.BOS.Core.Schedule>>("GetAllScheduleList", ctx, lstProvider);
        }
        /// <summary>
        /// 执行一个动态任务
        /// </summary>
        public void RunSchedule(Kingdee.BOS.Context ctx, Kingdee.BOS.Core.Schedule schedule)
        {
            // The bool result is discarded; callers receive no indication of the outcome from this
            // method.
            this.ExecuteService<bool>("RunSchedule", ctx, schedule);
        }

        /// <summary>
        /// 执行定时任务2.0模式执行异步消息
        /// </summary>
        public void ExcuteMessageService(AsyncMessage msg)
        {
            this.ExecuteService<bool>("ExcuteMessageService", msg);
        }

        /// <summary>
        /// 检查BOS业务服务是否启动
        /// </summary>
        public bool IsRemoteServerConnect()
        {
            // Lowers the timeout to 30 seconds before probing, and does not restore it afterwards.
            // Later calls on this instance therefore also time out after 30 seconds unless
            // SetTimeout is called.
            this.TimeOut = new TimeSpan(0, 0, 30);
            // Probes by operation name through IsCanConnect rather than ExecuteService.
            return this.IsCanConnect("IsRemoteServerConnect");
        }

        /// <summary>
        /// 主动给定时任务服务端发服务消息，激活服务加载所有数据库的 定时任务信息
        /// </summary>
        /// <param name="services">所有支持的模块服务实例</param>
        public bool InitSchedule(Kingdee.BOS.Context ctx, List<string> services)
        {
            return this.ExecuteService<bool>("InitSchedule", ctx, services);
        }

        /// <summary>
        /// 通知定时任务服务端更新自动恢复的定时任务
        /// </summary>
        public bool UpdateAutoRecoverSchedules(Kingdee.BOS.Context ctx)
        {
            return this.ExecuteService<bool>("UpdateAutoRecoverSchedules", ctx);
        }

        /// <summary>
        /// 设置通讯超时时间
        /// </summary>
        public void SetTimeout(int seconds)
        {
            // Seconds are normalised into minutes and hours by TimeSpan; for example, 90 gives
            // 00:01:30. Zero and negative values are accepted as they are.
            this.TimeOut = new TimeSpan(0, 0, seconds);
        }
    }
}
