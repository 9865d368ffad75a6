/*
 * Reads server-side configuration through a remote service. Each method sends one named operation
 * through ExecuteService and returns the typed reply unchanged. The operations cover a keyed
 * string lookup, switches for Python plug-ins and the old bill-code rule, IDE timeout and
 * heartbeat values, and a set of disabled element type numbers.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Kingdee.BOS.ServiceFacade.PelvaRa
{
    public class KdConfigServiceProxy : BaseServiceProxy
    {
        protected override String ServiceName
        {
            get
            {
                return "Kingdee.BOS.ServiceFacade.ServicesStub.KdConfigService";
            }
        }

        /// <summary>
        /// This is the only operation that takes an argument; the key is sent as-is and the
        /// service's string reply, null included, is passed straight back.
        /// </summary>
        public String GetValue(String key)
        {
            return this.ExecuteService<String>("GetValue", new Object[] { key });
        }

        public bool GetIsForbidNewPythonPlugIn()
        {
            return this.ExecuteService<bool>("GetIsForbidNewPythonPlugIn", new Object[] { });
        }

        public bool GetIsForbidEditPythonPlugIn()
        {
            return this.ExecuteService<bool>("GetIsForbidEditPythonPlugIn", new Object[] { });
        }

        public int GetIDEAppTimeOut()
        {
            return this.ExecuteService<int>("GetIDEAppTimeOut", new Object[] { });
        }

        public int GetIDEAppHeartbeat()
        {
            return this.ExecuteService<int>("GetIDEAppHeartbeat", new Object[] { });
        }

        public System.Collections.Generic.HashSet<int> GetIdeDisabledElementTypes()
        {
            return this.ExecuteService<System.Collections.Generic.HashSet<int>>("GetIdeDisabledElementTypes", new Object[] { });
        }

        public bool GetIsUseOldBillCodeRule()
        {
            return this.ExecuteService<bool>("GetIsUseOldBillCodeRule", new Object[] { });
        }
    }
}
