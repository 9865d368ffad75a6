/*
 * Serializable result of looking up processes for a business object: a list of usable TemplateVer
 * entries, the object's key value, and a result code. TemplateVer ties a process type to a
 * template ID, a template detail ID and a version string. No property has an initializer, so
 * ProcessIdList stays null until a caller assigns it.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Workflow.Models.EnumStatus;

namespace Kingdee.BOS.Workflow.Models.Template
{
	/// <summary>
	/// FindPrcResult
	/// </summary>
	[Serializable]
	public class FindPrcResult 
	{
		/// <summary>
		/// 可以使用的流程列表
		/// </summary>
		public List<TemplateVer> ProcessIdList { get; set; }

		/// <summary>
		/// 业务对象的关键值
		/// </summary>
		public object KeyValue { get; set; }

		/// <summary>
		/// Holds the outcome as a TemplateResultType value.
		/// </summary>
		public TemplateResultType Result { get; set; }
	}

	/// <summary>
	/// 模板与版本分组的对应关系
	/// </summary>
	[Serializable]
	public class TemplateVer
	{
		/// <summary>流程类型</summary>
		public ProcessType ProcessType { get; set; }


		/// <summary>流程ID</summary>
		public long TemplateID { get; set; }


		/// <summary>流程ID_分录ID</summary>
		public long TemplateDetailID { get; set; }


		/// <summary>流程版本VersionID</summary>
		public string VersionID { get; set; }
	}
}
