/*
 * Small synchronous HTTP client over HttpWebRequest whose GET and POST methods return the response
 * body decoded as UTF-8. Each request first replaces the process-wide ServicePointManager
 * certificate callback with one that accepts a certificate only when there are no SSL policy
 * errors. The timeout argument is in seconds. The string overloads encode the body as UTF-8 and
 * forward to the byte overloads. The overloads taking allowAutoRedirect can follow 3xx replies
 * themselves, and an extension method reads the body out of a WebException.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace Kingdee.BOS.AI.NLP
{
	public static class HttpUtils
	{
		public static String GetData(String url, int timeout = 20)
		{
			ServicePointManager.ServerCertificateValidationCallback = (object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;
			HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
			if (request == null)
			{
				throw new ApplicationException(string.Format("Invalid url string: {0}", url));
			}
			// Converts seconds to milliseconds: the default 20 gives 20000.
			request.Timeout = timeout * 1000;
			Stream responseStream = null;
			// Failures such as error statuses or timeouts surface as exceptions from GetResponse,
			// not as a return value.
			WebResponse response = request.GetResponse();
			responseStream = response.GetResponseStream();
			String result = String.Empty;
			using (StreamReader streamReader = new StreamReader(responseStream, Encoding.UTF8))
			{
				result = streamReader.ReadToEnd();
			}
			responseStream.Close();
			return result;
		}

		public static String PostData(String data, String url, String contentType = "application/json", int timeout = 20)
		{
			Encoding encoding = Encoding.UTF8;
			byte[] postData = encoding.GetBytes(data);
			return PostData(postData, url, contentType, timeout);
		}

		public static String PostData(byte[] data, String url, String contentType = "application/json", int timeout = 20)
		{
			ServicePointManager.ServerCertificateValidationCallback = (object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;
			HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
			if (request == null)
			{
				throw new ApplicationException(string.Format("Invalid url string: {0}", url));
			}
			request.ContentType = contentType;
			request.Method = "POST";
			request.Timeout = timeout * 1000;
			// ContentLength is set from the byte count before the request stream is opened, as
			// HttpWebRequest requires.
			request.ContentLength = data.Length;
			Stream requestStream = request.GetRequestStream();
			requestStream.Write(data, 0, data.Length);
			requestStream.Close();
			Stream responseStream = null;
			WebResponse response = request.GetResponse();
			responseStream = response.GetResponseStream();
			String result = String.Empty;
			using (StreamReader streamReader = new StreamReader(responseStream, Encoding.UTF8))
			{
				result = streamReader.ReadToEnd();
			}
			responseStream.Close();
			return result;
		}

		public static String PostData(String data, String url, Boolean allowAutoRedirect, String contentType = "application/json", int timeout = 20)
		{
			Encoding encoding = Encoding.UTF8;
			byte[] postData = encoding.GetBytes(data);
			return PostData(postData, url, allowAutoRedirect, contentType, timeout);
		}

		public static String PostData(byte[] data, String url, Boolean allowAutoRedirect, String contentType = "application/json", int timeout = 20)
		{
			ServicePointManager.ServerCertificateValidationCallback = (object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;
			HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
			if (request == null)
			{
				throw new ApplicationException(string.Format("Invalid url string: {0}", url));
			}
			request.ContentType = contentType;
			request.Method = "POST";
			request.Timeout = timeout * 1000;
			request.AllowAutoRedirect = allowAutoRedirect;
			request.ContentLength = data.Length;
			Stream requestStream = request.GetRequestStream();
			requestStream.Write(data, 0, data.Length);
			requestStream.Close();
			Stream responseStream = null;
			HttpWebResponse response = request.GetResponse() as HttpWebResponse;
			// With auto-redirect off, a status from 300 to 399 is followed by hand. The Location
			// header is read, the response is closed, and the same bytes are posted again to that
			// URL with the same settings. For example, a 307 reply is reposted and a 200 reply is
			// read.
			if (!allowAutoRedirect && (int)response.StatusCode > 299 && (int)response.StatusCode <= 399)
			{
				String movedUrl = response.Headers["Location"];
				response.Close();
				return PostData(data, movedUrl, allowAutoRedirect, contentType, timeout);
			}
			responseStream = response.GetResponseStream();
			String result = String.Empty;
			using (StreamReader streamReader = new StreamReader(responseStream, Encoding.UTF8))
			{
				result = streamReader.ReadToEnd();
			}
			responseStream.Close();
			return result;
		}

		/// <summary>
		/// Reads the error body carried by a WebException, such as a service's error text on a 4xx
		/// reply; it expects ex.Response to be an HttpWebResponse.
		/// </summary>
		public static String GetWebExceptionResponse(this WebException ex)
		{
			HttpWebResponse response = ex.Response as HttpWebResponse;
			Stream responseStream = response.GetResponseStream();
			String result = String.Empty;
			using (StreamReader streamReader = new StreamReader(responseStream, Encoding.UTF8))
			{
				result = streamReader.ReadToEnd();
			}
			responseStream.Close();
			return result;
		}
	}
}
