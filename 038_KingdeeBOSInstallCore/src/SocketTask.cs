/*
 * Empty class with only a parameterless constructor and no state.
 */
using System.Collections.Concurrent;
using System.Net.Sockets;

namespace Kingdee.BOS.Install.Core
{
    public class SocketTask
    {
        public SocketTask()
        {
        }
    }
}
