/*
 * When the production parameter FIsStockQtyValidate is on, checks the entry rows of each bill in
 * the "Entity" collection. A row fails when its actual issue quantity is non-zero but its main
 * stock unit actual quantity is zero. The failing row numbers are gathered into one error per
 * bill.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.App.ServiceValidator
{
	/// <summary>
	/// 生产领料-实发数量为非0时，主库存单位实发数量也不能为0；参数控制校验
	/// </summary>
	public class PrdBaseStkQtyValidator : AbstractMfgServiceValidator
	{
		public override void Validate(ExtendedDataEntity[] dataEntities, ValidateContext validateContext, Kingdee.BOS.Context ctx)
		{
			base.Validate(dataEntities, validateContext, ctx);
			if (ListUtils.IsEmpty(dataEntities))
			{
				return;
			}
			
			#region 是否校验主库存单位实发数量
			ISystemParameterService sysParaService = ServiceFactory.GetSystemParameterService(ctx);
			// The parameter is read with organization and book arguments of 0; a null result
			// converts to false, which turns the check off.
			var isValidate = Convert.ToBoolean(sysParaService.GetParamter(ctx, 0, 0, "MFG_ProducutonParameter", "FIsStockQtyValidate", 0));
			if (!isValidate)
			{
				return;
			}
			#endregion

			foreach (ExtendedDataEntity extRow in dataEntities)
			{
				DynamicObject bill = extRow.DataEntity;
				string errInfo = string.Empty;
				DynamicObjectCollection entryRows = bill.GetDynamicValue<DynamicObjectCollection>("Entity",null);
				// Bills with no entry rows are skipped without an error.
				if (ListUtils.IsEmpty(entryRows))
				{
					continue;
				}
				
				List<long> seqs = new List<long>();
				foreach (DynamicObject row in entryRows)
				{
					decimal stockActualQty = row.GetDynamicValue<decimal>("StockActualQty", 0);
					decimal actualQty = row.GetDynamicValue<decimal>("ActualQty",0);
					// Example: ActualQty 3 with StockActualQty 0 fails. ActualQty 0 passes
					// whatever the stock quantity, and a negative ActualQty counts as non-zero.
					if (actualQty != 0 && stockActualQty == 0)
					{
						long seq = row.GetDynamicValue<long>("Seq", 0);
						seqs.Add(seq);
					}
				}
				if (ListUtils.IsEmpty(seqs))
				{
					continue;
				}
				// Duplicate row numbers are removed before they are joined into the message.
				errInfo = string.Format(ResManager.LoadKDString("{0}第{1}行的实发数量有值,主库存单位实发数量为0时,保存不成功。", "015064000018924", SubSystemType.MFG),
					BillName,
					string.Join(",", seqs.Distinct().ToList()));
				// The error is attached at Error level to the field key "FStockActualQty" and the
				// bill's Id.
				validateContext.AddError(bill, new ValidationErrorInfo(
					"FStockActualQty",
					bill.GetDynamicValue<string>("Id", null),
					extRow.DataEntityIndex,
					extRow.RowIndex,
					"FStockActualQty",
					errInfo.ToString(),
					ResManager.LoadKDString("主库存单位实发数量", "015064000018925", SubSystemType.MFG),
					ErrorLevel.Error));

			}
		}

	}
}
