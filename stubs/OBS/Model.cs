// Stand-in for the Huawei Cloud OBS SDK's request and response types: requests name a bucket and an
// object key; a ranged download names its first and last byte.
using System;
using System.Collections.Generic;
using System.IO;

namespace OBS.Model
{
	public class ByteRange
	{
		public ByteRange(long start, long end)
		{
			this.Start = start;
			this.End = end;
		}

		public long Start { get; set; }

		public long End { get; set; }
	}

	public class DeleteObjectRequest
	{
		public string BucketName { get; set; }

		public string ObjectKey { get; set; }
	}

	public class DeleteObjectResponse
	{
	}

	public class InitiateMultipartUploadRequest
	{
		public string BucketName { get; set; }

		public string ObjectKey { get; set; }
	}

	public class InitiateMultipartUploadResponse
	{
		public string UploadId { get; set; }
	}

	public class UploadPartRequest
	{
		public string BucketName { get; set; }

		public string ObjectKey { get; set; }

		public string UploadId { get; set; }

		public int PartNumber { get; set; }

		public long PartSize { get; set; }

		public long Offset { get; set; }

		public string FilePath { get; set; }
	}

	public class UploadPartResponse
	{
		public int PartNumber { get; set; }

		public string ETag { get; set; }
	}

	public class CompleteMultipartUploadRequest
	{
		private readonly List<KeyValuePair<int, string>> _partETags = new List<KeyValuePair<int, string>>();

		public string BucketName { get; set; }

		public string ObjectKey { get; set; }

		public string UploadId { get; set; }

		internal IList<KeyValuePair<int, string>> PartETags
		{
			get { return this._partETags; }
		}

		public void AddPartETags(IEnumerable<UploadPartResponse> parts)
		{
			foreach (UploadPartResponse part in parts)
			{
				this._partETags.Add(new KeyValuePair<int, string>(part.PartNumber, part.ETag));
			}
		}
	}

	public class CompleteMultipartUploadResponse
	{
	}

	public class AbortMultipartUploadRequest
	{
		public string BucketName { get; set; }

		public string ObjectKey { get; set; }

		public string UploadId { get; set; }
	}

	public class AbortMultipartUploadResponse
	{
	}

	public class GetObjectRequest
	{
		public string BucketName { get; set; }

		public string ObjectKey { get; set; }

		public ByteRange ByteRange { get; set; }
	}

	public class GetObjectResponse : IDisposable
	{
		internal GetObjectResponse(Stream output)
		{
			this.OutputStream = output;
		}

		public Stream OutputStream { get; private set; }

		public void Dispose()
		{
			this.OutputStream.Dispose();
		}
	}

	public class CopyObjectRequest
	{
		public string SourceBucketName { get; set; }

		public string SourceObjectKey { get; set; }

		public string BucketName { get; set; }

		public string ObjectKey { get; set; }
	}

	public class CopyObjectResponse
	{
	}
}
