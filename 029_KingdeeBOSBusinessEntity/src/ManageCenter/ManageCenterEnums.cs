/*
 * Cloud storage type, data center availability and site status.
 */
namespace Kingdee.BOS.BusinessEntity.ManageCenter
{
    public enum CloudStorageType
    {
        None = 0,
        Team = 1,
        NomalUser = 2
    }

    public enum DataCenterAvailability
    {
        None = 0,
        Version = 1,
        Edition = 2,
        AccountType = 4,
        /// <summary>
        /// All is 7, the bitwise union of Version 1, Edition 2 and AccountType 4.
        /// </summary>
        All = 7
    }

    public enum SiteStatus
    {
        Nomal = 0,
        Error = 1,
        UnKnow = 2
    }
}
