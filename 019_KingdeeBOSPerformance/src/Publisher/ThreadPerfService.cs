using System;

using Kingdee.BOS.Performance.Common;
using System.Runtime.InteropServices;

namespace Kingdee.BOS.Performance.Publisher
{
    /// <summary>
    /// Measures CPU time of the calling thread through the Win32 thread-time API.
    /// </summary>
    public class ThreadPerfService : ILoopbackAdvisor
    {

        [DllImport("kernel32.dll")]
        static extern Int32 GetCurrentThreadId();

        [DllImport("kernel32.dll")]
        static extern IntPtr GetCurrentThread();

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool GetThreadTimes(IntPtr handle, out FILETIME creation, out FILETIME exit, out FILETIME kernel, out FILETIME user);

        [DllImport("Kernel32.dll", SetLastError = true)] //调用Windows的API函数
        static extern long FileTimeToSystemTime(ref FILETIME FileTime, ref SYSTEMTIME SystemTime);



        public ThreadPerfService()
        {

        }
        /// <summary>
        /// CPU Time
        /// </summary>
        public long CPUTime { get; set; }

        /// <summary>
        /// Blocked Time
        /// </summary>
        public long BlockedTime { get; set; }

        /// <summary>
        /// Inner Wait Time
        /// </summary>
        public long WaitedTime { get; set; }


        public void Start()
        {
        }

        public void End()
        {
            try
            {
                FILETIME creationTime, exitTime, kernelTime, userTime;
                // GetCurrentThread returns a pseudo-handle that is valid only on the calling
                // thread, so End must run on the thread being measured. The return value is not
                // checked.
                GetThreadTimes(GetCurrentThread(), out creationTime, out exitTime, out kernelTime, out userTime);

                SYSTEMTIME kernelSysTime = new SYSTEMTIME();
                SYSTEMTIME userSysTime = new SYSTEMTIME();

                // The CPU time is the full kernel plus user duration in milliseconds, taken from
                // the 100-nanosecond counts. For example, 2.3 s of kernel time plus 0.4 s of user
                // time gives 2300 + 400 = 2700.
                FileTimeToSystemTime(ref kernelTime, ref kernelSysTime);
                FileTimeToSystemTime(ref userTime, ref userSysTime);
                this.CPUTime = FileTimeToMilliseconds(kernelTime) + FileTimeToMilliseconds(userTime);
                           
                
            }
            catch { }//silence            
        }

        private static long FileTimeToMilliseconds(FILETIME fileTime)
        {
            return ((long)fileTime.dwHighDateTime << 32 | (uint)fileTime.dwLowDateTime) / 10000;
        }
    }
}
