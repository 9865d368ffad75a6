/*
 * Carries fault details across a WCF data contract: free message text, a non-generic dictionary of
 * extra data, and a Guid id, each exposed as a serialized property backed by a private field.
 */
namespace Kingdee.BOS.Rpc
{
    /// <summary>
    /// Name and Namespace fix the serialized contract name, so both sides must agree on them.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="ServiceFault", Namespace="http://www.vendor.example/k3makalu/wcf//fault")]
    public class ServiceFault
    {
        private string message;
        /// <summary>
        /// Entries must be types the serializer can handle.
        /// </summary>
        private System.Collections.IDictionary data;
        private System.Guid id;

        /// <summary>
        /// Nothing is initialized: message and data stay null and id is Guid.Empty until set.
        /// </summary>
        public ServiceFault()
        {
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MessageText
        {
            get
            {
                return this.message;
            }
            set
            {
                this.message = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.IDictionary Data
        {
            get
            {
                return this.data;
            }
            set
            {
                this.data = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Id
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }
    }
}
