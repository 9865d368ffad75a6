/*
 * Supports the planning-run wizard's selected-bill grid (SelBillData) in three ways: filling
 * extension fields through the "ExtFieldMaps" form operation, building a SQL filter that limits a
 * row's BOM choice to approved BOMs, and writing the BOM chosen on each row back to its demand
 * bill. GetBomIdFilter works out the BOM use organization from the demand bill's own field,
 * falling back to the row's demand organization. SaveDemandBOMData groups rows by source form and
 * loads and saves each form's bills as a batch. It then writes one operation log entry per changed
 * BOM after all forms are processed.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.ServiceHelper.ENG;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.WizardForm
{
	/// <summary>
	/// 计划运算向导表单插件
	/// </summary>
	public partial class MrpComputeWizardPlugIn : Kingdee.BOS.Core.DynamicForm.PlugIn.WizardForm.AbstractWizardFormPlugIn
	{
		/// <summary>
		/// 加载动态属性
		/// </summary>
		protected virtual void LoadCustPropertyByEFM()
		{
			// Does nothing when there is no view or the wizard form defines no operations at all.
			if (ObjectUtils.IsNullOrEmpty(View) || ListUtils.IsEmpty(View.BusinessInfo.GetForm().FormOperations))
			{
				return;
			}
			// The extension mapping only runs when the form has an operation named "ExtFieldMaps",
			// matched case-insensitively.
			FormOperation fo = View.BusinessInfo.GetForm().FormOperations.Where(w => StringUtils.EqualsIgnoreCase(w.Operation, "ExtFieldMaps")).FirstOrDefault();
			if (ObjectUtils.IsNullOrEmpty(fo))
			{
				return;
			}
			// The option tells the service which entry of the wizard data holds the rows and which
			// row properties carry each row's source form id, bill id and entry id.
			ExtFieldMapOption option = new ExtFieldMapOption();
			option.FormId = "PLN_MRPCALCWIZARD";
			option.EntryKey = "FEntity";
			option.EntryProp = "SelBillData";
			option.OperationNumber = "ExtFieldMaps";
			option.BillFormIdKey = "FRelationFormId";
			option.BillInterIdKey = "FRelationInterId";
			option.BillEntryIdKey = "FRelationEntryId";
			option.Data = this.View.Model.DataObject;
			IOperationResult loadResult = SupplyDemandStateRptServiceHelper.LoadCustPropertyByEFM(this.View.Context, option);
			// The entry grid is refreshed only when the service returns a non-empty function
			// result, so a load that produced nothing leaves the grid alone.
			if (!ObjectUtils.IsNullOrEmpty(loadResult.FuncResult))
			{
				this.View.UpdateView(option.EntryKey);
			}
		}
		/// <summary>
		/// 获取物料的BOM过滤条件
		/// </summary>
		/// <param name="row">当前修改的行</param>
		/// <param name="cancel">是否不允许修改</param>
		/// <returns>返回BOM过滤条件</returns>
		protected virtual string GetBomIdFilter(int row, ref bool cancel)
		{
			// 返回过滤条件
			string filter = string.Empty;
			DynamicObjectCollection list = IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(this.View.Model.DataObject, "SelBillData", (DynamicObjectCollection)null);
			// A row index past the end of the selected-bill rows yields the empty filter.
			if (list.Count <= row)
			{
				return filter;
			}
			DynamicObject selBillData = list[row];
			DynamicObject material = selBillData.GetDynamicValue<DynamicObject>("MaterialId", null);
			if (material == null)
			{
				// 物料为空，则设置BOM为空
				filter = string.Format(" FMATERIALID={0} ", 0);
			}
			else
			{
				// The row's source form type decides which metadata is loaded and so which BOM
				// field and organization field apply.
				string relationFormId = selBillData.GetDynamicValue<string>("RelationFormId_Id", null);
				// 根据【源单类型】获取表单元数据
				FormMetadata relationForm = MetaDataServiceHelper.Load(this.Context, relationFormId, true) as FormMetadata;
				// 根据【源单类型】获取单据体字段
				Field bomField = relationForm.BusinessInfo.GetField("FBomId");
				if (bomField == null)
				{
					// 如果源单没有BOM字段则不处理过滤条件
					return filter;
				}

				// The BOM field is read as a base-data field to reach its organization key and its
				// own filter.
				BaseDataField bomField2 = bomField as BaseDataField;
				// 根据【源单类型】获取BOM使用组织字段
				string orgFieldKey = bomField2.OrgFieldKey;
				// The organization is picked in order: the BOM field's own organization key, then
				// FSupplyOrgId if the source form has one, then the form's main organization
				// field.
				if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(orgFieldKey))
				{
					if (relationForm.BusinessInfo.GetField("FSupplyOrgId") != null)
					{
						orgFieldKey = "FSupplyOrgId";
					}
					else
					{
						orgFieldKey = relationForm.BusinessInfo.MainOrgField.Key;
					}
				}

				// Reads only the chosen organization column from the source bill, aliased as
				// UseOrgId_Id so the lookup below does not depend on the field key.
				QueryBuilderParemeter qb = new QueryBuilderParemeter
				{
					FormId = relationFormId,
					// 根据【源单类型】获取BOM使用组织字段
					SelectItems = SelectorItemInfo.CreateItems(string.Format("{0} AS UseOrgId_Id", orgFieldKey))
				};
				Field useOrgField = relationForm.BusinessInfo.GetField(orgFieldKey);
				// 需求单据ID
				long relationInterId = selBillData.GetDynamicValue<long>("RelationInterId", 0);
				// 需求单据明细内码
				long relationEntryId = selBillData.GetDynamicValue<long>("RelationEntryId", 0);
				// A header-level organization field is filtered by bill id; a field on an entry is
				// filtered by entry id using "EntityKey_EntryPkFieldName", e.g.
				// "FEntity_FEntryID=5001" for entry id 5001.
				if (!StringUtils.EqualsIgnoreCase(useOrgField.EntityKey, "FBillHead"))
				{
					// 不是单据头字段
					string keyName = string.Format("{0}_{1}", useOrgField.EntityKey, useOrgField.Entity.EntryPkFieldName);
					qb.FilterClauseWihtKey = string.Format("{0}={1}", keyName, relationEntryId);
				}
				else
				{
					// 单据头字段
					qb.FilterClauseWihtKey = string.Format("{0}={1}", useOrgField.Entity.EntryPkFieldName, relationInterId);
				}
				// 获取需求单据的BOM使用组织
				DynamicObjectCollection queryResults = QueryServiceHelper.GetDynamicObjectCollection(this.Context, qb, null);
				// BOM使用组织ID
				long bomUseOrgId = 0;
				if (!ListUtils.IsEmpty(queryResults))
				{
					// Only the first returned row is used.
					bomUseOrgId = queryResults.First().GetDynamicValue<long>("UseOrgId_Id", 0);
				}
				// A zero organization, from no result or an empty field, falls back to the row's
				// demand organization.
				if (bomUseOrgId == 0)
				{
					// 如果源单没有BOM使用组织，则取需求组织
					bomUseOrgId = selBillData.GetDynamicValue<long>("DemandOrgId_Id", 0);
				}

				// 获取物料主内码
				long materialId = material.GetDynamicValue<long>("msterID", 0);
				// 获取辅助属性
				long auxPropId = selBillData.GetDynamicValue<long>("AuxPropID_Id", 0);
				// 按照使用组织及物料获取BOM
				List<long> bomIds = BOGaldeRoHelper.GetApprovedBomIdByOrgId(this.View.Context, materialId, bomUseOrgId, auxPropId);
				// With no approved BOMs the filter becomes " FID=0 "; one BOM gives " FID=101 ";
				// BOMs 101 and 205 give " FID IN (101,205) ".
				if (ListUtils.IsEmpty(bomIds))
				{
					filter = string.Format(" FID={0} ", 0);
				}
				else if (bomIds.Count == 1)
				{
					filter = string.Format(" FID={0} ", bomIds[0]);
				}
				else
				{
					filter = string.Format(" FID IN ({0}) ", string.Join(",", bomIds));
				}
				// 如果原字段存在过滤条件，则增加
				if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(bomField2.Filter))
				{
					// The BOM field's own filter is kept and combined with AND, so the result only
					// narrows the field's usual choice.
					filter = StringUtils.JoinFilterString(filter, bomField2.Filter, "AND");
				}
			}
			return filter;
		}
		/// <summary>
		/// 保存需求BOM版本
		/// </summary>
		private void SaveDemandBOMData()
		{
			// Nothing is saved or logged when the wizard has no selected-bill rows.
			DynamicObjectCollection selBillData = IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(this.View.Model.DataObject, "SelBillData", (DynamicObjectCollection)null);
			if (ListUtils.IsEmpty(selBillData))
			{
				return;
			}
			List<string> logMessage = new List<string>();
			// 需求单据{0}的BOM版本由{1}更新为{2}。
			// {0}=需求单据编码，{1}=旧版本编码，{2}=新版本编码
			string tplMsg = ResManager.LoadKDString("需求单据{0}的BOM版本由{1}更新为{2}。", "0151515153522000028190", SubSystemType.MFG, new object[0]);
			// 1、所有的关联业务按表单名称分组
			// 2、循环每个表单，获取此表单的所有的关联业务
			// 3、读取此表单的所有数据
			// 4、循环当前表单的所有数据
			// 5、循环关联业务
			// 5.1、比较BOM版本是否改变，如果改变则修改数据，否则跳过
			// 6、所有改变的数据
			// 6.2、更新此表单的所有数据
			// 1、所有的关联业务按表单名称分组
			List<IGrouping<string, DynamicObject>> groupByRelationFormId = selBillData
				.GroupBy(g => g.GetDynamicValue<string>("RelationFormId_Id", null))
				.ToList();
			// Each source form is handled on its own: one metadata load, one bill load and one
			// batch save per form.
			foreach (IGrouping<string, DynamicObject> formGroup in groupByRelationFormId)
			{
				// 2.1、此表单关联的源单单据内码
				object[] array = formGroup.Select(s => s.GetDynamicValue<object>("RelationInterId", null))
					.Distinct()
					.ToArray();
				// Bill ids are deduplicated so a bill shared by several rows is loaded once.
				if (!ListUtils.IsEmpty(array))
				{
					// 2.2、此表单元数据
					FormMetadata relationMd = MetaDataServiceHelper.Load(this.Context, formGroup.Key, true) as FormMetadata;
					Field bomField = relationMd.BusinessInfo.GetField("FBomId");
					// Forms without an FBomId field are skipped entirely, and their rows produce
					// no log entries.
					if (bomField != null)
					{
						// 3、读取此表单的所有数据
						DynamicObject[] relationData = BusinessDataServiceHelper.Load(this.Context, array, relationMd.BusinessInfo.GetDynamicObjectType());
						if (!ListUtils.IsEmpty(relationData))
						{
							// 4、循环当前表单的所有数据
							// BOM字段标识
							string bomFieldKey = string.Format("{0}_Id", bomField.PropertyName);
							List<DynamicObject> changeData = new List<DynamicObject>();
							// Rows are grouped by bill id read as a string, so each loaded bill
							// can find all of its rows through its string Id below.
							Dictionary<string, IGrouping<string, DynamicObject>> billId2BomIdMap = formGroup.GroupBy(g => g.GetDynamicValue<string>("RelationInterId", null)).ToDictionary(d => d.Key);
							foreach (DynamicObject relationBill in relationData)
							{
								string relationInterId = relationBill.GetDynamicValue<string>("Id", null);
								if (billId2BomIdMap.TryGetValue(relationInterId, out var relBomData))
								{
									// 单据内码相同，表示需要比较指定单据的BOM版本
									// 5、循环关联业务
									bool bomChanged = false;
									// For a header-level BOM field, both branches below break, so
									// only the bill's first row is compared and written.
									foreach (DynamicObject relBomRow in relBomData)
									{
										long newBomId = relBomRow.GetDynamicValue<long>("BomId_Id", 0);
										DynamicObject newBom = relBomRow.GetDynamicValue<DynamicObject>("BomId", null);
										string relationBillNo = relBomRow.GetDynamicValue<string>("RelationBillNo", null);
										string newBomNumber = ObjectUtils.IsNullOrEmpty(newBom) ? ResManager.LoadKDString("空", "015070000015856", SubSystemType.MFG, new object[0]) : newBom.GetDynamicValue<string>("Number", null);
										// The old number defaults to the localized empty text and
										// is replaced only when the bill already had a BOM id
										// above zero.
										string oldBomNumber = ResManager.LoadKDString("空", "015070000015856", SubSystemType.MFG, new object[0]);
										if (bomField.Entity is HeadEntity)
										{
											// 5.1、如果是单据头的BOM字段，比较【BOM版本】是否改变
											long oldBomId = relationBill.GetDynamicValue<long>(bomFieldKey, 0);
											if (oldBomId == newBomId)
											{
												// An unchanged header BOM stops the loop without
												// marking the bill as changed.
												break;
											}
											// BOM版本改变需要更新
											relationBill.SetDynamicObjectItemValue(bomFieldKey, newBomId);
											// 记录旧的BOM版本，用于日志记录
											if (oldBomId > 0)
											{
												DynamicObject oldBom = relationBill.GetDynamicValue<DynamicObject>(bomField.PropertyName, null);
												oldBomNumber = oldBom.GetDynamicValue<string>("Number", null);
											}
											string mes = string.Format(tplMsg, relationBillNo, oldBomNumber, newBomNumber);
											logMessage.Add(mes);
											bomChanged = true;
											break;
										}
										if (bomField.Entity is EntryEntity)
										{
											// The entry row is found by comparing its Id and the
											// row's RelationEntryId as strings; a missing entry
											// row is skipped silently.
											string entryId = relBomRow.GetDynamicValue<string>("RelationEntryId", null);
											DynamicObjectCollection entryData = relationBill.GetDynamicValue<DynamicObjectCollection>(bomField.Entity.EntryName, null);
											DynamicObject entryRow = entryData.Where(w => w.GetDynamicValue<string>("Id", null) == entryId).FirstOrDefault();
											if (entryRow != null)
											{
												// 5.2、如果是单据分录的BOM字段，比较【BOM版本】是否改变
												long oldBomId2 = entryRow.GetDynamicValue<long>(bomFieldKey, 0);
												if (oldBomId2 != newBomId)
												{
													// BOM版本改变需要更新
													entryRow.SetDynamicObjectItemValue(bomFieldKey, newBomId);
													// 单据编码增加行号
													relationBillNo += string.Format("-{0}", relBomRow.GetDynamicValue<string>("RelationSeqNo", null));
													// 记录旧的BOM版本，用于日志记录
													if (oldBomId2 > 0)
													{
														DynamicObject oldBom2 = entryRow.GetDynamicValue<DynamicObject>(bomField.PropertyName, null);
														oldBomNumber = oldBom2.GetDynamicValue<string>("Number", null);
													}
													string mes2 = string.Format(tplMsg, relationBillNo, oldBomNumber, newBomNumber);
													logMessage.Add(mes2);
													bomChanged = true;
												}
											}
										}
									}
									// A bill is saved once even when several of its entry rows
									// changed, because bomChanged collects all changes for that
									// bill.
									if (bomChanged)
									{
										// 此单据已修改
										changeData.Add(relationBill);
									}
								}
							}

							// 6、所有改变的数据，保存需求单据的BOM版本
							if (!ListUtils.IsEmpty(changeData))
							{
								DynamicObject[] _data3 = changeData.ToArray();
								// Reference objects of the changed bills are loaded from their
								// current values before saving, with the final argument passed as
								// false.
								DBServiceHelper.LoadReferenceObject(this.Context, _data3, relationMd.BusinessInfo.GetDynamicObjectType(), false);
								OperateOption option = OperateOption.Create();
								// Warnings are ignored so that only errors can stop the save.
								OperateOptionUtils.SetIgnoreWarning(option, true);
								IOperationResult saveRes = BusinessDataServiceHelper.Save(this.Context, relationMd.BusinessInfo, _data3, option, "");
								// A failed save with no operation messages and no validation
								// errors throws nothing, and the loop moves on to the next form.
								if (!saveRes.IsSuccess)
								{
									StringBuilder sBMessage = new StringBuilder();
									if (!ListUtils.IsEmpty(saveRes.OperateResult))
									{
										foreach (OperateResult orr in saveRes.OperateResult)
										{
											sBMessage.AppendLine(orr.Message);
										}
									}
									if (!ListUtils.IsEmpty(saveRes.ValidationErrors))
									{
										foreach (ValidationErrorInfo vei in saveRes.ValidationErrors)
										{
											sBMessage.AppendLine(vei.Message);
										}
									}
									if (sBMessage.Length > 0)
									{
										// The exception ends the whole method, so forms not yet
										// processed are not saved and no log entries are written,
										// including those for forms already saved.
										throw new KDBusinessException("", sBMessage.ToString());
									}
								}
							}
						}
					}
				}
			}

			// 7、记录单据BOM修改操作日志
			if (!ListUtils.IsEmpty(logMessage))
			{
				// Each collected message becomes its own log entry under the wizard's form id and
				// the view's subsystem.
				List<LogObject> _logObjects = new List<LogObject>();
				foreach (string logText in logMessage)
				{
					LogObject log = new LogObject
					{
						Description = logText,
						Environment = OperatingEnvironment.Web,
						// 修改BOM版本
						OperateName = ResManager.LoadKDString("修改BOM版本", "0151515153522000028191", SubSystemType.MFG, new object[0]),
						ObjectTypeId = "PLN_MRPCALCWIZARD",
						SubSystemId = View.Model.SubSytemId
					};
					_logObjects.Add(log);
				}
				// All log entries are written in one batch call after every form has been saved.
				LogServiceHelper.BatchWriteLog(this.Context, _logObjects);
			}
		}
	}
}
