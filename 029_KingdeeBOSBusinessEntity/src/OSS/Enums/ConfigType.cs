/*
 * The values are the powers of two 1, 2, 4 and 8, so types combine with bitwise OR.
 */
namespace Kingdee.BOS.BusinessEntity.OSS.Enums
{
    public enum ConfigType
    {
        OSLogServiceConfig = 1 << 0,
        FileHarvesterConfig = 1 << 1,
        OSClientConfig = 1 << 2,
        OSLogFileOpsConfig = 1<<3
    }
} 
