/*
 * Maps rows of T_BAS_BROADCASTRECE to a typed view with three properties: the key PKId, Id and
 * Receiver. As in BroadCastMsg, the type is created in a static field before the property fields
 * that register on it, because initializers run in the order they are declared. The parameterless
 * constructor wraps a new DynamicObject of this type, and the other constructor wraps an existing
 * object.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Workflow.Models.WindowRemind
{
    public class BroadCastReceiver : DynamicObjectView
    {
        public static readonly DynamicObjectType BroadCastReceiverType = new DynamicObjectType(
            "BroadCastReceiver", null, null, 
            new DataEntityTypeFlag(), 
            new DataEntityTypeAttribute
            {
                Alias = "T_BAS_BROADCASTRECE"
            });

        /// <summary>
        /// PKId is the key column; Id is a separate, non-key column.
        /// </summary>
        public static readonly DynamicProperty PKIdProperty = BroadCastReceiverType.RegisterSimpleProperty(
            "PKId", typeof(long), null, false,
            new SimplePropertyAttribute(true)
            {
                Alias = "FPKId",
                PrimaryKey = true
            });

        public static readonly DynamicProperty IdProperty = BroadCastReceiverType.RegisterSimpleProperty(
            "Id", typeof(long), null, false,
            new SimplePropertyAttribute
            {
                Alias = "FId"
            });

        public static readonly DynamicProperty ReceiverProperty = BroadCastReceiverType.RegisterSimpleProperty(
            "Receiver", typeof(int), null, false,
            new SimplePropertyAttribute
            {
                Alias = "FReceiver"
            });

        /// <summary>
        /// Creates a fresh entity of BroadCastReceiverType and passes it to the wrapping
        /// constructor.
        /// </summary>
        public BroadCastReceiver() : this(new DynamicObject(BroadCastReceiverType))
        {
        }

        public BroadCastReceiver(DynamicObject obj) : base(obj)
        {
        }

        /// <summary>
        /// Wraps obj without checking its type, the same way BroadCastMsg does.
        /// </summary>
        public static implicit operator BroadCastReceiver(DynamicObject obj)
        {
            return new BroadCastReceiver(obj);
        }

        public long PKId
        {
            get
            {
                // Unboxes directly, so a null or non-long stored value throws.
                return (long)(PKIdProperty.GetValue(DataEntity));
            }
            set
            {
                PKIdProperty.SetValue(DataEntity, value);
            }
        }

        public long Id
        {
            get
            {
                return (long)(IdProperty.GetValue(DataEntity));
            }
            set
            {
                IdProperty.SetValue(DataEntity, value);
            }
        }

        public int Receiver
        {
            get
            {
                // Receiver is an int, while the other two properties are long, so a value boxed as
                // long fails this cast.
                return (int)(ReceiverProperty.GetValue(DataEntity));
            }
            set
            {
                ReceiverProperty.SetValue(DataEntity, value);
            }
        }
    }
}
