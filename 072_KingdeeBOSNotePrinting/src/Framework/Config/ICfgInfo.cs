using Microsoft.Scripting.Hosting;
using IronPython.Hosting;
using IronPython.Runtime;
using Microsoft.Scripting;
using Kingdee.BOS.NotePrinting.Framework.ProcessUnit;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Microsoft.Scripting.Actions;
using IronPython.Runtime.Types;

namespace Kingdee.BOS.NotePrinting.Framework.Config
{
    /// <summary>
    /// A section of the runtime configuration that can run (executes its settings).
    /// </summary>
    internal interface ICfgInfo
    {
        void Execute(RuntimeConfig config);
    }
}
