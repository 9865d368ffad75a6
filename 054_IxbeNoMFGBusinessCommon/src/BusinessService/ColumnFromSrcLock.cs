/*
 * Locks or unlocks configured fields on the active entry rows, depending on whether each row's
 * value still matches the source row it came from. DoActionBatch first parses the service
 * parameters into the properties. SetFieldLocal then groups the rows by source form, fetches
 * source rows and field maps through MFGServiceHelper, and hands each group to LockBillField.
 * LockBillFieldOne makes the decision for each field and calls MFGBillUtil.LockField with a
 * zero-based row index. The parsed properties are shared instance state, so parsing must run
 * before any locking in each batch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.BizService;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
namespace IxbeNo.MFG.BusinessCommon.BusinessService
{
	/// <summary>
	/// 动态表行字段(来源字段)锁定
	/// 参数说明（分号隔开）：
	/// 第0组参数：是否写死来源单据类型[大于0：写死来源单据类型；其他：按来源类型字段取]
	/// 第1组参数：来源类型、来源行标识字段标识[逗号隔开，第一个如果写死则为来源表单标识；第二个作为来源行标识]
	/// 第2组参数：需要锁定的字段标识集合[逗号隔开]
	/// </summary>
	public class ColumnFromSrcLock : AbstractMfgDynForgaldeRo
	{
		/// <summary>
		/// 是否写死来源单据类型
		/// </summary>
		private bool isSrcBillTypeFix { get; set; }

		/// <summary>
		/// 写死来源单据类型的情况下，标识来源单据标识
		/// </summary>
		private string srcFixFormId { get; set; }

		/// <summary>
		/// 来源单据类型
		/// </summary>
		private Field SrcBillTypeField { get; set; }

		/// <summary>
		/// 来源分录内码
		/// </summary>
		private IntegerField SrcEntityRowField { get; set; }

		/// <summary>
		/// 需要锁定的批号字段
		/// </summary>
		private LotField LockLotField { get; set; }

		/// <summary>
		/// 需要锁定的字段标识集合
		/// </summary>
		private List<string> lstlockFieldKey { get; set; }

		/// <summary>
		/// 当前表单标识
		/// </summary>
		private string CurFormId { get; set; }

		public override IFormBusinessSercice GetNewInstance()
		{
			return new ColumnFromSrcLock();
		}

		public override void DoActionBatch(FormBusinessService service, IEnumerable<DynamicObject> activeRows)
		{
			base.DoActionBatch(service, activeRows);
			if (service == null)
			{
				return;
			}
			if (activeRows == null || activeRows.Count() <= 0)
			{
				return;
			}
			// Fills the shared properties that SetFieldLocal and the lock methods read, so it has
			// to come before SetFieldLocal.
			CheckServiceParams(service.GetParameters());
			SetFieldLocal(activeRows);
		}

		/// <summary>
		/// 验证参数有效性
		/// </summary>
		/// <param name="paramenters"></param>
		/// <returns></returns>
		private bool CheckServiceParams(string[] paramenters)
		{
			if (paramenters == null || paramenters.Length <= 0)
			{
				return false;
			}
			lstlockFieldKey = new List<string>();
			CurFormId = base.View.BillBusinessInfo.GetForm().Id;
			string[] lstParams = paramenters[0].Split(';');

			int value = 0;
			// Example: parameters "1;SRC_FORM,FSrcRowId;FKeyA,FKeyB" give fixed mode, with
			// srcFixFormId "SRC_FORM", SrcEntityRowField from FSrcRowId and lock keys FKeyA and
			// FKeyB. A first group of "0" or a non-number instead reads the source type from a
			// field.
			isSrcBillTypeFix = int.TryParse(lstParams[0], out value) && value > 0;

			string[] lstSrcKeys = lstParams[1].Split(',');
			if (isSrcBillTypeFix)
			{
				srcFixFormId = lstSrcKeys[0].Trim();
			}
			else
			{
				SrcBillTypeField = base.View.BillBusinessInfo.GetField(lstSrcKeys[0].Trim());    // 来源类型
			}
			SrcEntityRowField = base.View.BillBusinessInfo.GetField(lstSrcKeys[1].Trim()) as IntegerField;    // 来源分录内码标识
			// Lock keys are added as written, without trimming, so spaces around them become part
			// of the keys used later.
			lstlockFieldKey.AddRange(lstParams[2].Split(','));    // 需要锁定的字段
			if (lstlockFieldKey.Count <= 0)
			{
				return false;
			}
			// In fixed mode only the form id is checked here; in field mode both the source type
			// field and the source row field must resolve.
			if (isSrcBillTypeFix)
			{
				if (string.IsNullOrWhiteSpace(srcFixFormId))
				{
					return false;
				}
			}
			else if (SrcBillTypeField == null || SrcEntityRowField == null)
			{
				return false;
			}
			// LockLotField stays null unless the form's lot field is among the lock keys.
			LockLotField = GetLockLotFied(lstlockFieldKey, base.View.BillBusinessInfo);
			return true;
		}

		/// <summary>
		/// 获取需要锁定的批号字段
		/// </summary>
		/// <param name="lstlockFieldKey"></param>
		/// <param name="billBusinessInfo"></param>
		/// <returns></returns>
		private LotField GetLockLotFied(List<string> lstlockFieldKey, BusinessInfo billBusinessInfo)
		{
			// Only the first lot field on the form is considered; any later lot field is never
			// returned.
			var lotfield = billBusinessInfo.GetFieldList().Where(w => w is LotField).FirstOrDefault();
			if (lotfield != null && lstlockFieldKey.Contains(lotfield.Key))
			{
				return lotfield as LotField;
			}
			return null;
		}

		/// <summary>
		/// 设置本地
		/// </summary>
		/// <param name="activeRows">当前行数据</param>
		private void SetFieldLocal(IEnumerable<DynamicObject> activeRows)
		{
			// In field mode the list can hold null or blank entries for rows without a source
			// type, and the check below skips them.
			List<string> srcFormIds = GetSrcFormId(activeRows);
			foreach (var srcFormId in srcFormIds)
			{
				if (string.IsNullOrWhiteSpace(srcFormId))
				{
					continue;
				}
				var srcEntityRows = new List<long>();
				if (isSrcBillTypeFix)
				{
					// In fixed mode every row with a positive source row id belongs to the one
					// source form. In field mode only rows whose source type equals the current id
					// are taken.
					srcEntityRows = activeRows.Where(w => w.GetDynamicObjectItemValue(SrcEntityRowField, 0L) > 0).Select(w => w.GetDynamicObjectItemValue(SrcEntityRowField, 0L)).ToList();// 分录内码大于0的挑出来
				}
				else
				{
					srcEntityRows = activeRows.Where(w => w.GetDynamicObjectItemValue(SrcEntityRowField, 0L) > 0 &&
						w.GetDynamicObjectItemValue<string>(SrcBillTypeField, null) == srcFormId).Select(w => w.GetDynamicObjectItemValue(SrcEntityRowField, 0L)).ToList();// 分录内码大于0的挑出来
				}
				if (srcEntityRows.Count <= 0)
				{
					continue;
				}
				// 获取来源数据
				List<FieldMapElement> fieldMaps = null;
				// The helper fills fieldMaps through ref. LockLotField is passed along and is null
				// when no lot field is locked.
				var lstSrcData = MFGServiceHelper.GetSourceDataByPolicy(base.View.Context, srcFormId, CurFormId, srcEntityRows, lstlockFieldKey, ref fieldMaps, LockLotField);
				// A source form that yields no maps or data is skipped; later source forms in the
				// list are still processed.
				if (fieldMaps == null || fieldMaps.Count <= 0)
				{
					continue;
				}
				if (lstSrcData == null || lstSrcData.Count <= 0)
				{
					continue;
				}
				// Narrows the rows to this source form with the same source type test as the row
				// id selection above, so rows of other source forms are not touched in this pass.
				var dealDatas = GetDealEntityDatas(activeRows, srcFormId);
				// 数据锁定
				LockBillField(lstSrcData, fieldMaps, dealDatas);
			}
		}

		/// <summary>
		/// 锁定单据字段
		/// </summary>
		private void LockBillField(IEnumerable<DynamicObject> lstSrcData, List<FieldMapElement> fieldMaps, IEnumerable<DynamicObject> activeRows)
		{
			if (lstlockFieldKey.Count <= 0 || lstSrcData == null || fieldMaps.Count() <= 0)
			{
				return;
			}
			// Each source record must carry a distinct SrcEntityKey, because ToDictionary rejects
			// duplicate keys; that key is matched against the row's source row id.
			var dicSrcDatas = lstSrcData.ToDictionary(j => j.GetDynamicObjectItemValue("SrcEntityKey", 0L), k => k);
			// Several maps can target the same field; only the first one in each group is used
			// below.
			var dicFieldMaps = fieldMaps.GroupBy(g => g.TargetFieldKey).ToDictionary(d => d.Key);
			foreach (var eachRow in activeRows)
			{
				// 从1开始算序号，所以需要减1
				var iRow = eachRow.GetDynamicObjectItemValue("Seq", 0) - 1;
				var curSrcEntityrow = eachRow.GetDynamicObjectItemValue(SrcEntityRowField.PropertyName, 0L);
				// Rows without matching source data keep their current lock state.
				if (!dicSrcDatas.ContainsKey(curSrcEntityrow))
				{
					continue;
				}
				var curSrcData = dicSrcDatas[curSrcEntityrow];
				foreach (var eachFieldKey in lstlockFieldKey)
				{
					IGrouping<string, FieldMapElement> lstMaps;
					if (!dicFieldMaps.TryGetValue(eachFieldKey, out lstMaps))
					{
						continue;
					}
					var curMap = lstMaps.ToList().FirstOrDefault();
					LockBillFieldOne(eachRow, curSrcData, curMap, eachFieldKey, iRow);
				}
			}
		}
		/// <summary>
		/// 锁定单据字段
		/// </summary>
		private void LockBillFieldOne(DynamicObject activeRow, DynamicObject srcData, FieldMapElement fieldMapElement, string lockFieldKey, int iRow)
		{
			// 当前值非空且与来源值相等时不锁定，否则锁定字段
			if (fieldMapElement != null && srcData != null && activeRow != null && !string.IsNullOrWhiteSpace(lockFieldKey))
			{
				Field field = base.View.BillBusinessInfo.GetField(lockFieldKey);
				var value = field.SimpleValue(activeRow); //target数据
				bool isLock = true;
				// A null value, or one equal to its type's default such as 0 for a number, counts
				// as empty and leaves isLock true.
				if (value != null && !value.GetType().EqualsObjects(value, value.GetType().DefaultForType()))
				{
					// For a lot field the source record is read through the key with "_Text"
					// appended, so the row's lot value is compared with that text property.
					var srcValue = srcData.GetDynamicObjectItemValue<object>(field is LotField ? fieldMapElement.SourceFieldKey + "_Text" : fieldMapElement.SourceFieldKey, null);
					// Object.Equals compares the boxed values, so an int and a long holding the
					// same number count as different and the field stays locked.
					if (Object.Equals(value, srcValue))
					{
						isLock = false;
					}
				}
				// Called for every mapped lock field, so on each pass a field can be unlocked as
				// well as locked.
				MFGBillUtil.LockField(this.View, field.Key, isLock, iRow);
			}
		}

		/// <summary>
		/// 获取来源单据标识
		/// </summary>
		/// <param name="activeRows">当前行集合</param>
		/// <returns></returns>
		private List<string> GetSrcFormId(IEnumerable<DynamicObject> activeRows)
		{
			var lstSrcFormId = new List<string>();
			if (isSrcBillTypeFix)
			{
				lstSrcFormId.Add(srcFixFormId);
			}
			else
			{
				lstSrcFormId = activeRows.Select(w => w.GetDynamicObjectItemValue<string>(SrcBillTypeField, null)).Distinct().ToList();
			}
			return lstSrcFormId;
		}

		/// <summary>
		/// 获取处理的数据集
		/// </summary>
		/// <param name="activeRows"></param>
		/// <param name="srcFormId"></param>
		/// <returns></returns>
		private IEnumerable<DynamicObject> GetDealEntityDatas(IEnumerable<DynamicObject> activeRows, string srcFormId)
		{
			if (isSrcBillTypeFix)
			{
				return activeRows;
			}
			return activeRows.Where(w => w.GetDynamicObjectItemValue<string>(SrcBillTypeField.PropertyName, null) == srcFormId);
		}
	}
}
