/*
 * Wraps one task-dispatch polling record in a DynamicObject of PollingInfoType, aliased
 * T_IBPM_POLLING, with a string primary key. The static fields register each column on that shared
 * type in declaration order. Each property reads or writes its value through the matching
 * DynamicProperty on DataEntity. A record can be started through the parameterless constructor, or
 * wrapped from an existing DynamicObject directly or through the implicit conversion.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;

namespace Kingdee.BOS.IBPM.Model.Runtime
{
    /// <summary>
    /// 任务发单派单轮询信息
    /// </summary>
    public class PollingInfo : DynamicObjectView
    {
        /// <summary>
        /// Must be declared before the property registrations below, since static initializers run
        /// top to bottom and each registration calls into this instance.
        /// </summary>
        public static readonly DynamicObjectType PollingInfoType = new DynamicObjectType("PollingInfo", null, null, DataEntityTypeFlag.None, new DataEntityTypeAttribute { Alias = "T_IBPM_POLLING" });
        /// <summary>
        /// Unlike IBPMLog's long key, this key is a string, so the Id getter needs no unboxing and
        /// can return null.
        /// </summary>
        public static readonly DynamicProperty IdProperty = PollingInfoType.RegisterSimpleProperty("Id", typeof(string), null, false, new SimplePropertyAttribute(true) { Alias = "FID", PrimaryKey = true });//主键
        public static readonly DynamicProperty ActInstIdProperty = PollingInfoType.RegisterSimpleProperty("ActInstId", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FACTINSTID" });//任务实例ID
        public static readonly DynamicProperty ProcInstIdProperty = PollingInfoType.RegisterSimpleProperty("ProcInstId", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FPROCINSTID" });//流程实例ID
        public static readonly DynamicProperty ParametersProperty = PollingInfoType.RegisterSimpleProperty("Parameters", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FPARAMETERS" });//轮询参数
        public static readonly DynamicProperty CreatorIdProperty = PollingInfoType.RegisterSimpleProperty("CreatorId", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FCreatorId" });//创建人ID
        public static readonly DynamicProperty CreateDateProperty = PollingInfoType.RegisterSimpleProperty("CreateDate", typeof(DateTime), null, false, new SimplePropertyAttribute { Alias = "FCREATEDATE" });//创建日期

        /// <summary>
        /// Creates a fresh DynamicObject on PollingInfoType, so a new record is built on the type
        /// registered above rather than on a caller-supplied object.
        /// </summary>
        public PollingInfo()
            : this(new DynamicObject(PollingInfoType))
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="obj"></param>
        public PollingInfo(DynamicObject obj)
            : base(obj)
        {
        }

        /// <summary>
        /// 静态转换
        /// </summary>
        /// <param name="obj"></param>
        public static implicit operator PollingInfo(DynamicObject obj)
        {
            return new PollingInfo(obj);
        }

        /// <summary>
        /// 获取或设置 主键
        /// </summary>
        public string Id
        {
            get { return (string)IdProperty.GetValue(this.DataEntity); }
            set { IdProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// 获取或设置 任务实例ID
        /// </summary>
        public string ActInstId
        {
            get { return (string)ActInstIdProperty.GetValue(this.DataEntity); }
            set { ActInstIdProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// 流程实例ID
        /// </summary>
        public string ProcInstId
        {
            get { return (string)ProcInstIdProperty.GetValue(this.DataEntity); }
            set { ProcInstIdProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// 轮询参数（序列化字符串）
        /// </summary>
        public string Parameters
        {
            get { return (string)ParametersProperty.GetValue(this.DataEntity); }
            set { ParametersProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// 获取或设置 创建人id
        /// </summary>
        public long CreatorId
        {
            // Unboxes to long, so the stored value must be a boxed long; a null value throws
            // rather than reading as zero.
            get { return (long)CreatorIdProperty.GetValue(this.DataEntity); }
            set { CreatorIdProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// 获取或设置 创建时间
        /// </summary>
        public DateTime CreateDate
        {
            // The cast is to a non-nullable DateTime, so a null value throws here;
            // ServiceInstance.CompletedDate reads its date as nullable instead.
            get { return (DateTime)CreateDateProperty.GetValue(this.DataEntity); }
            set { CreateDateProperty.SetValue(this.DataEntity, value); }
        }
    }
}
