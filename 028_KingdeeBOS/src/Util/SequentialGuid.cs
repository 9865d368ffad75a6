/*
 * Produces GUIDs whose last six bytes hold a UTC tick count from a shared counter that always
 * rises, while the first ten bytes stay random from Guid.NewGuid.
 */
using System;
using System.Threading;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// 按生成顺序递增的Guid（后6字节为时间刻度，便于作数据库键）
    /// </summary>
    public static class SequentialGuid
    {
        private static long lastTicks = DateTime.UtcNow.Ticks;

        /// <summary>
        /// 普通（随机）Guid
        /// </summary>
        public static Guid NewNativeGuid()
        {
            return Guid.NewGuid();
        }

        public static Guid NewGuid()
        {
            byte[] bytes = Guid.NewGuid().ToByteArray();
            long ticks;
            long last;
            do
            {
                // The compare-exchange loop repeats until this thread moves lastTicks forward, so
                // two calls within one tick get t and t+1 and no stamp repeats across threads.
                last = Interlocked.Read(ref lastTicks);
                ticks = Math.Max(DateTime.UtcNow.Ticks, last + 1);
            }
            while (Interlocked.CompareExchange(ref lastTicks, ticks, last) != last);
            byte[] stamp = BitConverter.GetBytes(ticks);
            // Reversing on little-endian machines puts the most significant byte first, so bytes 2
            // to 7 are the low six bytes in big-endian order.
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(stamp);
            }
            // SQL Server orders a uniqueidentifier by its last 6 bytes first.
            Array.Copy(stamp, 2, bytes, 10, 6);
            return new Guid(bytes);
        }
    }
}
