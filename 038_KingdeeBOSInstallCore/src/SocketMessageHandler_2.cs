/*
 * Implements version 2 of the frame layout: an 8-byte marker, a 4-byte version, a 4-byte header
 * length, a UTF-8 JSON AlleTraSocketHeader, then a body of DZ bytes. ReciveHandler is called again
 * and again as ReciveData grows, and it advances in stages. It stores HeadLength and the parsed
 * header on the args, so a frame split across many chunks resumes where it stopped. A data header
 * is accepted only if the signature over HA verifies against the embedded public key. The body is
 * accepted only if its hash equals HA. FormateHeatBit and FormateMsg build the same layout for
 * sending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Install.Core
{
	/// <summary>
	/// 协议版本2的收发数据处理器
	/// </summary>
	public class SocketMessageHandler_2 : ISocketMessageHandler
	{
		/// <summary>
		/// 云平台公钥
		/// </summary>
		private static string pubKey = "<RSAKeyValue><Modulus>nLr/YPPC0tEzgvS18upPTn6ftZUtWbRq8HST9p6sPL1KGQn10EKGA2oxmtZXqQZPbJUgpfxgj7agjFF4xKdaFpSlkL9Ruj4iuWhkNCoyBramYLEjU2CJ3DNDpQsO6kSJmxjkm2dReBEG5U4XgJq50LpobUUikt1/UPb83Lt8ajU=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

		/// <summary>
		/// 验证
		/// </summary>
		/// <param name="HA"></param>
		/// <param name="SG"></param>
		/// <returns></returns>
		private static bool VerifyData(string HA, string SG)
		{
			// Checks that SG, decoded from base64, is an RSA signature over the UTF-8 bytes of HA,
			// with MD5 as the digest and the key taken from pubKey. A malformed SG throws, and
			// ReciveCore's outer catch logs that and returns false.
			bool result = false;
			byte[] bHA = System.Text.Encoding.UTF8.GetBytes(HA);
			byte[] bSG = Convert.FromBase64String(SG);
			System.Security.Cryptography.RSACryptoServiceProvider Key = new RSACryptoServiceProvider();
			Key.FromXmlString(pubKey);
			System.Security.Cryptography.MD5 oMD5 = new MD5CryptoServiceProvider();

			//验证签名
			result = Key.VerifyData(bHA, oMD5, bSG);

			return result;
		}
		/// <summary>
		/// 收到消息
		/// </summary>
		/// <param name="reciveHandler"></param>
		public bool ReciveHandler(AlleTraReciveSocketArgs reciveHandler)
		{
			//获取包头长度
			if (reciveHandler.HeadLength == 0 && reciveHandler.ReciveData.Count >= 16)
			{
				// Bytes 12–15 give the header length. They are read once, as soon as the 16-byte
				// prefix is buffered.
				byte[] bHeadLength = reciveHandler.ReciveData.GetRange(12, 4).ToArray();
				try
				{
					reciveHandler.HeadLength = BitConverter.ToInt32(bHeadLength, 0);
				}
				catch (Exception ex)
				{
					var msg = string.Format("无法获取包头长度,来源{0}，发生时间{1}", reciveHandler.EndIp,
						DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
					Console.WriteLine(msg);
					Kingdee.BOS.Log.Logger.Error("Socket", msg, ex);
					return false;
				}

				// The upper bound keeps 16 + HeadLength from overflowing int in the size checks
				// below.
				if (reciveHandler.HeadLength <= 0 || reciveHandler.HeadLength > int.MaxValue - 16)
				{
					var msg = string.Format("包头长度异常{2}，数据异常,来源{0}，发生时间{1}", reciveHandler.EndIp,
						DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), reciveHandler.HeadLength);
					Console.WriteLine(msg);
					Kingdee.BOS.Log.Logger.Error("Socket", msg, null);
					return false; //数据异常
				}
			}
			//还没有接收到基础头数据，无法计算头数据长度
			if (reciveHandler.HeadLength == 0)
			{
				// Fewer than 16 bytes have arrived, so wait for more.
				return true;
			}

			//包头是空的，而且数据池中的数据满足包头的长度,则根据包头长度，获取包头信息
			if (reciveHandler.ReciveSocketHeader == null && reciveHandler.ReciveData.Count >= 16 + reciveHandler.HeadLength)
			{
				// For example, HeadLength 40 needs 56 buffered bytes, and bytes 16–55 are the JSON
				// header.
				byte[] buffHeader = reciveHandler.ReciveData.GetRange(16, reciveHandler.HeadLength).ToArray();
				string strHeader = System.Text.Encoding.UTF8.GetString(buffHeader);
				try
				{
					reciveHandler.ReciveSocketHeader = KDObjectConverter.DeserializeObject<AlleTraSocketHeader>(strHeader);
				}
				catch (Exception ex)
				{
					var msg = string.Format("无法获取包头信息,来源{0}，发生时间{1}，包头信息，{2}", reciveHandler.EndIp,
						DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), strHeader);
					Console.WriteLine(msg);
					Kingdee.BOS.Log.Logger.Error("Socket", msg, ex);
					return false;
				}


				//如果是心跳线
				if (reciveHandler.ReciveSocketHeader.HB)
				{
					// A heartbeat has no body and skips the signature check, so its frame ends at
					// 16 + HeadLength whatever DZ says. Any bytes past that point are saved,
					// ReInit clears the state, and the saved bytes are put back to start the next
					// frame.
					var msg = string.Format("收到心跳线,来源{0}，发生时间{1}", reciveHandler.EndIp, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
					Console.WriteLine(msg);
					Kingdee.BOS.Log.Logger.Info("Socket", msg);
					//保留心跳包之后的多余数据
					int hbLength = 16 + reciveHandler.HeadLength;
					List<byte> hbMore = reciveHandler.ReciveData.Count > hbLength ? reciveHandler.ReciveData.GetRange(hbLength, reciveHandler.ReciveData.Count - hbLength) : null;
					reciveHandler.ReInit();
					if (hbMore != null && hbMore.Count > 0)
					{
						reciveHandler.ReciveData.AddRange(hbMore);
					}
					if (reciveHandler.HeartBitEvent != null)
					{
						// BeginInvoke runs the subscriber asynchronously, so parsing does not wait
						// for it. The subscriber receives the raw header JSON and version 2.
						reciveHandler.HeartBitEvent.BeginInvoke(reciveHandler.Guid, strHeader, 2, null, null);
					}
					return true;
				}

				//数据项如果是空值或长度无效，那么返回false
				if (reciveHandler.ReciveSocketHeader.DZ <= 0 ||
					reciveHandler.ReciveSocketHeader.DZ > int.MaxValue - 16 - reciveHandler.HeadLength)
				{
					// A data frame needs a positive DZ. Its upper bound keeps 16 + HeadLength + DZ
					// within int range.
					var msg = string.Format("正文数据长度为空或无效,异常数据,来源{0}，发生时间{1}", reciveHandler.EndIp,
						DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
					Console.WriteLine(msg);
					Kingdee.BOS.Log.Logger.Info("Socket", msg);
					return false;
				}

				//正文数据Hash为空，数据异常
				if (string.IsNullOrWhiteSpace(reciveHandler.ReciveSocketHeader.HA))
				{
					var msg = string.Format("正文数据Hash为空,异常数据,来源{0}，发生时间{1}", reciveHandler.EndIp,
						DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
					Console.WriteLine(msg);
					Kingdee.BOS.Log.Logger.Info("Socket", msg);
					return false;
				}
				//正文签名为空，数据异常
				if (string.IsNullOrWhiteSpace(reciveHandler.ReciveSocketHeader.SG))
				{
					var msg = string.Format("正文数据Hash为空,异常数据,来源{0}，发生时间{1}", reciveHandler.EndIp,
						DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
					Console.WriteLine(msg);
					Kingdee.BOS.Log.Logger.Info("Socket", msg);
					return false;
				}

				//进行验证
				if (!VerifyData(reciveHandler.ReciveSocketHeader.HA, reciveHandler.ReciveSocketHeader.SG))
				{
					// The signature is checked as soon as the header arrives, so a bad frame
					// returns false before any body bytes are awaited.
					var msg = string.Format("加密数据验证异常,来源{0}，发生时间{1}", reciveHandler.EndIp,
						DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
					Console.WriteLine(msg);
					Kingdee.BOS.Log.Logger.Info("Socket", msg);
					return false;
				}
			}

			//包头没有信息
			if (reciveHandler.ReciveSocketHeader == null)
			{
				// The header is not complete yet, so wait for more bytes.
				return true;
			}

			//包头有信息，并且接收到的正文数据，大于等于包头的大小，则开始进行正文计算
			if (reciveHandler.ReciveSocketHeader != null && reciveHandler.ReciveData.Count >= 16 + reciveHandler.HeadLength + reciveHandler.ReciveSocketHeader.DZ)
			{
				// For example, with HeadLength 40 and DZ 100 the body is bytes 56–155, so 156
				// bytes are needed. With 200 bytes buffered, the last 44 carry over to the next
				// frame.
				byte[] buffRequestData = reciveHandler.ReciveData.GetRange(16 + reciveHandler.HeadLength,
					reciveHandler.ReciveSocketHeader.DZ).ToArray();
				//进行正文Hash验证
				string returnHash = SocketHelper.GetMsgHash(buffRequestData);
				//Hash验证
				if (returnHash != reciveHandler.ReciveSocketHeader.HA)
				{
					var msg = string.Format("正文数据与包头hash不一致，数据异常,来源{0}，发生时间{1}", reciveHandler.EndIp,
						DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
					Console.WriteLine(msg);
					Kingdee.BOS.Log.Logger.Info("Socket", msg);
					return false;
				}
				// The body is decoded as UTF-8 only after its hash matches HA, and HA was already
				// covered by the verified signature.
				string strMessage = System.Text.Encoding.UTF8.GetString(buffRequestData);

				var logmsg = string.Format("收到请求信息{0},来源{1}，发生时间{2}", strMessage, reciveHandler.EndIp,
					DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
				Console.WriteLine(logmsg);


				//通知接收到的信息
				if (reciveHandler.ReturnEvent != null)
				{
					// The decoded body text is delivered asynchronously, in the same way as the
					// heartbeat event.
					reciveHandler.ReturnEvent.BeginInvoke(reciveHandler.Guid, strMessage, 2, null, null);
				}

				//检查是否有多余的数据
				List<byte> buffMore = null; //多余的数据
				if (reciveHandler.ReciveData.Count > 16 + reciveHandler.HeadLength + reciveHandler.ReciveSocketHeader.DZ)
				{
					int moreLength = reciveHandler.ReciveData.Count -
									 (16 + reciveHandler.HeadLength + reciveHandler.ReciveSocketHeader.DZ);
					buffMore = reciveHandler.ReciveData.GetRange(16 + reciveHandler.HeadLength + reciveHandler.ReciveSocketHeader.DZ,
						moreLength);
				}
				// ReInit sets Version to 0. ReciveCore sees that with bytes remaining and parses
				// the carried-over data as a new frame.
				reciveHandler.ReInit();
				//处理多余的包数据
				if (buffMore != null && buffMore.Count > 0)
				{
					reciveHandler.ReciveData.AddRange(buffMore);
				}
			}
			return true;
		}

		/// <summary>
		/// 格式化心跳包
		/// </summary>
		/// <param name="InInstallTask">是否正在执行安装任务</param>
		/// <param name="SendParams">发送参数</param>
		/// <returns></returns>
		public byte[] FormateHeatBit(bool InInstallTask = false, Dictionary<string, object> SendParams = null)
		{
			// A heartbeat frame has DZ 0, an empty HA, SG left null, and WK carrying
			// InInstallTask. Its total length is only 16 plus the header bytes, and SendParams is
			// not read.
			string flag = ("[******]");
			byte[] flagData = System.Text.Encoding.UTF8.GetBytes(flag);
			int version = 2;
			AlleTraSocketHeader socketHeader = new AlleTraSocketHeader();
			socketHeader.DZ = 0;
			socketHeader.HB = true;
			socketHeader.HA = "";
			socketHeader.WK = InInstallTask;

			string strHead = KDObjectConverter.SerializeObject(socketHeader);
			byte[] headData = System.Text.Encoding.UTF8.GetBytes(strHead);
			//整个长度为头+正文的长度
			byte[] sendData = new byte[16 + headData.Length];
			// The marker is 8 ASCII characters, so its UTF-8 form fills exactly bytes 0–7.
			Array.Copy(flagData, sendData, 8);
			// The version and the header length use BitConverter's byte order, matching how
			// ReciveCore and ReciveHandler read them back.
			Array.Copy(BitConverter.GetBytes(version), 0, sendData, 8, 4);
			//包头长度
			Array.Copy(BitConverter.GetBytes(headData.Length), 0, sendData, 12, 4);
			//包头数据
			Array.Copy(headData, 0, sendData, 16, headData.Length);

			return sendData;
		}

		/// <summary>
		/// 格式化消息
		/// </summary>
		/// <param name="msg"></param>
		/// <returns></returns>
		public byte[] FormateMsg(string msg, Dictionary<string, object> SendParams = null)
		{
			byte[] msgData = System.Text.Encoding.UTF8.GetBytes(msg);
			string flag = "[******]";
			byte[] flagData = System.Text.Encoding.UTF8.GetBytes(flag);
			int version = 2;
			AlleTraSocketHeader socketHeader = new AlleTraSocketHeader();
			socketHeader.DZ = msgData.Length;
			socketHeader.HB = false;
			// SendParams must supply HA and SG, or indexing throws; a null dictionary throws too.
			// Both values are copied unchanged. HA must equal SocketHelper.GetMsgHash of msg's
			// UTF-8 bytes, and SG must be a valid signature of HA, for the receiver to accept the
			// frame.
			socketHeader.HA = SendParams["HA"].ToString();
			socketHeader.SG = SendParams["SG"].ToString();
			string strHead = KDObjectConverter.SerializeObject(socketHeader);
			byte[] headData = System.Text.Encoding.UTF8.GetBytes(strHead);
			//整个长度为16个字节的头长度  + 包头长度 + 正文的长度
			byte[] sendData = new byte[16 + headData.Length + msgData.Length];
			Array.Copy(flagData, sendData, 8);
			Array.Copy(BitConverter.GetBytes(version), 0, sendData, 8, 4);
			//包头长度
			Array.Copy(BitConverter.GetBytes(headData.Length), 0, sendData, 12, 4);
			//包头数据
			Array.Copy(headData, 0, sendData, 16, headData.Length);
			//正文数据
			Array.Copy(msgData, 0, sendData, 16 + headData.Length, msgData.Length);
			return sendData;
		}

	}
}
