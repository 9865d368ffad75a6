/*
 * Metadata check rule for base data forms under type control; it applies only to domain model id
 * 400. Check returns an empty result for any metadata that is not FormMetadata, and also for a
 * form whose IsBaseDataTypeControl is false. Otherwise it runs the master key, creation
 * organisation and use organisation checks in that order, all appending to one
 * PropertyCheckResult, so every problem is reported together. Each message names the form and the
 * first element of info.Elements.
 */
using System;
using System.Collections.Generic;

using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Core.Metadata.MetaCheck
{
	[Serializable]
	public class BaseDataMuliOrgChecker : IMetaCheckRule
	{
		private List<int> _fitDomainModelIds;

		public BaseDataMuliOrgChecker()
		{
			this._fitDomainModelIds = new List<int>
			{
				400
			};
		}

		/// <summary>
		/// Returns the list instance itself, so a caller that changes it changes the domains this
		/// checker reports.
		/// </summary>
		public List<int> FitDomainModelIds
		{
			get
			{
				return this._fitDomainModelIds;
			}
		}

		public PropertyCheckResult Check(AbstractBusinessMetadata meta, DomainModel domainModel, ISV isv)
		{
			PropertyCheckResult propertyCheckResult = new PropertyCheckResult();
			FormMetadata formMetadata = meta as FormMetadata;
			if (formMetadata == null)
			{
				return propertyCheckResult;
			}
			BusinessInfo businessInfo = formMetadata.BusinessInfo;
			Form form = businessInfo.GetForm();
			this.CheckBDTypeControl(businessInfo, form, propertyCheckResult);
			return propertyCheckResult;
		}

		private void CheckBDTypeControl(BusinessInfo info, Form form, PropertyCheckResult checkResult)
		{
			if (!form.IsBaseDataTypeControl)
			{
				return;
			}
			this.CheckMasterId(info, form, checkResult);
			this.CheckCreateOrg(info, form, checkResult);
			this.CheckUseOrg(info, form, checkResult);
			this.CheckAllocateTable(info, form, checkResult);
		}

		private void CheckMasterId(BusinessInfo info, Form form, PropertyCheckResult checkResult)
		{
			// A null, empty or whitespace MasterPKFieldName is reported as an Error, not a
			// Warning.
			if (string.IsNullOrWhiteSpace(form.MasterPKFieldName))
			{
				string text = ResManager.LoadKDString("受控基础资料，必须配置唯一识别字段名", "002024030021597", SubSystemType.BOS, new object[0]);
				this.AddErrorMessage(form, info.Elements[0], "MasterPKFieldName", ResManager.LoadKDString("唯一识别字段名", "002024030021598", SubSystemType.BOS, new object[0]), text, checkResult);
			}
		}

		private void CheckCreateOrg(BusinessInfo info, Form form, PropertyCheckResult checkResult)
		{
			string text = "CreateOrgFieldKey";
			string arg = ResManager.LoadKDString("创建组织", "002024030022614", SubSystemType.BOS, new object[0]);
			string createOrgFieldKey = form.CreateOrgFieldKey;
			// The as-cast yields null both when no field has this key and when the key names a
			// field that is not an OrgField, so both cases get the missing-field error. The return
			// stops the header test below from dereferencing null.
			OrgField orgField = info.GetField(createOrgFieldKey) as OrgField;
			if (orgField == null)
			{
				string createOrgMessage = ResManager.LoadKDString("受控基础资料，必须配置创建组织字段", "002024030021599", SubSystemType.BOS, new object[0]);
				this.AddErrorMessage(form, info.Elements[0], text, arg, createOrgMessage, checkResult);
				return;
			}
			if (!(orgField.Entity is HeadEntity))
			{
				string createOrgMessage = ResManager.LoadKDString("请选择单据头上的组织字段为创建组织", "002024030021600", SubSystemType.BOS, new object[0]);
				this.AddWarnMessage(form, info.Elements[0], text, arg, createOrgMessage, checkResult);
			}
		}

		private void CheckUseOrg(BusinessInfo info, Form form, PropertyCheckResult checkResult)
		{
			string text = "UseOrgFieldKey";
			string arg = ResManager.LoadKDString("使用组织", "002024030022615", SubSystemType.BOS, new object[0]);
			string useOrgFieldKey = form.UseOrgFieldKey;
			// Unlike the creation organisation check, any field type is accepted here. Only a
			// missing field is an error, and a field that is not on the header is a warning.
			Field field = info.GetField(useOrgFieldKey);
			if (field == null)
			{
				string useOrgMessage = ResManager.LoadKDString("受控基础资料，必须配置使用组织字段", "002024030021601", SubSystemType.BOS, new object[0]);
				this.AddErrorMessage(form, info.Elements[0], text, arg, useOrgMessage, checkResult);
				return;
			}
			if (!(field.Entity is HeadEntity))
			{
				string useOrgMessage = ResManager.LoadKDString("请选择单据头上的组织字段为使用组织字段", "002024030021602", SubSystemType.BOS, new object[0]);
				this.AddWarnMessage(form, info.Elements[0], text, arg, useOrgMessage, checkResult);
			}
		}

		private void CheckAllocateTable(BusinessInfo info, Form form, PropertyCheckResult checkResult)
		{
		}

		private void AddWarnMessage(Form form, Element el, string propKey, string propName, string errMsg, PropertyCheckResult checkResult)
		{
			checkResult.Add(errMsg, form.Id, form.Name.ToString(), el.Key, el.Name.ToString(), propKey, propName, PropertyCheckResultRow.CheckResultType.Warning);
		}

		/// <summary>
		/// Identical to AddWarnMessage except that the row's severity is Error.
		/// </summary>
		private void AddErrorMessage(Form form, Element el, string propKey, string propName, string errMsg, PropertyCheckResult checkResult)
		{
			checkResult.Add(errMsg, form.Id, form.Name.ToString(), el.Key, el.Name.ToString(), propKey, propName, PropertyCheckResultRow.CheckResultType.Error);
		}
	}
}
