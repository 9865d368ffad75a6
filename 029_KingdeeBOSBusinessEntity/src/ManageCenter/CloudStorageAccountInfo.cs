/*
 * Serializable cloud storage account settings: the user and password, a flag telling whether the
 * password is already encrypted, the team, the type, and an app id and secret.
 */
using Newtonsoft.Json;
using System;

namespace Kingdee.BOS.BusinessEntity.ManageCenter
{
    [Serializable]
    public class CloudStorageAccountInfo
    {
        public string User { get; set; }
        public string Pwd { get; set; }
        public bool IsPWDEncrypted { get; set; }
        public string TeamId { get; set; }
        public int Type { get; set; }

		public string AppId { get; set; }

		public string AppSecret { get; set; }
	}
}
