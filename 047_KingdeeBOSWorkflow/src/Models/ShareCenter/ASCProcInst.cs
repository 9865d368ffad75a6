/*
 * Wraps a DynamicObject for a row of T_ASC_ProcInst, mapping a process-instance record to typed
 * properties. Static descriptors are registered in declaration order on one shared type. The
 * instance accessors read and write the wrapped DataEntity through them. Two members, ObjectType
 * and ObjectTypeId, are plain auto-properties, so they live only on the wrapper and not in the
 * entity.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Workflow.Models.EnumStatus.ShareCenter;

namespace Kingdee.BOS.Workflow.Models.ShareCenter
{
    public class ASCProcInst : DynamicObjectView
    {
        /// <summary>
        /// A new instance starts from an empty DynamicObject of ASCProcInstType.
        /// </summary>
        public ASCProcInst() : this(new DynamicObject(ASCProcInstType)) { }
        public ASCProcInst(DynamicObject obj) : base(obj) { }

        /// <summary>
        /// Every conversion returns a fresh wrapper, so values held only on the wrapper
        /// (ObjectType, ObjectTypeId) start as null after converting.
        /// </summary>
        public static implicit operator ASCProcInst(DynamicObject obj)
        {
            return new ASCProcInst(obj);
        }

        public const string KEY_TableName = "T_ASC_ProcInst";

        public static readonly DynamicObjectType ASCProcInstType = new DynamicObjectType("ASCProcInst", null, null, DataEntityTypeFlag.None
            , new DataEntityTypeAttribute { Alias = KEY_TableName }
            );

        /// <summary>
        /// ASCProcInstId is the primary key, stored in FASCProcInstId.
        /// </summary>
        public static readonly DynamicProperty ASCProcInstIdProperty = ASCProcInstType.RegisterSimpleProperty("ASCProcInstId", typeof(long), null, false
                    , new SimplePropertyAttribute(true) { Alias = "FASCProcInstId", PrimaryKey = true });

        /// <summary>
        /// State is registered as int, but the State accessor writes it as a string.
        /// </summary>
        public static readonly DynamicProperty StateProperty = ASCProcInstType.RegisterSimpleProperty("State", typeof(int), null, false
                    , new SimplePropertyAttribute { Alias = "FState" });

        /// <summary>
        /// ObjectTypeProperty is registered against column FObjectTypeId. The ObjectType and
        /// ObjectTypeId accessors below do not go through it.
        /// </summary>
        public static readonly DynamicProperty ObjectTypeProperty = ASCProcInstType.RegisterSimpleProperty("ObjectType", typeof(DynamicObject), null, false
                    , new SimplePropertyAttribute { Alias = "FObjectTypeId" });

        public static readonly DynamicProperty ObjectKeyValueProperty = ASCProcInstType.RegisterSimpleProperty("ObjectKeyValue", typeof(string), null, false
                    , new SimplePropertyAttribute { Alias = "FObjectKeyValue" });

        public static readonly DynamicProperty BillNoProperty = ASCProcInstType.RegisterSimpleProperty("BillNo", typeof(string), null, false
                    , new SimplePropertyAttribute { Alias = "FBillNo" });

        public static readonly DynamicProperty ProcInstIdProperty = ASCProcInstType.RegisterSimpleProperty("ProcInstId", typeof(string), null, false
                    , new SimplePropertyAttribute { Alias = "FProcInstId" });

        public long ASCProcInstId
        {
            get { return (long)ASCProcInstIdProperty.GetValue(DataEntity); }
            set { ASCProcInstIdProperty.SetValue(DataEntity, value); }
        }

        public ASCProcInstState State
        {
            // Parsing the ToString result accepts either a stored int or a stored digit string;
            // for example, a stored "3" becomes 3 and is cast to ASCProcInstState.
            get { return (ASCProcInstState)int.Parse(StateProperty.GetValue(DataEntity).ToString()); }
            // The enum is written as its integer text; for example, a state with value 3 is stored
            // as "3".
            set { StateProperty.SetValue(DataEntity, ((int)value).ToString()); }
        }
        /// <summary>
        /// Both are auto-properties: setting them changes only this wrapper, never DataEntity.
        /// </summary>
        public DynamicObject ObjectType { get; set; }
        public string ObjectTypeId { get; set; }

        public string ObjectKeyValue
        {
            get { return (string)ObjectKeyValueProperty.GetValue(DataEntity); }
            set { ObjectKeyValueProperty.SetValue(DataEntity, value); }
        }

        public string BillNo
        {
            get { return (string)BillNoProperty.GetValue(DataEntity); }
            set { BillNoProperty.SetValue(DataEntity, value); }
        }

        public string ProcInstId
        {
            get { return (string)ProcInstIdProperty.GetValue(DataEntity); }
            set { ProcInstIdProperty.SetValue(DataEntity, value); }
        }

    }
}
