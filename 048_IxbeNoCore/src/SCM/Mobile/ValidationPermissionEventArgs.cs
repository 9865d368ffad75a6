/*
 * Event data for a permission check: a success flag and a list of error messages.
 */
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.SCM.Mobile
{
    public class ValidationPermissionEventArgs : EventArgs
    {
        public ValidationPermissionEventArgs()
        {
            // The list starts empty so callers can Add without a null check, while IsSuccess
            // starts false.
            this.validationErrors = new List<string>();
        }

        public bool IsSuccess { get; set; }

        private List<string> validationErrors;
        public List<string> ValidationErrors
        {
            get
            {
                return this.validationErrors;
            }
            set
            {
                this.validationErrors = value;
            }
        }
    }
}
