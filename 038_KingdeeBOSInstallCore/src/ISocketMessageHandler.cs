/*
 * Socket message contract: handles received socket arguments and builds outgoing byte payloads for
 * heartbeats and text messages, each with optional send parameters.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Install.Core
{
    public interface ISocketMessageHandler
    {
        bool ReciveHandler(AlleTraReciveSocketArgs reciveHandler);
        byte[] FormateHeatBit(bool InInstallTask = false, Dictionary<string, Object> SendParams = null);
        
        byte[] FormateMsg(string msg, Dictionary<string, Object> SendParams = null);
    }
}
