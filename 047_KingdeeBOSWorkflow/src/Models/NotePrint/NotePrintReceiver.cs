/*
 * Typed view over a "Receiver" entity mapped to t_sec_user. It exposes the user id, name,
 * signature path and signature bytes through descriptors registered once in a static constructor.
 * Both approval item classes use ReceiverType as the type of their nested Receiver property.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Workflow.Models.NotePrint
{
    [System.Serializable]
    [DataEntityType]
    public class NotePrintReceiver : DynamicObjectView
    {

        /// <summary>
        /// The approval item classes read this field while registering their Receiver property,
        /// which makes this class's static constructor run before theirs finishes.
        /// </summary>
        public static readonly DynamicObjectType ReceiverType;
        public static readonly DynamicProperty ReceiverIdProperty;
        public static readonly DynamicProperty ReceiverNameProperty;
        public static readonly DynamicProperty ReceiveESignaturePathProperty;
        public static readonly DynamicProperty ReceiveESignatureProperty;

        /// <summary>
        /// The only instance constructor needs an existing DynamicObject; this class has no way to
        /// create a blank receiver.
        /// </summary>
        public NotePrintReceiver(DynamicObject obj)
            : base(obj)
        {
        }

        public static implicit operator NotePrintReceiver(DynamicObject obj)
        {
            return new NotePrintReceiver(obj);
        }

        public long ReceiverId
        {
            // Unboxing cast, so a missing id throws rather than returning zero.
            get { return (long)ReceiverIdProperty.GetValue(DataEntity); }

            set { ReceiverIdProperty.SetValue(DataEntity, value); }
        }

        public string ReceiverName
        {
            get { return (string)ReceiverNameProperty.GetValue(DataEntity); }

            set { ReceiverNameProperty.SetValue(DataEntity, value); }
        }

        /// <summary>
        /// The field names drop the "r" (ReceiveESignature...), but the properties are registered
        /// under "ReceiverESignature" and "ReceiverESignaturePath".
        /// </summary>
        public Byte[] ReceiverESignature
        {
            get { return (Byte[])ReceiveESignatureProperty.GetValue(DataEntity); }

            set { ReceiveESignatureProperty.SetValue(DataEntity, value); }
        }

        public string ReceiverESignaturePath
        {
            get { return (string)ReceiveESignaturePathProperty.GetValue(DataEntity); }

            set { ReceiveESignaturePathProperty.SetValue(DataEntity, value); }
        }

        static NotePrintReceiver()
        {
            ReceiverType = new DynamicObjectType("Receiver", null, null, default(DataEntityTypeFlag),
            new DataEntityTypeAttribute { Alias = "t_sec_user" }
                );

            // Primary key, mapped to FUserId, which the approval items' FReceiverId refers to
            // through their Receiver reference.
            ReceiverIdProperty = ReceiverType.RegisterSimpleProperty("ReceiverId", typeof(long), null, false,
                new SimplePropertyAttribute(true) { Alias = "FUserId", PrimaryKey = true });
                
            ReceiverNameProperty = ReceiverType.RegisterSimpleProperty("ReceiverName", typeof(string), null, false,
                new SimplePropertyAttribute() { Alias = "FName" });

            ReceiveESignaturePathProperty = ReceiverType.RegisterSimpleProperty("ReceiverESignaturePath", typeof(string),
                null, false,
                new SimplePropertyAttribute() { Alias = "FSIGNETPATH" });

            // The signature is stored as raw bytes in FSIGNET, next to its path in FSIGNETPATH.
            ReceiveESignatureProperty = ReceiverType.RegisterSimpleProperty("ReceiverESignature", typeof(byte[]),
                null, false,
                new SimplePropertyAttribute() { Alias = "FSIGNET" });

        }
    }
}
