/*
 * Sends framed messages and heartbeats over the Socket held in UserToken, reusing this one
 * SocketAsyncEventArgs for every send. Send and SendHeatBit get the handler for the given version
 * to build the bytes. SendAction then serializes access: IsUse marks a send in flight, and callers
 * holding this object's lock wait for it to clear. Errors, including the exception thrown after
 * too many busy retries, are logged and not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;

namespace Kingdee.BOS.Install.Core
{
	public class AlleTraSendSocketArgs : SocketAsyncEventArgs
	{
		/// <summary>
		/// 协议版本
		/// </summary>
		public int ServerVersion { get; set; }
		/// <summary>
		/// 客户端协议版本
		/// </summary>
		public int ClientVersion { get; set; }

		/// <summary>
		/// 标识
		/// </summary>
		public string Guid { get; set; }
		/// <summary>
		/// 客户端标识符，用于区分是哪一个客户端
		/// </summary>
		public string ClientId { get; set; }

		/// <summary>
		/// 是否联机
		/// </summary>
		public bool IsConnect
		{
			get
			{
				bool result = false;
				// Without a Socket token the connection counts as not connected, and Send and
				// SendHeatBit do nothing.
				if (this.UserToken != null && this.UserToken is Socket)
				{
					return (this.UserToken as Socket).Connected;
				}
				return result;
			}
		}

		/// <summary>
		/// 最近一次活动时间
		/// </summary>
		public DateTime LastActive { get; set; }
		/// <summary>
		/// 创建时间
		/// </summary>
		public DateTime CreateTime { get; set; }
		/// <summary>
		/// IP地址
		/// </summary>
		public string EndIp { get; set; }

		/// <summary>
		/// 判断是否已经发送了，再对发送进行控制,true表示正在发送
		/// </summary>
		public bool IsUse { get; set; }

		/// <summary>
		/// 发送，如果正忙着进行发送，3秒以后再重试，重试上限为50次
		/// </summary>
		/// <param name="msg"></param>
		public void Send(string msg, int version, Dictionary<string, object> SendParams)
		{
			if (IsConnect)
			{
				try
				{
					ISocketMessageHandler handler = SocketHelper.GetSocketHander(version);
					byte[] sendData = handler.FormateMsg(msg, SendParams);
					this.SendAction(msg, sendData);
				}
				catch (Exception ex)
				{
					string error = "发送" + msg + "出现异常-" + ex.Message;
					Console.WriteLine(error);
					Kingdee.BOS.Log.Logger.Error("Socket", error, ex);
				}
			}
		}

		/// <summary>
		/// 发送心跳信息进行探测
		/// </summary>
		public void SendHeatBit(bool InInstallTask, int version, Dictionary<string, object> SendParams)
		{
			if (IsConnect)
			{
				try
				{
					ISocketMessageHandler handler = SocketHelper.GetSocketHander(version);
					byte[] sendData = handler.FormateHeatBit(InInstallTask, SendParams);
					this.SendAction("heartBit", sendData);
				}
				catch (Exception ex)
				{
					string error = "发送 heartBit 出现异常-" + ex.Message;
					Console.WriteLine(error);
					Kingdee.BOS.Log.Logger.Error("Socket", error, ex);
				}
			}
		}

		/// <summary>
		/// 发送
		/// </summary>
		/// <param name="buff"></param>
		private void SendAction(string msg, byte[] buff)
		{
			Socket sendSocket = this.UserToken as Socket;
			this.LastActive = DateTime.Now;

			AlleTraSendSocketArgs _objRead = this;
			bool flag = false;
			try
			{
				// The lock on this object is held through the sleeps. A second sender therefore
				// blocks on the monitor instead of also polling IsUse.
				System.Threading.Monitor.Enter(_objRead, ref flag);
				//3秒重试1次，重试50次
				for (int i = 0; i <= 50; i++)
				{
					if (!this.IsUse)
					{
						this.SetBuffer(buff, 0, buff.Length);
						this.IsUse = true;
						// A false return means the send completed synchronously and no completion
						// callback is raised, so the flag is cleared here. On true the send is
						// pending and IsUse stays set.
						if (!sendSocket.SendAsync(this))
						{
							this.IsUse = false;
						}
						return;
					}
					else
					{
						Console.WriteLine("有并发请求，这里进行一下等待");
						Thread.Sleep(3000);
						continue;
					}
				}
				throw new Exception("尝试发送 50 次，该连接一直处于发送状态");
			}
			finally
			{
				if (flag)
				{
					System.Threading.Monitor.Exit(_objRead);
				}
			}
		}
	}
}
