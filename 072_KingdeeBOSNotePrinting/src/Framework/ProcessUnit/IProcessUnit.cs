using System;

namespace Kingdee.BOS.NotePrinting.Framework.ProcessUnit
{
    /// <summary>
    /// A unit that processes a script.
    /// </summary>
    public interface IProcessUnit
    {
    }
}
