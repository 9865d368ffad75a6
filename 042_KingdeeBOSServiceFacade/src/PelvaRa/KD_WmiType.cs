/*
 * Lists Windows WMI class names for processor, memory, network adapter, logical disk and video
 * controller information.
 */
using System.Dynamic;
using Kingdee.BOS.ServiceFacade.BrariRia;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.ServiceFacade.PelvaRa
{
    public enum KD_WmiType
    {
        Win32_Processor,
        Win32_PerfFormattedData_PerfOS_Memory,
        Win32_PhysicalMemory,
        Win32_NetworkAdapterConfiguration,
        Win32_LogicalDisk,
        Win32_VideoController,
    }
}
