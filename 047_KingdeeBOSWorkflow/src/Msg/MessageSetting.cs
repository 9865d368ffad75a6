/*
 * Maps a per-user message settings row (table alias t_wf_MessageSetting, key FUSERID) onto typed
 * properties over a DynamicObject. Each static DynamicProperty registers a CLR type and column
 * alias, and each instance property reads or writes through it on DataEntity. The parameterless
 * constructor creates an empty object of MessageSettingType, while the other constructor and the
 * implicit conversion wrap an existing object. The three policy and cleanup status flags are
 * stored as one-character fixed-length strings, while the four Show flags use the default bool
 * mapping.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.Data;

namespace Kingdee.BOS.Workflow.Msg
{
    /// <summary>
    /// Only the static DynamicProperty fields describe the schema; adding a setting needs both a
    /// registration and a matching accessor.
    /// </summary>
    [Serializable]
    public class MessageSetting : DynamicObjectView
    {
        // DynamicObject类型
        public static readonly DynamicObjectType MessageSettingType = new DynamicObjectType("MessageSetting", 
            null, null, 0, new DataEntityTypeAttribute() { Alias = "t_wf_MessageSetting" });

        // 简单属性-用户ID
        public static readonly DynamicProperty UserIdProperty = MessageSettingType.RegisterSimpleProperty("UserId", typeof(long), null, false,
            new SimplePropertyAttribute(true) { Alias = "FUSERID", PrimaryKey = true });

        // -消息策略状态
        public static readonly DynamicProperty MsgPolicyStatusProperty = MessageSettingType.RegisterSimpleProperty("MsgPolicyStatus", typeof(bool), null, false,
            new SimplePropertyAttribute() { Alias = "FMSGPOLICYSTATUS", DbType = DbType.StringFixedLength, Size = 1 });

        // -消息策略
        public static readonly DynamicProperty MsgPolicyProperty = MessageSettingType.RegisterSimpleProperty("MsgPolicy", typeof(int), null, false,
            new SimplePropertyAttribute() { Alias = "FMSGPOLICY" });

        // -消息保存天数
        public static readonly DynamicProperty MsgSaveDayProperty = MessageSettingType.RegisterSimpleProperty("MsgSaveDay", typeof(long), null, false,
            new SimplePropertyAttribute() { Alias = "FMSGSAVEDAY" });

        // -预警消息策略状态
        public static readonly DynamicProperty WarnMsgPolicyStatusProperty = MessageSettingType.RegisterSimpleProperty("WarnMsgPolicyStatus", typeof(bool), null, false,
            new SimplePropertyAttribute() { Alias = "FWARNMSGPOLICYSTATUS", DbType = DbType.StringFixedLength, Size = 1 });

        // -预警消息保存天数
        public static readonly DynamicProperty WarnMsgSaveDayProperty = MessageSettingType.RegisterSimpleProperty("WarnMsgSaveDay", typeof(long), null, false,
            new SimplePropertyAttribute() { Alias = "FWARNMSGSAVEDAY" });

        // -消息自动清理策略设置
        public static readonly DynamicProperty MsgClearPolicyProperty = MessageSettingType.RegisterSimpleProperty("MsgClearPolicy", typeof(int), null, false,
            new SimplePropertyAttribute() { Alias = "FMSGCLEARPOLICY" });

        // -消息自动清理状态
        public static readonly DynamicProperty MsgClearPolicyStatusProperty = MessageSettingType.RegisterSimpleProperty("MsgClearPolicyStatus", typeof(bool), null, false,
            new SimplePropertyAttribute() { Alias = "FMSGCLEARPOLICYSTATUS", DbType = DbType.StringFixedLength, Size = 1 });

        // -消息自动清理间隔时间
        public static readonly DynamicProperty MsgClearRangeProperty = MessageSettingType.RegisterSimpleProperty("MsgClearRange", typeof(long), null, false,
            new SimplePropertyAttribute() { Alias = "FMSGCLEARRANGE" });

        // -是否显示查看已办任务
        public static readonly DynamicProperty ShowFinishedTaskProperty = MessageSettingType.RegisterSimpleProperty("ShowFinishedTask", typeof(bool), null, false,
            new SimplePropertyAttribute() { Alias = "FSHOWFINISHEDTASK" });

        // -是否显示流程消息
        public static readonly DynamicProperty ShowWorkFlowMesProperty = MessageSettingType.RegisterSimpleProperty("ShowWorkflowMes", typeof(bool), null, false,
            new SimplePropertyAttribute() { Alias = "FSHOWWORKFLOWMES" });

        // -是否显示预警消息
        public static readonly DynamicProperty ShowWarnMsgProperty = MessageSettingType.RegisterSimpleProperty("ShowWarnMsg", typeof(bool), null, false,
            new SimplePropertyAttribute() { Alias = "FSHOWWARNMSG" });

        // -是否显示工作流
        public static readonly DynamicProperty ShowWorkFlowProperty = MessageSettingType.RegisterSimpleProperty("ShowWorkFlow", typeof(bool), null, false,
            new SimplePropertyAttribute() { Alias = "FSHOWWORKFLOW " });

        /// <summary>
        /// Wraps the given object directly; its type is expected to be MessageSettingType so the
        /// registered properties apply.
        /// </summary>
        public MessageSetting(DynamicObject obj)
        : base(obj)
        {
        }

        /// <summary>
        /// Builds a new wrapper on each conversion, so two conversions of one object give two view
        /// instances over the same data.
        /// </summary>
        public static implicit operator MessageSetting(DynamicObject obj)
        {
            return new MessageSetting(obj);
        }

        /// <summary>
        /// Starts from a fresh DynamicObject of MessageSettingType, so properties hold whatever
        /// defaults that type supplies until set.
        /// </summary>
        public MessageSetting()
        : this(new DynamicObject(MessageSettingType))
        {
        }

        public long UserId
        {
            // Getters unbox with a direct cast, so the stored value must already be exactly the
            // registered type; a boxed int read through a long getter throws InvalidCastException.
            get { return (long)UserIdProperty.GetValue(this.DataEntity); }
            set { UserIdProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// Persisted through a one-character column, as declared by DbType.StringFixedLength with
        /// Size 1.
        /// </summary>
        public bool MsgPolicyStatus
        {
            get { return (bool)MsgPolicyStatusProperty.GetValue(this.DataEntity); }
            set { MsgPolicyStatusProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// Registered as int, unlike the day counts, which are long; assign values of matching type
        /// through these setters.
        /// </summary>
        public int MsgPolicy
        {
            get { return (int)MsgPolicyProperty.GetValue(this.DataEntity); }
            set { MsgPolicyProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// Kept as long; the setter accepts any long, with no range check.
        /// </summary>
        public long MsgSaveDay
        {
            get { return (long)MsgSaveDayProperty.GetValue(this.DataEntity); }
            set { MsgSaveDayProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// Same one-character storage as MsgPolicyStatus.
        /// </summary>
        public bool WarnMsgPolicyStatus
        {
            get { return (bool)WarnMsgPolicyStatusProperty.GetValue(this.DataEntity); }
            set { WarnMsgPolicyStatusProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// Separate from MsgSaveDay, so ordinary and warning messages keep their own day counts.
        /// </summary>
        public long WarnMsgSaveDay
        {
            get { return (long)WarnMsgSaveDayProperty.GetValue(this.DataEntity); }
            set { WarnMsgSaveDayProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// Stored as int under FMSGCLEARPOLICY alongside MsgClearPolicyStatus and MsgClearRange.
        /// </summary>
        public int MsgClearPolicy
        {
            get { return (int)MsgClearPolicyProperty.GetValue(this.DataEntity); }
            set { MsgClearPolicyProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// Third flag stored as a one-character fixed-length string.
        /// </summary>
        public bool MsgClearPolicyStatus
        {
            get { return (bool)MsgClearPolicyStatusProperty.GetValue(this.DataEntity); }
            set { MsgClearPolicyStatusProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// Stored as long; no unit or bound is enforced here.
        /// </summary>
        public long MsgClearRange
        {
            get { return (long)MsgClearRangeProperty.GetValue(this.DataEntity); }
            set { MsgClearRangeProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// Uses the default bool mapping with no DbType or Size override, unlike the status flags.
        /// </summary>
        public bool ShowFinishedTask
        {
            get { return (bool)ShowFinishedTaskProperty.GetValue(this.DataEntity); }
            set { ShowFinishedTaskProperty.SetValue(this.DataEntity, value); }
        }

        public bool ShowWorkFlowMes
        {
            get { return (bool)ShowWorkFlowMesProperty.GetValue(this.DataEntity); }
            set { ShowWorkFlowMesProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// Default bool mapping, like ShowFinishedTask and ShowWorkFlowMes.
        /// </summary>
        public bool ShowWarnMsg
        {
            get { return (bool)ShowWarnMsgProperty.GetValue(this.DataEntity); }
            set { ShowWarnMsgProperty.SetValue(this.DataEntity, value); }
        }

        public bool ShowWorkFlow
        {
            // Reads through ShowWorkFlowProperty, whose alias is written with a trailing space.
            get { return (bool)ShowWorkFlowProperty.GetValue(this.DataEntity); }
            set { ShowWorkFlowProperty.SetValue(this.DataEntity, value); }
        }
    }
}
