/*
 * Keeps each FEntity row's FQty equal to FLineStdHour × FLineSource ÷ FMtrlStdHour. The two header
 * values are read from row 0 and default to 0. A material change derives FMtrlStdHour from the
 * material's first production record and recalculates that row. A change to either header field
 * recalculates every row. A change to FMtrlStdHour recalculates only its own row. A license check
 * runs before the form opens.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Base
{
    [Description("产线日产量表单插件")]
    public class PRD_LineEdit : BaseControlEdit
    {
        /// <summary>
        /// 打开表单之前
        /// </summary>
        /// <param name="e"></param>
        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            base.PreOpenForm(e);
            // The same check, with the same argument, runs when the PRD_LineList list opens.
            MFGLicenseVerifier.CheckDailyProduction(
            e.Context, 300);
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            switch (e.Field.Key)
            {
                 case "FMaterialId":
                  int materialIndex = e.Row;
                  var entity = this.View.BusinessInfo.GetEntity("FEntity");
                  var curRowData = this.Model.GetEntityDataObject(entity, materialIndex);
                  decimal dayMaxQty = MFGBillUtil.GetValue<decimal>(this.Model, "FLineSource", 0, 0);//日最大产量
                  decimal oneDayPart = MFGBillUtil.GetValue<decimal>(this.Model, "FLineStdHour", 0, 0);//生产时间

                  var material = curRowData.GetDynamicObjectItemValue("MaterialId", (DynamicObject)null);
                  // Clearing the material leaves FMtrlStdHour and FQty as they were.
                  if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(material))
                  {
                      return;
                  }
                  // Only the first production record of the material is used.
                  var materialProduce = material.GetDynamicObjectItemValue("MaterialProduce", (DynamicObjectCollection)null).FirstOrDefault();
                  decimal perHour = materialProduce.GetDynamicObjectItemValue("PerUnitStandHour", 0m);//标准工时
                  // A missing unit id defaults to 1, so the hours are used unchanged.
                  int StandHourUnitId = Convert.ToInt32(materialProduce.GetDynamicObjectItemValue("StandHourUnitId", "1"));//标准工时单位
                  // For example, PerUnitStandHour 120 with StandHourUnitId 60 gives 2.
                  perHour = perHour / StandHourUnitId;//转换工时
                  this.View.Model.SetValue("FMtrlStdHour", perHour, e.Row);
                  // A non-positive per-unit hour leaves FQty at its previous value.
                  if (perHour <= 0)
                  {
                      return;
                  }
                  // For example, 8 × 100 ÷ 2 gives 400.
                  this.View.Model.SetValue("FQty", (oneDayPart * dayMaxQty) / perHour, e.Row);
                   break;
                
                case "FLineStdHour":
                 // An unchanged value skips the recalculation across all rows.
                 if (e.OldValue == e.NewValue) return;
                 var currEntity = this.View.BusinessInfo.GetEntity("FEntity");
                 var entityRows = this.View.Model.GetEntityDataObject(currEntity);
                
                decimal dayMaxQty2 = MFGBillUtil.GetValue<decimal>(this.Model, "FLineSource", 0, 0);//日最大产量
                decimal oneDayPart2 = MFGBillUtil.GetValue<decimal>(this.Model, "FLineStdHour", 0, 0);//生产时间


                foreach (var curRowData2 in entityRows)
                {
                    // The position of each row in the collection is used as its row index for
                    // SetValue.
                    int rowIndex = entityRows.IndexOf(curRowData2);
                    decimal perHour2 = curRowData2.GetDynamicObjectItemValue("MtrlStdHour", 0m);//标准工时
             
                    // Any non-positive input sets the row's quantity to 0 rather than dividing.
                    if (perHour2 <= 0 || oneDayPart2 <= 0 || dayMaxQty2 <= 0)
                    {
                        this.View.Model.SetValue("FQty", 0, rowIndex);
                    }
                    else
                    {
                        this.View.Model.SetValue("FQty", (oneDayPart2 * dayMaxQty2) / perHour2, rowIndex);
                    }
                }

                 break;
                 case "FLineSource":


                      // Same recalculation as the FLineStdHour case, triggered by the other header
                      // factor.
                      if (e.OldValue == e.NewValue) return;

                      var currEntity2 = this.View.BusinessInfo.GetEntity("FEntity");
                      var entityRows2 = this.View.Model.GetEntityDataObject(currEntity2);
               
                      decimal dayMaxQty3 = MFGBillUtil.GetValue<decimal>(this.Model, "FLineSource", 0, 0);//日最大产量
                      decimal oneDayPart3 = MFGBillUtil.GetValue<decimal>(this.Model, "FLineStdHour", 0, 0);//生产时间

                      foreach (var curRowData3 in entityRows2)
                      {
                          int rowIndex3 = entityRows2.IndexOf(curRowData3);
                          decimal perHour3 = curRowData3.GetDynamicObjectItemValue("MtrlStdHour", 0m);//标准工时
              
                          // Any non-positive input sets the row's quantity to 0.
                          if (perHour3 <= 0 || oneDayPart3 <= 0 || dayMaxQty3 <= 0)
                          {
                              this.View.Model.SetValue("FQty", 0, rowIndex3);
                          }
                          else
                          {
                              this.View.Model.SetValue("FQty", (oneDayPart3 * dayMaxQty3) / perHour3, rowIndex3);
                          }
                      }
                      break;

                       case "FMtrlStdHour":
                         if (e.OldValue == e.NewValue) return;
                          var currEntity3 = this.View.BusinessInfo.GetEntity("FEntity");
                          var curRowData4 = this.Model.GetEntityDataObject(currEntity3, e.Row);
                          decimal dayMaxQty4 = MFGBillUtil.GetValue<decimal>(this.Model, "FLineSource", 0, 0);//日最大产量
                          decimal oneDayPart4 = MFGBillUtil.GetValue<decimal>(this.Model, "FLineStdHour", 0, 0);//生产时间
                          // The new value comes from the event rather than from the model.
                          decimal perHour4 = Convert.ToDecimal(e.NewValue);//标准工时
                          // Only the row's own per-unit hour is checked here; non-positive header
                          // values still go into the product.
                          if (perHour4 <= 0 )
                          {
                              this.View.Model.SetValue("FQty", 0, e.Row);
                              return;
                          }
                          this.View.Model.SetValue("FQty", (dayMaxQty4 * oneDayPart4) / perHour4, e.Row);
                       break;
                
                default:
                    break;
            }
        }

      


    }
}
