/*
 * Three internal list kinds, valued 0, 1 and 2 by declaration order.
 */
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    internal enum WorkFlowType
    {
        Todo,
        Done,
        Mine
    }
}
