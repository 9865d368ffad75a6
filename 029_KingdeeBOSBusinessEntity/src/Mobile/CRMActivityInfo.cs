using System;

namespace Kingdee.BOS.BusinessEntity.Mobile
{
    /// <summary>
    /// A CRM activity recorded from the mobile client, handed to the CRM mobile service to save.
    /// </summary>
    [Serializable]
    public class CRMActivityInfo
    {
    }
}
