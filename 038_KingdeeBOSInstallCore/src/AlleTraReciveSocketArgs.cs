/*
 * Collects the bytes received on one connection and parses the start of each frame, then hands the
 * rest to a handler chosen by protocol version. ReciveCore adds each chunk to ReciveData and
 * checks that the first 8 bytes match the fixed marker. It then reads a 4-byte version at offset 8
 * and passes itself to that version's ISocketMessageHandler. The handler reads the header and
 * body, raises ReturnEvent or HeartBitEvent, and calls ReInit. The parse state (IsGetSign,
 * Version, HeadLength, ReciveSocketHeader) is kept between calls, so a frame may arrive split at
 * any byte.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.Sockets;

namespace Kingdee.BOS.Install.Core
{
	public class AlleTraReciveSocketArgs : SocketAsyncEventArgs
	{
		/// <summary>
		/// 接收到数据信息的事件
		/// </summary>
		public Action<string, string, int> ReturnEvent;
		/// <summary>
		/// 接收到心跳数据的事件
		/// </summary>
		public Action<string, string, int> HeartBitEvent;

		public AlleTraReciveSocketArgs()
			: base()
		{
			// ServerVersion and ClientVersion start at 2 and 1. Version, which drives dispatch,
			// stays 0 until it is read from the stream.
			this.ServerVersion = 2;
			this.ClientVersion = 1;
		}
		/// <summary>
		/// 连接标识
		/// </summary>
		public string Guid { get; set; }

		/// <summary> 协议版本 </summary>
		public int ServerVersion { get; set; }
		/// <summary>
		/// 客户端协议版本
		/// </summary>
		public int ClientVersion { get; set; }

		/// <summary>
		/// 客户端标识符，用于区分是哪一个客户端
		/// </summary>
		public string ClientId { get; set; }

		/// <summary>
		/// IP地址
		/// </summary>
		public string EndIp { get; set; }

		/// <summary>
		/// 最近一次活动时间
		/// </summary>
		public DateTime LastActive { get; set; }
		/// <summary>
		/// 建立联机的时间
		/// </summary>
		public DateTime ConnectTime { get; set; }
		/// <summary>
		/// 接收到的包头长度
		/// </summary>
		public int HeadLength { get; set; }

		/// <summary>
		/// 是否接收到标识符
		/// </summary>
		public bool IsGetSign { get; set; }
		/// <summary>
		/// 当前版本，当前版本不为0时，路由处理程序
		/// </summary>
		public int Version { get; set; }

		/// <summary>
		/// 接收到的包头
		/// </summary>
		public AlleTraSocketHeader ReciveSocketHeader { get; set; }

		/// <summary>
		/// 接收到的原始数据
		/// </summary>
		public List<byte> ReciveData { get; set; }

		/// <summary>
		/// 核心处理
		/// </summary>
		/// <param name="data">接收到的数据</param>
		public bool ReciveCore(byte[] data)
		{
			// Every failure is logged and returns false. True means either the data was accepted
			// or more bytes are still needed.
			try
			{
				if (data == null)
				{
					string msgNull = string.Format("数据 null 异常,来源{0}，发生时间{1}", this.EndIp,
						DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
					Console.WriteLine(msgNull);
					Kingdee.BOS.Log.Logger.Error("Socket", msgNull, null);
					return false;
				}
				if (this.ReciveData == null)
				{
					this.ReciveData = new List<byte>();
				}
				this.LastActive = DateTime.Now;
				this.ReciveData.AddRange(data);

				//还没有获取到标识符，并且已有字节数大于等于8，这样子才能用标识符进行识别
				if (!this.IsGetSign && this.ReciveData.Count >= 8)
				{
					//获取前8个字节
					byte[] buffFlag = this.ReciveData.GetRange(0, 8).ToArray();
					try
					{
						string strFlag = System.Text.Encoding.UTF8.GetString(buffFlag);
						if (strFlag != "[******]")
						{
							var msg = string.Format("标志位信息异常,来源{0}，发生时间{1},异常标志位{2}", this.EndIp,
								DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), strFlag);
							Console.WriteLine(msg);
							Kingdee.BOS.Log.Logger.Error("Socket", msg, null);
							return false;
						}
						else
						{
							this.IsGetSign = true;
						}
					}
					catch (Exception ex)
					{
						var msg = string.Format("无法获取标志位,来源{0}，发生时间{1}", this.EndIp,
					DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
						Console.WriteLine(msg);
						Kingdee.BOS.Log.Logger.Error("Socket", msg, ex);
						return false;
					}
				}

				// Fewer than 8 bytes have arrived so far, so keep buffering and report success.
				if (!this.IsGetSign)
				{
					return true;
				}


				//获取版本号
				if (this.Version == 0 && this.ReciveData.Count >= 12)
				{
					// Bytes 8–11 hold the version in BitConverter's byte order. They are read only
					// once, while Version is still 0.
					byte[] bVersion = this.ReciveData.GetRange(8, 4).ToArray();
					try
					{
						this.Version = BitConverter.ToInt32(bVersion, 0);
					}
					catch (Exception ex)
					{
						var msg = string.Format("无法获取版本信息,来源{0}，发生时间{1}", this.EndIp,
						DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
						Console.WriteLine(msg);
						Kingdee.BOS.Log.Logger.Error("Socket", msg, ex);
						return false;
					}

					// A version of 0 could not be told apart from "not yet read", so it is
					// rejected.
					if (this.Version == 0)
					{
						var msg = string.Format("版本信息为 0，数据异常,来源{0}，发生时间{1}", this.EndIp,
							DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
						Console.WriteLine(msg);
						Kingdee.BOS.Log.Logger.Error("Socket", msg, null);
						return false;
					}
				}

				if (this.Version > 0)
				{
					//根据对应的版本获取对应处理
					ISocketMessageHandler handler = SocketHelper.GetSocketHander(this.Version);
					// The handler consumes a complete frame and calls ReInit, which sets Version
					// back to 0. So Version 0 with bytes left means a following frame was already
					// buffered. The call with an empty array restarts parsing on those bytes
					// without adding data. For example, two whole frames in one chunk are both
					// delivered by one ReciveCore call.
					bool ret = handler.ReciveHandler(this); //是否处理成功
					//一条信息已处理完且保留了其后的数据，继续解析剩余数据
					if (ret && this.Version == 0 && this.ReciveData.Count > 0)
					{
						return this.ReciveCore(new byte[0]);
					}
					return ret;
				}
				return true;
			}
			catch (Exception ex)
			{
				var msg = string.Format("收到请求信息处理异常 {0}", ex.Message);
				Console.WriteLine(msg);
				Kingdee.BOS.Log.Logger.Error("Socket", msg, ex);
				return false;
			}
		}

		/// <summary>
		/// 重新初始化接收数据
		/// </summary>
		public void ReInit()
		{
			// Resets every parse field so the next frame starts again at the marker check.
			// Identity fields and timestamps are left as they are. ReciveData is replaced, so any
			// trailing bytes must be added back after this call.
			this.Version = 0;
			this.IsGetSign = false;
			this.HeadLength = 0;
			this.ReciveSocketHeader = null;
			this.ReciveData = new List<byte>();
		}
	}
}
