using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core
{
    /// <summary>
    /// 调度信息实体
    /// 关联调度信息单据动态实体
    /// 关联调度服务
    /// </summary>
    [JsonWithInstClassName]
    [Serializable()]
    public class Schedule
    {
        /// <summary>
        /// Cached parse of Cron, reused while its text still matches Cron.
        /// </summary>
        private CronExpression expression;

        public Schedule()
        {
            // 调度GUID默认赋值
            this.ScheduleGuid = SequentialGuid.NewGuid().ToString();
            // Exception handling defaults to the plug-in setting.
            this.ExceptionType = ScheduleExceptionType.PlugIn;
        }
        /// <summary>
        /// 调度GUID
        /// </summary>
        public string ScheduleGuid { get; private set; }

        /// <summary>
        /// 调度编码
        /// </summary>
        public string ScheduleId { get; set; }

        /// <summary>
        /// 调度类别
        /// </summary>
        public string ScheduleTypeId { get; set; }

        /// <summary>
        /// 效验或服务插件参数的FormId，默认取服务插件模型主键字段值 t_SCH_Schedule
        /// </summary>
        public string ParameterFormId { get; set; }

        /// <summary>
        /// 效验或服务插件参数（通过效验插件的IPluginParam接口传进来的参数会序列化为该Json字符串）
        /// </summary>
        public string Parameters { get; set; }

        /// <summary>
        /// 执行间隔
        /// </summary>
        public int ExecuteInterval { get; set; }

        /// <summary>
        /// 最小执行间隔
	    /// </summary>
        public int MinExecuteInterval { get; set; }

        /// <summary>
        /// 执行间隔单位(0.秒钟 1.分钟 2.小时 3.每日 4.每周 5.每月)
        /// </summary>
        public ExecuteIntervalUnit ExecuteIntervalUnit { get; set; }

        /// <summary>
        /// 执行时间
        /// </summary>
        public DateTime ExecuteTime { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime BeginTime { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndTime { get; set; }

        /// <summary>
        /// 调度执行的插件类名
        /// </summary>
        public string ScheduleClass { get; set; }

        /// <summary>
        /// 是否以异步消息执行调度
        /// </summary>
        public bool IsAsyncJob { get; set; }

        /// <summary>
        /// 调度状态（0.暂停 1.运行 2.停止）
        /// </summary>
        public ScheduleStatus Status { get; set; }

        /// <summary>
        /// 上下文信息
        /// </summary>
        public Context Context { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Notes { get; set; }

        /// <summary>
        /// 是否以调试方式执行（是，否）
        /// </summary>
        public bool IsDebug { get; set; }

        /// <summary>
        /// 执行进度 -1 代表执行失败
        /// </summary>
        public int Progress { get; set; }

        /// <summary>
        /// 是否自动执行总账结转插件
        /// </summary>
        public bool FISAutoExecute { get; set; }

        /// <summary>
        /// 邮件及信息配置
        /// </summary>
        public List<ScheduleMsgConfig> MsgConfigs { get; set; }

        /// <summary>
        /// CRON表达式字符串
        /// </summary>
        public string Cron { get; set; }

        /// <summary>
        /// CRON表达式实例
        /// </summary>
        public CronExpression CronExpression
        {
            // If Cron still equals the cached expression's text, ignoring case, the cached
            // instance is returned. If Cron changed and is not blank, it is parsed again and
            // cached. If Cron is null, empty or whitespace, null is returned and the old cache is
            // left in place. A changed Cron is parsed on read, so any parse error surfaces here.
            get
            {
                // 已定义且内容等同
                if (this.expression != null && StringUtils.EqualsIgnoreCase(this.expression.CronExpressionString, this.Cron))
                {
                    // 直接返回已定义的表达式实例
                    // ===为了防止Schedule实体序列化时，回写CRON属性而加入一个表达式实例对象作为缓存存在===
                    // 如果不这么做，则Schedule实体序列化时，由于会将CronExpression 属性写入Json格式，
                    return this.expression;
                }
                // 通过CRON表达式不为空
                else if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.Cron))
                {
                    // 创建CRON表达式实例
                    this.expression = new CronExpression(this.Cron);
                    // The new instance replaces the cache, so the next read with the same Cron
                    // does not parse again.
                    return this.expression;
                }

                // 未通过CRON定义定时表达式，返回NULL
                return null;
            }
        }


        #region 定时任务适配

        /// <summary>
        /// 名称
        /// </summary>
        public LocaleValue Name { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public LocaleValue Description { get; set; }

        /// <summary>
        /// 任务失败时的自动重置时间(单位：秒)，若小于等于0，则任务失败时下次执行时间自动定为当前时间
        /// </summary>
        public int FAutoRecoveryTime { get; set; }

        /// <summary>
        /// 定时任务异常处理方式(插件配置、管理员账号、失败重试)，做转换调用时，其值应指定为 ErrorOpType.PlugIn
        /// </summary>
        public ScheduleExceptionType ExceptionType { get; set; }


        /// <summary>
        /// 任务执行的时间(当它为null时，则马上由定时服务执行它)
        /// </summary>
        public DateTime? RunTime { get; set; }

        #endregion
    }
}
