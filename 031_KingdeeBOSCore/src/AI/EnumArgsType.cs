namespace Kingdee.BOS.Core.AI
{
    /// <summary>
    /// AI 智能体参数的类型；以整数值存于 JSON 的 "argsType"
    /// </summary>
    public enum EnumArgsType
    {
    }
}
