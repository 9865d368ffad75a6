/*
 * Four time-range choices, valued 0 to 3 by declaration order.
 */
namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    public enum enumTimetype
    {
        All,
        Day,
        Week,
        Month
    }
}
