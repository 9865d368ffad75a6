namespace Kingdee.BOS.Scripting
{
    /// <summary>
    /// AutoDetect is 0, so default(ExpressionKind) asks for detection.
    /// </summary>
    public enum ExpressionKind
    {
        AutoDetect,
        Expression,
        Script,
        Common

    }
}
