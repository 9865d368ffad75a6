/*
 * Edit-form plug-in for a matching-analysis template bill. It keeps two groups of checkboxes
 * consistent and fills the FLKScopeEntity grid with stocks returned for the bill's use
 * organization. A new bill opened from a parent PRD_MatchAnalyseBill view copies the parent's data
 * (except the fields in ignorePropertyOnCopy) and takes its scope rows from the parent's
 * MASTKScope. Other new bills that are not copies get one row per distinct stock. On load (unless
 * DocumentStatus is C or B) and after UnAudit or CancelAssign, stocks missing from the grid are
 * appended and the model is marked unchanged.
 */
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
namespace IxbeNo.MFG.PRD.Business.PlugIn.Base
{
	[Description("齐套分析模板")]
	public class MaTemplateEdit : AbstractMFGBillPlugIn
	{
		public override void OnInitialize(InitializeEventArgs e)
		{
			base.OnInitialize(e);
			// Fires when any match field changes. For each index i, a checked match[i] forces
			// supply[i] to true, e.g. checking FMatchPurInStk checks FPurSupplyed.
			this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.ValueChanged, delegate(BOSActionExecuteContext dataView)
			{
				this.supply.ForEach(delegate(string x)
				{
					if (this.Model.GetValue(this.match[this.supply.IndexOf(x)]).ConvertTo(false))
					{
						this.Model.SetValue(x, true);
					}
				});
			}, this.match.ToArray<string>());
			// The reverse rule fires on supply changes: an unchecked supply[i] clears match[i], so
			// a match box cannot stay checked while its supply box is clear.
			this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.ValueChanged, delegate(BOSActionExecuteContext dataView)
			{
				this.match.ForEach(delegate(string x)
				{
					if (!this.Model.GetValue(this.supply[this.match.IndexOf(x)]).ConvertTo(false))
					{
						this.Model.SetValue(x, false);
					}
				});
			}, this.supply.ToArray<string>());
		}

		public override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
		}

		public override void AfterCreateNewData(EventArgs e)
		{
			base.AfterCreateNewData(e);
			if (this.View.ParentFormView != null)
			{
				// Only a child of this parent form is filled from the parent; any other case falls
				// through to InitData.
				if ("PRD_MatchAnalyseBill".Equals(this.View.ParentFormView.BusinessInfo.GetForm().Id))
				{
					DynamicObject dataObject = this.View.ParentFormView.Model.DataObject;
					this.Model.DataObject.CopyAllPropertyValues(dataObject, new Func<GetFieldValueCallbackParam, object>(this.GetFieldValueCallback), null);
					DynamicObjectCollection dynamicValue = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("LKScopeEntity", null);
					// The scope rows come from the parent's MASTKScope rows, and the return skips
					// InitData so the stock list is not loaded on top of them.
					dynamicValue.FromDataSource(dataObject.GetDynamicValue<DynamicObjectCollection>("MASTKScope", null).AsEnumerable<DynamicObject>(), true, null, null, null);
					return;
				}
			}
			this.InitData();
		}

		public override void AfterLoadData(EventArgs e)
		{
			// Reset DataChanged afterwards so the rows appended here alone do not leave the model
			// flagged as changed.
			if (this.Model.DataObject.GetDynamicValue<string>("DocumentStatus", null) != "C" && this.Model.DataObject.GetDynamicValue<string>("DocumentStatus", null) != "B")
			{
				this.AppendStockEntry();
				this.Model.DataChanged = false;
			}
		}

		public override void AfterDoOperation(AfterDoOperationEventArgs e)
		{
			string operation = e.Operation.Operation;
			if (operation == "UnAudit" || operation == "CancelAssign")
			{
				this.AppendStockEntry();
				this.Model.DataChanged = false;
			}
		}

		protected void InitData()
		{
			// A copied bill keeps the rows it was copied with.
			if (!(this.View.OpenParameter.CreateFrom == CreateFrom.Copy))
			{
				this.LoadStockSolution();
			}
		}

		private void LoadStockSolution()
		{
			long userOrgId = this.Model.DataObject.GetDynamicValue("UseOrgId_Id", 0L);
			List<DynamicObject> stockInfosByBizOrgRel = MFGServiceHelper.GetStockInfosByBizOrgRel(this.View.Context, userOrgId, 102L, true);
			// A null or empty result leaves the grid untouched.
			if (!(stockInfosByBizOrgRel == null || stockInfosByBizOrgRel.Count<DynamicObject>() <= 0))
			{
				string text = "FLKScopeEntity";
				Entity entity = this.View.BusinessInfo.GetEntity(text);
				HashSet<long> hashSet = new HashSet<long>();
				foreach (DynamicObject dynamicObject in stockInfosByBizOrgRel)
				{
					long dynamicObjectItemValue = dynamicObject.GetDynamicObjectItemValue("UseOrgId_Id", 0L);
					long stockId = dynamicObject.GetDynamicObjectItemValue("Id", 0L);
					bool allowMrpPlan = dynamicObject.GetDynamicObjectItemValue<long>("AllowMrpPlan", 0L) == 1L;
					string item = dynamicObject["StockProperty"].ConvertTo<string>(null);
					// The hash set keeps one row per stock Id even if the query returns the same
					// stock more than once.
					if (!hashSet.Contains(stockId))
					{
						int num = 0;
						this.Model.CreateNewEntryRow(text);
						num = this.Model.GetEntryCurrentRowIndex(text);
						DynamicObject entityDataObject = this.Model.GetEntityDataObject(entity, num);
						entityDataObject["StockOrgId_Id"] = dynamicObjectItemValue;
						entityDataObject["StockId_Id"] = stockId;
						// Preselected only when AllowMrpPlan is 1, the stock belongs to the bill's
						// use organization and StockProperty is not "2".
						entityDataObject["Selected"] = (allowMrpPlan && dynamicObjectItemValue == userOrgId && item != "2");
						hashSet.Add(stockId);
					}
				}
				DynamicObjectCollection dynamicObjectCollection = this.Model.GetEntityDataObject(entity);
				// The rows hold only Ids for stock and organization, so the referenced objects are
				// loaded for every row after filling.
				DBServiceHelper.LoadReferenceObject(this.View.Context, dynamicObjectCollection.ToArray<DynamicObject>(), entity.DynamicObjectType, false);
			}
		}

		private object GetFieldValueCallback(GetFieldValueCallbackParam param)
		{
			string name = param.TargetProperty.Name;
			// Names in ignorePropertyOnCopy, such as creator, dates and DocumentStatus, have their
			// copy marked as cancelled.
			if (this.ignorePropertyOnCopy.Contains(name))
			{
				param.IsCancel = true;
			}
			object result;
			// Without a source property or source entity the value is null.
			if (param.SourceProperty != null && param.SourceDataEntity != null)
			{
				result = param.SourceProperty.GetValue(param.SourceDataEntity);
			}
			else
			{
				result = null;
			}
			return result;
		}

		private void AppendStockEntry()
		{
			long userOrgId = this.Model.DataObject.GetDynamicValue("UseOrgId_Id", 0L);
			List<DynamicObject> stockInfosByBizOrgRel = MFGServiceHelper.GetStockInfosByBizOrgRel(this.View.Context, userOrgId, 102L, true);
			if (!(stockInfosByBizOrgRel == null || stockInfosByBizOrgRel.Count<DynamicObject>() <= 0))
			{
				string text = "FLKScopeEntity";
				Entity entity = this.View.BusinessInfo.GetEntity(text);
				HashSet<long> currentStocks = new HashSet<long>();
				DynamicObjectCollection entityDataObject = this.Model.GetEntityDataObject(entity);
				if (!entityDataObject.IsEmpty<DynamicObject>())
				{
					foreach (DynamicObject dynamicObject in entityDataObject)
					{
						long dynamicValue = dynamicObject.GetDynamicValue("StockId_Id", 0L);
						currentStocks.Add(dynamicValue);
					}
				}
				List<DynamicObject> newStocks = (from x in stockInfosByBizOrgRel
				where !currentStocks.Contains(x.GetDynamicValue("Id", 0L))
				select x).ToList<DynamicObject>();
				// num starts at the last existing row index and is incremented per created row, so
				// SetValue targets the row just appended; with 3 rows, num starts at 2 and the
				// first new stock goes to row 3.
				int num = this.Model.GetEntryRowCount(text) - 1;
				foreach (DynamicObject newStock in newStocks)
				{
					long dynamicObjectItemValue = newStock.GetDynamicObjectItemValue("UseOrgId_Id", 0L);
					long newStockId = newStock.GetDynamicObjectItemValue("Id", 0L);
					// Add returns false for an Id already present, which skips duplicates inside
					// newStocks too. Unlike LoadStockSolution, Selected is not set here.
					if (!currentStocks.Add(newStockId))
					{
						continue;
					}
					this.Model.CreateNewEntryRow(text);
					num++;
					this.Model.SetValue("FStockOrgId", dynamicObjectItemValue, num);
					this.Model.SetValue("FStockId", newStockId, num);
				}
			}
		}

		/// <summary>
		/// supply and match are paired by position, so their order must stay aligned for both rules
		/// in OnInitialize.
		/// </summary>
		private List<string> supply = new List<string>
		{
			"FMoSupplyed",
			"FPurSupplyed",
			"FSubPurSupplyed"
		};

		private List<string> match = new List<string>
		{
			"FMatchInMoStk",
			"FMatchPurInStk",
			"FMatchSubInStk"
		};

		/// <summary>
		/// Properties not carried over when copying from the parent bill, so ownership, audit
		/// fields and status stay the new bill's own.
		/// </summary>
		private List<string> ignorePropertyOnCopy = new List<string>
		{
			"CreateOrgId",
			"CreateOrgId_Id",
			"UseOrgId",
			"UseOrgId_Id",
			"CreatorId",
			"ModifierId",
			"ApproverId",
			"ForbidderId",
			"CreatorId_Id",
			"ModifierId_Id",
			"ApproverId_Id",
			"ForbidderId_Id",
			"CreateDate",
			"ModifyDate",
			"ApproveDate",
			"ForbidDate",
			"ForbidStatus",
			"DocumentStatus"
		};
	}
}
