/*
 * Serializable high availability switch, with the master and backup node URLs.
 */
using System;

namespace Kingdee.BOS.BusinessEntity.ManageCenter
{
    [Serializable]
    public class MCHighAvailabilitySetting
    {
        public bool IsEnabled { get; set; }
        public string MasterNodeUrl { get; set; }
        public string BackNodeUrl { get; set; }

        /// <summary>
        /// Returns a new object with the same three values, so changing the copy's fields leaves
        /// the original untouched.
        /// </summary>
        public MCHighAvailabilitySetting Clone()
        {
            return new MCHighAvailabilitySetting() {
                IsEnabled = IsEnabled,
                MasterNodeUrl = MasterNodeUrl,
                BackNodeUrl = BackNodeUrl
            };
        }
    }
}
