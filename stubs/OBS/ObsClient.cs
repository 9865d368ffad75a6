// Stand-in for the Huawei Cloud OBS SDK client: object delete, multipart upload from a local file,
// (ranged) download and copy against the local object store; a missing object or upload answers as
// the service would, with an ObsException carrying its status and error code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using OBS.Model;

namespace OBS
{
	public class ObsClient
	{
		private readonly string _endpoint;

		/// <summary>
		/// The access key and secret are ignored; nothing is signed or sent over the network.
		/// </summary>
		public ObsClient(string accessKeyId, string secretAccessKey, string endpoint)
		{
			if (string.IsNullOrEmpty(endpoint))
			{
				throw new ArgumentException("An endpoint is needed.");
			}
			this._endpoint = endpoint;
		}

		public DeleteObjectResponse DeleteObject(DeleteObjectRequest request)
		{
			LocalObjectStore.Delete(request.BucketName, request.ObjectKey);
			return new DeleteObjectResponse();
		}

		public InitiateMultipartUploadResponse InitiateMultipartUpload(InitiateMultipartUploadRequest request)
		{
			// Only checks that the bucket and key are usable; the upload id is not tied to them,
			// whereas the service accepts parts and completion only for the bucket and key the
			// upload was started for.
			LocalObjectStore.ObjectPath(request.BucketName, request.ObjectKey);
			return new InitiateMultipartUploadResponse { UploadId = LocalObjectStore.BeginUpload() };
		}

		/// <summary>Uploads PartSize bytes (fewer at the end of the file) of the local file FilePath from Offset.</summary>
		public UploadPartResponse UploadPart(UploadPartRequest request)
		{
			string etag;
			using (FileStream input = File.OpenRead(request.FilePath))
			{
				input.Seek(request.Offset, SeekOrigin.Begin);
				try
				{
					etag = LocalObjectStore.PutPart(request.UploadId, request.PartNumber, input, request.PartSize);
				}
				catch (InvalidOperationException ex)
				{
					throw this.Fail(HttpStatusCode.NotFound, "NoSuchUpload", ex.Message);
				}
			}
			return new UploadPartResponse { PartNumber = request.PartNumber, ETag = etag };
		}

		public CompleteMultipartUploadResponse CompleteMultipartUpload(CompleteMultipartUploadRequest request)
		{
			try
			{
				LocalObjectStore.CompleteUpload(request.BucketName, request.ObjectKey, request.UploadId, request.PartETags);
			}
			catch (InvalidOperationException ex)
			{
				// Every failure maps to InvalidPart here, even an unknown upload id, for which the
				// service answers 404 NoSuchUpload.
				throw this.Fail(HttpStatusCode.BadRequest, "InvalidPart", ex.Message);
			}
			return new CompleteMultipartUploadResponse();
		}

		public AbortMultipartUploadResponse AbortMultipartUpload(AbortMultipartUploadRequest request)
		{
			LocalObjectStore.AbortUpload(request.UploadId);
			return new AbortMultipartUploadResponse();
		}

		public GetObjectResponse GetObject(GetObjectRequest request)
		{
			if (!LocalObjectStore.Exists(request.BucketName, request.ObjectKey))
			{
				throw this.Fail(HttpStatusCode.NotFound, "NoSuchKey", "The specified key does not exist: " + request.ObjectKey);
			}
			long start = request.ByteRange == null ? -1 : request.ByteRange.Start;
			long end = request.ByteRange == null ? -1 : request.ByteRange.End;
			byte[] data = LocalObjectStore.Read(request.BucketName, request.ObjectKey, start, end);
			return new GetObjectResponse(new MemoryStream(data, false));
		}

		public CopyObjectResponse CopyObject(CopyObjectRequest request)
		{
			if (!LocalObjectStore.Exists(request.SourceBucketName, request.SourceObjectKey))
			{
				throw this.Fail(HttpStatusCode.NotFound, "NoSuchKey", "The specified key does not exist: " + request.SourceObjectKey);
			}
			LocalObjectStore.Copy(request.SourceBucketName, request.SourceObjectKey, request.BucketName, request.ObjectKey);
			return new CopyObjectResponse();
		}

		private ObsException Fail(HttpStatusCode status, string errorCode, string message)
		{
			return new ObsException(message)
			{
				StatusCode = status,
				ErrorCode = errorCode,
				ErrorType = "Sender",
				ErrorMessage = message,
				RequestId = Guid.NewGuid().ToString("N"),
				HostId = this._endpoint
			};
		}
	}

	public class ServiceException : Exception
	{
		public ServiceException(string message) : base(message)
		{
		}

		public HttpStatusCode StatusCode { get; set; }

		public string ErrorCode { get; set; }

		public string ErrorType { get; set; }

		public string ErrorMessage { get; set; }

		public string RequestId { get; set; }
	}

	public class ObsException : ServiceException
	{
		public ObsException(string message) : base(message)
		{
		}

		public string HostId { get; set; }
	}
}
