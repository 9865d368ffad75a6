/*
 * Declares a proxy call that reads a boolean system parameter by scope type and key.
 */
using Kingdee.BOS.ServiceFacade.BrariRia;
using Kingdee.BOS.ServiceFacade.PelvaRa;

namespace Kingdee.BOS.ServiceFacade.PelvaRaFx.Interface
{
    public interface ICRServiceProxy
    {
        bool GetSystemParamter(long scopeTypeId, string key);
    }
}
