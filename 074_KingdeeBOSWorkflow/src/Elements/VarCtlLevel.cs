/*
 * Levels of control over a variable; Full has value 0 and so is the default of an unset field.
 */
namespace Kingdee.BOS.Workflow.Elements
{
    public enum VarCtlLevel
    {
        Full,
        OnlyVisible,
        None,
        // Named by 005's callers (ProcDesign); the next free numbers, chosen without evidence.
        /// <summary>环节表单控制</summary>
        Activity = 3,
        /// <summary>内部</summary>
        Internal = 4,
        /// <summary>不公开</summary>
        NotClosed = 5
    }
}
