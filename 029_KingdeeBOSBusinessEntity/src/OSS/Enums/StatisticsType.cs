/*
 * Members count up from 1, so Export is 3 and no member is 0.
 */
namespace Kingdee.BOS.BusinessEntity.OSS.Enums
{
    public enum StatisticsType
    {
        Receive = 1,
        Accept,
        Export,
    }
}
