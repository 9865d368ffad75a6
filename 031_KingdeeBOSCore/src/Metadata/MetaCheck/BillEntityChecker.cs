/*
 * Metadata check rule for the entity layout of a form; it applies to domain model ids 100 and 400.
 * Check returns an empty result for any metadata that is not FormMetadata. Otherwise it runs five
 * independent checks over info.Entrys in a fixed order, appending everything to one result:
 * sequence numbers, header and key-entry counts, entry primary keys, table names and entity keys.
 * Every finding is a warning except entity keys equal to the form id, which are reported together
 * as one error.
 */
using System;
using System.Collections.Generic;

using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.MetaCheck
{
	[Serializable]
	public class BillEntityChecker : IMetaCheckRule
	{
		private List<int> _fitDomainModelIds;

		public BillEntityChecker()
		{
			this._fitDomainModelIds = new List<int>
			{
				100,
				400
			};
		}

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
			this.CheckEntitySeq(businessInfo, form, propertyCheckResult);
			this.CheckKeyEntityCount(businessInfo, form, propertyCheckResult);
			this.CheckEntityPKField(businessInfo, form, propertyCheckResult);
			this.CheckEntityTable(businessInfo, form, propertyCheckResult);
			this.CheckEntityKey(businessInfo, form, propertyCheckResult);
			return propertyCheckResult;
		}

		/// <summary>
		/// Counts HeadEntity instances, and entries whose IsKeyEntry equals 1, in a single pass.
		/// The messages carry an empty property key and name because they concern the form as a
		/// whole.
		/// </summary>
		private void CheckKeyEntityCount(BusinessInfo info, Form form, PropertyCheckResult checkResult)
		{
			List<Entity> list = new List<Entity>();
			List<Entity> keyEntries = new List<Entity>();
			foreach (Entity entity in info.Entrys)
			{
				HeadEntity headEntity = entity as HeadEntity;
				if (headEntity != null)
				{
					list.Add(headEntity);
				}
				else
				{
					EntryEntity entryEntity = entity as EntryEntity;
					if (entryEntity != null && entryEntity.IsKeyEntry == 1)
					{
						keyEntries.Add(entryEntity);
					}
				}
			}
			// Zero headers and more than one header are exclusive warnings. The key-entry count is
			// tested separately, so one form can get a header warning and a key-entry warning.
			if (list.Count == 0)
			{
				string errMsg = ResManager.LoadKDString("单据缺少单据头", "002024030022616", SubSystemType.BOS, new object[0]);
				this.AddWarnMessage(form, info.Elements[0], "", "", errMsg, checkResult);
			}
			else if (list.Count > 1)
			{
				string errMsg = ResManager.LoadKDString("单据不支持配置多个单据头", "002024030022617", SubSystemType.BOS, new object[0]);
				this.AddWarnMessage(form, info.Elements[0], "", "", errMsg, checkResult);
			}
			if (keyEntries.Count > 1)
			{
				string errMsg = ResManager.LoadKDString("关键单据体只能设置一个", "002024030022618", SubSystemType.BOS, new object[0]);
				this.AddWarnMessage(form, info.Elements[0], "", "", errMsg, checkResult);
			}
		}

		private void CheckEntitySeq(BusinessInfo info, Form form, PropertyCheckResult checkResult)
		{
			string text = "Seq";
			string propName = ResManager.LoadKDString("序号", "002022030003004", SubSystemType.BOS, new object[0]);
			List<int> list = new List<int>();
			// Every entity, the header included, is checked. The first entity with a given Seq is
			// recorded, and each later one with the same Seq gets a warning. Seqs 0, 1, 1, 1 give
			// two warnings, on the third and fourth entities.
			foreach (Entity entity in info.Entrys)
			{
				int seq = entity.Seq;
				if (list.Contains(seq))
				{
					string errMsg = ResManager.LoadKDString("单据体顺序号不能相同；序号用于构建单据体的表格别名，不能重复", "002024030022619", SubSystemType.BOS, new object[0]);
					this.AddWarnMessage(form, entity, text, propName, errMsg, checkResult);
				}
				else
				{
					list.Add(seq);
				}
			}
		}

		private void CheckEntityPKField(BusinessInfo info, Form form, PropertyCheckResult checkResult)
		{
			string text = "EntryPkFieldName";
			string propName = ResManager.LoadKDString("分录主键", "002024030022620", SubSystemType.BOS, new object[0]);
			foreach (Entity entity in info.Entrys)
			{
				// Headers are skipped; only the other entities need their own EntryPkFieldName.
				if (!(entity is HeadEntity))
				{
					if (string.IsNullOrWhiteSpace(entity.EntryPkFieldName))
					{
						string errMsg = ResManager.LoadKDString("请设置实体的主键", "002024030022621", SubSystemType.BOS, new object[0]);
						this.AddWarnMessage(form, entity, text, propName, errMsg, checkResult);
					}
					else
					{
						// This comparison ignores case, so an entry key of FID against a form key
						// of fid still warns. This warning and the parent checks below can both
						// fire for the same sub-entry.
						if (StringUtils.EqualsIgnoreCase(entity.EntryPkFieldName, form.PkFieldName))
						{
							string errMsg = ResManager.LoadKDString("实体的主键不能与单据主键相同", "002024030022622", SubSystemType.BOS, new object[0]);
							this.AddWarnMessage(form, entity, text, propName, errMsg, checkResult);
						}
						SubEntryEntity subEntryEntity = entity as SubEntryEntity;
						if (subEntryEntity != null)
						{
							// A sub-entry with no parent is reported against the ParentEntityKey
							// property instead of the primary key property.
							EntryEntity parentEntity = subEntryEntity.ParentEntity;
							if (parentEntity == null)
							{
								string errMsg = ResManager.LoadKDString("子单据体，必须设置其父分录", "002024030022623", SubSystemType.BOS, new object[0]);
								this.AddWarnMessage(form, entity, "ParentEntityKey", ResManager.LoadKDString("父分录", "002024030022624", SubSystemType.BOS, new object[0]), errMsg, checkResult);
							}
							else if (StringUtils.EqualsIgnoreCase(entity.EntryPkFieldName, parentEntity.EntryPkFieldName))
							{
								string errMsg = ResManager.LoadKDString("实体的主键不能与其父分录主键相同", "002024030022625", SubSystemType.BOS, new object[0]);
								this.AddWarnMessage(form, entity, text, propName, errMsg, checkResult);
							}
						}
					}
				}
			}
		}

		private void CheckEntityKey(BusinessInfo info, Form form, PropertyCheckResult checkResult)
		{
			string text = "Key";
			string propName = ResManager.LoadKDString("标识", "002057030008971", SubSystemType.BOS, new object[0]);
			List<string> list = new List<string>();
			string id = form.Id;
			foreach (Entity entity in info.Entrys)
			{
				if (!(entity is HeadEntity))
				{
					string key = entity.Key;
					// Plain == is an ordinal, case-sensitive comparison, unlike the
					// case-insensitive primary key checks above.
					if (key == id)
					{
						list.Add(string.Format("{0}({1})", entity.Name, entity.Key));
					}
				}
			}
			// All clashing entities go into one Error: the localized message, a line break, then
			// items such as A(KEY) and B(KEY) joined by a comma and a line break. The row names
			// the first element of info.Elements and is added directly, because AddWarnMessage
			// only writes warnings.
			if (list.Count > 0)
			{
				string sameKeyMessage = ResManager.LoadKDString("单据体标识不能与单据唯一标识相同。", "002024030033209", SubSystemType.BOS, new object[0]);
				sameKeyMessage += "\r\n";
				sameKeyMessage += string.Join(",\r\n", list.ToArray());
				checkResult.Add(sameKeyMessage, form.Id, form.Name.ToString(), info.Elements[0].Key, info.Elements[0].Name.ToString(), text, propName, PropertyCheckResultRow.CheckResultType.Error);
			}
		}

		private void CheckEntityTable(BusinessInfo info, Form form, PropertyCheckResult checkResult)
		{
			string text = "TableName";
			string propName = ResManager.LoadKDString("表名", "002024030022626", SubSystemType.BOS, new object[0]);
			List<string> list = new List<string>();
			foreach (Entity item in info.Entrys)
			{
				// The header is included here. Blank names are never added to the seen list, so
				// several blank entities each get the missing-name warning rather than a duplicate
				// warning. Non-blank names are matched with List.Contains, which is
				// case-sensitive.
				if (string.IsNullOrWhiteSpace(item.TableName))
				{
					string errMsg = ResManager.LoadKDString("实体需要设置表名；否则将不会创建物理表格，不能存储数据", "002024030022627", SubSystemType.BOS, new object[0]);
					this.AddWarnMessage(form, item, text, propName, errMsg, checkResult);
				}
				else if (list.Contains(item.TableName))
				{
					string errMsg = ResManager.LoadKDString("实体的表名不能相同", "002024030022628", SubSystemType.BOS, new object[0]);
					this.AddWarnMessage(form, item, text, propName, errMsg, checkResult);
				}
				else
				{
					list.Add(item.TableName);
				}
			}
		}

		private void AddWarnMessage(Form form, Element el, string propKey, string propName, string errMsg, PropertyCheckResult checkResult)
		{
			checkResult.Add(errMsg, form.Id, form.Name.ToString(), el.Key, el.Name.ToString(), propKey, propName, PropertyCheckResultRow.CheckResultType.Warning);
		}
	}
}
