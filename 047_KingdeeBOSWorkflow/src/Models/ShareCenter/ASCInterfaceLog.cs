/*
 * Maps one row of table T_ASC_InterfaceLog onto a typed wrapper around a DynamicObject, so that
 * code can read and write log fields by name rather than through raw property lookups. The static
 * type and its property descriptors are built once, when the class is first used. Every instance
 * getter and setter then goes through that shared descriptor to the wrapped DataEntity. A log
 * therefore holds no values of its own: two wrappers over the same DynamicObject see each other's
 * writes.
 */
using Kingdee.BOS.Core.ShareCenter.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Workflow.Models.EnumStatus.ShareCenter;
using System;

namespace Kingdee.BOS.Workflow.Models.ShareCenter
{
    public class ASCInterfaceLog : DynamicObjectView, IASCInterfaceLog
    {
        /// <summary>
        /// The parameterless constructor starts from a new, empty DynamicObject of
        /// ASCInterfaceLogType. Static initializers have already run by then, so every property
        /// below is registered on that type.
        /// </summary>
        public ASCInterfaceLog() : this(new Orm.DataEntity.DynamicObject(ASCInterfaceLogType)) { }
        public ASCInterfaceLog(DynamicObject obj) : base(obj) { }

        /// <summary>
        /// Each conversion builds a new wrapper around obj. The object's type is not checked here.
        /// </summary>
        public static implicit operator ASCInterfaceLog(DynamicObject obj)
        {
            return new ASCInterfaceLog(obj);
        }

        public const string KEY_TableName = "T_ASC_InterfaceLog";

        /// <summary>
        /// The alias names the backing table. The RegisterSimpleProperty calls below must stay
        /// after this field, because static fields initialize in textual order; moved above it,
        /// they would dereference a null type during type initialization.
        /// </summary>
        public static readonly DynamicObjectType ASCInterfaceLogType = new DynamicObjectType("ASCInterfaceLog", null, null, DataEntityTypeFlag.None
            , new DataEntityTypeAttribute { Alias = KEY_TableName }
            );
        
        /// <summary>
        /// Id is the single primary key, stored in column FId.
        /// </summary>
        public static readonly DynamicProperty IdProperty = ASCInterfaceLogType.RegisterSimpleProperty("Id", typeof(Int64), null, false
                    , new SimplePropertyAttribute(true) { Alias = "FId", PrimaryKey = true });

        public static readonly DynamicProperty CreateDateProperty = ASCInterfaceLogType.RegisterSimpleProperty("CreateDate", typeof(DateTime), null, false
                    , new SimplePropertyAttribute { Alias = "FCreateDate" });
        public static readonly DynamicProperty UserIdProperty = ASCInterfaceLogType.RegisterSimpleProperty("UserId", typeof(Int64), null, false
                    , new SimplePropertyAttribute { Alias = "FUserId" });
        /// <summary>
        /// A Boolean in the model is stored as a fixed-length string of size 1. Conversion between
        /// the bool and that one character is left to the ORM layer.
        /// </summary>
        public static readonly DynamicProperty IsSuccessProperty = ASCInterfaceLogType.RegisterSimpleProperty("IsSuccess", typeof(Boolean), null, false
                    , new SimplePropertyAttribute { Alias = "FIsSuccess", DbType = System.Data.DbType.StringFixedLength, Size = 1 });
        /// <summary>
        /// The group is stored as a plain Int32; the InterfaceGroup accessor exposes it by casting
        /// to ASCInterfaceGroup.
        /// </summary>
        public static readonly DynamicProperty InterfaceGroupProperty = ASCInterfaceLogType.RegisterSimpleProperty("InterfaceGroup", typeof(Int32), null, false
                    , new SimplePropertyAttribute { Alias = "FInterfaceGroup" });
        public static readonly DynamicProperty InterfaceNumberProperty = ASCInterfaceLogType.RegisterSimpleProperty("InterfaceNumber", typeof(String), null, false
                    , new SimplePropertyAttribute { Alias = "FInterfaceNumber" });
        public static readonly DynamicProperty InterfaceNameProperty = ASCInterfaceLogType.RegisterSimpleProperty("InterfaceName", typeof(String), null, false
                    , new SimplePropertyAttribute { Alias = "FInterfaceName" });
        /// <summary>
        /// InArg, OutArg and Exception are free-text string columns; no size is set for them here.
        /// </summary>
        public static readonly DynamicProperty InArgProperty = ASCInterfaceLogType.RegisterSimpleProperty("InArg", typeof(String), null, false
                    , new SimplePropertyAttribute { Alias = "FInArg" });
        public static readonly DynamicProperty OutArgProperty = ASCInterfaceLogType.RegisterSimpleProperty("OutArg", typeof(String), null, false
                    , new SimplePropertyAttribute { Alias = "FOutArg" });
        public static readonly DynamicProperty ExceptionProperty = ASCInterfaceLogType.RegisterSimpleProperty("Exception", typeof(String), null, false
                    , new SimplePropertyAttribute { Alias = "FException" });

        /// <summary>
        /// The accessors below hold no cached copy. Each read or write goes straight to DataEntity
        /// through the matching static descriptor.
        /// </summary>
        public Int64 Id
        {
            get { return (Int64)IdProperty.GetValue(DataEntity); }
            set { IdProperty.SetValue(DataEntity, value); }
        }
        public DateTime CreateDate
        {
            get { return (DateTime)CreateDateProperty.GetValue(DataEntity); }
            set { CreateDateProperty.SetValue(DataEntity, value); }
        }
        public Int64 UserId
        {
            get { return (Int64)UserIdProperty.GetValue(DataEntity); }
            set { UserIdProperty.SetValue(DataEntity, value); }
        }
        public Boolean IsSuccess
        {
            // IsSuccess is the only accessor in this class that uses GetValueFast and
            // SetValueFast; every other accessor uses GetValue and SetValue.
            get { return (Boolean)IsSuccessProperty.GetValueFast(DataEntity); }
            set { IsSuccessProperty.SetValueFast(DataEntity, value); }
        }
        public ASCInterfaceGroup InterfaceGroup
        {
            // The stored Int32 is unboxed directly as ASCInterfaceGroup rather than converted
            // field by field.
            get { return (ASCInterfaceGroup)InterfaceGroupProperty.GetValue(DataEntity); }
            set { InterfaceGroupProperty.SetValue(DataEntity, value); }
        }
        public String InterfaceNumber
        {
            get { return (String)InterfaceNumberProperty.GetValue(DataEntity); }
            set { InterfaceNumberProperty.SetValue(DataEntity, value); }
        }
        public String InterfaceName
        {
            get { return (String)InterfaceNameProperty.GetValue(DataEntity); }
            set { InterfaceNameProperty.SetValue(DataEntity, value); }
        }
        public String InArg
        {
            get { return (String)InArgProperty.GetValue(DataEntity); }
            set { InArgProperty.SetValue(DataEntity, value); }
        }
        public String OutArg
        {
            get { return (String)OutArgProperty.GetValue(DataEntity); }
            set { OutArgProperty.SetValue(DataEntity, value); }
        }
        public String Exception
        {
            get { return (String)ExceptionProperty.GetValue(DataEntity); }
            set { ExceptionProperty.SetValue(DataEntity, value); }
        }
    }
}
