/*
 * Wraps a calculation batch DynamicObject and exposes its fields as typed properties, each getter
 * converting the stored value and each setter writing straight back to the same object. The
 * calculation parameters are held twice: as JSON text in the CALPARAM field and as a cached
 * OutStockAcctgParameters object. The two SetCalParameter overloads are the members here that
 * update both together.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core.Object.Acctg;
using IxbeNo.FIN.Core.Parameters;
using Newtonsoft.Json;
using System;

namespace IxbeNo.FIN.Core
{
	/// <summary>
	/// 核算批次实体，可以用于核算算法处理，页面参数等
	/// </summary>
	public class CalSeqEntity
	{
		private OutStockAcctgParameters _acctgParameter;
		/// <summary>
		/// CalSeqObject must be assigned before SetCalParameter, because CalParamString reads
		/// CALPARAM from it to build the cached parameter object.
		/// </summary>
		public CalSeqEntity(DynamicObject CalSeqObject)
		{
			this.CalSeqObject = CalSeqObject;
			this.SetCalParameter(this.CalParamString);
		}
		public DynamicObject CalSeqObject { get; private set; }
		public OutStockAcctgParameters AcctgParameter
		{
			get
			{
				// Falls back to a new default instance when nothing was parsed, for example when
				// deserialization returned null.
				if (this._acctgParameter == null)
				{
					this._acctgParameter = new OutStockAcctgParameters();
				}
				return this._acctgParameter;
			}
		}
		public static string ParamToString(OutStockAcctgParameters acctgParameters)
		{
			return JsonConvert.SerializeObject(acctgParameters);
		}
		public static OutStockAcctgParameters StringParamToObject(string paramString)
		{
			// Parses the text twice when needed: first as CostCalParameters, which is returned
			// only if its CostCal flag is true; otherwise the text is parsed again as the base
			// OutStockAcctgParameters, so a payload with CostCal false or absent loses any
			// CostCalParameters-only fields.
			var nCosting = JsonConvert.DeserializeObject<CostCalParameters>(paramString);
			if (nCosting != null && nCosting.CostCal)
			{
				return nCosting;
			}
			else
			{
				return JsonConvert.DeserializeObject<OutStockAcctgParameters>(paramString);
			}

		}
		public void SetCalParameter(OutStockAcctgParameters acctgParameters)
		{
			// Changes made later to the object returned by AcctgParameter do not reach CALPARAM
			// until SetCalParameter is called again.
			this.CalParamString = ParamToString(acctgParameters);
			this._acctgParameter = acctgParameters;
		}
		public void SetCalParameter(string acctgParamString)
		{
			this._acctgParameter = StringParamToObject(acctgParamString);
			this.CalParamString = acctgParamString;
		}
		public long Id
		{
			get => Convert.ToInt64(this.CalSeqObject["Id"]);
			set => this.CalSeqObject["Id"] = value;
		}
		public long AcctgId
		{
			get => Convert.ToInt64(this.CalSeqObject["AcctgId_Id"]);
			set => this.CalSeqObject["AcctgId_Id"] = value;
		}
		public int CalSeq
		{
			get => Convert.ToInt32(this.CalSeqObject["CalSeq"]);
			set => this.CalSeqObject["CalSeq"] = value;
		}
		public DateTime TaskCreateTime
		{
			get => Convert.ToDateTime(this.CalSeqObject["TASKCREATETIME"]);
			set => this.CalSeqObject["TASKCREATETIME"] = value;
		}
		public string TaskStatus
		{
			get => Convert.ToString(this.CalSeqObject["TASKSTATUS"]);
			set => this.CalSeqObject["TASKSTATUS"] = value;
		}
		public decimal CalProgress
		{
			get => Convert.ToDecimal(this.CalSeqObject["CALPROGRESS"]);
			set => this.CalSeqObject["CALPROGRESS"] = value;
		}
		public string CalDescription
		{
			get => Convert.ToString(this.CalSeqObject["CALDESCRIPTION"]);
			set => this.CalSeqObject["CALDESCRIPTION"] = value;
		}
		public decimal CalTimeSpan
		{
			get => Convert.ToDecimal(this.CalSeqObject["CALTIMESPAN"]);
			set => this.CalSeqObject["CALTIMESPAN"] = value;
		}
		public long TaskUserId
		{
			get => Convert.ToInt64(this.CalSeqObject["TASKUSERID_Id"]);
			set => this.CalSeqObject["TASKUSERID_Id"] = value;
		}
		public string CalParamString
		{
			get => Convert.ToString(this.CalSeqObject["CALPARAM"]);
			set => this.CalSeqObject["CALPARAM"] = value;
		}
		public int CalResCount
		{
			get => Convert.ToInt32(this.CalSeqObject["CALRESCOUNT"]);
			set => this.CalSeqObject["CALRESCOUNT"] = value;
		}
	}
}
