/*
 * An internal class with an empty constructor and no data.
 */
namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    internal class AfterDeleteRow
    {
        public AfterDeleteRow()
        {
        }
    }
}
