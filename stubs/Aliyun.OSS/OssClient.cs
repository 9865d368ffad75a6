// Stand-in for the Aliyun OSS SDK client: object delete, multipart upload, (ranged) download and copy
// against the local object store; a missing object or upload answers as the service would, with a
// ServiceException carrying its error code.
using System;
using System.Collections.Generic;
using System.IO;
using Aliyun.OSS.Common;

namespace Aliyun.OSS
{
	public class OssClient
	{
		private readonly string _endpoint;

		/// <summary>
		/// The access key id and secret are ignored in this stub; the SDK's client signs every
		/// request with them.
		/// </summary>
		public OssClient(string endpoint, string accessKeyId, string accessKeySecret)
		{
			if (string.IsNullOrEmpty(endpoint))
			{
				throw new ClientException("An endpoint is needed.");
			}
			this._endpoint = endpoint;
		}

		public DeleteObjectResult DeleteObject(DeleteObjectRequest request)
		{
			LocalObjectStore.Delete(request.BucketName, request.Key);
			return new DeleteObjectResult();
		}

		public InitiateMultipartUploadResult InitiateMultipartUpload(InitiateMultipartUploadRequest request)
		{
			LocalObjectStore.ObjectPath(request.BucketName, request.Key);
			return new InitiateMultipartUploadResult { UploadId = LocalObjectStore.BeginUpload() };
		}

		public UploadPartResult UploadPart(UploadPartRequest request)
		{
			string etag;
			try
			{
				etag = LocalObjectStore.PutPart(request.UploadId, request.PartNumber, request.InputStream, request.PartSize);
			}
			catch (InvalidOperationException ex)
			{
				throw this.Fail("NoSuchUpload", ex.Message);
			}
			return new UploadPartResult { PartETag = new PartETag(request.PartNumber, etag) };
		}

		/// <summary>
		/// This stub checks only that each part exists with its ETag, not the OSS rule that every
		/// part but the last is at least 100 KB, and a missing upload comes back here as
		/// InvalidPart where OSS answers NoSuchUpload.
		/// </summary>
		public CompleteMultipartUploadResult CompleteMultipartUpload(CompleteMultipartUploadRequest request)
		{
			List<KeyValuePair<int, string>> parts = new List<KeyValuePair<int, string>>();
			foreach (PartETag part in request.PartETags)
			{
				parts.Add(new KeyValuePair<int, string>(part.PartNumber, part.ETag));
			}
			parts.Sort((a, b) => a.Key.CompareTo(b.Key));
			try
			{
				LocalObjectStore.CompleteUpload(request.BucketName, request.Key, request.UploadId, parts);
			}
			catch (InvalidOperationException ex)
			{
				throw this.Fail("InvalidPart", ex.Message);
			}
			return new CompleteMultipartUploadResult();
		}

		/// <summary>
		/// An unknown upload ID is silently ignored in this stub, where OSS answers NoSuchUpload.
		/// </summary>
		public void AbortMultipartUpload(AbortMultipartUploadRequest request)
		{
			LocalObjectStore.AbortUpload(request.UploadId);
		}

		public OssObject GetObject(GetObjectRequest request)
		{
			if (!LocalObjectStore.Exists(request.BucketName, request.Key))
			{
				throw this.Fail("NoSuchKey", "The object " + request.Key + " does not exist.");
			}
			byte[] data = LocalObjectStore.Read(request.BucketName, request.Key, request.RangeStart, request.RangeEnd);
			return new OssObject(new MemoryStream(data, false));
		}

		public CopyObjectResult CopyObject(CopyObjectRequest request)
		{
			if (!LocalObjectStore.Exists(request.SourceBucketName, request.SourceKey))
			{
				throw this.Fail("NoSuchKey", "The object " + request.SourceKey + " does not exist.");
			}
			LocalObjectStore.Copy(request.SourceBucketName, request.SourceKey, request.DestinationBucketName, request.DestinationKey);
			return new CopyObjectResult();
		}

		private ServiceException Fail(string errorCode, string message)
		{
			return new ServiceException(message, errorCode, Guid.NewGuid().ToString("N"), this._endpoint);
		}
	}

	public class DeleteObjectRequest
	{
		public DeleteObjectRequest(string bucketName, string key)
		{
			this.BucketName = bucketName;
			this.Key = key;
		}

		public string BucketName { get; set; }

		public string Key { get; set; }
	}

	public class DeleteObjectResult
	{
	}

	public class InitiateMultipartUploadRequest
	{
		public InitiateMultipartUploadRequest(string bucketName, string key)
		{
			this.BucketName = bucketName;
			this.Key = key;
		}

		public string BucketName { get; set; }

		public string Key { get; set; }
	}

	public class InitiateMultipartUploadResult
	{
		public string UploadId { get; set; }
	}

	public class UploadPartRequest
	{
		public UploadPartRequest(string bucketName, string key, string uploadId)
		{
			this.BucketName = bucketName;
			this.Key = key;
			this.UploadId = uploadId;
			this.PartSize = -1;
		}

		public string BucketName { get; set; }

		public string Key { get; set; }

		public string UploadId { get; set; }

		public Stream InputStream { get; set; }

		public long PartSize { get; set; }

		public int PartNumber { get; set; }
	}

	public class PartETag
	{
		public PartETag(int partNumber, string eTag)
		{
			this.PartNumber = partNumber;
			this.ETag = eTag;
		}

		public int PartNumber { get; set; }

		public string ETag { get; set; }
	}

	public class UploadPartResult
	{
		public PartETag PartETag { get; set; }
	}

	public class CompleteMultipartUploadRequest
	{
		public CompleteMultipartUploadRequest(string bucketName, string key, string uploadId)
		{
			this.BucketName = bucketName;
			this.Key = key;
			this.UploadId = uploadId;
			this.PartETags = new List<PartETag>();
		}

		public string BucketName { get; set; }

		public string Key { get; set; }

		public string UploadId { get; set; }

		public IList<PartETag> PartETags { get; private set; }
	}

	public class CompleteMultipartUploadResult
	{
	}

	public class AbortMultipartUploadRequest
	{
		public AbortMultipartUploadRequest(string bucketName, string key, string uploadId)
		{
			this.BucketName = bucketName;
			this.Key = key;
			this.UploadId = uploadId;
		}

		public string BucketName { get; set; }

		public string Key { get; set; }

		public string UploadId { get; set; }
	}

	public class GetObjectRequest
	{
		public GetObjectRequest(string bucketName, string key)
		{
			this.BucketName = bucketName;
			this.Key = key;
			this.RangeStart = -1;
			this.RangeEnd = -1;
		}

		public string BucketName { get; set; }

		public string Key { get; set; }

		internal long RangeStart { get; private set; }

		internal long RangeEnd { get; private set; }

		/// <summary>Asks for the bytes from start to end, both inclusive.</summary>
		public void SetRange(long start, long end)
		{
			this.RangeStart = start;
			this.RangeEnd = end;
		}
	}

	public class OssObject : IDisposable
	{
		internal OssObject(Stream content)
		{
			this.ResponseStream = content;
		}

		public Stream ResponseStream { get; private set; }

		public void Dispose()
		{
			this.ResponseStream.Dispose();
		}
	}

	public class CopyObjectRequest
	{
		public CopyObjectRequest(string sourceBucketName, string sourceKey, string destinationBucketName, string destinationKey)
		{
			this.SourceBucketName = sourceBucketName;
			this.SourceKey = sourceKey;
			this.DestinationBucketName = destinationBucketName;
			this.DestinationKey = destinationKey;
		}

		public string SourceBucketName { get; set; }

		public string SourceKey { get; set; }

		public string DestinationBucketName { get; set; }

		public string DestinationKey { get; set; }
	}

	public class CopyObjectResult
	{
	}
}
