/*
 * Gets batches of new object ids from a routed id service. If the remote call throws, it falls
 * back to ids generated locally with ObjectId.NewId.
 */
using System;

using Kingdee.BOS.ServiceFacade.PelvaRa;
using Kingdee.BOS.ServiceFacade.PelvaRaFx;

namespace Kingdee.BOS.MC.ServiceFacade.PelvaRa
{
    public class ObjectIdServiceProxy : RouterServiceProxy
    {
        private static string _ServiceName = "Kingdee.BOS.MC.ServiceFacade.ServicesStub.ObjectIdService";

        protected override string ServiceName
        {
            get
            {
                return _ServiceName;
            }
        }

        

        public string[] GenerateNewId(int count)
        {
            try
            {
                // The bare catch takes exceptions of every type, so the caller gets a locally
                // built array instead of the remote error.
                return base.ExecuteService<String[]>("GenerateNewId", count);
            }
            catch
            {
                //本地产生新Id
                string[] items = new string[count];
                // For count 3 this fills three slots with fresh ids, and count 0 returns an empty
                // array. A negative count makes the array allocation above throw.
                for (int i=0;i<count;i++)
                {
                    items[i] = ObjectId.NewId();
                }
                return items;
            }
        }

        protected override void OnSetServiceName()
        {
            this.serviceName = _ServiceName;
        }
    }
}
