// Stand-in for the Tencent Cloud COS SDK's request and result types: object requests name a bucket
// and key; a result tells its HTTP status.
using System.IO;
using COSXML.Common;
using COSXML.Model.Tag;

namespace COSXML.Model
{
	/// <summary>
	/// Requests only carry values for CosXmlServer: a byte range stays at -1 on both ends until
	/// SetRange, which the store reads as the whole object, and a copy's metadata directive
	/// defaults to COPY and is not read by CosXmlServer.CopyObject.
	/// </summary>
	public abstract class CosResult
	{
		public int httpCode;

		public string httpMessage;

		public virtual string GetResultInfo()
		{
			return this.httpCode + " " + this.httpMessage;
		}
	}
}

namespace COSXML.Model.Tag
{
	public class CopySourceStruct
	{
		public CopySourceStruct(string appid, string bucket, string region, string key)
		{
			this.Appid = appid;
			this.Bucket = bucket;
			this.Region = region;
			this.Key = key;
		}

		internal string Appid { get; private set; }

		internal string Bucket { get; private set; }

		internal string Region { get; private set; }

		internal string Key { get; private set; }
	}
}

namespace COSXML.Model.Object
{
	public abstract class ObjectRequest
	{
		protected ObjectRequest(string bucket, string key)
		{
			this.Bucket = bucket;
			this.Key = key;
		}

		public string Bucket { get; private set; }

		public string Key { get; private set; }
	}

	public class DeleteObjectRequest : ObjectRequest
	{
		public DeleteObjectRequest(string bucket, string key) : base(bucket, key)
		{
		}
	}

	public class DeleteObjectResult : CosResult
	{
	}

	public class PutObjectRequest : ObjectRequest
	{
		public PutObjectRequest(string bucket, string key, Stream stream, long offset, long length) : base(bucket, key)
		{
			this.Stream = stream;
			this.Offset = offset;
			this.Length = length;
		}

		internal Stream Stream { get; private set; }

		internal long Offset { get; private set; }

		internal long Length { get; private set; }
	}

	public class PutObjectResult : CosResult
	{
	}

	public class GetObjectBytesRequest : ObjectRequest
	{
		public GetObjectBytesRequest(string bucket, string key) : base(bucket, key)
		{
			this.RangeStart = -1;
			this.RangeEnd = -1;
		}

		internal long RangeStart { get; private set; }

		internal long RangeEnd { get; private set; }

		/// <summary>Asks for the bytes from start to end, both inclusive.</summary>
		public void SetRange(long start, long end)
		{
			this.RangeStart = start;
			this.RangeEnd = end;
		}
	}

	public class GetObjectBytesResult : CosResult
	{
		public byte[] content;
	}

	public class CopyObjectRequest : ObjectRequest
	{
		public CopyObjectRequest(string bucket, string key) : base(bucket, key)
		{
		}

		internal CopySourceStruct CopySource { get; private set; }

		internal CosMetaDataDirective MetaDataDirective { get; private set; }

		public void SetCopySource(CopySourceStruct copySource)
		{
			this.CopySource = copySource;
		}

		public void SetCopyMetaDataDirective(CosMetaDataDirective directive)
		{
			this.MetaDataDirective = directive;
		}
	}

	public class CopyObjectResult : CosResult
	{
	}
}
