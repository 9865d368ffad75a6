/*
 * Checks MRP calculation input and MRP wizard input before planning, recording failures in an
 * operation result and throwing only when the input object is null. Each public method starts with
 * a result marked successful and runs its field checks: the plan schema id, the end date against
 * the system date, and for the wizard, the plan-type flags. It returns early if any of these
 * failed, so the plan schema is loaded only once the basic fields pass. A schema that fails to
 * load adds one more error. For the wizard, reserve settings are also checked when bills were
 * picked by precise selection.
 */
namespace IxbeNo.MFG.PLN.App.Core
{
	public class MrpValidationService : IxbeNo.MFG.Contracts.PLN.IMrpValidationService
	{
		/// <summary>
		/// Every field check runs before the early return, so the caller gets all field errors
		/// together; for example, a missing schema id and an end date before today give two
		/// entries.
		/// </summary>
		public Kingdee.BOS.Core.DynamicForm.IOperationResult ValidateMrpDataObject(Kingdee.BOS.Context ctx, Kingdee.BOS.Orm.DataEntity.DynamicObject mrpDataObject, Kingdee.BOS.Orm.OperateOption option)
		{
			if (mrpDataObject == null)
			{
				throw new System.ArgumentNullException("mrpDataObject");
			}
			Kingdee.BOS.Core.DynamicForm.IOperationResult operationResult = new Kingdee.BOS.Core.DynamicForm.OperationResult();
			operationResult.IsSuccess = true;
			IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView mrpCalcBillView = mrpDataObject;
			// Any id of zero or below counts as unset.
			if (mrpCalcBillView.PlanSchemaId_Id <= 0L)
			{
				this.AddSimpleErrorInfo(operationResult, Kingdee.BOS.Resource.ResManager.LoadKDString("计划方案不能为空!", "015094000003107", Kingdee.BOS.Resource.SubSystemType.MFG, new object[0]));
			}
			System.DateTime sysDate = IxbeNo.MFG.App.AppServiceContext.GetMFGService<IxbeNo.MFG.Contracts.ICommonService>().GetSysDate(ctx);
			// A null end date fails the same way as one earlier than the server's system date. A
			// date equal to sysDate passes because the comparison is strict.
			if (mrpCalcBillView.EndDate == null || mrpCalcBillView.EndDate.Value < sysDate)
			{
				this.AddSimpleErrorInfo(operationResult, Kingdee.BOS.Resource.ResManager.LoadKDString("结束日期不能小于系统日期!", "015094000003108", Kingdee.BOS.Resource.SubSystemType.MFG, new object[0]));
			}
			// Returning here keeps the schema lookup from running with an id already found
			// invalid.
			if (!operationResult.IsSuccess)
			{
				return operationResult;
			}
			IxbeNo.MFG.Common.BusinessEntity.PLN.PlanSchemaDataView planSchemaDataView = IxbeNo.MFG.App.AppServiceContext.GetService<IxbeNo.MFG.Contracts.PLN.IPlanSchemaService>().LoadSchemaData(ctx, mrpCalcBillView.PlanSchemaId_Id);
			if (planSchemaDataView == null || planSchemaDataView.DataEntity == null)
			{
				this.AddSimpleErrorInfo(operationResult, Kingdee.BOS.Resource.ResManager.LoadKDString("计划方案不可用或不存在!", "015094000003109", Kingdee.BOS.Resource.SubSystemType.MFG, new object[0]));
			}
			return operationResult;
		}
		/// <summary>
		/// This hands the whole check to the step-one method, so both give the same result for the
		/// same data.
		/// </summary>
		public Kingdee.BOS.Core.DynamicForm.IOperationResult ValidateWizardDataObject(Kingdee.BOS.Context ctx, Kingdee.BOS.Orm.DataEntity.DynamicObject mrpWizardData, Kingdee.BOS.Orm.OperateOption option)
		{
			if (mrpWizardData == null)
			{
				throw new System.ArgumentNullException("mrpWizardData");
			}
			return this.ValidateWizardStep1DataObject(ctx, mrpWizardData, option);
		}
		public Kingdee.BOS.Core.DynamicForm.IOperationResult ValidateWizardStep1DataObject(Kingdee.BOS.Context ctx, Kingdee.BOS.Orm.DataEntity.DynamicObject mrpWizardData, Kingdee.BOS.Orm.OperateOption option)
		{
			if (mrpWizardData == null)
			{
				throw new System.ArgumentNullException("mrpWizardData");
			}
			Kingdee.BOS.Core.DynamicForm.IOperationResult operationResult = new Kingdee.BOS.Core.DynamicForm.OperationResult();
			operationResult.IsSuccess = true;
			IxbeNo.MFG.Common.BusinessEntity.PLN.MrpWizardView mrpWizardView = mrpWizardData;
			if (mrpWizardView.FSchemaId_Id <= 0L)
			{
				this.AddSimpleErrorInfo(operationResult, Kingdee.BOS.Resource.ResManager.LoadKDString("计划方案不能为空!", "015094000003107", Kingdee.BOS.Resource.SubSystemType.MFG, new object[0]));
			}
			System.DateTime sysDate = IxbeNo.MFG.App.AppServiceContext.GetMFGService<IxbeNo.MFG.Contracts.ICommonService>().GetSysDate(ctx);
			if (mrpWizardView.FEndDate == null || mrpWizardView.FEndDate.Value < sysDate)
			{
				this.AddSimpleErrorInfo(operationResult, Kingdee.BOS.Resource.ResManager.LoadKDString("结束日期不能小于当前日期!", "015094000003110", Kingdee.BOS.Resource.SubSystemType.MFG, new object[0]));
			}
			// At least one of the two plan flags must be set; if both are false, one error is
			// added.
			if (!mrpWizardView.IsMpsPlan && !mrpWizardView.IsMrpPlan)
			{
				this.AddSimpleErrorInfo(operationResult, Kingdee.BOS.Resource.ResManager.LoadKDString("请至少勾选MRP计划或MPS计划!", "015094000003111", Kingdee.BOS.Resource.SubSystemType.MFG, new object[0]));
			}
			if (!operationResult.IsSuccess)
			{
				return operationResult;
			}
			IxbeNo.MFG.Common.BusinessEntity.PLN.PlanSchemaDataView planSchemaDataView = IxbeNo.MFG.App.AppServiceContext.GetService<IxbeNo.MFG.Contracts.PLN.IPlanSchemaService>().LoadSchemaData(ctx, mrpWizardView.FSchemaId_Id);
			if (planSchemaDataView == null || planSchemaDataView.DataEntity == null)
			{
				this.AddSimpleErrorInfo(operationResult, Kingdee.BOS.Resource.ResManager.LoadKDString("计划方案不可用或不存在!", "015094000003109", Kingdee.BOS.Resource.SubSystemType.MFG, new object[0]));
			}
			// Reserve rules apply only when the schema loaded, precise selection is on and the
			// list holds at least one bill. A failed schema load was already reported above and
			// skips this block.
			if (planSchemaDataView != null && planSchemaDataView.DataEntity != null && mrpWizardView.IsPreciseSelBill && System.Linq.Enumerable.Count<IxbeNo.MFG.Common.BusinessEntity.PLN.MrpWizardView.SelBillData>(mrpWizardView.SelBillDataList) > 0)
			{
				object systemProfile = IxbeNo.MFG.Contracts.MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.ICommonService>(ctx).GetSystemProfile<int>(ctx, 0L, "MFG_PLNParam", "IsEnableReserve", 0);
				// Reserve counts as enabled only when the profile value converts to exactly 1; any
				// other number means disabled.
				bool reserveEnabled = System.Convert.ToInt32(systemProfile) == 1;
				// Only the schema's first calculation option is consulted.
				IxbeNo.MFG.Common.BusinessEntity.PLN.PlanSchemaDataView.CalcOption calcOption = System.Linq.Enumerable.FirstOrDefault<IxbeNo.MFG.Common.BusinessEntity.PLN.PlanSchemaDataView.CalcOption>(planSchemaDataView.CalcOptionList);
				// The error needs two things: reserve is off or the option's FreeLinkByCalBill is
				// clear, and LinkFreeType is not "3". A LinkFreeType of "3" suppresses the error
				// whatever the other settings are.
				if (!reserveEnabled || !calcOption.FreeLinkByCalBill)
				{
					if (calcOption.LinkFreeType != "3")
					{
						this.AddSimpleErrorInfo(operationResult, Kingdee.BOS.Resource.ResManager.LoadKDString("精确选单计算且选中全部释放预留时，必须启用预留，并且计划方案-运算参数-仅释放参与计算单据的预留关系必须勾选!", "015094000026972", Kingdee.BOS.Resource.SubSystemType.MFG, new object[0]));
					}
				}
			}
			return operationResult;
		}
		/// <summary>
		/// This is the only place that sets the result to failed. Apart from the message, every
		/// entry gets the same fixed key, position, code and error level.
		/// </summary>
		private void AddSimpleErrorInfo(Kingdee.BOS.Core.DynamicForm.IOperationResult result, string errormessage)
		{
			result.IsSuccess = false;
			result.ValidationErrors.Add(new Kingdee.BOS.Core.Validation.ValidationErrorInfo("", "", 0, 0, "####", errormessage, "PLN01", Kingdee.BOS.Core.Validation.ErrorLevel.Error));
		}
	}
}
