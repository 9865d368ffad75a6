/*
 * Wraps the business info of an SQL report and exposes its SQL data source's header keywords and
 * detail fields as dictionaries. Both maps are built on first access and cached, so later changes
 * to the metadata are not seen. When the form is not a SysReportForm or has no data source, both
 * maps are empty.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.Framework.Common
{
	/// <summary>
	/// SQL表单信息元素
	/// </summary>
	internal class SqlRptElement
	{
		/// <summary>
		/// 报表源数据
		/// </summary>
		private readonly BusinessInfo RptBusinessInfo;
		private  Dictionary<string, RptKeyWordField> headFieldMap = null;
		private Dictionary<string, RptFilterGridField> entryFieldMap = null;

		/// <summary>
		/// SQL报表元信息
		/// </summary>
		public SqlRptElement(FormMetadata formMetadata)
		{
			// Only form metadata whose ModelTypeSubId is 903 is accepted; anything else, null
			// included, throws.
			if (formMetadata == null || formMetadata.ModelTypeSubId != 903)
				throw new Exception("MetaData is not a SqlRptMetaData");

			RptBusinessInfo = formMetadata.BusinessInfo;
		}

		/// <summary>
		/// 构造方法
		/// </summary>
		/// <param name="rptBusinessInfo"></param>
		public SqlRptElement(BusinessInfo rptBusinessInfo)
		{
			// This constructor does no check, and a null business info just gives empty maps.
			RptBusinessInfo = rptBusinessInfo;
		}

		/// <summary>
		/// 报表窗体
		/// </summary>
		private SysReportForm SysRptForm
		{
			get { return  RptBusinessInfo?.GetForm() as SysReportForm; }
		}

		/// <summary>
		/// SQL数据源信息
		/// </summary>
		private SQLDataSource SqlDataSource
		{
			get
			{
				return SysRptForm?.SQLDataSource;
			}
		}
		/// <summary>
		/// 源数据,报表表头字段信息
		/// </summary>
		public Dictionary<string, RptKeyWordField> HeadFieldMap
		{
			get
			{
				// Built once per instance and reused afterwards; no locking is done here.
				if (headFieldMap == null) headFieldMap = GetHeadFielsList();
				return headFieldMap;
			}
		}


		/// <summary>
		/// 获取表头字段列表
		/// </summary>
		/// <returns></returns>
		private Dictionary<string, RptKeyWordField> GetHeadFielsList()
		{
			var dictionary = new Dictionary<string, RptKeyWordField>();

			SQLDataSource sqlDataSource = SqlDataSource;
			if (sqlDataSource != null && sqlDataSource.KeyWordList != null)
			{
				foreach (RptKeyWordField ruleFields in SqlDataSource.KeyWordList)
				{
					// Entries or keywords that are null are skipped, and a repeated keyword keeps
					// the last entry.
					if(ruleFields == null || ruleFields.KeyWord == null) continue;
					dictionary[ruleFields.KeyWord] = ruleFields;
				}
			}
			return dictionary;
		}

		/// <summary>
		/// 源数据,明细
		/// </summary>
		public Dictionary<string, RptFilterGridField> EntryFieldMap
		{
			get
			{
				if (entryFieldMap == null) entryFieldMap = GetEntityFieldList();
				return entryFieldMap;
			}
		}

		/// <summary>
		/// 获取明细字段
		/// </summary>
		/// <returns></returns>
		private Dictionary<string, RptFilterGridField> GetEntityFieldList()
		{
			var dictionary = new Dictionary<string, RptFilterGridField>();

			SQLDataSource sqlDataSource = SqlDataSource;
			if (sqlDataSource != null && sqlDataSource.FieldList != null)
			{
				foreach (RptFilterGridField reportListField in sqlDataSource.FieldList)
				{
					// Same rule as the header map: null entries are skipped and the last entry
					// with a given field name wins.
					if (reportListField == null || reportListField.FieldName == null) continue;
					dictionary[reportListField.FieldName] = reportListField;
				}
			}
			return dictionary;
		}
	}
}
