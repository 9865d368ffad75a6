// Stand-in for the Tencent Cloud COS SDK client: configuration builder, credential provider and the
// object calls (delete, put, ranged get, copy) against the local object store; a missing object
// answers as the service would, with a CosServerException.
using System;
using System.IO;
using COSXML.Auth;
using COSXML.CosException;
using COSXML.Model.Object;

namespace COSXML
{
	/// <summary>
	/// Every call works on LocalObjectStore on this machine: the configuration and the credentials
	/// are only checked for null and are never used to sign or send a request. Reads and copies
	/// first check that the object exists, while deleting a missing key still answers 204.
	/// </summary>
	public interface CosXml
	{
		DeleteObjectResult DeleteObject(DeleteObjectRequest request);

		PutObjectResult PutObject(PutObjectRequest request);

		GetObjectBytesResult GetObject(GetObjectBytesRequest request);

		CopyObjectResult CopyObject(CopyObjectRequest request);
	}

	public class CosXmlConfig
	{
		private CosXmlConfig()
		{
		}

		internal string Appid { get; private set; }

		internal string Region { get; private set; }

		internal bool IsHttps { get; private set; }

		internal bool IsDebugLog { get; private set; }

		public class Builder
		{
			private readonly CosXmlConfig _config = new CosXmlConfig();

			public Builder SetAppid(string appid)
			{
				this._config.Appid = appid;
				return this;
			}

			public Builder SetRegion(string region)
			{
				this._config.Region = region;
				return this;
			}

			public Builder IsHttps(bool isHttps)
			{
				this._config.IsHttps = isHttps;
				return this;
			}

			public Builder SetDebugLog(bool debugLog)
			{
				this._config.IsDebugLog = debugLog;
				return this;
			}

			public CosXmlConfig Build()
			{
				return this._config;
			}
		}
	}

	public class CosXmlServer : CosXml
	{
		private readonly CosXmlConfig _config;

		public CosXmlServer(CosXmlConfig config, QCloudCredentialProvider credentialProvider)
		{
			if (config == null || credentialProvider == null)
			{
				throw new CosClientException(10000, "A configuration and a credential provider are needed.");
			}
			this._config = config;
		}

		public DeleteObjectResult DeleteObject(DeleteObjectRequest request)
		{
			LocalObjectStore.Delete(request.Bucket, request.Key);
			return Done(new DeleteObjectResult(), 204, "NoContent");
		}

		public PutObjectResult PutObject(PutObjectRequest request)
		{
			request.Stream.Seek(request.Offset, SeekOrigin.Begin);
			LocalObjectStore.Put(request.Bucket, request.Key, request.Stream, request.Length);
			return Done(new PutObjectResult(), 200, "OK");
		}

		public GetObjectBytesResult GetObject(GetObjectBytesRequest request)
		{
			this.CheckExists(request.Bucket, request.Key);
			GetObjectBytesResult result = new GetObjectBytesResult();
			result.content = LocalObjectStore.Read(request.Bucket, request.Key, request.RangeStart, request.RangeEnd);
			return Done(result, request.RangeStart >= 0 ? 206 : 200, "OK");
		}

		public CopyObjectResult CopyObject(CopyObjectRequest request)
		{
			if (request.CopySource == null)
			{
				throw new CosClientException(10000, "A copy source is needed.");
			}
			this.CheckExists(request.CopySource.Bucket, request.CopySource.Key);
			LocalObjectStore.Copy(request.CopySource.Bucket, request.CopySource.Key, request.Bucket, request.Key);
			return Done(new CopyObjectResult(), 200, "OK");
		}

		private void CheckExists(string bucket, string key)
		{
			if (!LocalObjectStore.Exists(bucket, key))
			{
				throw new CosServerException(404, "NoSuchKey", "The specified key does not exist: " + key, Guid.NewGuid().ToString("N"));
			}
		}

		private static T Done<T>(T result, int httpCode, string httpMessage) where T : Model.CosResult
		{
			result.httpCode = httpCode;
			result.httpMessage = httpMessage;
			return result;
		}
	}
}

namespace COSXML.Auth
{
	public abstract class QCloudCredentialProvider
	{
	}

	public class DefaultQCloudCredentialProvider : QCloudCredentialProvider
	{
		/// <summary>
		/// This stub drops the secret key, while the SDK's provider keeps it to sign requests.
		/// </summary>
		public DefaultQCloudCredentialProvider(string secretId, string secretKey, long keyDurationSecond)
		{
			this.SecretId = secretId;
			this.KeyDurationSecond = keyDurationSecond;
		}

		internal string SecretId { get; private set; }

		internal long KeyDurationSecond { get; private set; }
	}
}

namespace COSXML.Common
{
	public enum CosMetaDataDirective
	{
		COPY,
		REPLACED
	}
}

namespace COSXML.CosException
{
	public class CosClientException : Exception
	{
		public CosClientException(int errorCode, string message) : base(message)
		{
			this.errorCode = errorCode;
		}

		public int errorCode;
	}

	public class CosServerException : Exception
	{
		public CosServerException(int statusCode, string errorCode, string message, string requestId) : base(message)
		{
			this.statusCode = statusCode;
			this.errorCode = errorCode;
			this.requestId = requestId;
		}

		public int statusCode;

		public string errorCode;

		public string requestId;

		public string GetInfo()
		{
			return string.Format("statusCode = {0}, errorCode = {1}, message = {2}, requestId = {3}", this.statusCode, this.errorCode, this.Message, this.requestId);
		}
	}
}
