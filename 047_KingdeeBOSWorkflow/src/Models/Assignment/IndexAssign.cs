/*
 * Gives read-only access to one row of assignment index data by reading each column of the wrapped
 * DynamicObject under its upper-case column key. Every getter casts the stored value directly and
 * does no conversion. A null stored under FSENDERID or FCREATETIME therefore throws on read,
 * because those casts are to value types. The string getters pass a null through unchanged.
 */
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Workflow.Models.Assignment
{
	public class IndexAssign : DynamicObjectView4Model
	{
		public string Id
		{
			get
			{
				return (string)base.DataEntity["FASSIGNID"];
			}
		}

		public string FTitle
		{
			get
			{
				return (string)base.DataEntity["FTITLE"];
			}
		}

		public string FContent
		{
			get
			{
				return (string)base.DataEntity["FCONTENT"];
			}
		}

		public int FSenderId
		{
			get
			{
				return (int)base.DataEntity["FSENDERID"];
			}
		}

		public string FSenderName
		{
			get
			{
				return (string)base.DataEntity["FSENDERNAME"];
			}
		}

		public DateTime FCreateTime
		{
			get
			{
				return (DateTime)base.DataEntity["FCREATETIME"];
			}
		}

		public string FNumber
		{
			get
			{
				return (string)base.DataEntity["FNUMBER"];
			}
		}

		public string FProcdefId
		{
			get
			{
				return (string)base.DataEntity["FPROCDEFID"];
			}
		}

		public string FProcdefName
		{
			get
			{
				return (string)base.DataEntity["FPROCDEFNAME"];
			}
		}

		public string FBillName
		{
			get
			{
				return (string)base.DataEntity["FBILLNAME"];
			}
		}

		public string FPreResultName
		{
			get
			{
				return (string)base.DataEntity["FPRERESULTNAME"];
			}
		}

		public string FPredisposition
		{
			get
			{
				return (string)base.DataEntity["FPREDISPOSITION"];
			}
		}

		public string FResultName
		{
			get
			{
				return (string)base.DataEntity["FRESULTNAME"];
			}
		}

		/// <summary>
		/// Only wraps the given object and does no checks on it, so a row that lacks a key fails
		/// only when that property is read.
		/// </summary>
		public IndexAssign(DynamicObject obj) : base(obj)
		{
		}
	}
}
