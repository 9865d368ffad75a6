/*
 * Wraps one service instance record in a DynamicObject of ServiceInstanceType, aliased
 * T_IBPM_SERVICEINST, keyed by a string SvrInstId and linked to an action entry and a task
 * instance. The static fields register every column once on the shared type. Each property reads
 * or writes through its DynamicProperty on DataEntity. Status is kept as the enum's integer in
 * text form and parsed back on read, while counts, user IDs and dates keep their own types. New
 * records come from the parameterless constructor, and existing objects are wrapped through the
 * other constructor or the implicit conversion.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;

namespace Kingdee.BOS.IBPM.Model.Runtime
{
    public class ServiceInstance : DynamicObjectView
    {
        /// <summary>
        /// Declared first because static initializers run in textual order and every registration
        /// below calls a method on this instance.
        /// </summary>
        public static readonly DynamicObjectType ServiceInstanceType = new DynamicObjectType("ServiceInstance", null, null, DataEntityTypeFlag.None, new DataEntityTypeAttribute { Alias = "T_IBPM_SERVICEINST" });
        /// <summary>
        /// String primary key, so SvrInstId is read without unboxing and may hold null.
        /// </summary>
        public static readonly DynamicProperty SvrInstIdProperty = ServiceInstanceType.RegisterSimpleProperty("SvrInstId", typeof(string), null, false, new SimplePropertyAttribute(true) { Alias = "FSVRINSTID", PrimaryKey = true });
        public static readonly DynamicProperty ActionEntryIdProperty = ServiceInstanceType.RegisterSimpleProperty("ActionEntryId", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FACTIONENTRYID" });
        public static readonly DynamicProperty ActInstIdProperty = ServiceInstanceType.RegisterSimpleProperty("ActInstId", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FACTINSTID" });
        public static readonly DynamicProperty VariableInstanceStrProperty = ServiceInstanceType.RegisterSimpleProperty("VariableInstanceStr", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FVariableInstanceStr" });
        public static readonly DynamicProperty StatusProperty = ServiceInstanceType.RegisterSimpleProperty("Status", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FSTATUS" });
        /// <summary>
        /// Registered as int, which the ExecuteCount and FailedCount getters rely on when they
        /// unbox; a long or null stored here would make them throw.
        /// </summary>
        public static readonly DynamicProperty ExecuteCountProperty = ServiceInstanceType.RegisterSimpleProperty("ExecuteCount", typeof(int), null, false, new SimplePropertyAttribute { Alias = "FEXECUTECOUNT" });
        public static readonly DynamicProperty FailedCountProperty = ServiceInstanceType.RegisterSimpleProperty("FailedCount", typeof(int), null, false, new SimplePropertyAttribute { Alias = "FFAILEDCOUNT" });
        /// <summary>
        /// Registered as DateTime, but the CompletedDate property reads it through a nullable cast.
        /// That makes it the only date here that may be absent.
        /// </summary>
        public static readonly DynamicProperty CompletedDateProperty = ServiceInstanceType.RegisterSimpleProperty("CompletedDate", typeof(DateTime), null, false, new SimplePropertyAttribute { Alias = "FCOMPLETEDDATE" });
        public static readonly DynamicProperty CreatorIdProperty = ServiceInstanceType.RegisterSimpleProperty("CreatorId", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FCreatorId" });
        public static readonly DynamicProperty CreateDateProperty = ServiceInstanceType.RegisterSimpleProperty("CreateDate", typeof(DateTime), null, false, new SimplePropertyAttribute { Alias = "FCREATEDATE" });
        public static readonly DynamicProperty ModifierIdProperty = ServiceInstanceType.RegisterSimpleProperty("ModifierId", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FModifierId" });
        public static readonly DynamicProperty ModifyDateProperty = ServiceInstanceType.RegisterSimpleProperty("ModifyDate", typeof(DateTime), null, false, new SimplePropertyAttribute { Alias = "FModifyDate" });

        /// <summary>
        /// Builds a new DynamicObject on ServiceInstanceType, so a new record is tied to the
        /// columns registered above.
        /// </summary>
        public ServiceInstance()
            : this(new DynamicObject(ServiceInstanceType))
        {
        }

        public ServiceInstance(DynamicObject obj)
            : base(obj)
        {
        }

        public static implicit operator ServiceInstance(DynamicObject obj)
        {
            // Each conversion creates a new view around the given object, so a DynamicObject can
            // be assigned straight to a ServiceInstance variable.
            return new ServiceInstance(obj);
        }

        /// <summary>
        /// 服务实例Id
        /// </summary>
        public string SvrInstId
        {
            get { return (string)SvrInstIdProperty.GetValue(this.DataEntity); }
            set { SvrInstIdProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// 管理节点操作Id
        /// </summary>
        public string ActionEntryId
        {
            get { return (string)ActionEntryIdProperty.GetValue(this.DataEntity); }
            set { ActionEntryIdProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// 任务实例Id
        /// </summary>
        public string ActInstId
        {
            get { return (string)ActInstIdProperty.GetValue(this.DataEntity); }
            set { ActInstIdProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// 变量实例值
        /// </summary>
        public string VariableInstanceStr
        {
            get { return (string)VariableInstanceStrProperty.GetValue(this.DataEntity); }
            set { VariableInstanceStrProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// 处理状态
        /// </summary>
        public ServiceInstStatus Status
        {
            // Text to enum via int.Parse: setting a status whose value is 3 stores "3", which
            // reads back as 3 cast to ServiceInstStatus. A null value fails on ToString and
            // non-numeric text fails in int.Parse, since no default is applied.
            get { return (ServiceInstStatus)int.Parse(StatusProperty.GetValue(this.DataEntity).ToString()); }
            set { StatusProperty.SetValue(this.DataEntity, ((int)value).ToString()); }
        }

        public int ExecuteCount
        {
            // Unboxing cast: the stored value must be a boxed int, and a null value throws.
            get { return (int)ExecuteCountProperty.GetValue(this.DataEntity); }
            set { ExecuteCountProperty.SetValue(this.DataEntity, value); }
        }

        public int FailedCount
        {
            get { return (int)FailedCountProperty.GetValue(this.DataEntity); }
            set { FailedCountProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// 完成时间
        /// </summary>
        public DateTime? CompletedDate
        {
            // The value is cast to a nullable DateTime, so a null column returns null.
            get { return (DateTime?)CompletedDateProperty.GetValue(this.DataEntity); }
            // Setting null stores null in the column.
            set { CompletedDateProperty.SetValue(this.DataEntity, value); }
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
        /// 创建时间
        /// </summary>
        public DateTime CreateDate
        {
            // Non-nullable cast, so unlike CompletedDate a null value throws here; the same holds
            // for ModifyDate.
            get { return (DateTime)CreateDateProperty.GetValue(this.DataEntity); }
            set { CreateDateProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// 修改人ID
        /// </summary>
        public long ModifierId
        {
            // Unboxes to long like CreatorId, so the stored value must be a boxed long.
            get { return (long)ModifierIdProperty.GetValue(this.DataEntity); }
            set { ModifierIdProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime ModifyDate
        {
            get { return (DateTime)ModifyDateProperty.GetValue(this.DataEntity); }
            set { ModifyDateProperty.SetValue(this.DataEntity, value); }
        }
    }
}
