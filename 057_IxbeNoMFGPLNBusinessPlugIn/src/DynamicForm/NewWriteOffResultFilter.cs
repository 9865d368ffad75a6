/*
 * Filter form plugin for the multi-organization forecast write-off result report. After new data
 * is created it sets a localized title, but only on the standard edition. When OK is pressed it
 * checks three date ranges in order and cancels at the first range whose end precedes its start.
 * F7 lookups on the scheme field get an extra filter condition. The sales-order and forecast
 * number fields open a bill list, and the first chosen bill number is written back into the field.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.CommonFilter.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.Utils;
using System;
using System.ComponentModel;
namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
     [Description("多组织预测冲销结果表过滤界面插件")]
     public class NewWriteOffResultFilter : AbstractCommonFilterPlugIn
     {
          public override void AfterCreateNewData(System.EventArgs e)
          {
               base.AfterCreateNewData(e);
               // Other editions return here and keep the form's existing title.
               if (!base.Context.IsStandardEdition())
               {
                    return;
               }
               LocaleValue localeValue = new LocaleValue(ResManager.LoadKDString("预测冲销结果表过滤界面", "015098000016777", SubSystemType.MFG, new object[0]));
               base.View.SetFormTitle(localeValue);
          }

          public override void ButtonClick(ButtonClickEventArgs e)
          {
               base.ButtonClick(e);
               string key;
               if ((key = e.Key.ToUpperInvariant()) == null)
               {
                    return;
               }
               // Only the OK button is validated; other buttons do nothing beyond the base
               // handler.
               if (!(key == "FBTNOK"))
               {
                    return;
               }
               // Ranges are checked in turn. The first invalid one shows an advisory message and
               // sets Cancel so the OK action does not proceed, and the later ranges are not
               // checked.
               if (this.CompareDate("FDeliveryStartDate", "FDeliveryEndDate"))
               {
                    base.View.ShowErrMessage(ResManager.LoadKDString("需求日期范围截止日期不能小于起始日期。", "015098000012588", SubSystemType.MFG, new object[0]), "", MessageBoxType.Advise);
                    e.Cancel = true;
                    return;
               }

               if (this.CompareDate("FFoBeginStartDate", "FFoBeginEndDate"))
               {
                    base.View.ShowErrMessage(ResManager.LoadKDString("预测开始日期范围截止日期不能小于起始日期。", "015099000002813", SubSystemType.MFG, new object[0]), "", MessageBoxType.Advise);
                    e.Cancel = true;
                    return;
               }
               // Last check, so no return is needed after the cancel.
               if (this.CompareDate("FFoEndStartDate", "FFoEndEndDate"))
               {
                    base.View.ShowErrMessage(ResManager.LoadKDString("预测结束日期范围截止日期不能小于起始日期。", "015099000002814", SubSystemType.MFG, new object[0]), "", MessageBoxType.Advise);
                    e.Cancel = true;
               }
          }

          public override void BeforeF7Select(BeforeF7SelectEventArgs e)
          {
               base.BeforeF7Select(e);
               string fieldKey;
               switch (fieldKey = e.FieldKey)
               {
                    case "FSchemeId":
                         {
                              string item = " FISATOSCHEME = '0' ";

                              // An existing filter is kept and joined with AND, while a blank one
                              // is replaced by the condition alone, so the filter never starts
                              // with AND.
                              if (!string.IsNullOrWhiteSpace(e.ListFilterParameter.Filter))
                              {
                                   e.ListFilterParameter.Filter = e.ListFilterParameter.Filter + " AND " + item;
                                   break;
                              }
                              else
                              {
                                   e.ListFilterParameter.Filter = item;
                                   break;
                              }
                         }
                    // The begin and end fields of a range share one helper and differ only in the
                    // field that receives the picked number.
                    case "FSoNoBegin":
                         {
                              this.SelectSoBillNo(e, "FSoNoBegin");
                              break;
                         }
                    case "FSoNoEnd":
                         {
                              this.SelectSoBillNo(e, "FSoNoEnd");
                              break;
                         }
                    case "FFoNoBegin":
                         {
                              this.SelectFoBillNo(e, "FFoNoBegin");
                              break;
                         }
                    case "FFoNoEnd":
                         {
                              this.SelectFoBillNo(e, "FFoNoEnd");
                              break;
                         }
               }
          }

          private void SelectSoBillNo(BeforeF7SelectEventArgs e, string curField)
          {
               // Sales orders with document status 'Z' are left out of the list.
               this.GetBillNoByF7(e, "SAL_SaleOrder", curField, " fdocumentstatus != 'Z' ");
          }

          private void SelectFoBillNo(BeforeF7SelectEventArgs e, string curField)
          {
               // ' 1=1 ' adds no restriction but keeps the AND in the combined filter valid,
               // giving " FCancelStatus != 'B' AND  1=1 ".
               this.GetBillNoByF7(e, "PLN_FORECAST", curField, " 1=1 ");
          }

          private void GetBillNoByF7(BeforeF7SelectEventArgs e, string formId, string selectColumn, string filter = "")
          {
               // No form id means no list is shown.
               if (formId.Length == 0)
               {
                    return;
               }
               // Builds a lookup list of the given bill form for the current organization. It is
               // limited to bills whose FCancelStatus is not 'B' plus the caller's condition,
               // sorted by bill number, and IsShowApproved is copied from the F7 event.
               ListSelBillShowParameter listSelBillShowParameter = new ListSelBillShowParameter
               {
                    FormId = formId,
                    PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad",
                    ParentPageId = this.View.PageId,
                    IsShowApproved = e.IsShowApproved,
                    IsLookUp = true,
                    UseOrgId = this.Context.CurrentOrganizationInfo.ID,
                    ListFilterParameter = new ListRegularFilterParameter
                    {
                         Filter = string.Format(" FCancelStatus != '{0}' AND {1} ", 'B', filter),
                         OrderBy = " FBILLNO ASC "
                    }
               };
               // The parent form's id is passed only when this filter has a parent view.
               if (this.View.ParentFormView != null)
               {
                    listSelBillShowParameter.CustomParams.Add("ListBillFormId", this.View.ParentFormView.GetFormId());
               }
               this.View.ShowForm(listSelBillShowParameter, delegate (FormResult result)
               {
                    // Runs when the list closes; a null result, missing return data or an empty
                    // selection changes nothing.
                    if (result != null && result.ReturnData != null && (result.ReturnData as ListSelectedRowCollection).Count > 0)
                    {
                         ListSelectedRowCollection returnData = result.ReturnData as ListSelectedRowCollection;
                         long num = 0L;
                         // Only the first selected row is used, and only when its entry key parses
                         // as a positive number. Its bill number is then written into the field
                         // that opened the lookup.
                         if (long.TryParse(returnData[0].EntryPrimaryKeyValue, out num) && num > 0L)
                         {
                              this.View.Model.SetValue(selectColumn, returnData[0].BillNo);
                         }
                    }
               });
          }

          /// <summary>
          /// Returns true when the range is inverted. DateTime.MinValue is the default read for an
          /// empty field, so an open-ended range never fails. A start on the 10th and an end on the
          /// 5th gives true, while a blank end gives false.
          /// </summary>
          private bool CompareDate(string firstDateField, string secondDateField)
          {
               DateTime value = MFGBillUtil.GetValue<DateTime>(base.View.Model, firstDateField, -1, DateTime.MinValue, null);
               DateTime secondDate = MFGBillUtil.GetValue<DateTime>(base.View.Model, secondDateField, -1, DateTime.MinValue, null);
               return value != DateTime.MinValue && secondDate != DateTime.MinValue && secondDate < value;
          }
     }
}
