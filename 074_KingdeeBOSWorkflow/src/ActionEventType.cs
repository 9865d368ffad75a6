/*
 * Distinguishes interactive from automatic action events; HumanAction is another name for
 * Interactive, value 0 and the default.
 */
namespace Kingdee.BOS.Workflow
{
    public enum ActionEventType
    {
        Interactive,
        Automatic,
        /// <summary>人工（交互式）动作（同Interactive）</summary>
        HumanAction = Interactive
    }
}
