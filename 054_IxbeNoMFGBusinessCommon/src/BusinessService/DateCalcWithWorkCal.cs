/*
 * Works out one date on the active bill row from another by stepping through a work calendar by
 * the material's lead time. DoAction checks for an active row, the base expression and
 * CheckServiceParams, which loads field references into the properties that SetDestDateFieldValue
 * later reads, so it must run first. Values are read from the row and fall back to the bill
 * object. One request is sent to CalendarServiceHelper; successful results are written back
 * through the model and fatal errors are shown as one warning. IsNeedCalc stops a change to the
 * field this service writes from starting another calculation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.BizService;
using IxbeNo.Core.MFG.ENG.Calendar;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.Common.BusinessEntity.BD;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.ENG;

namespace IxbeNo.MFG.BusinessCommon.BusinessService
{
	/// <summary>
	/// 单据界面按工作日历进行日期计算
	/// </summary>
	public class DateCalcWithWorkCal: AbstractMfgDynForgaldeRo
	{
		/// <summary>
		/// 被计算日期字段
		/// </summary>
		private DateTimeField DstDateField { get; set; }

		/// <summary>
		/// 用于计算的起始日期字段
		/// </summary>
		private DateTimeField SrcDateField { get; set; }

		/// <summary>
		/// 正向计算(缺省)
		/// </summary>
		private bool IsForwardCalc { get; set; }

		/// <summary>
		/// 工作日历编码
		/// </summary>
		private Field CalRefIdField { get; set; }

		/// <summary>
		/// 工作日历编码字段格式
		/// </summary>
		private int CalRefIdFieldType { get; set; }

		/// <summary>
		/// 物料字段
		/// </summary>
		private BaseDataField MaterialField { get; set; }

		/// <summary>
		/// 生效组织
		/// </summary>
		private BaseDataField MainOrgField { get; set; }

		/// <summary>
		/// 源单行内码
		/// </summary>
		private IntegerField SrcEntryIdField { get; set; }

		/// <summary>
		/// 控制强提前期的基本用量
		/// </summary>
		private DecimalField NeedQtyField { get; set; }

		/// <summary>
		/// 不考虑强提前期生产不均衡天数
		/// </summary>
		private bool IgnoreQCLead { get; set; }

		/// <summary>
		/// 当早于当前日期时，是否用当前日期计算
		/// </summary>
		private bool IsUseCurrentDateWhenEarly { get; set; }

		/// <summary>
		/// 检验数据包参数，获取引用的字段信息
		/// </summary>
		/// <returns>是否通过参数验证</returns>
		private bool CheckServiceParams(FormBusinessServiceArgs e)
		{
			// Only the first parameter is read; a missing or empty array means the service is not
			// configured.
			if (e.Paramenters == null || e.Paramenters.Length <= 0)
				return false;

			IxbeNo.Core.MFG.BizService.ServiceExpr.DateCalcByCalendarExpr calendarExpr = KDObjectConverter.DeserializeObject<IxbeNo.Core.MFG.BizService.ServiceExpr.DateCalcByCalendarExpr>(e.Paramenters[0]);
			if (calendarExpr == null)
				return false;

			// Both date keys must resolve to DateTimeField; an unknown key or another field type
			// gives null and fails the check.
			DstDateField = View.BillBusinessInfo.GetField(calendarExpr.DstDateFieldKey) as DateTimeField;
			SrcDateField = View.BillBusinessInfo.GetField(calendarExpr.SrcDateFieldKey) as DateTimeField;

			if (DstDateField == null || SrcDateField == null)
				return false;

			IsForwardCalc = calendarExpr.IsForwardCalc;
			// The remaining fields are optional; when null, later reads fall back to 0 or null.
			CalRefIdField = View.BillBusinessInfo.GetField(calendarExpr.CalRefIdFieldKey);
			CalRefIdFieldType = (int)calendarExpr.CalRefIdFieldType;
			MainOrgField = View.BillBusinessInfo.GetField(calendarExpr.MainOrgFieldKey) as BaseDataField;
			MaterialField = View.BillBusinessInfo.GetField(calendarExpr.MaterialFieldKey) as BaseDataField;
			NeedQtyField = View.BillBusinessInfo.GetField(calendarExpr.BaseQtyFieldKey) as DecimalField;
			SrcEntryIdField = View.BillBusinessInfo.GetField(calendarExpr.SrcEntryIdFieldKey) as IntegerField;
			IsUseCurrentDateWhenEarly = calendarExpr.IsUseCurrentDateWhenEarly;
			IgnoreQCLead = calendarExpr.IgnoreQCLead;

			// At least one calendar source is needed: a material field, a main org field, or a
			// calendar reference field with a positive type.
			if (MaterialField != null || MainOrgField != null || (CalRefIdField != null && CalRefIdFieldType > 0))
				return true;

			return false;
		}

		/// <summary>
		/// 获取一个与当前业务服务同类型的业务服务实例
		/// </summary>
		public override IFormBusinessSercice GetNewInstance()
		{
			return new DateCalcWithWorkCal();
		}

		/// <summary>
		/// 业务服务包执行入口点
		/// </summary>
		public override void DoAction(FormBusinessServiceArgs e)
		{
			try
			{
				if (e.ActiveRow == null)
					return;

				// 判断是否满足计算前提条件
				if (ValidateExpression(e) == false)
					return;

				// Fills the field properties for this call; SetDestDateFieldValue depends on them.
				if (CheckServiceParams(e) == false)
					return;

				SetDestDateFieldValue(e.ActiveRow, e.Row, e.Source);
			}
			catch (OverflowException)
			{
				// Overflow during date arithmetic with large lead times is turned into a business
				// exception that asks the user to check the lead time.
				throw new KDBusinessException("KD-MFG-BAS-000004", ResManager.LoadKDString("日期计算时遇到较大数字产生了溢出，请检查物料的提前期信息是否合法！", "015065000002549", SubSystemType.MFG));
			}
		}

		/// <summary>
		/// 向被计算日期字段设值
		/// </summary>
		private void SetDestDateFieldValue(DynamicObject activeRowData, int rowIndex, object raiseSource)
		{
			// A row with a positive source entry ID overrides the configured direction and
			// calculates backward for this call.
			if (SrcEntryIdField != null
				&& SrcEntryIdField.DynamicProperty.GetValue<long>(activeRowData) > 0)
				IsForwardCalc = false;

			if (!IsNeedCalc(raiseSource as System.Collections.IEnumerable, activeRowData))
				return;

			DynamicObject billDataObject = GetBillDataObject(activeRowData);

			// Forward calculation starts from the source date and backward from the destination
			// date; an empty value gives MinValue, which the check below skips.
			DateTime srcDate = activeRowData.GetDynamicObjectItemValue<DateTime>(IsForwardCalc ? SrcDateField : DstDateField, DateTime.MinValue);
			long matId = activeRowData.GetDynamicObjectItemValue<long>(MaterialField, 0);

			// The material is taken from the row first and then from the bill object.
			if (matId == 0 && billDataObject != null)
				matId = billDataObject.GetDynamicObjectItemValue<long>(MaterialField, 0);

			// With no material and no usable calendar reference field, there is nothing to resolve
			// a calendar from.
			if (matId <= 0 && (CalRefIdField == null || CalRefIdFieldType <= 0))
				return;
			DynamicObject objMat = activeRowData.GetDynamicObjectItemValue<DynamicObject>(MaterialField, null);
			if (objMat == null && billDataObject != null)
				objMat = billDataObject.GetDynamicObjectItemValue<DynamicObject>(MaterialField, null);
			decimal baseNeedQty = 0;
			if (NeedQtyField != null && NeedQtyField.DynamicProperty != null)
				baseNeedQty = NeedQtyField.DynamicProperty.GetValue<decimal>(activeRowData);

			// The day interval comes from GetMaterialNoQCLead when IgnoreQCLead is set and from
			// GetMaterialLeadTime otherwise; the base quantity is 0 when there is no quantity
			// field.
			int dayInterval = IgnoreQCLead ? ENGServiceHelper.GetMaterialNoQCLead(View.Context, objMat, baseNeedQty) : ENGServiceHelper.GetMaterialLeadTime(View.Context, objMat, baseNeedQty);
			long matUseOrgId = 0;
			if (objMat != null)
				matUseOrgId = ((MaterialView)objMat).UseOrgId_Id;
			// The calendar reference is read from the row, and the bill object is used when the
			// row value is 0 or less.
			long calendarRefId = activeRowData.GetDynamicObjectItemValue<long>(CalRefIdField, 0);
			if (calendarRefId <= 0)
				calendarRefId = billDataObject.GetDynamicObjectItemValue<long>(CalRefIdField, 0);
			int calendarRefIdType = CalRefIdFieldType;
			long mainOrgId = billDataObject.GetDynamicObjectItemValue<long>(MainOrgField, 0);

			if (srcDate > DateTime.MinValue)
			{
				if (matId > 0 || (calendarRefId > 0 && calendarRefIdType > 0))
				{
					DateTime sysDateTime = MFGServiceHelper.GetSysDate(View.Context);
					List<CalendarCalcRowInfo> calendarCalcRowInfos = new List<CalendarCalcRowInfo>();
					// A single request is sent; RefRowIndex is one-based, so grid row 0 becomes 1.
					calendarCalcRowInfos.Add(new CalendarCalcRowInfo()
					{
						DateTime = srcDate,
						SysDateTime = sysDateTime,
						IsForwardCalc = IsForwardCalc,
						DayInterval = dayInterval,
						CalRefId = calendarRefId,
						CalRefIdType = calendarRefIdType,
						MainOrgId = mainOrgId,
						MaterialUseOrgId = matUseOrgId,
						EntityKey = DstDateField.EntityKey,
						RefRowIndex = rowIndex + 1,
						SrcDateFieldCaption = SrcDateField.Name.ToString(),
						DstDateFieldCaption = DstDateField.Name.ToString(),
						IsUseCurrentDateWhenEarly = IsUseCurrentDateWhenEarly
					});

					Dictionary<long, CalendarCalcResultRowInfo> calendarCalcResults = CalendarServiceHelper.CalculateWorkCalendarDate(View.Context, calendarCalcRowInfos);

					StringBuilder strErrorMsg = new StringBuilder();
					foreach (KeyValuePair<long, CalendarCalcResultRowInfo> item in calendarCalcResults)
					{
						if (item.Value.OperationResult.IsSuccess)
						{
							// The result goes to the opposite field: forward writes the
							// destination date and backward writes the source date.
							View.Model.SetValue(IsForwardCalc ? DstDateField : SrcDateField, activeRowData, item.Value.Result);
						}

						// Fatal errors are gathered for every result, including ones that were
						// already written, and joined with CRLF.
						var errors = item.Value.OperationResult.GetFatalErrorResults();
						if (errors.Count > 0)
						{
							strErrorMsg.AppendFormat(string.Join("\r\n", errors.Select(o => o.Message)));
						}
					}

					if (strErrorMsg.Length > 0)
					{
						// One warning is raised after the loop, so successful values stay set.
						View.ShowWarnningMessage(strErrorMsg.ToString(), ResManager.LoadKDString("按工作日历进行日期计算出现错误!", "015065000001351", SubSystemType.MFG));
					}
				}
			}
		}

        /// <summary>
        /// 检查参数来源控制并判断是否执行
        /// </summary>
        /// <returns></returns>
        bool IsNeedCalc(IEnumerable raiseSource, DynamicObject activeRowData)
		{
			// A null raise source means the call did not come from a field change, so the
			// calculation always runs.
			bool returnValue = true;
			if (raiseSource == null)
				return true;

			IEnumerator enumerator = raiseSource.GetEnumerator();

			while (enumerator.MoveNext())
			{
				// Only event sources whose data entity is this exact row object are checked.
				RaiseEventSource<BOSTable, BOSField, BOSRelation, BOSRule, BOSRaiseEventSource, BOSActionExecuteContext> eventSrcFld = enumerator.Current as RaiseEventSource<BOSTable, BOSField, BOSRelation, BOSRule, BOSRaiseEventSource, BOSActionExecuteContext>;
				if (eventSrcFld != null && eventSrcFld.Field != null
					&& object.ReferenceEquals(eventSrcFld.DataEntity, activeRowData))
				{
					// For example, in forward mode a change raised by the destination field
					// returns false, while a change to the source field lets the calculation run.
					if (IsForwardCalc)
					{
						if (eventSrcFld.Field.Field.Key != DstDateField.Key)
							continue;

						returnValue = false;
						break;
					}
					else
					{
						if (eventSrcFld.Field.Field.Key != SrcDateField.Key)
							continue;

						returnValue = false;
						break;
					}
				}
			}

			return returnValue;
		}
	}
}
