/*
 * Groups a batch of BFNetworkCtrlObject rows with per-object BFNetworkCtrlResult entries, an
 * overall StartSuccess flag and a Message. The constructor gives each request a fresh GUID string
 * id and empty lists, so both lists are non-null until a caller replaces them.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.NetworkCtrl
{
    public class BFNetworkCtrlRequest
    {
        public BFNetworkCtrlRequest()
        {
            this.RequstId = Guid.NewGuid().ToString();
            this.NetworkCtrlObjects = new List<BFNetworkCtrlObject>();
            this.NetworkCtrlResults = new List<BFNetworkCtrlResult>();
        }

        public bool StartSuccess
        {
            get;
            set;
        }
        public string Message
        {
            get;
            set;
        }
        public string RequstId
        {
            get;
            set;
        }
        public List<BFNetworkCtrlObject> NetworkCtrlObjects
        {
            get;
            set;
        }

        public List<BFNetworkCtrlResult> NetworkCtrlResults
        {
            get;
            set;
        }
    }
}
