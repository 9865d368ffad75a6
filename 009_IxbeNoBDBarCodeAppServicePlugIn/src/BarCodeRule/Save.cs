/*
 * Validates barcode rule bills before save through a header-level validator that OnAddValidators
 * attaches. For each rule, Validate requires at least one entry flagged as a coding element. Among
 * those flagged entries, at most one may reference a flow-type property (FlowYear, FlowMonth,
 * FlowDate or FlowNo). Validate also warns when the rule has no applicable business object rows.
 * It rejects the save when any checked business object is already checked on another rule, which
 * GetDefFormForRule finds with a database query.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
namespace IxbeNo.BD.BarCode.App.ServicePlugIn.BarCodeRule
{
	public class Save : AbstractOperationServicePlugIn
	{
		public override void OnPreparePropertys(PreparePropertysEventArgs e)
		{
			// These field keys are loaded into the data entities handed to the validator, so
			// properties such as Number and the barcode property reference are present when
			// Validate reads them.
			e.FieldKeys.Add("FNumber");
			e.FieldKeys.Add("FCodeBy");
			e.FieldKeys.Add("FBarPropertyId");
		}
		public override void OnAddValidators(AddValidatorsEventArgs e)
		{
			Save.BarCodeRuleSaveValidator barCodeRuleSaveValidator = new Save.BarCodeRuleSaveValidator();
			barCodeRuleSaveValidator.EntityKey = "FBillHead";
			barCodeRuleSaveValidator.AlwaysValidate = true;
			e.Validators.Add(barCodeRuleSaveValidator);
		}
		private class BarCodeRuleSaveValidator : AbstractValidator
		{
			public override void Validate(ExtendedDataEntity[] dataEntities, ValidateContext validateContext, Context ctx)
			{
				string ruleNumber = "";
				ExtendedDataEntity[] entities = dataEntities;
				for (int i = 0; i < entities.Length; i++)
				{
					ExtendedDataEntity extendedDataEntity = entities[i];
					ruleNumber = Convert.ToString(extendedDataEntity.DataEntity["Number"]);
					// CodeItem is compared case-insensitively with the string "True", so a boolean
					// true, whose ToString gives "True", counts as a coding element.
					List<DynamicObject> codeItems = (from p in ((DynamicObjectCollection)extendedDataEntity.DataEntity["BD_BARCODERULEENTRY"])
					where StringUtils.EqualsIgnoreCase(p["CodeItem"].ToString(), "True")
					select p).ToList<DynamicObject>();
					if (codeItems == null || codeItems.Count <= 0)
					{
						ValidationErrorInfo validationErrorInfo = new ValidationErrorInfo("", extendedDataEntity.DataEntity["Id"].ToString(), extendedDataEntity.DataEntityIndex, extendedDataEntity.RowIndex, "BarCodeRuleService001", ResManager.LoadKDString("条码编码规则至少设置一个参与编码元素！", "0011020000003148", (SubSystemType)3, new object[0]), ruleNumber, ErrorLevel.Error);
						validateContext.AddError(extendedDataEntity.DataEntity, validationErrorInfo);
					}
					else
					{
						// Rows whose BarCodePropertyId_Id is 0 are dropped before the referenced
						// property object is dereferenced. Example: two coded entries typed
						// FlowYear and FlowNo give a count of 2 and raise error 002. One FlowDate
						// entry plus a non-flow entry gives 1 and passes.
						List<DynamicObject> flowItems = (from p in codeItems
						where Convert.ToInt32(p["BarCodePropertyId_Id"]) != 0 && (StringUtils.EqualsIgnoreCase(Convert.ToString(((DynamicObject)p["BarCodePropertyId"])["Type"]), "FlowYear") || StringUtils.EqualsIgnoreCase(Convert.ToString(((DynamicObject)p["BarCodePropertyId"])["Type"]), "FlowMonth") || StringUtils.EqualsIgnoreCase(Convert.ToString(((DynamicObject)p["BarCodePropertyId"])["Type"]), "FlowDate") || StringUtils.EqualsIgnoreCase(Convert.ToString(((DynamicObject)p["BarCodePropertyId"])["Type"]), "FlowNo"))
						select p).ToList<DynamicObject>();
						if (flowItems != null && flowItems.Count() > 1)
						{
							ValidationErrorInfo flowItemsError = new ValidationErrorInfo("", Convert.ToString(extendedDataEntity.DataEntity["Id"]), extendedDataEntity.DataEntityIndex, extendedDataEntity.RowIndex, "BarCodeRuleService002", ResManager.LoadKDString("条码编码规则至多设置一个参与编码的流水号！", "0011020000003149", (SubSystemType)3, new object[0]), ruleNumber, ErrorLevel.Error);
							validateContext.AddError(extendedDataEntity.DataEntity, flowItemsError);
						}
					}
					DynamicObjectCollection dynamicObjectCollection = extendedDataEntity.DataEntity["BD_BARCODERULEENTRYToBill"] as DynamicObjectCollection;
					if (dynamicObjectCollection == null || dynamicObjectCollection.Count <= 0)
					{
						// This is the only check reported at ErrorLevel.Warning. The other three
						// use ErrorLevel.Error.
						ValidationErrorInfo noTargetWarning = new ValidationErrorInfo("", Convert.ToString(extendedDataEntity.DataEntity["Id"]), extendedDataEntity.DataEntityIndex, extendedDataEntity.RowIndex, "BarCodeRuleService003", ResManager.LoadKDString("条码规则没有设置适用业务对象！", "0011020000003146", (SubSystemType)3, new object[0]), ruleNumber, ErrorLevel.Warning);
						validateContext.AddError(extendedDataEntity.DataEntity, noTargetWarning);
					}
					// Collects the form id (BillId_Id) of every applicable-object row whose
					// IsCheck reads "True". Duplicates are kept here and removed when the query
					// parameter is built.
					List<string> checkedFormIds = (from p in dynamicObjectCollection
					where StringUtils.EqualsIgnoreCase(Convert.ToString(p["IsCheck"]), "True")
					select Convert.ToString(p["BillId_Id"])).ToList<string>();
					if (checkedFormIds.Count() > 0)
					{
						// Passing the current rule's Id lets the query exclude this rule's own
						// rows, so re-saving an existing rule does not conflict with itself.
						List<string> nameFormIds = this.GetDefFormForRule(ctx, checkedFormIds, extendedDataEntity.DataEntity["Id"]);
						if (nameFormIds != null && nameFormIds.Count() > 0)
						{
							ValidationErrorInfo defaultFormError = new ValidationErrorInfo("", Convert.ToString(extendedDataEntity.DataEntity["Id"]), extendedDataEntity.DataEntityIndex, extendedDataEntity.RowIndex, "BarCodeRuleService004", ResManager.LoadKDString("适用业务对象中存在已经设置了默认规则的单据,请修改后保存！", "0011020000003147", (SubSystemType)3, new object[0]), ruleNumber, ErrorLevel.Error);
							validateContext.AddError(extendedDataEntity.DataEntity, defaultFormError);
						}
					}
				}
			}
			/// <summary>
			/// Returns the distinct form ids from lFormIds that are checked (FISCHECK = '1') on
			/// some rule with FFORBIDSTATUS 'A' and FDOCUMENTSTATUS other than 'Z', excluding the
			/// rule whose FID is oId.
			/// </summary>
			public List<string> GetDefFormForRule(Context ctx, List<string> lFormIds, object oId)
			{
				List<string> formIds = new List<string>();
				// When oId is null the exclusion clause is left out and every matching rule
				// counts. Otherwise oId is converted to an integer and appended as T.FID <> value.
				// The ids arrive as one parameter that fn_StrSplit splits on commas and joins on
				// FID.
				string sql = string.Format(" SELECT DISTINCT TB.FBILLID AS FFORMID FROM T_BD_BARCODERULEToBill TB\r\n                            INNER JOIN T_BD_BARCODERULE T ON TB.FID = T.FID\r\n                            INNER JOIN table(fn_StrSplit(@FBILLID,',',2)) T1 ON TB.FBILLID = T1.FID\r\n                            WHERE FFORBIDSTATUS = 'A' AND FDOCUMENTSTATUS != 'Z' AND TB.FISCHECK = '1' {0} ", (oId == null) ? "" : ("AND T.FID <> " + Convert.ToInt32(oId)));
				List<SqlParam> sqlParams = new List<SqlParam>();
				// lFormIds is de-duplicated before being bound as the single array parameter
				// @FBILLID.
				sqlParams.Add(new SqlParam("@FBILLID", (KDDbType)16, lFormIds.Distinct<string>().ToArray<string>()));
				// The reader is disposed by the using block even if reading throws. DISTINCT in
				// the SQL keeps each returned form id unique.
				using (IDataReader dataReader = DBUtils.ExecuteReader(ctx, sql, sqlParams))
				{
					while (dataReader.Read())
					{
						formIds.Add(Convert.ToString(dataReader["FFORMID"]));
					}
				}
				return formIds;
			}
		}
	}
}
