/*
 * Blocks saving a barcode print bill when either its source-bill entry collection or its barcode
 * entry collection is missing or empty. During OnAddValidators the operation plug-in registers a
 * nested validator on the bill head. The platform then passes the entities being saved to
 * Validate. Each bill that fails a check gets an Error-level entry, keyed by its Id and showing
 * its bill code.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using System;
namespace IxbeNo.BD.BarCode.App.ServicePlugIn.BarCodePrint
{
	public class Save : AbstractOperationServicePlugIn
	{
		public override void OnPreparePropertys(PreparePropertysEventArgs e)
		{
			base.OnPreparePropertys(e);
		}
		public override void OnAddValidators(AddValidatorsEventArgs e)
		{
			Save.BarCodePrintSaveValidator barCodePrintSaveValidator = new Save.BarCodePrintSaveValidator();
			// EntityKey FBillHead binds the check to the header entity, so each DataEntity
			// reaching Validate is a whole bill whose entry collections can be read as properties.
			barCodePrintSaveValidator.EntityKey = "FBillHead";
			barCodePrintSaveValidator.AlwaysValidate = true;
			e.Validators.Add(barCodePrintSaveValidator);
			base.OnAddValidators(e);
		}
		private class BarCodePrintSaveValidator : AbstractValidator
		{
			public override void Validate(ExtendedDataEntity[] dataEntities, ValidateContext validateContext, Context ctx)
			{
				string billCode = "";
				ExtendedDataEntity[] entities = dataEntities;
				for (int i = 0; i < entities.Length; i++)
				{
					ExtendedDataEntity extendedDataEntity = entities[i];
					// billCode is reassigned for every entity so each error carries the code of
					// the bill it belongs to, not the previous one.
					billCode = Convert.ToString(extendedDataEntity.DataEntity["BILLCODEHEAD"]);
					DynamicObjectCollection dynamicObjectCollection = extendedDataEntity.DataEntity["BD_BARCODEPRINTENTRYBILL"] as DynamicObjectCollection;
					// Null covers both an absent property and a value that is not a collection,
					// because of the as cast. This check and the barcode check below run
					// independently, so a bill with both collections empty gets two errors, codes
					// BarCodePrintService001 and 002.
					if (dynamicObjectCollection == null || dynamicObjectCollection.Count <= 0)
					{
						string message = ResManager.LoadKDString("条码打印的源单明细不允许为空！", "cad6d90e794f41b8", (SubSystemType)16, new object[0]);
						ValidationErrorInfo validationErrorInfo = new ValidationErrorInfo("", extendedDataEntity.DataEntity["Id"].ToString(), extendedDataEntity.DataEntityIndex, extendedDataEntity.RowIndex, "BarCodePrintService001", message, billCode, ErrorLevel.Error);
						validateContext.AddError(extendedDataEntity.DataEntity, validationErrorInfo);
					}
					DynamicObjectCollection barcodeEntries = extendedDataEntity.DataEntity["BD_BARCODEPRINTENTRYBAR"] as DynamicObjectCollection;
					if (barcodeEntries == null || barcodeEntries.Count <= 0)
					{
						string barcodeMessage = ResManager.LoadKDString("条码打印的条码明细不允许为空！", "a3897525f674479e", (SubSystemType)16, new object[0]);
						ValidationErrorInfo barcodeError = new ValidationErrorInfo("", extendedDataEntity.DataEntity["Id"].ToString(), extendedDataEntity.DataEntityIndex, extendedDataEntity.RowIndex, "BarCodePrintService002", barcodeMessage, billCode, ErrorLevel.Error);
						validateContext.AddError(extendedDataEntity.DataEntity, barcodeError);
					}
				}
			}
		}
	}
}
