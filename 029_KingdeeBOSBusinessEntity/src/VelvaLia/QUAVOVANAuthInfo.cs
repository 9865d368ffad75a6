/*
 * Data shapes for app secrets and an auth-code exchange: an auth code with its lifetime, result
 * envelopes carrying errcode and description, and the validated user with an access token.
 * Lowercase and underscore names are kept as written, so a serializer with default naming uses
 * exactly these keys.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.BusinessEntity.VelvaLia
{
	public class QUAVOVANSystemInfo
	{
		public QUAVOVANKeyInfo resGroupSecrets { get; set; }

		public AppSecret sysAppSecret { get; set; }
	}

    public class AppSecret
	{
		public string appSecret { get; set; }

		public string appId { get; set; }
	}

	public class AuthCodeInfo
	{
		public string auth_code { get; set; }

		/// <summary>
		/// Obsolete in favour of expires_in. Both are plain ints, and nothing here copies one into
		/// the other.
		/// </summary>
		[System.Obsolete("废弃，此属性不再维护,请使用新属性expires_in")]
		public int expires_id { get; set; }

		public int expires_in { get; set; }
	}

	public class AuthCodeResult
	{
		public int errcode { get; set; }

		public string description { get; set; }

		public AuthCodeInfo data { get; set; }
	}

	public class AuthCodeValidationInfo
	{
		public int uid { get; set; }

		public string nickname { get; set; }

		public string avatar { get; set; }

		public string access_token { get; set; }

		public int expires_in { get; set; }
	}

	public class AuthCodeValidationResult
	{
		public int errcode { get; set; }

		public string description { get; set; }

		/// <summary>
		/// Obsolete. data has the same AuthCodeValidationInfo type and takes its place.
		/// </summary>
		[System.Obsolete("废弃，此属性不再维护,请使用新属性data")]
		public AuthCodeValidationInfo array { get; set; }

		public AuthCodeValidationInfo data { get; set; }
	}
}
