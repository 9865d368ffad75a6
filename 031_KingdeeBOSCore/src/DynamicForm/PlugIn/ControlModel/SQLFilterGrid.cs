/*
 * Filter grid subtype with only a default constructor that calls the base.
 */
namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
    /// <summary>
    /// SQL过滤条件
    /// </summary>
    public class SQLFilterGrid : FilterGrid
    {
        public SQLFilterGrid() : base()
        { 
        }
    }
}
