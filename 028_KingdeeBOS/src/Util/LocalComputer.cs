/*
 * Reports the local machine's name, CPU load and memory load. CPU load comes from the Windows
 * performance counter for total processor time, sampled twice half a second apart. Memory load
 * combines two WMI queries, total physical memory and free physical memory, both reduced to whole
 * megabytes. Both load methods catch any exception, log it and return 0, so a 0 can mean either an
 * idle machine or a failed reading.
 */
using System;
using System.Management;

using Kingdee.BOS.Log;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// 本机相关信息
    /// </summary>
    public class LocalComputer
    {
        /// <summary>
        /// Bytes per megabyte (1048576). Sizes are divided by it with integer division, so
        /// fractions of a megabyte are dropped.
        /// </summary>
        const int MbDiv = 1024 * 1024;

        /// <summary>
        /// 取服务器名称
        /// </summary>
        /// <returns></returns>
        public static string GetLocalComputerName()
        {
            return System.Environment.MachineName;
        }

        /// <summary>
        /// 取服务器名称
        /// </summary>
        /// <returns></returns>
        public static string GetHostName()
        {
            return System.Environment.MachineName;
        }
        /// <summary>
        /// 取本机CPU使用率
        /// </summary>
        /// <returns></returns>
        public static float GetCpuUsedRate()
        {
            try
            {
                using (System.Diagnostics.PerformanceCounter pcCpuLoad = new System.Diagnostics.PerformanceCounter("Processor", "% Processor Time", "_Total")
                {
                    MachineName = "."  //确保获取的是本机CPU信息
                })
                {
                    //需要两次获取，才能取得准确值
                    pcCpuLoad.NextValue();

                    // The second reading is the average over this interval, so each call blocks
                    // the calling thread for at least half a second.
                    System.Threading.Thread.Sleep(500);

                    return pcCpuLoad.NextValue();
                }
            }
            catch (Exception ex)
            {
                Logger.Error("LocalComputer", "获取CPU使用率失败。", ex);
                return 0;
            }
        }
        /// <summary>
        /// 本机RAM使用
        /// </summary>
        /// <returns></returns>
        public static double GetMemoryUsedRate()
        {
            double memRateT;
            try
            {
                // Both helpers return long?, which is widened to float? here. WMI failures inside
                // them surface as exceptions and are caught below.
                float? totalMb = GetPhysicalMemory();
                float? availableMb = GetMemoryAvailable();



                if (totalMb.HasValue && totalMb.Value > 0)
                {
                    // Example: 16384 MB total and 4096 MB free give (12288 / 16384) * 100 = 75.
                    memRateT = Convert.ToDouble((((double?)(totalMb - availableMb) / totalMb) * 100));

                    return memRateT;
                }

                // When total memory is missing or not positive, the result is 0 instead of a
                // division by zero or by null.
                return 0;

            }
            catch (Exception ex)
            {
                Logger.Error("LocalComputer", "获取内存使用率失败。", ex);
                return 0;
            }

        }
        /// <summary>
        /// win api 获取本机可用内存
        /// </summary>
        /// <returns>可用内存，单位：MB</returns>
        private static long? GetMemoryAvailable()
        {
            long availablebytes = 0;
            using (ManagementClass cimobject = new ManagementClass("Win32_OperatingSystem"))
            {
                ManagementObjectCollection moc = cimobject.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    if (mo["FreePhysicalMemory"] != null)
                    {
                        // FreePhysicalMemory is reported in kilobytes, so multiplying by 1024
                        // gives bytes. If several instances carry the value, the last one wins.
                        availablebytes = 1024 * long.Parse(mo["FreePhysicalMemory"].ToString());
                    }
                    mo.Dispose();
                }
                // If no instance has the property the result is 0 MB, which GetMemoryUsedRate
                // turns into 100 percent.
                return availablebytes / MbDiv;
            }
        }

        /// <summary>
        /// win api 获取本机物理内存大小
        /// </summary>
        /// <returns>单位：MB</returns>
        private static long? GetPhysicalMemory()
        {
            using (ManagementClass cimobject = new ManagementClass("Win32_ComputerSystem"))
            {
                ManagementObjectCollection moc = cimobject.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    if (mo["TotalPhysicalMemory"] != null)
                    {
                        // TotalPhysicalMemory is already in bytes: 8589934592 / 1048576 gives 8192
                        // MB. The first instance that has the property decides the result.
                        return long.Parse(mo["TotalPhysicalMemory"].ToString()) / MbDiv;
                    }
                    mo.Dispose();
                }
            }
            // Null means no instance reported the property, and GetMemoryUsedRate then returns 0.
            return null;
        }
    }
}
