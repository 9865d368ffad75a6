/*
 * Gives typed access to one process log record held in a DynamicObject whose type,
 * IBPMLogItemType, is aliased T_IBPM_LOG. The static fields register each column once on that
 * shared type. Every property reads or writes through its matching DynamicProperty on the wrapped
 * DataEntity. Enum-valued members are stored as text: ClientType as its integer, LogType and
 * Module as their names, so the getters parse those strings back. The only constructor takes an
 * existing DynamicObject, so callers build or load that object first.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;

namespace Kingdee.BOS.IBPM.Model
{
    /// <summary>
    /// 流程日志动态类
    /// </summary>
    public class IBPMLog : DynamicObjectView
    {
        /// <summary>
        /// Static field initializers run in textual order, so this type must stay above the
        /// properties that register on it; otherwise RegisterSimpleProperty would be called on a
        /// null field.
        /// </summary>
        public static readonly DynamicObjectType IBPMLogItemType = new DynamicObjectType("IBPMLog", null, null, DataEntityTypeFlag.None, new DataEntityTypeAttribute { Alias = "T_IBPM_LOG" });
        /// <summary>
        /// Registered as long, so the LogId getter's unboxing cast expects a boxed long; a null
        /// value would throw instead of reading as zero.
        /// </summary>
        public static readonly DynamicProperty LogIdProperty = IBPMLogItemType.RegisterSimpleProperty("LogId", typeof(long), null, false, new SimplePropertyAttribute(true) { Alias = "FId", PrimaryKey = true });//主键
        public static readonly DynamicProperty CreatorIdProperty = IBPMLogItemType.RegisterSimpleProperty("CreatorId", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FCREATORID" });
        public static readonly DynamicProperty CreateDateProperty = IBPMLogItemType.RegisterSimpleProperty("CreateDate", typeof(DateTime), null, false, new SimplePropertyAttribute { Alias = "FCREATEDATE" });
        public static readonly DynamicProperty ClientTypeProperty = IBPMLogItemType.RegisterSimpleProperty("ClientType", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FCLIENTTYPE" });
        public static readonly DynamicProperty LogTypeProperty = IBPMLogItemType.RegisterSimpleProperty("LogType", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FLOGTYPE" });
        public static readonly DynamicProperty MessageProperty = IBPMLogItemType.RegisterSimpleProperty("Message", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FMESSAGE" });
        public static readonly DynamicProperty DescriptionProperty = IBPMLogItemType.RegisterSimpleProperty("Description", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FDESCRIPTION" });
        public static readonly DynamicProperty ModuleProperty = IBPMLogItemType.RegisterSimpleProperty("Module", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FMODULE" });
        public static readonly DynamicProperty ProcInstIdProperty = IBPMLogItemType.RegisterSimpleProperty("ProcInstId", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FPROCINSTID" });

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="obj"></param>
        public IBPMLog(DynamicObject obj)
            : base(obj)
        {
        }

        /// <summary>
        /// 静态转换
        /// </summary>
        /// <param name="obj"></param>
        public static implicit operator IBPMLog(DynamicObject obj)
        {
            // Each conversion wraps the given object in a new view, so a DynamicObject can be
            // passed where an IBPMLog is expected.
            return new IBPMLog(obj);
        }

        /// <summary>
        /// 日志ID
        /// </summary>
        public long LogId
        {
            get { return (long)LogIdProperty.GetValue(this.DataEntity); }
            set { LogIdProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// 创建人ID
        /// </summary>
        public long CreatorId
        {
            get { return (long)CreatorIdProperty.GetValue(this.DataEntity); }
            set { CreatorIdProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime CreateDate
        {
            get { return (DateTime)CreateDateProperty.GetValue(this.DataEntity); }
            set { CreateDateProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// 客户端类型
        /// </summary>
        public ClientType ClientType
        {
            // The column holds the enum's integer as text: setting a value of 2 writes "2", which
            // int.Parse turns back into 2 before the cast. A null value fails on ToString and
            // non-numeric text fails in int.Parse; unlike LogType, there is no default.
            get { return (ClientType)int.Parse(ClientTypeProperty.GetValue(this.DataEntity).ToString()); }
            set { ClientTypeProperty.SetValue(this.DataEntity, ((int)value).ToString()); }
        }

        /// <summary>
        /// 日志类型
        /// </summary>
        public LogType LogType
        {
            get
            {
                string strVal = (string)LogTypeProperty.GetValue(this.DataEntity);
                // Null, empty or whitespace text falls back to LogType.Info. Any other text must
                // be a name or number that Enum.Parse accepts, with its case as written, or it
                // throws.
                if (!string.IsNullOrWhiteSpace(strVal))
                {
                    return (LogType)Enum.Parse(typeof(LogType), strVal);
                }

                return LogType.Info;
            }
            // Writes the enum name rather than its number, which is the form Enum.Parse reads back
            // in the getter.
            set { LogTypeProperty.SetValue(this.DataEntity, value.ToString()); }
        }

        /// <summary>
        /// 事件发生点
        /// </summary>
        public string Message
        {
            get { return (string)MessageProperty.GetValue(this.DataEntity); }
            set { MessageProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// 日志描述
        /// </summary>
        public string Description
        {
            get { return (string)DescriptionProperty.GetValue(this.DataEntity); }
            set { DescriptionProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// 模块类型
        /// </summary>
        public LogModule Module
        {
            get
            {
                string strVal = (string)ModuleProperty.GetValue(this.DataEntity);
                // Same rule as LogType: blank text yields LogModule.Other, and text that is not a
                // LogModule name or number throws.
                if (!string.IsNullOrWhiteSpace(strVal))
                {
                    return (LogModule)(Enum.Parse(typeof(LogModule), strVal));
                }

                return LogModule.Other;
            }
            set { ModuleProperty.SetValue(this.DataEntity, value.ToString()); }
        }

        /// <summary>
        /// 实例ID
        /// </summary>
        public string ProcInstId
        {
            get { return (string)ProcInstIdProperty.GetValue(this.DataEntity); }
            set { ProcInstIdProperty.SetValue(this.DataEntity, value); }
        }
    }
}
