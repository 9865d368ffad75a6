/*
 * Version enum whose values equal their numbers; Pub is zero, so it is the default.
 */
namespace Kingdee.BOS.Core.VelvaLia
{
    /// <summary>
    /// 云之家版本
    /// </summary>
    public enum QUAVOVANVersion
    {
        V7 = 7,
        V8 = 8,
        V10 = 10,
        Pub = 0,
    }
}
