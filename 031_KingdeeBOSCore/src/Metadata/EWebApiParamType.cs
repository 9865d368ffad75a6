/*
 * Values are fixed explicitly from 0 to 6, so each number stays the same if members are reordered.
 */
namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// 生成 WebApi 数据传输类型（DTOType）时的用途
    /// </summary>
    public enum EWebApiParamType
    {
        Default = 0,
        Import = 1,
        Export = 2,
        Report = 3,
        SaveParam = 4,
        ModelResult = 5,
        ModelUpdate = 6
    }
}
