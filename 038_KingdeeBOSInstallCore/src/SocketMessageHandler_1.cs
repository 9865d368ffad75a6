/*
 * Implements protocol version 1: it builds outgoing frames and decodes incoming ones piece by
 * piece. A frame is an 8-byte marker, a 4-byte version, a 4-byte header length, a UTF-8 JSON
 * header, and then a body whose length is the header's DZ field. ReciveHandler works on the bytes
 * gathered so far in ReciveData and moves through three stages, using HeadLength == 0 and a null
 * ReciveSocketHeader to mean "not parsed yet". Returning true means wait or continue; returning
 * false means the stream is corrupt.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Kingdee.BOS.Install.Core
{
    public class SocketMessageHandler_1: ISocketMessageHandler
    {
        /// <summary>
        /// Example: a 40-byte header and a 10-byte body make a 66-byte frame. With 20 bytes
        /// buffered, only HeadLength (40) is read; at 56 bytes the header is parsed; at 66 the body
        /// is hashed and delivered, and any bytes past 66 are carried into the next frame.
        /// </summary>
        public bool ReciveHandler(AlleTraReciveSocketArgs reciveHandler)
        {
            #region 解析头部长度
            if (reciveHandler.HeadLength == 0 && reciveHandler.ReciveData.Count >= 16)
            {
                // Bytes 12 to 15 hold the header length, written by BitConverter in the machine's
                // byte order. The marker and version bytes before them are not inspected here.
                byte[] ByteHeadLength = reciveHandler.ReciveData.GetRange(12, 4).ToArray();

                try
                {
                    reciveHandler.HeadLength = BitConverter.ToInt32(ByteHeadLength, 0);

                }
                catch (Exception ex)
                {
                    var errMsg1 = string.Format("无法获取包头长度,来源{0}，发生时间{1}", reciveHandler.EndIp, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    Console.WriteLine(errMsg1);
                    Kingdee.BOS.Log.Logger.Error("Socket", errMsg1, ex);
                    return false;
                }
                // Zero is rejected because HeadLength == 0 is the marker for "length not read
                // yet".
                if (reciveHandler.HeadLength == 0)
                {
                    var errMsg1 = string.Format("包头长度为0，数据异常,来源{0}，发生时间{1}", reciveHandler.EndIp, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    Console.WriteLine(errMsg1);
                    Kingdee.BOS.Log.Logger.Error("Socket", errMsg1);
                    return false;
                }

            }

            // Fewer than 16 bytes have arrived, so there is nothing to parse yet.
            if (reciveHandler.HeadLength == 0)
            {
                //头部长度还未收取完成直接返回
                return true;
            }

            #endregion

            #region 解析包头
            // The header is parsed only once all HeadLength bytes after the 16-byte prefix are
            // present, and only once per frame.
            if (reciveHandler.ReciveSocketHeader == null && reciveHandler.ReciveData.Count >= (16 + reciveHandler.HeadLength))
            {
                byte[] CacheHeadArr = reciveHandler.ReciveData.GetRange(16, reciveHandler.HeadLength).ToArray();
                var s_c_l_head = Encoding.UTF8.GetString(CacheHeadArr);
                try
                {
                    //反序列化信息
                    reciveHandler.ReciveSocketHeader = Kingdee.BOS.JSON.KDObjectConverter.DeserializeObject<AlleTraSocketHeader>(s_c_l_head);
                }
                catch (Exception ex)
                {
                    var errMsg1 = string.Format("无法获取包头信息,来源{0}，发生时间{1}，包头信息，{2}", reciveHandler.EndIp, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), s_c_l_head);
                    Console.WriteLine(errMsg1);
                    Kingdee.BOS.Log.Logger.Error("Socket", errMsg1, ex);
                    return false;
                }

                // Heartbeats carry no body (FormateHeatBit sets DZ to 0), so the frame ends right
                // after the header and everything beyond 16 + HeadLength belongs to the next
                // frame.
                if (reciveHandler.ReciveSocketHeader.HB)
                {
                    //这是心跳线阿
                    var errMsg = string.Format("收到心跳线,来源{0}，发生时间{1}", reciveHandler.EndIp, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    Console.WriteLine(errMsg);
                    Kingdee.BOS.Log.Logger.Info("Socket", errMsg);
                    //心跳线不会携带正文，清除本次心跳数据，其后的剩余数据保留为下条信息
                    List<byte> NextHbMsg = null;
                    if (reciveHandler.ReciveData.Count > 16 + reciveHandler.HeadLength)
                    {
                        NextHbMsg = reciveHandler.ReciveData.GetRange(16 + reciveHandler.HeadLength, reciveHandler.ReciveData.Count - (16 + reciveHandler.HeadLength));
                    }
                    reciveHandler.ReInit();
                    if (NextHbMsg != null && NextHbMsg.Count > 0)
                    {
                        reciveHandler.ReciveData.AddRange(NextHbMsg);
                    }

                    //如果设置了心跳线的异步处理事件则调用处理
                    if (reciveHandler.HeartBitEvent != null)
                    {
                        // HeartBitEvent receives the raw header JSON instead of a body. It is
                        // raised asynchronously through BeginInvoke, so parsing is not blocked.
                        reciveHandler.HeartBitEvent.BeginInvoke(reciveHandler.Guid, s_c_l_head, 1, null, null);
                    }
                    return true;
                }
                else if (reciveHandler.ReciveSocketHeader.DZ == 0)
                {
                    //如果不是心跳线，且数据体的长度为0则表示正文出现异常
                    var errMsg = string.Format("正文数据为空,异常数据,来源{0}，发生时间{1}", reciveHandler.EndIp, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    Console.WriteLine(errMsg);
                    Kingdee.BOS.Log.Logger.Info("Socket", errMsg);
                    return false;
                }
            }
            #endregion

            #region 解析正文
            if (reciveHandler.ReciveSocketHeader == null)
            {
                //此处说明包头还没收取完成直接返回
                return true;
            }
            // The body is taken only when all DZ bytes after the header are buffered. Until then
            // the method falls through and returns true to wait for more.
            if (reciveHandler.ReciveSocketHeader != null && reciveHandler.ReciveData.Count >= 16 + reciveHandler.HeadLength + reciveHandler.ReciveSocketHeader.DZ)
            {
                //解析正文
                byte[] MsgBytes = reciveHandler.ReciveData.GetRange(16 + reciveHandler.HeadLength, reciveHandler.ReciveSocketHeader.DZ).ToArray();

                //比对hash
                string MsgHash = SocketHelper.GetMsgHash(MsgBytes);

                // HA was filled by FormateMsg using the same SocketHelper.GetMsgHash, so any
                // change in the body bytes causes the frame to be rejected.
                if (MsgHash != reciveHandler.ReciveSocketHeader.HA)
                {
                    var errMsg = string.Format("正文数据与包头hash不一致，数据异常,来源{0}，发生时间{1}", reciveHandler.EndIp, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    Console.WriteLine(errMsg);
                    Kingdee.BOS.Log.Logger.Info("Socket", errMsg);
                    return false;
                }
                else
                {
                    var MsgStr = Encoding.UTF8.GetString(MsgBytes);
                    var errMsg = string.Format("收到请求信息{0},来源{1}，发生时间{2}", MsgStr, reciveHandler.EndIp, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    Console.WriteLine(errMsg);
                    if (reciveHandler.ReturnEvent != null)
                    {
                        // SocketClientManager subscribes ReciveHand to this event, so the decoded
                        // text reaches its OperHander asynchronously.
                        reciveHandler.ReturnEvent.BeginInvoke(reciveHandler.Guid, MsgStr, 1, null, null);
                    }

                    //查看剩余的接收正文数据解析为下条信息
                    List<byte> NextMsg = null;
                    // Example: with a 66-byte frame and 80 bytes buffered, cacheCount is 14. Those
                    // bytes are copied out before ReInit and appended back after it.
                    if (reciveHandler.ReciveData.Count > 16 + reciveHandler.HeadLength + reciveHandler.ReciveSocketHeader.DZ)
                    {
                        //说明还能解析出数据来
                        var cacheCount = reciveHandler.ReciveData.Count - (16 + reciveHandler.HeadLength + reciveHandler.ReciveSocketHeader.DZ);
                        NextMsg = reciveHandler.ReciveData.GetRange((16 + reciveHandler.HeadLength + reciveHandler.ReciveSocketHeader.DZ), cacheCount);
                    }
                    reciveHandler.ReInit();
                    if (NextMsg != null && NextMsg.Count > 0)
                    {
                        //下一条消息数据放入缓存
                        reciveHandler.ReciveData.AddRange(NextMsg);
                    }
                }
            }
            #endregion




            // Reached when a stage is still waiting for bytes or when one frame was consumed. At
            // most one frame is decoded per call, so any bytes carried over wait in ReciveData.
            return true;
        }


        /// <summary>
        /// Builds a frame with a header and no body: DZ is 0, HB marks it as a heartbeat, HA is
        /// empty and WK carries InInstallTask, so the frame is 16 plus the header bytes long.
        /// </summary>
        public byte[] FormateHeatBit(bool InInstallTask = false, Dictionary<string, object> SendParams = null)
        {
            string subScriptFlag = "[******]";
            byte[] subcf = Encoding.UTF8.GetBytes(subScriptFlag);
            int version = 1;
            AlleTraSocketHeader header = new AlleTraSocketHeader();
            header.DZ = 0;
            header.HB = true;
            header.HA = "";
            header.WK = InInstallTask;

            string strHeader = Kingdee.BOS.JSON.KDObjectConverter.SerializeObject(header);
            byte[] headerBytes = Encoding.UTF8.GetBytes(strHeader);
            //16位标志组成：8位头部标识符+4位协议版本+4位标头长度，其后为标头内容(json字符串，统一长度格式为UTF-8)+正文内容（byte）

            byte[] myMsgByte = new byte[16 + headerBytes.Length];
            // The marker is copied as exactly 8 bytes, and the version and header length as 4-byte
            // BitConverter values, which fills the 16-byte prefix that the receiver reads from
            // offset 12.
            Array.Copy(subcf, myMsgByte, 8);
            Array.Copy(BitConverter.GetBytes(version), 0, myMsgByte, 8, 4);
            Array.Copy(BitConverter.GetBytes(headerBytes.Length), 0, myMsgByte, 12, 4);
            Array.Copy(headerBytes, 0, myMsgByte, 16, headerBytes.Length);
            return myMsgByte;
        }

        /// <summary>
        /// Example: a 10-byte UTF-8 body with a 40-byte serialized header gives a 66-byte array,
        /// with the header at 16 and the body at 56. DZ counts UTF-8 bytes, not characters, which
        /// is what the receiver measures.
        /// </summary>
        public byte[] FormateMsg(string msg, Dictionary<string, object> SendParams = null)
        {
            byte[] msgByte = Encoding.UTF8.GetBytes(msg);
            string subScriptFlag = "[******]";
            byte[] subcf = Encoding.UTF8.GetBytes(subScriptFlag);
            int version = 1;
            AlleTraSocketHeader header = new AlleTraSocketHeader();
            header.DZ = msgByte.Length;
            header.HB = false;
            // The hash covers only the body bytes, which matches what ReciveHandler recomputes.
            header.HA = SocketHelper.GetMsgHash(msgByte);

            string strHeader = Kingdee.BOS.JSON.KDObjectConverter.SerializeObject(header);
            byte[] headerBytes = Encoding.UTF8.GetBytes(strHeader);
            //16位标志组成：8位头部标识符+4位协议版本+4位标头长度，其后为标头内容(json字符串，统一长度格式为UTF-8)+正文内容（byte）

            byte[] myMsgByte = new byte[16 + headerBytes.Length + msgByte.Length];
            Array.Copy(subcf, myMsgByte, 8);
            Array.Copy(BitConverter.GetBytes(version), 0, myMsgByte, 8, 4);
            Array.Copy(BitConverter.GetBytes(headerBytes.Length), 0, myMsgByte, 12, 4);
            Array.Copy(headerBytes, 0, myMsgByte, 16, headerBytes.Length);
            Array.Copy(msgByte, 0, myMsgByte, 16 + headerBytes.Length, msgByte.Length);
            return myMsgByte;
        }
    }
}
