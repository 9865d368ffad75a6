/*
 * Gives a typed view of a process instance record held in a DynamicObject. The static fields
 * register one simple property per column on a shared DynamicObjectType whose alias is
 * T_IBPM_PROCINST, and each instance property reads or writes DataEntity through those
 * descriptors. Status is stored as the enum's integer in text, and the variable collection is
 * stored as one serialized string, so both are converted on every access. Any DynamicObject
 * converts implicitly to this view.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;

namespace Kingdee.BOS.IBPM.Model.Runtime
{
    /// <summary>
    /// 流程控制数据包，用于处理单据中的流程数据
    /// </summary>
    [Serializable]
    public class ProcessInstance : DynamicObjectView
    {
        /// <summary>
        /// 流程实例的动态数据对象类型
        /// </summary>
        public static readonly DynamicObjectType ProcessInstanceType = new DynamicObjectType("ProcessInstance", null, null, DataEntityTypeFlag.None, new DataEntityTypeAttribute { Alias = "T_IBPM_PROCINST" });

        #region 属性定义
        /// <summary>
        /// 流程实例的内码的标识
        /// </summary>
        public static readonly DynamicProperty ProcInstIdProperty =
            ProcessInstanceType.RegisterSimpleProperty("ProcInstId", typeof(string), null, false,
            new SimplePropertyAttribute(true) { Alias = "FPROCINSTID", PrimaryKey = true });
        /// <summary>
        /// 流程定义模型的内码
        /// </summary>
        public static readonly DynamicProperty ProcDefIdProperty =
            ProcessInstanceType.RegisterSimpleProperty("ProcDEFId", typeof(string), null, false,
            new SimplePropertyAttribute { Alias = "FPROCDEFID" });
        /// <summary>
        /// 流程版本的内码
        /// </summary>
        public static readonly DynamicProperty ProcVerIdProperty =
            ProcessInstanceType.RegisterSimpleProperty("ProcVerId", typeof(string), null, false,
            new SimplePropertyAttribute { Alias = "FPROCVERID" });
        /// <summary>
        /// 流程配置模型的内码
        /// </summary>
        public static readonly DynamicProperty ProcConfigIdProperty =
            ProcessInstanceType.RegisterSimpleProperty("ProcConfigId", typeof(string), null, false,
            new SimplePropertyAttribute { Alias = "FPROCCONFIGID" });

        /// <summary>
        /// 流程配置分录的内码
        /// </summary>
        public static readonly DynamicProperty ProcConfigEntryIdProperty =
            ProcessInstanceType.RegisterSimpleProperty("ProcConfigEntryId", typeof(string), null, false,
            new SimplePropertyAttribute { Alias = "FPROCCONFIGENTRYID" });
        /// <summary>
        /// 表单内码
        /// </summary>
        public static readonly DynamicProperty FormIdProperty =
            ProcessInstanceType.RegisterSimpleProperty("FormId", typeof(string), null, false,
            new SimplePropertyAttribute { Alias = "FOBJECTTYPEID" });
        /// <summary>
        /// 单据内码
        /// </summary>
        public static readonly DynamicProperty KeyValueProperty =
            ProcessInstanceType.RegisterSimpleProperty("KeyValue", typeof(string), null, false,
            new SimplePropertyAttribute { Alias = "FKEYVALUE" });

        /// <summary>
        /// 流程变量
        /// </summary>
        public static readonly DynamicProperty VariableInstanceStrProperty =
            ProcessInstanceType.RegisterSimpleProperty("VariableInstanceStr", typeof(string), null, false,
            new SimplePropertyAttribute { Alias = "FVariableInstanceStr" });

        /// <summary>
        /// 状态
        /// </summary>
        public static readonly DynamicProperty StatusProperty =
            ProcessInstanceType.RegisterSimpleProperty("Status", typeof(string), null, false,
            new SimplePropertyAttribute { Alias = "FSTATUS" });
        /// <summary>
        /// 完成时间
        /// </summary>
        public static readonly DynamicProperty CompletedDateProperty =
            ProcessInstanceType.RegisterSimpleProperty("CompletedDate", typeof(DateTime), null, false,
            new SimplePropertyAttribute { Alias = "FCOMPLETEDDATE" });
        /// <summary>
        /// 创建者
        /// </summary>
        public static readonly DynamicProperty CreatorIdProperty =
            ProcessInstanceType.RegisterSimpleProperty("CreatorId", typeof(long), null, false,
            new SimplePropertyAttribute { Alias = "FCreatorId" });
        /// <summary>
        /// 创建时间
        /// </summary>
        public static readonly DynamicProperty CreateDateProperty =
            ProcessInstanceType.RegisterSimpleProperty("CreateDate", typeof(DateTime), null, false,
            new SimplePropertyAttribute { Alias = "FCREATEDATE" });

        /// <summary>
        /// 编码
        /// </summary>
        public static readonly DynamicProperty NumberProperty =
            ProcessInstanceType.RegisterSimpleProperty("FNumber", typeof(string), null, false,
            new SimplePropertyAttribute { Alias = "FNUMBER" });
        #endregion

        #region 构造函数
        /// <summary>
        /// Builds a new DynamicObject of ProcessInstanceType, so the properties registered above
        /// apply to it.
        /// </summary>
        public ProcessInstance()
            : this(new DynamicObject(ProcessInstanceType))
        {
        }

        /// <summary>
        /// Hands the given object to the base view, and every property below reads and writes the
        /// base view's DataEntity.
        /// </summary>
        public ProcessInstance(DynamicObject obj)
            : base(obj)
        {
        }
        #endregion
        /// <summary>
        /// 构造一个流程实例
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static implicit operator ProcessInstance(DynamicObject obj)
        {
            // Every conversion builds a new wrapper, so converting one object twice gives two
            // distinct wrapper instances.
            return new ProcessInstance(obj);
        }

        #region 属性
        /// <summary>
        /// 流程实例的内码，由平台流程引擎管理
        /// </summary>
        public string ProcInstId
        {
            // This is the key value: it is registered with SimplePropertyAttribute(true) and
            // PrimaryKey set, which no other property here has.
            get
            {
                // If the stored value is null, the cast to string lets it through and the getter
                // returns null.
                return (string)ProcInstIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                ProcInstIdProperty.SetValue(this.DataEntity, value);
            }
        }
        /// <summary>
        /// 流程定义的内码，由平台流程引擎管理
        /// </summary>
        public string ProcDefId
        {
            // The registered property name is spelled ProcDEFId, which differs in case from this
            // C# property; the column alias is FPROCDEFID.
            get
            {
                return (string)ProcDefIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                ProcDefIdProperty.SetValue(this.DataEntity, value);
            }
        }
        /// <summary>
        /// 流程版本的内码，由平台流程引擎管理
        /// </summary>
        public string ProcVerId
        {
            // Follows the same pattern as ProcDefId, with the column alias FPROCVERID.
            get
            {
                return (string)ProcVerIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                ProcVerIdProperty.SetValue(this.DataEntity, value);
            }
        }
        /// <summary>
        /// 流程配置的内码，由平台流程引擎管理
        /// </summary>
        public string ProcConfigId
        {
            get
            {
                return (string)ProcConfigIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                ProcConfigIdProperty.SetValue(this.DataEntity, value);
            }
        }
        /// <summary>
        /// 流程配置分录内码，由平台流程引擎管理
        /// </summary>
        public string ProcConfigEntryId
        {
            get
            {
                return (string)ProcConfigEntryIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                ProcConfigEntryIdProperty.SetValue(this.DataEntity, value);
            }
        }
        /// <summary>
        /// 流程对应的表单内码
        /// </summary>
        public string FormId
        {
            // Registered as FormId but aliased to FOBJECTTYPEID, so the stored column name differs
            // from the property name.
            get
            {
                return (string)FormIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                FormIdProperty.SetValue(this.DataEntity, value);
            }
        }
        /// <summary>
        /// 流程对应的单据内码
        /// </summary>
        public string KeyValue
        {
            // The bill key is held as a string, so a caller with a numeric or object key must
            // convert it before assigning.
            get
            {
                return (string)KeyValueProperty.GetValue(this.DataEntity);
            }
            set
            {
                KeyValueProperty.SetValue(this.DataEntity, value);
            }
        }
        /// <summary>
        /// 流程变量实例信息
        /// </summary>
        public string VariableInstanceStr
        {
            // Holds the variables in serialized form; VariableInstanceCollection below reads and
            // writes this same value.
            get
            {
                return (string)VariableInstanceStrProperty.GetValue(this.DataEntity);
            }
            set
            {
                // Assigning here replaces all the variables at once, because the collection getter
                // rebuilds them from this string.
                VariableInstanceStrProperty.SetValue(this.DataEntity, value);
            }
        }
        /// <summary>
        /// 状态
        /// </summary>
        public ProcInstStatus Status
        {
            // Parses the stored text back into the enum. A stored "1" gives Completed, because the
            // enum gives Completed the implicit value 1, and "3" gives Failed. A null stored value
            // throws on ToString, text that is not a number throws in int.Parse, and numbers
            // outside the enum come back undefined rather than rejected.
            get { return (ProcInstStatus)int.Parse(StatusProperty.GetValue(this.DataEntity).ToString()); }
            // Stores the integer as text, so Idled becomes "2", the form the getter parses.
            set { StatusProperty.SetValue(this.DataEntity, ((int)value).ToString()); }
        }
        /// <summary>
        /// 完成时间
        /// </summary>
        public DateTime? CompletedDate
        {
            // The property type is nullable; a null stored value is returned as null.
            get { return (DateTime?)CompletedDateProperty.GetValue(this.DataEntity); }
            // Assigning null stores null, which the getter above reads back as null.
            set { CompletedDateProperty.SetValue(this.DataEntity, value); }
        }
        /// <summary>
        /// 创建者
        /// </summary>
        public long CreatorId
        {
            // Unboxes straight to long, so a null stored value throws here, and so does a value
            // boxed as any other numeric type.
            get { return (long)CreatorIdProperty.GetValue(this.DataEntity); }
            // Boxes the value as long, which is the exact type the getter's unboxing needs.
            set { CreatorIdProperty.SetValue(this.DataEntity, value); }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDate
        {
            // The stored value must be a DateTime, never null.
            get { return (DateTime)CreateDateProperty.GetValue(this.DataEntity); }
            // Always boxes a DateTime, so once a value has been written through this setter, the
            // getter's non-nullable cast holds.
            set { CreateDateProperty.SetValue(this.DataEntity, value); }
        }
        /// <summary>
        /// 全局变量集合
        /// </summary>
        public VariableInstanceCollection VariableInstanceCollection
        {
            // VariableInstanceForSer.GetCollection rebuilds the collection from
            // VariableInstanceStr on each read. The stored string changes only when a collection
            // is assigned back through the setter below.
            get
            {
                return VariableInstanceForSer.GetCollection(VariableInstanceStr);
            }
            set
            {
                // Serializes the whole collection and overwrites VariableInstanceStr, so this
                // property and VariableInstanceStr share the column FVariableInstanceStr.
                VariableInstanceStr = VariableInstanceForSer.GetCollenctionStr(value);
            }
        }
        /// <summary>
        /// 单据编码
        /// </summary>
        public string BillNo
        {
            // Reads the property registered as FNumber with alias FNUMBER. It calls ToString
            // instead of casting, so unlike the other text properties, a null stored value throws
            // here.
            get { return NumberProperty.GetValue(this.DataEntity).ToString(); ; }
            // Writes the FNUMBER value that the getter above turns back into text with ToString.
            set { NumberProperty.SetValue(this.DataEntity, value); }
        }
        #endregion

    }
}
