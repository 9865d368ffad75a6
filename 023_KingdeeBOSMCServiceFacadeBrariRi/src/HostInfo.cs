/*
 * Serializable holder of a single host name string, with no other behaviour.
 */
using System;

namespace Kingdee.BOS.MC.ServiceFacade.BrariRia
{
    [Serializable]
    public class HostInfo
    {
        public string Name { get; set; }
    }
}
