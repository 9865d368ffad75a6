/*
 * Extension methods on the service provider that write MRP process log entries. The text comes
 * from a StartLogAttribute or EndLogAttribute on a class or method. Each entry goes through the
 * IMrpLogService resolved from the provider, under the same fixed log class and detail class. If
 * the member has no such attribute, the call does nothing and the service is never resolved.
 * Callers pair a start call with an end call around the work being logged.
 */
using IxbeNo.Core.MFG;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using IxbeNo.MFG.Contracts.PLN;
using System.Linq;
using System.Reflection;

namespace IxbeNo.MFG.PLN.App.MrpModel.Util
{
    public static class MrpLogUtil
    {
        public static void WriteClassStartLog(this IExtendServiceProvider serviceProvider, System.Type type)
        {
            // Passing inherit false means only attributes declared directly on this type count. If
            // several are applied, FirstOrDefault picks the first returned.
            StartLogAttribute startLogAttribute = type.GetCustomAttributes(typeof(StartLogAttribute), false).FirstOrDefault() as StartLogAttribute;
            if (startLogAttribute != null)
            {
                // The final false argument is the same in all four methods, so start and end
                // entries are written identically apart from their text.
                serviceProvider.GetService<IMrpLogService>().WriteLog(startLogAttribute.LogContent, Enu_MrpLogClass.PLN_Mrp_Process, Enu_MrpLogDetailClass.PLN_Mrp_3, false);
            }
        }

        public static void WriteClassEndLog(this IExtendServiceProvider serviceProvider, System.Type type)
        {
            EndLogAttribute endLogAttribute = type.GetCustomAttributes(typeof(EndLogAttribute), false).FirstOrDefault() as EndLogAttribute;
            if (endLogAttribute != null)
            {
                serviceProvider.GetService<IMrpLogService>().WriteLog(endLogAttribute.LogContent, Enu_MrpLogClass.PLN_Mrp_Process, Enu_MrpLogDetailClass.PLN_Mrp_3, false);
            }
        }

        public static void WriteMethodStartLog(this IExtendServiceProvider serviceProvider, MethodBase method)
        {
            // This is the method counterpart of WriteClassStartLog. It is usually given a
            // MethodBase such as the one for the current method.
            StartLogAttribute startLogAttribute = method.GetCustomAttributes(typeof(StartLogAttribute), false).FirstOrDefault() as StartLogAttribute;
            if (startLogAttribute != null)
            {
                serviceProvider.GetService<IMrpLogService>().WriteLog(startLogAttribute.LogContent, Enu_MrpLogClass.PLN_Mrp_Process, Enu_MrpLogDetailClass.PLN_Mrp_3, false);
            }
        }

        public static void WriteMethodEndLog(this IExtendServiceProvider serviceProvider, MethodBase method)
        {
            EndLogAttribute endLogAttribute = method.GetCustomAttributes(typeof(EndLogAttribute), false).FirstOrDefault() as EndLogAttribute;
            if (endLogAttribute != null)
            {
                serviceProvider.GetService<IMrpLogService>().WriteLog(endLogAttribute.LogContent, Enu_MrpLogClass.PLN_Mrp_Process, Enu_MrpLogDetailClass.PLN_Mrp_3, false);
            }
        }
    }
}
