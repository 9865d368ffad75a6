/*
 * Runs the material issue action of an issue platform form and keeps its summary rows in step with
 * the issue notice. Ticked summary rows choose the detail rows in the field ppbomDatas that still
 * have quantity left to pick. Inventory rows with a positive issue quantity and unit conversion
 * rates then set pick quantities, check surplus and reduce supply quantities. The result goes to a
 * background service behind a progress form. On success the form either reloads the notice into
 * the summary entry and clears the other entries, or first shows the generated pick bills and
 * refreshes when that window closes.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PRD.ParamOption;
using IxbeNo.Core.MFG.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
	public partial class IssuePickQuery : AbstractDynamicFormPlugIn
	{
		/// <summary>
		/// 根据操作分录，生成目标单据
		/// </summary>
		private void GenerateTargetFormBill()
		{

			// Only AggregateException is caught. It is rethrown as a business exception built from
			// a new sequential GUID and the formatted text of its first inner exception; other
			// exceptions pass through unchanged.
			try
			{
				DynamicObjectCollection invEntrys = View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("InvEntity");
				Entity entryEntity = this.View.BusinessInfo.GetEntity("FIssueMtlEntity");
				// Only inventory rows with IssueQty above zero take part in allocation and the
				// surplus check; zero or negative rows are ignored.
				var fwEntids = invEntrys.Where(w => w.GetDynamicValue<decimal>("IssueQty") > 0).ToList();

				DynamicObjectCollection ppbomEntrys = View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("SUMEntity");
				var srcSumGroupRowIds = ppbomEntrys.Where(w => w.GetDynamicValue<bool>("IsSelected")).ToList();
				// With no summary row ticked, the user gets a message and nothing is computed,
				// changed or sent.
				if (srcSumGroupRowIds.IsEmpty())
				{
					View.ShowMessage(ResManager.LoadKDString("汇总明细没有一行被勾选进行发料操作，请检查！", "015078000036381", SubSystemType.MFG));
					return;
				}

				var groupRowIds = srcSumGroupRowIds.Select(s => s.GetDynamicValue<string>("SumGroupRowId")).ToList();
				List<DynamicObject> pickDatas = new List<DynamicObject>();
				// Keeps detail rows whose AppQty is strictly above ActPickedQty; a row with AppQty
				// 10 and ActPickedQty 10 is dropped even when its group is ticked.
				List<DynamicObject> selecteEntryObjs = ppbomDatas.Where(w => w.GetDynamicValue<decimal>("AppQty") > w.GetDynamicValue<decimal>("ActPickedQty")).ToList();

				// Grouping by GroupRowId lets each ticked SumGroupRowId find its detail rows by
				// key. A ticked group with no open detail rows adds nothing, and pickDatas follows
				// the order of the ticked summary rows.
				var selectedDatas = selecteEntryObjs.GroupBy(g => g.GetDynamicValue<string>("GroupRowId")).ToDictionary(d => d.Key);
				foreach (string groupRowId in groupRowIds)
				{
					if (selectedDatas.TryGetValue(groupRowId, out IGrouping<string, DynamicObject> ienums))
					{
						pickDatas.AddRange(ienums.ToList());
					}
				}

				Dictionary<long, UnitConvert> baseUnitConvertCache = new Dictionary<long, UnitConvert>();
				// The conversion cache is built once from pickDatas and shared by the three calls
				// below, so they all use the same rates.
				baseUnitConvertCache = GetBaseUnitConvertRateList(this.Context, pickDatas);

				// 记录分组的发料数量
				Dictionary<long, decimal> pickMtrlData = new Dictionary<long, decimal>();
				// pickMtrlData starts empty and is filled here; SurPlusSupplyQtys reads it later.
				GeneratePickMtrlDatas(pickDatas, fwEntids, entryEntity, pickMtrlData, baseUnitConvertCache);

				// 减去供料数量
				DynamicObjectCollection issueMtrlEntry_b = View.Model.GetEntityDataObject(entryEntity);
				// The operation entry's live row collection is passed, so any change made to it is
				// what the view refresh and the service option below see.
				List<DynamicObject> overInvDatas = GetOverInvDatas(fwEntids, issueMtrlEntry_b, pickDatas, baseUnitConvertCache);

				if (!overInvDatas.IsEmpty())
				{
					string msg = string.Empty;
					// Runs only when over-inventory rows exist. A failed check shows its message
					// and stops before supply quantities are reduced or the service starts.
					bool volidate = ValidateSurplusQty(overInvDatas, out msg);
					if (!volidate)
					{
						View.ShowMessage(msg);
						return;
					}
				}


				// Comes after validation, so supply quantities are only reduced for an issue that
				// is actually submitted.
				SurPlusSupplyQtys(pickDatas, pickMtrlData, baseUnitConvertCache);

				// Fills the reference objects of the entry rows in place, so the refreshed entry
				// shows the referenced data.
				DBServiceHelper.LoadReferenceObject(View.Context, issueMtrlEntry_b.ToArray(), entryEntity.DynamicObjectType, true);

				// 刷新
				View.UpdateView("FIssueMtlEntity");

				// 发料日期
				DateTime billDate = MFGBillUtil.GetValue<DateTime>(this.View.Model, "FPickMtrlDate");

				// result travels to the service inside the parameter array; the callback reads the
				// outcome from op instead.
				var result = new OperationResult();

				// 进度条调用。
				var proItem = new TaskProxyItem();
				// interPickMtrl is sent to the service and also decides the callback: false
				// refreshes the form, true shows the generated bills. computerId carries this
				// task's id, which ties the progress form to this run.
				var option = new IssueMtrlOption()
				{
					allocateDatas = issueMtrlEntry_b.ToList(),
					surPlusInveryDatas = overInvDatas,
					billDate = billDate,
					interPickMtrl = this.interPickMtrl,
					computerId = proItem.TaskId,
				};
				// The service receives the parameters in the order Context, option, result, so a
				// change to the service method's signature must be matched here.
				var param = new List<object>() { this.Context, option, result };
				proItem.Parameters = param.ToArray();
				// The service is found at run time by assembly-qualified type name and method
				// name; a rename on either side only fails when the task runs.
				proItem.ClassName = "IxbeNo.MFG.PRD.App.Core.IssueMtrl.IssueMtrlService,IxbeNo.MFG.PRD.App.Core";
				proItem.MethodName = "GeneratePickAndFeedMtrl";
				proItem.ProgressQueryInterval = 1;
				proItem.Title = ResManager.LoadKDString("生成生产领料过程", "015078000036383", SubSystemType.MFG);
				FormUtils.ShowLoadingForm(this.View, proItem, null, true, op =>
				{
					// A failed run does nothing in this callback: no refresh and no result form.
					if (op.IsSuccess)
					{
                        if (!this.interPickMtrl)
                        {
                            // 领料时直接刷线，不生成目标单据
                            RefreshSuEntry();
                        }
                        else
                        {
                            // 转换目标单据成功的
                            List<DynamicObject> objs = op.SuccessDataEnity.ToList();

                            // The same form id opens a single bill directly or is handed to the
                            // result list form for several bills.
                            ShowResult(objs, "PRD_PickMtrl");
                        }
					}
				});
			}
			catch (AggregateException ae)
			{
				// 暂时参考正向转换的处理，只获取第一个异常。
				throw new KDBusinessException(SequentialGuid.NewGuid().ToString(), MFGCommonUtil.FormatException(ae.InnerExceptions.FirstOrDefault()));
			}
		}

		/// <summary>
		/// 回写生产线边仓发料通知单中已发数量基于发料计量单位的已领用数量
		/// </summary>
		/// <param name="srcEntryIds"></param>
		/// <param name="entrys"></param>
		private void WriteBackIssueMtrlInfo(List<long> srcEntryIds, DynamicObjectCollection entrys)
		{
            // 分组汇总行<发料内码，已领用数量>
            Dictionary<string, Tuple<decimal, decimal>> sumActIssueDic = new Dictionary<string, Tuple<decimal, decimal>>();

            // PPBOM明细行<明细行ID，出库数量>
            Dictionary<long, Tuple<decimal, decimal>> pickSumDic = new Dictionary<long, Tuple<decimal, decimal>>();

            // 计录明细ID对应的差异值
            foreach (DynamicObject entry in entrys)
			{
				// Only rows whose SrcEntryId is in srcEntryIds are added up; the rest are skipped.
				long entryId = entry.GetDynamicValue<long>("SrcEntryId");
				if (srcEntryIds.Contains(entryId))
				{
					string rowId = entry.GetDynamicValue<string>("GroupRowId");
					decimal actualQty = entry.GetDynamicValue<decimal>("ActualQty");
					decimal baseActualQty = entry.GetDynamicValue<decimal>("BaseActualQty");

					// 这地方应该按分录行ID进行分组累计
					if (sumActIssueDic.TryGetValue(rowId, out Tuple<decimal, decimal> oldTuple))
					{
						sumActIssueDic.Remove(rowId);
						decimal sumActQty = oldTuple.Item1 + actualQty;
						decimal baseSumActQty = oldTuple.Item2 + baseActualQty;

						Tuple<decimal, decimal> newTuple = new Tuple<decimal, decimal>(sumActQty, baseSumActQty);
						sumActIssueDic.Add(rowId, newTuple);
					}
					else
					{
						Tuple<decimal, decimal> newTuple = new Tuple<decimal, decimal>(actualQty, baseActualQty);
						sumActIssueDic.Add(rowId, newTuple);
					}

					// 这地方应该按PPBOM明细行ID进行分组累计
					if (pickSumDic.TryGetValue(entryId, out Tuple<decimal, decimal> oldPickTuple))
					{
						pickSumDic.Remove(entryId);
						decimal sumPickQty = oldPickTuple.Item1 + actualQty;
						decimal baseSumPickQty = oldPickTuple.Item2 + baseActualQty;

						Tuple<decimal, decimal> newTuple = new Tuple<decimal, decimal>(sumPickQty, baseSumPickQty);
						pickSumDic.Add(entryId, newTuple);
					}
					else
					{
						Tuple<decimal, decimal> newTuple = new Tuple<decimal, decimal>(actualQty, baseActualQty);
						pickSumDic.Add(entryId, newTuple);
					}
				}
			}

			// The totals are added to the stored values, not put in their place: ActIssueQty 4
			// plus a summed 5 becomes 9.
			DynamicObjectCollection sumEntrys = View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("SUMEntity");
			foreach (DynamicObject entry in sumEntrys)
			{
				string rowId = entry.GetDynamicValue<string>("SumGroupRowId");
				if (sumActIssueDic.TryGetValue(rowId, out Tuple<decimal, decimal> sumTuple))
				{
					decimal actQty = entry.GetDynamicValue<decimal>("ActIssueQty");
					decimal baseActQty = entry.GetDynamicValue<decimal>("BaseActIssueQty");

					entry.SetDynamicObjectItemValue("ActIssueQty", actQty + sumTuple.Item1);
					entry.SetDynamicObjectItemValue("BaseActIssueQty", baseActQty + sumTuple.Item2);
				}
			}

			// Detail rows matched by Id get the summed quantities added to ActPickedQty. This
			// changes which rows the AppQty > ActPickedQty filter keeps on the next issue.
			foreach (DynamicObject entry in ppbomDatas)
			{
				long entryId = entry.GetDynamicValue<long>("Id");
				if (pickSumDic.TryGetValue(entryId, out Tuple<decimal, decimal> oldPickTuple))
				{
					decimal appQty = entry.GetDynamicValue<decimal>("ActPickedQty");
					decimal baseAppQty = entry.GetDynamicValue<decimal>("BaseActPickedQty");

					entry.SetDynamicObjectItemValue("ActPickedQty", appQty + oldPickTuple.Item1);
					entry.SetDynamicObjectItemValue("BaseActPickedQty", baseAppQty + oldPickTuple.Item2);
				}
			}

			// 保存更新单据
			BusinessDataServiceHelper.Save(this.Context, this.issueNoticeData);
		}

		/// <summary>
		/// 显示转换生成的目标单据
		/// </summary>
		/// <param name="objs"></param>
		/// <param name="targetFormId"></param>
		private void ShowResult(List<DynamicObject> objs, string targetFormId)
		{
			var showParameter = new BillShowParameter();
			// Setting ParentPageId links the opened form to this view.
			showParameter.ParentPageId = this.View.PageId;

			// 打开方式
			if (objs.Count == 1)
			{
				// 只有一个表单，新增状态显示
				showParameter.Status = OperationStatus.ADDNEW;
				// A single bill is passed through the session under the key named by
				// _ConvertSessionKey and opened in add-new state, so it is not yet saved.
				showParameter.CustomParams.Add("_ConvertSessionKey", "ConverOneResult");
				View.Session["ConverOneResult"] = objs[0];

				// 生成的目标单据类型
				showParameter.FormId = targetFormId;
			}
			else if (objs.Count > 1)
			{
				// 显示转换操作结果列表窗体
				showParameter.FormId = "BOS_ConvertResultForm";

				// Several bills go into the session as an array under this key. The result list
				// form shows them and opens each with targetFormId.
				string key = "ConvertResults";
				View.Session[key] = objs.ToArray();

				// _ConvertResultFormId：转换生成的单据的目标界面ID
				showParameter.CustomParams.Add("_ConvertResultFormId", targetFormId);
			}
			else
			{
				// 没有数据表示转换没成功，不处理
				return;
			}

			// 如果是内部测试用户，开启调试模式
			if (View.Context.UserToken.ToLowerInvariant().Equals("bosidetest"))
			{
				// 调试模式
				showParameter.OpenStyle.ShowType = ShowType.Default;
			}
			else
			{
				// The form is modal unless the user token, lower-cased, equals "bosidetest"; in
				// that case the default show type is used.
				showParameter.OpenStyle.ShowType = ShowType.Modal;
			}

			// 关闭后事件调用指定的callback方法，参考：插件开发指南->窗体开发->表单<=>表单模块常见交互场景及解决方案->场景8：表单关闭后处理
			View.ShowForm(showParameter, formResult =>
			{
				// Refreshes after the result form closes, whatever it returns.
				RefreshSuEntry();
			});
		}


		/// <summary>
		/// 刷新上方的操作分录和下方的领料明细分录
		/// </summary>
		private void RefreshSuEntry()
		{
			// The notice is reloaded from storage by Id, not taken from memory, so the summary
			// shows the quantities the service saved.
			long noticeId = issueNoticeData.GetDynamicValue<long>("Id");
			var noticeFormObj = MetaDataServiceHelper.Load(this.Context, "PRD_ISSUEMTRNOTICE", true) as FormMetadata;
			var datas = BusinessDataServiceHelper.Load(this.Context, new object[] { noticeId }, noticeFormObj.BusinessInfo.GetDynamicObjectType());
			// If the notice cannot be loaded, the method returns before clearing entries or
			// closing the form.
			if (datas.IsEmpty())
			{
				return;
			}

			var sumEntryDatas = datas.FirstOrDefault().GetDynamicValue<DynamicObjectCollection>("SUMEntity");
			List<DynamicObject> sumEntrys = sumEntryDatas.ToList();
			// Keys are entry Ids, so each group normally holds one row and only its first row is
			// read.
			Dictionary<long, IGrouping<long, DynamicObject>> sumEntryGroupDatas = sumEntrys.GroupBy(g => g.GetDynamicValue<long>("Id")).ToDictionary(d => d.Key);

			Entity sumEntity = View.BusinessInfo.GetEntity("FSUMEntity");
			DynamicObjectCollection sumEntityDatas = View.Model.GetEntityDataObject(sumEntity);

			foreach(DynamicObject entryObj in sumEntityDatas)
			{
				long id = entryObj.GetDynamicValue<long>("Id");
				// Summary rows whose Id is not in the reloaded data keep their current values.
				sumEntryGroupDatas.TryGetValue(id, out IGrouping<long, DynamicObject> entrys);

				if(!entrys.IsEmpty())
				{
					decimal primaryActQty = entrys.FirstOrDefault().GetDynamicValue<decimal>("ActIssueQty");
					decimal baseActQty = entrys.FirstOrDefault().GetDynamicValue<decimal>("BaseActIssueQty");

					entryObj.SetDynamicObjectItemValue("ActIssueQty", primaryActQty);
					entryObj.SetDynamicObjectItemValue("BaseActIssueQty", baseActQty);

					decimal primaryPlanQty = entryObj.GetDynamicValue<decimal>("PlanIssueQty");
					decimal basePlanQty = entryObj.GetDynamicValue<decimal>("BasePlanIssueQty");

					// Unissued is planned minus actual: plan 100 and actual 60 give 40, and
					// over-issue gives a negative value.
					entryObj.SetDynamicObjectItemValue("NoIssueQty", primaryPlanQty - primaryActQty);
					entryObj.SetDynamicObjectItemValue("NoBaseIssueQty", basePlanQty - baseActQty);
				}
			}

			View.UpdateView("FSUMEntity");

			// 删除关联明细行
			Entity entity = View.BusinessInfo.GetEntity("FEntity");
			DynamicObjectCollection entityDatas = View.Model.GetEntityDataObject(entity);
			// The detail and operation entries are emptied in memory, so the next issue starts
			// from blank entries.
			entityDatas.Clear();
			View.UpdateView("FEntity");

			// 清空操作分录
			Entity minvEntity = View.BusinessInfo.GetEntity("FIssueMtlEntity");
			DynamicObjectCollection objs = View.Model.GetEntityDataObject(minvEntity);
			objs.Clear();
			View.UpdateView("FIssueMtlEntity");

			// 获取单据参数信息
			FormMetadata meta = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "PRD_ISSUEMTRNOTICEBILLPARAM", true);
			DynamicObject userParam = UserParamterServiceHelper.Load(this.Context, meta.BusinessInfo, this.Context.UserId, "PRD_ISSUEMTRNOTICE", "UserParameter");
			bool isClosePlat = false;
			if (!ObjectUtils.IsNullOrEmpty(userParam))
			{
				// Without a stored user parameter, isClosePlat stays false and the form stays
				// open.
				isClosePlat = userParam.GetDynamicValue<bool>("CloaseIssuePlat");
			}

			// 如果选中领料完毕后关闭发料平台
			if (isClosePlat)
			{
				// 关闭发料平台
				View.Close();
			}
		}

		/// <summary>
		/// 绑定下方分录
		/// </summary>
		/// <param name="entryDatas"></param>
		private void BindSumEntry(List<DynamicObject> entryDatas)
		{
			Entity sumEntity = View.BusinessInfo.GetEntity("FSUMEntity");
			DynamicObjectCollection sumEntityDatas = View.Model.GetEntityDataObject(sumEntity);
			// All existing summary rows are dropped; the entry holds exactly the rows passed in.
			sumEntityDatas.Clear();

			// The bulk add runs between BeginIniti and EndIniti, and the single UpdateView comes
			// after EndIniti.
			this.Model.BeginIniti();

			foreach (DynamicObject entryData in entryDatas)
			{
				// Each row is a new object of the entry's own type filled from the source row. Id
				// is then set again explicitly, because RefreshSuEntry matches view rows to
				// reloaded notice rows by this Id.
				DynamicObject copyObj = new DynamicObject(sumEntityDatas.DynamicCollectionItemPropertyType);
				copyObj.CopyAllPropertyValues(entryData);

				long entryId = entryData.GetDynamicValue<long>("Id");
				copyObj.SetDynamicObjectItemValue("Id", entryId);

				// Every bound row starts unticked, so nothing is issued until the user selects
				// rows.
				copyObj.SetDynamicObjectItemValue("IsSelected", false);

				decimal planQty = entryData.GetDynamicValue<decimal>("PlanIssueQty");
				decimal basePlanQty = entryData.GetDynamicValue<decimal>("BasePlanIssueQty");

				decimal actQty = entryData.GetDynamicValue<decimal>("ActIssueQty");
				decimal baseActQty = entryData.GetDynamicValue<decimal>("BaseActIssueQty");

				// The unissued quantities are computed here the same way RefreshSuEntry computes
				// them, planned minus actual in both units.
				copyObj.SetDynamicObjectItemValue("NoIssueQty", planQty - actQty);
				copyObj.SetDynamicObjectItemValue("NoBaseIssueQty", basePlanQty - baseActQty);

				sumEntityDatas.Add(copyObj);
			}
			this.Model.EndIniti();
			View.UpdateView("FSUMEntity");
		}
	}
}
