/*
 * Dialog for batch-splitting a production order. Before binding, it sets unit and split quantity
 * from the EntityData or SplitEntityData custom parameters. FOK validates row count and per-row
 * quantity, then hands the whole data object back to the parent and closes; FCANCEL closes without
 * returning data.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using System;
using System.ComponentModel;
using System.Text;
namespace IxbeNo.MFG.PRD.Business.PlugIn.PRDBusinessPlugIn_Class
{
	[Description("生产订单批量拆分窗体")]
	[DisplayName("生产订单批量拆分窗体")]
	public class MoBillBatchSplitEdit : AbstractDynamicFormPlugIn
	{
		public override void BeforeBindData(EventArgs e)
		{
			base.BeforeBindData(e);
			DynamicObject dynamicObject = this.View.OpenParameter.GetCustomParameter("EntityData") as DynamicObject;
			DynamicObject splitEntityData = this.View.OpenParameter.GetCustomParameter("SplitEntityData") as DynamicObject;
			if (!ObjectUtils.IsNullOrEmpty(dynamicObject))
			{
				this.View.Model.SetValue("FUnitID", Convert.ToInt64(dynamicObject["UnitID_Id"]));
				this.View.Model.SetValue("FSplitQty", Convert.ToDecimal(dynamicObject["SplitQty"]));
			}
			// Applied after EntityData, so when both parameters are given these values win.
			if (!ObjectUtils.IsNullOrEmpty(splitEntityData))
			{
				this.View.Model.SetValue("FUnitID", Convert.ToInt64(splitEntityData["SplitUnitID_Id"]));
				this.View.Model.SetValue("FSplitQty", Convert.ToDecimal(splitEntityData["Qty"]));
			}
		}

		public override void ButtonClick(ButtonClickEventArgs e)
		{
			base.ButtonClick(e);
			string text;
			// Upper-casing makes the key match case-insensitive; keys other than FOK and FCANCEL
			// do nothing.
			if ((text = e.Key.ToUpper()) != null)
			{
				if (!(text == "FOK"))
				{
					if (!(text == "FCANCEL"))
					{
						return;
					}
					this.View.Close();
				}
				else
				{
					if (this.ValidataData())
					{
						this.View.ReturnToParentWindow(this.View.Model.DataObject);
						this.View.Close();
					}
					else
					{
						// On failed validation the click is cancelled and the dialog stays open.
						e.Cancel = true;
					}
				}
			}
		}

		private bool ValidataData()
		{
			// Row index -1 reads header fields; missing values default to 0.
			decimal value = this.View.Model.GetValue<decimal>("FSplitQty", -1, 0m, null);
			decimal rowQty = this.View.Model.GetValue<decimal>("FQty", -1, 0m, null);
			int rowCount = this.View.Model.GetValue<int>("FRowCount", -1, 0, null);
			StringBuilder stringBuilder = new StringBuilder();
			// Both basic errors are collected and shown together, separated by a line break.
			if (rowCount <= 0)
			{
				stringBuilder.Append(ResManager.LoadKDString("拆分行数必须大于0", "015078000012032", SubSystemType.MFG, new object[0]));
			}
			if (rowQty <= 0m)
			{
				if (stringBuilder.Length > 0)
				{
					stringBuilder.AppendLine();
				}
				stringBuilder.Append(ResManager.LoadKDString("每行数量必须大于0", "015078000012033", SubSystemType.MFG, new object[0]));
			}
			bool result;
			if (stringBuilder.Length > 0)
			{
				this.View.ShowMessage(stringBuilder.ToString(), MessageBoxType.Error);
				result = false;
			}
			else
			{
				// The total may not exceed the split quantity: 3 rows × 40 = 120 against 100
				// fails, while 120 against 120 passes.
				if ((decimal)rowCount * rowQty > value)
				{
					this.View.ShowMessage(string.Format(ResManager.LoadKDString("拆分行数*每行数量不能大于{0}", "015078000012034", SubSystemType.MFG, new object[0]), value), MessageBoxType.Error);
					result = false;
				}
				else
				{
					result = true;
				}
			}
			return result;
		}
	}
}
