/*
 * Information item with an IsLast flag, a SignUrl string and a base64 image string.
 */
using System;

namespace Kingdee.BOS.BusinessEntity.InformationCenter
{
    public class MessageWindowInformation : Information
    {
        public Boolean IsLast { get; set; }

        public string SignUrl { get; set; }

        public string Base64Image { get; set; }
    }
}
