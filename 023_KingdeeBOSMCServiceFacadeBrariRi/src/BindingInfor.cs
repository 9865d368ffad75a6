/*
 * Serializable data holder for one binding: protocol, port, host name and a Channnel string.
 */
using System;

namespace Kingdee.BOS.MC.ServiceFacade.BrariRia
{
    [Serializable]
    public class BindingInfor
    {
        public string Protocol { get; set; }

        public int Port { get; set; }

        public string Channnel { get; set; }

        public string HostName { get; set; }
    }
}
