/*
 * Describes one conversion request: the source number and id, a conversion type string, and the
 * source and target form ids.
 */
using Kingdee.BOS;
using System;
namespace IxbeNo.FIN.Core.Object.CN
{
	public class fConvertInfo
	{
		public string fSrcNumber
		{
			get;
			set;
		}

		public long fSrcId
		{
			get;
			set;
		}

		public string fConvertType
		{
			get;
			set;
		}

		public string FSourceFormId
		{
			get;
			set;
		}

		public string FTargetFormId
		{
			get;
			set;
		}
	}
}
