/*
 * Fills the FTipsEntity grid of a tips dialog from the messages that its opener passes under the
 * CustomMessage custom parameter, one row per message. When a row is clicked, that row's
 * description is shown in FRemarks.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.ComponentModel;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
	[Description("倒冲结果提示框")]
	public class BackFlushTipsEdit : AbstractDynamicFormPlugIn
	{
		public override void BeforeBindData(EventArgs e)
		{
			base.BeforeBindData(e);
			K3DisplayerMessage[] array = (K3DisplayerMessage[])this.View.OpenParameter.GetCustomParameter("CustomMessage");
			DynamicObjectCollection entityDataObject = this.Model.GetEntityDataObject(this.View.BusinessInfo.GetEntity("FTipsEntity"));
			DynamicObject dynamicObject = null;
			for (int i = 0; i < array.Length; i++)
			{
				// Each message's DataEntity is read by position: indices 1 to 8 fill the grid
				// fields below, and index 0 is not used.
				DynamicObject dataEntity = array[i].DataEntity;
				dynamicObject = new DynamicObject(entityDataObject.DynamicCollectionItemPropertyType);
				// Seq is 1-based, so the third message gets Seq 3.
				dynamicObject["Seq"] = (i + 1);
				dynamicObject["BillType"] = Convert.ToString(dataEntity[1]);
				dynamicObject["BillNo"] = Convert.ToString(dataEntity[2]);
				dynamicObject["BillRowId"] = Convert.ToString(dataEntity[3]);
				dynamicObject["SubMtrlNo"] = Convert.ToString(dataEntity[4]);
				dynamicObject["SubMaterial"] = Convert.ToString(dataEntity[5]);
				dynamicObject["Specification"] = Convert.ToString(dataEntity[6]);
				dynamicObject["Status"] = Convert.ToString(dataEntity[7]);
				dynamicObject["Describe"] = Convert.ToString(dataEntity[8]);
				entityDataObject.Add(dynamicObject);
			}
		}

		public override void EntityRowClick(EntityRowClickEventArgs e)
		{
			base.EntityRowClick(e);
			// The clicked row index is used directly as the grid row to read.
			int num = e.Row;
			Entity entryEntity = this.View.BusinessInfo.GetEntryEntity("FTipsEntity");
			DynamicObject entityDataObject = this.Model.GetEntityDataObject(entryEntity, num);
			// Copies the clicked row's Describe text into FRemarks, so the full description shows
			// in a single field.
			this.Model.SetValue("FRemarks", Convert.ToString(entityDataObject["Describe"]));
		}
	}
}
