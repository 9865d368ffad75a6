// Stand-in for the DingTalk SDK client (DefaultDingTalkClient) and its request/response base types.
// The DingTalk server is outside this program, so the client answers the two calls the program makes
// (gettoken, get_jsapi_ticket) from an in-process issuer: an access token is issued for an app key and
// secret and lives 7200 seconds; a JSAPI ticket is issued only for a live access token.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using DingTalk.Api.Request;
using DingTalk.Api.Response;

namespace DingTalk.Api
{
	public class DefaultDingTalkClient
	{
		private readonly string _serverUrl;

		/// <summary>The server address is kept only to name the call; nothing is sent outside.</summary>
		public DefaultDingTalkClient(string serverUrl)
		{
			this._serverUrl = serverUrl;
		}

		public T Execute<T>(BaseDingTalkRequest<T> request) where T : DingTalkResponse, new()
		{
			return this.Execute(request, null);
		}

		public T Execute<T>(BaseDingTalkRequest<T> request, string session) where T : DingTalkResponse, new()
		{
			T response = new T();
			request.Answer(response, session ?? string.Empty, this._serverUrl);
			return response;
		}
	}

	public abstract class DingTalkRequest
	{
		private string _httpMethod = "POST";

		public void SetHttpMethod(string httpMethod)
		{
			this._httpMethod = httpMethod;
		}
	}

	public abstract class BaseDingTalkRequest<T> : DingTalkRequest where T : DingTalkResponse
	{
		/// <summary>Fills the response as the server would answer this request.</summary>
		internal abstract void Answer(T response, string accessToken, string serverUrl);
	}

	public abstract class DingTalkResponse
	{
		public long Errcode { get; set; }

		public string Errmsg { get; set; }

		public string ErrCode
		{
			get { return this.Errcode.ToString(); }
		}

		internal void Fail(long errcode, string errmsg)
		{
			this.Errcode = errcode;
			this.Errmsg = errmsg;
		}
	}

	/// <summary>The in-process stand-in for the server's token and ticket issuing.</summary>
	internal static class TokenIssuer
	{
		public const int ExpiresIn = 7200;

		private static readonly object _sync = new object();

		private static readonly Dictionary<string, DateTime> _tokens = new Dictionary<string, DateTime>(StringComparer.Ordinal);

		public static string IssueToken()
		{
			string token = NewCode();
			lock (_sync)
			{
				_tokens[token] = DateTime.Now.AddSeconds(ExpiresIn);
			}
			return token;
		}

		public static bool IsLive(string token)
		{
			lock (_sync)
			{
				DateTime expiry;
				return _tokens.TryGetValue(token, out expiry) && expiry > DateTime.Now;
			}
		}

		public static string NewCode()
		{
			byte[] bytes = new byte[16];
			using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
			{
				rng.GetBytes(bytes);
			}
			return BitConverter.ToString(bytes).Replace("-", string.Empty).ToLowerInvariant();
		}
	}
}

namespace DingTalk.Api.Request
{
	public class OapiGettokenRequest : BaseDingTalkRequest<OapiGettokenResponse>
	{
		public string Appkey { get; set; }

		public string Appsecret { get; set; }

		internal override void Answer(OapiGettokenResponse response, string accessToken, string serverUrl)
		{
			if (string.IsNullOrEmpty(this.Appkey) || string.IsNullOrEmpty(this.Appsecret))
			{
				response.Fail(40089, "invalid appkey or appsecret");
				return;
			}
			response.AccessToken = TokenIssuer.IssueToken();
			response.Errmsg = "ok";
		}
	}

	public class OapiGetJsapiTicketRequest : BaseDingTalkRequest<OapiGetJsapiTicketResponse>
	{
		internal override void Answer(OapiGetJsapiTicketResponse response, string accessToken, string serverUrl)
		{
			if (!TokenIssuer.IsLive(accessToken))
			{
				response.Fail(40014, "invalid access_token");
				return;
			}
			response.Ticket = TokenIssuer.NewCode();
			response.Errmsg = "ok";
		}
	}
}

namespace DingTalk.Api.Response
{
	public class OapiGettokenResponse : DingTalkResponse
	{
		public string AccessToken { get; set; }
	}

	public class OapiGetJsapiTicketResponse : DingTalkResponse
	{
		public string Ticket { get; set; }
	}
}
