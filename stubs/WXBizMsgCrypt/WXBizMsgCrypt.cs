// WeChat Work callback message crypto, written from the platform's published callback protocol:
// the AES key is the Base64 EncodingAESKey (43 characters, '=' appended) and its first 16 bytes are
// the IV; a message is 16 random bytes + its UTF-8 length (4 bytes, big-endian) + the message + the
// receiver id (corp id), padded PKCS#7-style to 32 bytes, AES-256-CBC encrypted and Base64 encoded;
// the signature is the SHA-1 hex of token, timestamp, nonce and the encrypted text sorted and joined.
// Methods return 0 or one of the protocol's error codes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace Tencent
{
	public class WXBizMsgCrypt
	{
		private const int OK = 0;
		private const int ValidateSignatureError = -40001;
		private const int ParseXmlError = -40002;
		private const int ComputeSignatureError = -40003;
		private const int IllegalAesKey = -40004;
		private const int ValidateCorpIdError = -40005;
		private const int EncryptAesError = -40006;
		private const int DecryptAesError = -40007;
		private const int IllegalBuffer = -40008;
		private const int DecodeBase64Error = -40010;
		private const int GenerateXmlError = -40011;

		private readonly string _token;

		private readonly string _encodingAesKey;

		private readonly string _corpId;

		public WXBizMsgCrypt(string sToken, string sEncodingAESKey, string sReceiveId)
		{
			this._token = sToken;
			this._encodingAesKey = sEncodingAESKey;
			this._corpId = sReceiveId;
		}

		/// <summary>Checks the URL-verification request and gives back the decrypted echo text.</summary>
		public int VerifyURL(string sMsgSignature, string sTimeStamp, string sNonce, string sEchoStr, ref string sReplyEchoStr)
		{
			if (this._encodingAesKey == null || this._encodingAesKey.Length != 43)
			{
				return IllegalAesKey;
			}
			int ret = this.VerifySignature(sTimeStamp, sNonce, sEchoStr, sMsgSignature);
			if (ret != OK)
			{
				return ret;
			}
			return this.Decrypt(sEchoStr, ref sReplyEchoStr);
		}

		/// <summary>Decrypts the Encrypt element of a received message after checking its signature.</summary>
		public int DecryptMsg(string sMsgSignature, string sTimeStamp, string sNonce, string sPostData, ref string sMsg)
		{
			if (this._encodingAesKey == null || this._encodingAesKey.Length != 43)
			{
				return IllegalAesKey;
			}
			string encrypted;
			try
			{
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.LoadXml(sPostData);
				XmlNode node = doc.DocumentElement == null ? null : doc.DocumentElement.SelectSingleNode("Encrypt");
				if (node == null)
				{
					return ParseXmlError;
				}
				encrypted = node.InnerText;
			}
			catch (XmlException)
			{
				return ParseXmlError;
			}
			int ret = this.VerifySignature(sTimeStamp, sNonce, encrypted, sMsgSignature);
			if (ret != OK)
			{
				return ret;
			}
			return this.Decrypt(encrypted, ref sMsg);
		}

		/// <summary>Encrypts a reply and wraps it, with its signature, in the reply XML.</summary>
		public int EncryptMsg(string sReplyMsg, string sTimeStamp, string sNonce, ref string sEncryptMsg)
		{
			if (this._encodingAesKey == null || this._encodingAesKey.Length != 43)
			{
				return IllegalAesKey;
			}
			string encrypted;
			try
			{
				encrypted = this.Encrypt(sReplyMsg);
			}
			catch (CryptographicException)
			{
				return EncryptAesError;
			}
			string signature;
			try
			{
				signature = Signature(this._token, sTimeStamp, sNonce, encrypted);
			}
			catch (Exception)
			{
				return ComputeSignatureError;
			}
			try
			{
				StringBuilder xml = new StringBuilder("<xml>");
				xml.Append("<Encrypt><![CDATA[").Append(encrypted).Append("]]></Encrypt>");
				xml.Append("<MsgSignature><![CDATA[").Append(signature).Append("]]></MsgSignature>");
				xml.Append("<TimeStamp>").Append(sTimeStamp).Append("</TimeStamp>");
				xml.Append("<Nonce><![CDATA[").Append(sNonce).Append("]]></Nonce>");
				xml.Append("</xml>");
				sEncryptMsg = xml.ToString();
			}
			catch (Exception)
			{
				return GenerateXmlError;
			}
			return OK;
		}

		private int VerifySignature(string timeStamp, string nonce, string encrypted, string signature)
		{
			string computed;
			try
			{
				computed = Signature(this._token, timeStamp, nonce, encrypted);
			}
			catch (Exception)
			{
				return ComputeSignatureError;
			}
			return string.Equals(computed, signature, StringComparison.Ordinal) ? OK : ValidateSignatureError;
		}

		private static string Signature(string token, string timeStamp, string nonce, string encrypted)
		{
			List<string> parts = new List<string> { token ?? string.Empty, timeStamp ?? string.Empty, nonce ?? string.Empty, encrypted ?? string.Empty };
			parts.Sort(StringComparer.Ordinal);
			using (SHA1 sha1 = SHA1.Create())
			{
				byte[] hash = sha1.ComputeHash(Encoding.ASCII.GetBytes(string.Concat(parts)));
				return BitConverter.ToString(hash).Replace("-", string.Empty).ToLowerInvariant();
			}
		}

		private byte[] Key()
		{
			return Convert.FromBase64String(this._encodingAesKey + "=");
		}

		private static ICryptoTransform Transform(byte[] key, bool encrypt)
		{
			using (RijndaelManaged aes = new RijndaelManaged())
			{
				aes.KeySize = 256;
				aes.BlockSize = 128;
				aes.Mode = CipherMode.CBC;
				aes.Padding = PaddingMode.None;
				aes.Key = key;
				byte[] iv = new byte[16];
				Array.Copy(key, iv, 16);
				aes.IV = iv;
				return encrypt ? aes.CreateEncryptor() : aes.CreateDecryptor();
			}
		}

		private string Encrypt(string message)
		{
			byte[] random = new byte[16];
			using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
			{
				rng.GetBytes(random);
			}
			byte[] body = Encoding.UTF8.GetBytes(message ?? string.Empty);
			byte[] receiver = Encoding.UTF8.GetBytes(this._corpId ?? string.Empty);
			byte[] length = BitConverter.GetBytes(System.Net.IPAddress.HostToNetworkOrder(body.Length));
			using (MemoryStream plain = new MemoryStream())
			{
				plain.Write(random, 0, random.Length);
				plain.Write(length, 0, 4);
				plain.Write(body, 0, body.Length);
				plain.Write(receiver, 0, receiver.Length);
				int pad = 32 - (int)(plain.Length % 32);
				for (int i = 0; i < pad; i++)
				{
					plain.WriteByte((byte)pad);
				}
				byte[] data = plain.ToArray();
				using (ICryptoTransform transform = Transform(this.Key(), true))
				{
					return Convert.ToBase64String(transform.TransformFinalBlock(data, 0, data.Length));
				}
			}
		}

		private int Decrypt(string encrypted, ref string message)
		{
			byte[] key;
			byte[] cipher;
			try
			{
				key = this.Key();
			}
			catch (FormatException)
			{
				return IllegalAesKey;
			}
			try
			{
				cipher = Convert.FromBase64String(encrypted ?? string.Empty);
			}
			catch (FormatException)
			{
				return DecodeBase64Error;
			}
			byte[] plain;
			try
			{
				using (ICryptoTransform transform = Transform(key, false))
				{
					plain = transform.TransformFinalBlock(cipher, 0, cipher.Length);
				}
			}
			catch (CryptographicException)
			{
				return DecryptAesError;
			}
			int pad = plain.Length == 0 ? 0 : plain[plain.Length - 1];
			if (pad < 1 || pad > 32 || plain.Length < 20 + pad)
			{
				return IllegalBuffer;
			}
			int contentLength = plain.Length - pad;
			int messageLength = System.Net.IPAddress.NetworkToHostOrder(BitConverter.ToInt32(plain, 16));
			if (messageLength < 0 || 20 + messageLength > contentLength)
			{
				return IllegalBuffer;
			}
			string receiver = Encoding.UTF8.GetString(plain, 20 + messageLength, contentLength - 20 - messageLength);
			if (!string.Equals(receiver, this._corpId, StringComparison.Ordinal))
			{
				return ValidateCorpIdError;
			}
			message = Encoding.UTF8.GetString(plain, 20, messageLength);
			return OK;
		}
	}
}
