// Stand-in for the Aliyun OSS SDK's exceptions: a client-side failure, and a failure answered by the
// storage service with its error code, request id and host id.
using System;

namespace Aliyun.OSS.Common
{
	public class ClientException : Exception
	{
		public ClientException(string message) : base(message)
		{
		}
	}

	public class ServiceException : Exception
	{
		public ServiceException(string message, string errorCode, string requestId, string hostId) : base(message)
		{
			this.ErrorCode = errorCode;
			this.RequestId = requestId;
			this.HostId = hostId;
		}

		public string ErrorCode { get; private set; }

		public string RequestId { get; private set; }

		public string HostId { get; private set; }
	}
}
