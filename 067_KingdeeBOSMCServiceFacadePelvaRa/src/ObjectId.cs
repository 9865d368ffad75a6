/*
 * Makes new ids in-process without a service call, packing time, a per-process value and a counter
 * into 12 bytes shown as lowercase hex.
 */
using System;
using System.Threading;

namespace Kingdee.BOS.MC.ServiceFacade.PelvaRa
{
    /// <summary>
    /// 本地产生的对象Id：12 字节（4 字节秒级时间戳、5 字节本进程随机数、3 字节递增计数）的 24 位十六进制串，
    /// 服务不可用时代替 ObjectIdService 产生新Id
    /// </summary>
    public static class ObjectId
    {
        /// <summary>
        /// Only the first 5 of the 16 Guid bytes are used, and they stay fixed for the life of the
        /// process.
        /// </summary>
        private static readonly byte[] processBytes = Guid.NewGuid().ToByteArray();

        /// <summary>
        /// Starts at a random value from 0 to 0xFFFFFF.
        /// </summary>
        private static int counter = new Random().Next(0x1000000);

        public static string NewId()
        {
            // Seconds since the Unix epoch, truncated to 32 bits and stored big-endian, so the hex
            // strings order by creation second.
            uint seconds = (uint)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            // Interlocked gives concurrent calls distinct counts. The mask keeps the low 24 bits,
            // so 0xFFFFFF + 1 wraps to 0.
            int count = Interlocked.Increment(ref counter) & 0xFFFFFF;
            byte[] bytes = new byte[12];
            bytes[0] = (byte)(seconds >> 24);
            bytes[1] = (byte)(seconds >> 16);
            bytes[2] = (byte)(seconds >> 8);
            bytes[3] = (byte)seconds;
            Array.Copy(processBytes, 0, bytes, 4, 5);
            bytes[9] = (byte)(count >> 16);
            bytes[10] = (byte)(count >> 8);
            bytes[11] = (byte)count;
            // BitConverter gives dash-separated pairs. Removing the dashes and lowercasing leaves
            // exactly 24 hex characters.
            return BitConverter.ToString(bytes).Replace("-", "").ToLowerInvariant();
        }
    }
}
