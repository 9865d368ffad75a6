/*
 * Wraps a DynamicObject for a row of T_ASC_Receiver, a receiver entry tied to an assignment. The
 * type and its column descriptors are registered once in static initializers. Typed accessors then
 * read and write through them on the wrapped DataEntity. Status is kept as an integer and exposed
 * as ASCReceiverStatus.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using System;

namespace Kingdee.BOS.Workflow.Models.ShareCenter
{
    /// <summary>
    /// Marked [Serializable] for .NET serialization, so everything the instance holds, including
    /// the wrapped DataEntity, must itself be serializable for that to succeed.
    /// </summary>
    [Serializable]
    public class ASCReceiver : DynamicObjectView
    {
        public ASCReceiver() : this(new DynamicObject(ASCReceiverType)) { }
        public ASCReceiver(DynamicObject obj) : base(obj) { }

        /// <summary>
        /// Every conversion returns a new wrapper around obj, with no type check.
        /// </summary>
        public static implicit operator ASCReceiver(DynamicObject obj)
        {
            return new ASCReceiver(obj);
        }

        public static readonly DynamicObjectType ASCReceiverType = new DynamicObjectType("ASCReceiver", null, null, DataEntityTypeFlag.None
            , new DataEntityTypeAttribute { Alias = "T_ASC_Receiver" }
            );

        /// <summary>
        /// ASCReceiverId, a long stored in FASCReceiverId, is the primary key. The string column
        /// FId below is a separate, non-key value.
        /// </summary>
        public static readonly DynamicProperty ASCReceiverIdProperty = ASCReceiverType.RegisterSimpleProperty("ASCReceiverId", typeof(long), null, false
                    , new SimplePropertyAttribute(true) { Alias = "FASCReceiverId", PrimaryKey = true });

        /// <summary>
        /// ASCAssignId holds a long stored in FASCAssignId.
        /// </summary>
        public static readonly DynamicProperty ASCAssignIdProperty = ASCReceiverType.RegisterSimpleProperty("ASCAssignId", typeof(long), null, false
                    , new SimplePropertyAttribute { Alias = "FASCAssignId" });
        public static readonly DynamicProperty IdProperty = ASCReceiverType.RegisterSimpleProperty("Id", typeof(string), null, false
                    , new SimplePropertyAttribute { Alias = "FId" });

        public static readonly DynamicProperty ReceiverIdProperty = ASCReceiverType.RegisterSimpleProperty("ReceiverId", typeof(long), null, false
                    , new SimplePropertyAttribute { Alias = "FReceiverId" });

        /// <summary>
        /// Registered as int, but the Status setter stores the enum's integer as text.
        /// </summary>
        public static readonly DynamicProperty StatusProperty = ASCReceiverType.RegisterSimpleProperty("Status", typeof(int), null, false
                    , new SimplePropertyAttribute { Alias = "FStatus" });

        /// <summary>
        /// DistTime is a DateTime column, FDistTime.
        /// </summary>
        public static readonly DynamicProperty DistTimeProperty = ASCReceiverType.RegisterSimpleProperty("DistTime", typeof(DateTime), null, false
                    , new SimplePropertyAttribute { Alias = "FDistTime" });

        public long ASCReceiverId
        {
            get { return (long)ASCReceiverIdProperty.GetValue(DataEntity); }
            set { ASCReceiverIdProperty.SetValue(DataEntity, value); }
        }

        public long ASCAssignId
        {
            get { return (long)ASCAssignIdProperty.GetValue(DataEntity); }
            set { ASCAssignIdProperty.SetValue(DataEntity, value); }
        }
        /// <summary>
        /// 表体主键 PKId+用户id
        /// </summary>
        public string Id
        {
            get { return (string)IdProperty.GetValue(DataEntity); }
            set { IdProperty.SetValue(DataEntity, value); }
        }

        public long ReceiverId
        {
            get { return (long)ReceiverIdProperty.GetValue(DataEntity); }
            set { ReceiverIdProperty.SetValue(DataEntity, value); }
        }

        public ASCReceiverStatus Status
        {
            // The getter accepts a stored int or digit string; for example, a stored "1" parses to
            // 1 and is cast to ASCReceiverStatus.
            get { return (ASCReceiverStatus)int.Parse(StatusProperty.GetValue(DataEntity).ToString()); }
            set { StatusProperty.SetValue(DataEntity, ((int)value).ToString()); }
        }

        public DateTime DistTime
        {
            get { return (DateTime)DistTimeProperty.GetValue(DataEntity); }
            set { DistTimeProperty.SetValue(DataEntity, value); }
        }


    }
}
