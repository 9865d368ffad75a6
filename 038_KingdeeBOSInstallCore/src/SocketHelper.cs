/*
 * Shared helpers for the framing protocol. One hashes a message body into an uppercase hex string
 * that the sender and the receiver both compute. The other finds the handler class for a protocol
 * version by name and keeps one instance per type in a process-wide cache.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Security.Cryptography;

namespace Kingdee.BOS.Install.Core
{
    public class SocketHelper
    {
        /// <summary>
        /// 获取报文hash
        /// </summary>
        /// <param name="sendBuffer"></param>
        /// <returns></returns>
        public static string GetMsgHash(byte[] sendBuffer)
        {
            HashAlgorithm algorithm = HashAlgorithm.Create();
            byte[] hash = algorithm.ComputeHash(sendBuffer);

            //转换字节数据为16进制格式字符串数据
            string md5Val = BitConverter.ToString(hash).Replace("-", "");//BitConverter类中有方法将字节数据转换为十六进制格式的字符串
            return md5Val;
        }

        public static ConcurrentDictionary<Type, ISocketMessageHandler> TypeCache = new ConcurrentDictionary<Type, ISocketMessageHandler>();

        /// <summary>
        /// 获取指定版本的服务端处理器
        /// </summary>
        /// <returns></returns>
        public static ISocketMessageHandler GetSocketHander(int version)
        {
            // Version 1 resolves to SocketMessageHandler_1. Because the name is not
            // assembly-qualified, Type.GetType finds it only in the calling assembly or mscorlib.
            var type = Type.GetType("Kingdee.BOS.Install.Core.SocketMessageHandler_" + version.ToString());
            if (TypeCache.ContainsKey(type))
            {
                return TypeCache[type];
            }
            else
            {
                var obj = Activator.CreateInstance(type) as ISocketMessageHandler;
                TypeCache.TryAdd(type, obj);
                return obj;
            }
        }
    }
}
