/*
 * Input for finding the next state of an activity instance. The instance id and variables come in
 * through the constructor. Customer variables are kept in a separate field that can only be
 * reached through SetCustomerVariables and GetCustomerVariables.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.WorkflowMember;

namespace Kingdee.BOS.Workflow.Models.ServiceArgs
{
    public class GetNextStateArgs
    {
        public GetNextStateArgs(string actInstId, IDictionary<string, string> variables)
        {
            this.ActInstId = actInstId;
            this.Variables = variables;
        }

        /// <summary>
        /// Marked NonSerialized and XmlIgnore and kept behind methods rather than a property. It is
        /// not set by the constructor and stays null until SetCustomerVariables is called.
        /// </summary>
        [NonSerialized]
        [System.Xml.Serialization.XmlIgnore]
        private IDictionary<string, string> _customerVariables;

        public void SetCustomerVariables(IDictionary<string, string> value)
        {
            _customerVariables = value;
        }

        public IDictionary<string, string> GetCustomerVariables()
        {
            return _customerVariables;
        }

        public string ActInstId { set; get; }
        public IDictionary<string, string> Variables { set; get; }   
    }
}
