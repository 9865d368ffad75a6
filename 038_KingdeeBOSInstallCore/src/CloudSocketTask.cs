/*
 * Shared fields of CloudSocketRequest and CloudSocketResponse, whose constructors set IsRequest to
 * true and false respectively.
 */
using System;

namespace Kingdee.BOS.Install.Core
{
	public class CloudSocketTask
	{
		public string RequestToken { get; set; }

		public bool IsRequest { get; set; }

		public bool IsSend { get; set; }

		public string RequestOper { get; set; }

		public string Source { get; set; }

		public string Msg { get; set; }

		public DateTime CreateTime { get; set; }
	}


}
