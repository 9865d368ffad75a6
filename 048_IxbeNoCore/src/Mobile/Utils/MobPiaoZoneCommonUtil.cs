/*
 * Builds the parameter objects for requesting a user key from a remote service, each carrying a
 * signature hashed from the client id, client secret and other values. The token variant signs the
 * client id, secret, tax number, caller id and its own timestamp; both H5 variants sign only the
 * client id, secret and a caller-supplied timestamp. GetPiaozoneApiBaseUrl supplies the service
 * base address from app settings. Sha256ToString supplies the hex digest used when SHA-256 signing
 * is chosen.
 */
using Kingdee.BOS;
using Kingdee.BOS.Util;
using IxbeNo.Core.Mobile.Objects.GoldenTax;
using System;
using System.Linq;
using System.Text;

namespace IxbeNo.Core.Mobile.Utils
{
	public class MobPiaoZoneCommonUtil
	{
		public static GTGetPiaoZoneUserKeyPara_ByToken SetPiaoZoneUserKeyPara_ByToken(Context ctx, string piaoZoneClientId, string piaoZoneClientSecret, string taxNumber, DateTime dt, string companyName, string receivedInvCode)
		{
			var para = new GTGetPiaoZoneUserKeyPara_ByToken();
			var rd = new Random();

			para.clientId = piaoZoneClientId;
			// cid is the context's user id as text; the same string is part of the signed input
			// below, so both must come from this one value.
			para.cid = Convert.ToString(ctx.UserId);
			para.random = Convert.ToString(rd.Next());
			para.tin = taxNumber;
			para.sourceType = "3";
			para.bxd_key = receivedInvCode;
			para.ghf_mc = companyName;
			var utcNow = dt.ToUniversalTime();
			// Turns the UTC ticks into whole seconds: a fixed tick offset is subtracted, then the
			// result is divided by 10,000,000 ticks per second, dropping any fraction.
			para.timestamp = Convert.ToString((utcNow.Ticks - 621355968000000000) / 10000000);

			// The signed input is concatenated with no separators in this exact order, so the
			// receiver must rebuild the same string to verify it.
			para.sign = (piaoZoneClientId + piaoZoneClientSecret + taxNumber + para.cid + para.timestamp).ToMD5String();

			return para;
		}

		public static GTGetH5PiaoZoneUserKeyPara SetH5PiaoZoneUserKeyPara(Context ctx, string clientId, string clientSecret,
			 string taxNumber, string companyName, string billNumber, string billKey, string formId, string ticketParam,string timestamp)
		{
			var para = new GTGetH5PiaoZoneUserKeyPara();
			var rd = new Random();
			para.billNumber = billNumber;
			para.billType = "";
			para.branch_id = "";
			para.bxd_key = billKey;
			para.ghf_mc = companyName;
			para.timestamp = timestamp;
			para.client_id = clientId;
			para.tin = taxNumber;
			// eid joins database id and user id with an underscore, e.g. DBId "abc" and UserId 100
			// give "abc_100".
			para.eid = string.Format("{0}_{1}", ctx.DBId, ctx.UserId);
			
			para.sign = (clientId + clientSecret + para.timestamp).ToMD5String();
			para.random = Convert.ToString(rd.Next());

			para.ticketParam = ticketParam;
			para.resource = "5";

			return para;
		}

		public static GTGetH5PiaoZoneUserKeyPara SetH5PiaoZoneUserKeyPara(Context ctx, string clientId, string clientSecret,
			 string taxNumber, string companyName, string billNumber, string billKey, string formId,
			 string ticketParam, string timestamp, int encType)
		{
			var para = new GTGetH5PiaoZoneUserKeyPara();
			var rd = new Random();
			para.billNumber = billNumber;
			para.billType = "";
			para.branch_id = "";
			para.bxd_key = billKey;
			para.ghf_mc = companyName;
			para.timestamp = timestamp;
			para.client_id = clientId;
			para.tin = taxNumber;
			para.eid = string.Format("{0}_{1}", ctx.DBId, ctx.UserId);
			para.random = Convert.ToString(rd.Next());
			para.ticketParam = ticketParam;
			para.resource = "5";
			para.encType = encType;

			// encType picks the digest: 0 gives MD5, 1 gives lowercase SHA-256 hex, and any other
			// value leaves sign unset while encType is still sent.
			switch (encType)
			{
				case 0:  // MD5
					para.sign = (clientId + clientSecret + para.timestamp).ToMD5String();
					break;
				case 1:  // SHA256
					para.sign = Sha256ToString(clientId + clientSecret + para.timestamp);
					break;
				default:
					break;
			}

			return para;
		}

		public static string GetPiaozoneApiBaseUrl()
		{
			var h5url = "https://api.piaozone.com";
			var key = "PiaozoneApiBaseUrl";
			var allKeys = Kingdee.BOS.KDConfiguration.Current.CommonConfiguration.AppSettings.Settings.AllKeys;
			// Without the setting key the built-in address is kept; a present key replaces it,
			// even when its value is empty.
			if (allKeys.Contains(key))
			{
				h5url = Kingdee.BOS.KDConfiguration.Current.CommonConfiguration.AppSettings.Settings[key].Value;
			}
			// Trailing slashes are trimmed, so a path starting with "/" can be appended without
			// doubling the slash.
			return h5url.TrimEnd('/');
		}

		public static string Sha256ToString(string inputText, bool toLowerCase = true)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(inputText);
			using (var sha256 = System.Security.Cryptography.SHA256.Create())
			{
				byte[] hashBytes = sha256.ComputeHash(bytes);
				var sb = new StringBuilder();
				for (int i = 0; i < hashBytes.Length; i++)
				{
					// "X2" writes each byte as two hex digits, so the 32-byte hash becomes 64
					// characters before the case is chosen.
					sb.Append(hashBytes[i].ToString("X2"));
				}
				return toLowerCase ? sb.ToString().ToLowerInvariant() : sb.ToString().ToUpperInvariant();
			}
		}
	}
}
