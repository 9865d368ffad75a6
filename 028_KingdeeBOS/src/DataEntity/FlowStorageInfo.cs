/*
 * Carries a tenant's flow or storage-space quota (licensed amount, amount used, effective period)
 * between layers. FlowControlInfo adds the rule that turns those numbers into a notice or a speed
 * limit, together with its message text. FlowControlInfo's results are worked out again on every
 * read from the current clock and the global KDConfiguration switch, so they are not fixed values.
 * FlowStorageUsedModel and FlowStorageUpdateInfo only hold data.
 */
using System;

namespace Kingdee.BOS.DataEntity
{
    /// <summary>
    ///  套餐流量存储量信息
    /// </summary>
    [Serializable]
    public class FlowStorageInfo
    {
        /// <summary>
        /// 内码
        /// </summary>
        public string FId { get; set; }


        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime? Createdate { get; set; }

        /// <summary>
        /// 类型，流量/存储空间
        /// </summary>
        public Enu_FlowCrlType Type { get; set; }

        /// <summary>
        /// Licensed amount; NoticeMsg prints it as the number of GB in the message.
        /// </summary>
        public decimal Buy { get; set; }

        /// <summary>
        /// Amount consumed, compared against Buy with a margin of one unit in IsNeedControlled.
        /// </summary>
        public decimal Used { get; set; }

        /// <summary>
        /// 超出需要提示的时间
        /// </summary>
        public DateTime? ControlledTime { get; set; }

        /// <summary>
        /// 修改日期
        /// </summary>
        public DateTime? ModifyDate { get; set; }

        /// <summary>
        /// 生效时间-开始，用于时间段已限制的情况下的查询
        /// </summary>
        public DateTime? SysDateFrom { get; set; }

        /// <summary>
        /// 生效时间-结束，用于时间段已限制的情况下的查询
        /// </summary>
        public DateTime? SysDateTo { get; set; }

        /// <summary>
        /// 是否需要捡讯
        /// </summary>
        public int IsControlled { get; set; }
    }

    /// <summary>
    ///  套餐流量存储量信息
    /// </summary>
    [Serializable]
    public class FlowControlInfo : FlowStorageInfo
    {
        /// <summary>
        /// True only when IsControlled is exactly 1, both amounts are positive and Used exceeds Buy
        /// by more than one. With Buy = 10, Used = 11 gives false and Used = 11.5 gives true.
        /// </summary>
        private bool IsNeedControlled
        {
            get
            {
                return this.IsControlled == 1 && this.Used > 0 && this.Buy > 0 && this.Used > this.Buy + 1;
            }
        }

        /// <summary>
        /// 当前限制类型
        /// </summary>
        public Enu_LimitType LimitType
        {
            get
            {
                //套餐不限制、或者套餐配置不限制，或者配置了不限制：那也不通知
                if (!KDConfiguration.Current.IsEnableFSSpeedLimit)
                {
                    return Enu_LimitType.None;
                }
                else
                {
                    //计算限制天数
                    double spanDays = this.ControlledTime != null ? (DateTime.Now - (DateTime)this.ControlledTime).TotalDays : 0;
                    // A non-positive RemindDaysBeforeSpeedLimit falls back to 15 days. With
                    // ControlledTime 20 days ago the limit is reached and the speed is limited,
                    // while 5 days ago gives a notice. A null ControlledTime counts as 0 days and
                    // a future one as negative days, so both give a notice while over quota.
                    int limitDays = this.RemindDaysBeforeSpeedLimit <= 0 ? 15 : this.RemindDaysBeforeSpeedLimit;

                    if (this.IsNeedControlled && spanDays >= limitDays)
                    {
                        return Enu_LimitType.LimitedSpeed;
                    }
                    else if (this.IsNeedControlled && spanDays < limitDays)
                    {
                        return Enu_LimitType.Notice;
                    }
                    return Enu_LimitType.None;
                }
            }
        }

        /// <summary>
        /// 限流前N天开始通知
        /// </summary>
        public int RemindDaysBeforeSpeedLimit { get; set; }


        /// <summary>
        /// 网速限速&手机套餐默认限速
        /// </summary>
        public int UpDownSpeedLimit { get; set; }

        /// <summary>
        /// 通知消息内容
        /// </summary>
        public string NoticeMsg
        {
            get
            {
                // Each read of LimitType checks the configuration and DateTime.Now again, so the
                // message can differ from an earlier LimitType check. Type Storage selects the
                // storage-space label and any other type the flow label; None yields an empty
                // string.
                if (this.LimitType == Enu_LimitType.Notice)
                {
                    return string.Format(Resource.ResManager.LoadKDString("尊敬的客户，您好！您当前使用的{0}已经超过您的许可提供的{1}GB。我们建议您购买一些额外的{0}，以确保您可以继续正常使用系统。感谢您的使用！", "00231873000011016", Resource.SubSystemType.BOS), (this.Type == Enu_FlowCrlType.Storage ? "存储空间" : "流量"), this.Buy);
                }
                else if (this.LimitType == Enu_LimitType.LimitedSpeed)
                {
                    return string.Format(Resource.ResManager.LoadKDString("尊敬的客户，您好！您当前使用的{0}已经超过您的许可提供的{1}GB，已被限速。我们建议您购买一些额外的{0}，以确保您可以继续正常使用系统。感谢您的使用！", "00231873000009160", Resource.SubSystemType.BOS), (this.Type == Enu_FlowCrlType.Storage ? "存储空间" : "流量"), this.Buy);
                }
                return string.Empty;
            }
        }
    }

    /// <summary>
    ///  套餐流量存储量存储模型（审计日志使用）
    /// </summary>
    [Serializable]
    public class FlowStorageUsedModel : FlowStorageInfo
    {
        /// <summary>
        /// HOST主机 扩展预用
        /// </summary>
        public string Host { get; set; }


        /// <summary>
        /// 租户ID
        /// </summary>
        public string TenantId { get; set; }

        /// <summary>
        /// 更新类型：不设置，默认增量
        /// </summary>
        public Enu_FSUsedUpdateType UpdateType { get; set; }
    }

    /// <summary>
    /// 流量/存储空间业务机构通用单据更新信息
    /// </summary>
    [Serializable]
    public class FlowStorageUpdateInfo
    {
        /// <summary>
        /// 内码
        /// </summary>
        public string FId { get; set; }

        /// <summary>
        /// 租户id
        /// </summary>
        public string TenantId { get; set; }

        /// <summary>
        /// 类型，流量/存储空间
        /// </summary>
        public Enu_FlowCrlType Type { get; set; }

        /// <summary>
        /// 许可量
        /// </summary>
        public decimal Buy { get; set; }

        /// <summary>
        /// 生效时间-开始，用于时间段已限制的情况下的查询
        /// </summary>
        public DateTime? SysDateFrom { get; set; }

        /// <summary>
        /// 生效时间-结束，用于时间段已限制的情况下的查询
        /// </summary>
        public DateTime? SysDateTo { get; set; }
    }

}
