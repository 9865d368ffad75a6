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
        Common,
        /// <summary>An expression over the fields of one data row (a row model). 4 is the next free number, chosen without evidence.</summary>
        ROWEXPRESSION = 4,
        /// <summary>The expression of a calculated field. 5 is the next free number, chosen without evidence.</summary>
        CalculateField = 5

    }
}
