/*
 * Prints the current view in the way that fits its type. Cross and pivot reports call the grid's
 * own Print method. Lists and other reports, once their data is loaded, send the form id and the
 * user's saved page and print settings to the grid. Bills resolve a primary key and print by print
 * type: normal, Excel preview, or a third report path that also writes a log. Other dynamic forms
 * print NotePrint_DynamicForm. ExecuteOperation passes no id, so the model's key is used, while
 * ExecuteSingleOperation passes one explicitly with warnings ignored.
 */
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Log;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Business.Bill.Utils;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.ServiceHelper.Report;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Report.CrossReport;

namespace Kingdee.BOS.Business.Bill.Operation
{
    public class Print : AbstractPrintOperation
    {
		/// <summary>
        /// 单据的的主键
        /// </summary>
        private object _pkValue;

        public override IFormOperation GetNewInstance()
        {
            return new Print();
        }

        /// <summary>
        /// 权限认证
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        protected override bool DoAuthPermission(IOperationResult result)
        {
            // Only non-list views run ValidateBillData; a failed validation returns false before
            // the base permission check runs.
            if (!(this.View is IListView))
            {
                bool isValidate = ValidateBillData();
                if (!isValidate)
                {
                    return false;
                }
            }
            return base.DoAuthPermission(result);
        }

        protected override IOperationResult ExecuteOperation()
        {
            return ExecutePrintOperation(null);
        }

        private IOperationResult ExecutePrintOperation(object idValue)
        {
            // Nothing assigns result later, so every path returns null.
            IOperationResult result = null;
            JSONObject jo = new JSONObject();
            // The pivot test has to come before the next branch, because an ISysReportView would
            // otherwise fall into the generic grid print there.
            if (this.View is ICrossReportView || (this.View is ISysReportView && ParameterUtils.IsPivotControl((ISysReportView)this.View)))
            {
                this.View.GetControl(KeyConst.GRID_KEY).InvokeControlMethod("Print");
            }
            else if (this.View is IListView || this.View is ISysReportView || this.View is ISQLReportView)
            {

				// Printing is left out until the grid has finished loading; the caller then gets
				// null.
				if (!CommonUtils.IsDataLoaded(this.View))
                {
                    //数据未加载完成
                    return result;
                }

                // The session flag is set only for list views, not for reports.
                if (this.View is IListView)
                {
                    this.View.Session["NewOpPrintPreview"] = true;
                }
                
                // 业务对象Id
                var formId = this.View.BillBusinessInfo == null ? this.View.BusinessInfo.GetForm().Id : this.View.BillBusinessInfo.GetForm().Id;
                // 页面打印设置
                string printPageSetting = UserParamterServiceHelper.Load(this.View.Context, formId, this.View.Context.UserId, KeyConst.PRINTPAGESETTING_KEY);
                // 打印表头位置的保存设置
                string printSetting = UserParamterServiceHelper.Load(this.View.Context, formId, this.View.Context.UserId, KeyConst.PRINTSETTING_KEY);
                // The form id prefers the bill business info and falls back to the view's own
                // business info when the former is null.
                jo.Put(KeyConst.BUSINESSOBJECTID_KEY, formId);
                jo.Put(KeyConst.PRINTPAGESETTING_KEY, printPageSetting);
                jo.Put(KeyConst.PRINTSETTING_KEY, printSetting);
                jo.Put("PageId", this.View.PageId);
                // The grid receives one JSON object holding the form id, both saved settings and
                // the page id, so its print routine can restore the user's print setup.
                this.View.GetControl<EntryGrid>(KeyConst.GRID_KEY).InvokeControlMethod(KeyConst.PRINT_KEY, jo);

            }
            else if (this.View is IBillView)
            {
                //单据
                IBillModel dataModel = this.View.Model as IBillModel;
                object pkValue = null;
                // With no explicit id, the model's key is used and also stored in _pkValue; an
                // explicit id from a single-record call is used as is and leaves _pkValue
                // unchanged.
                if (idValue == null)
                {
                    pkValue = _pkValue = dataModel == null ? null : dataModel.GetPKValue();
                }
                else
                {
                    pkValue = idValue;
                }

                // An empty key shows a warning and prints nothing, for example on a new bill that
                // has no key yet.
                if (!ObjectUtils.IsNullOrEmpty(pkValue))
                {
                    // Normal printing goes through DoAction, Excel printing opens a preview, and
                    // any other print type uses the report action path.
                    PrintType printType = GetPrintType;
                    if (printType == PrintType.NormalPrint)
                    {
                        DoAction(pkValue, IsAdvancedSetting);
                    }
                    else if (printType == PrintType.ExcelPrint)
                    {
                        DoExcelPrintAction(ExcelPrintAction.Preview, new string[] { pkValue.ToString() });
                    }
                    else
                    {
                        DoWNReportAction(new string[] { pkValue.ToString() }, AbstractPrintOperation.Print, false);

                        //记录系统日志
                        string txtBillNo = ResManager.LoadKDString("单据编号为", "002012030030593", SubSystemType.BOS);
                        string txtOperated = ResManager.LoadKDString("的单据执行打印", "002012030031238", SubSystemType.BOS);
                        // Only this third path writes a system log, and the bill number is read
                        // from the current model's FBillNo field.
                        WriteLog(txtBillNo + "\"" + this.View.Model.GetValue("FBillNo") + "\"" + txtOperated, "");
                    }
                }
                else
                {
                    this.View.ShowWarnningMessage(ResManager.LoadKDString("单据内码不存在，无法打印", "002012000013880", SubSystemType.BOS));
                }
            }
            else if (this.View != null)
            {
                //动态表单
                object dataForPrint = NotePrint_DynamicForm;
				
				// The dynamic form's print data is passed where a key would be, and DoAction turns
				// it into a one-element string array through ToString.
				DoAction(dataForPrint, IsAdvancedSetting);
            }

            return result;
        }

        private bool IsMaxPrintChecked()
        {
            bool isChecked = false;
            string id = _pkValue == null ? "" : _pkValue.ToString();
            string billTypeId = string.Empty;
            string billStatus = string.Empty;
            BillTypeField billTypeField = this.View.Model.BillBusinessInfo.GetBillTypeField();
            BillStatusField billStatusField = this.View.Model.BillBusinessInfo.GetBillStatusField();
            FormMetaDataCache.GetCachedFormMetaData(this.View.Context, this.View.Model.BillBusinessInfo.GetForm().Id);
            if (null != billTypeField)
            {
                DynamicObject billObject = GetBillTypeObjects(id, billTypeField, billStatusField);
                if (null != billObject && null != billObject[0])
                {
                    //先获取单据类型Id，有可能组织Id字段名也是FBillTypeId，避免FBillTypeId被赋值成组织Id
                    billTypeId = (string)((BaseDataField)billTypeField).RefIDDynamicProperty.GetValue(billObject);
                    if (null != billStatusField)
                    {
                        billStatus = (string)billStatusField.DynamicProperty.GetValue(billObject);
                    }
                }
            }
            ValidationResult validationResult = null;
            if (!billTypeId.IsNullOrEmptyOrWhiteSpace() && !billStatus.IsNullOrEmptyOrWhiteSpace())
            {
                validationResult = PrintServiceHelper.ValidatePrintCount(this.View.Context, this.View.BillBusinessInfo, id, billTypeId, billStatus);
            }
            if (validationResult != null && !validationResult.IsSuccess)
            {
                this.View.ShowErrMessage(validationResult.Message);
                isChecked = true;
            }
            else
            {
                //打印日志、最大打印份数的校验
                PrintServiceHelper.UpdatePrintCount(this.View.Context, this.View.BillBusinessInfo, id, billTypeId);
            }
            return isChecked;
        }

        private DynamicObject GetBillTypeObjects(string billId, BillTypeField billTypeField, BillStatusField billStatusField)
        {
            List<Kingdee.BOS.Core.Metadata.SelectorItemInfo> itemInfos = new List<Kingdee.BOS.Core.Metadata.SelectorItemInfo>();
            itemInfos.Add(new Kingdee.BOS.Core.Metadata.SelectorItemInfo(billTypeField.FieldName));
            if (null != billStatusField)
            {
                itemInfos.Add(new Kingdee.BOS.Core.Metadata.SelectorItemInfo(billStatusField.FieldName));
            }

            OQLFilter oqlFilter = new OQLFilter();
            oqlFilter.Add(new OQLFilterHeadEntityItem
            {
                FilterString = string.Format(" {0} = ({1})", this.View.Model.BusinessInfo.GetEntity(0).EntryPkFieldName, billId)
            });
            DynamicObject queryObject = BusinessDataServiceHelper.LoadSingle(this.View.Context, billId, this.View.Model.BusinessInfo.GetDynamicObjectType());
            return queryObject;
        }

        private void DoAction(object pkValue, bool isAdvanced)
        {
            // The template-selection setting wins over advanced printing, and advanced wins over
            // normal; each path receives the same one-element key array.
            bool licOfSelectTemplate = GetSelectTemplateParm();
            string[] pkValues = new string[] { pkValue.ToString() };
            if (licOfSelectTemplate)
            {
                DoInteractiveAction(pkValues, AbstractPrintOperation.Print, false);
            }
            else if (isAdvanced)
            {
                DoAdvancedAction(pkValues, AbstractPrintOperation.Print, false, null);
            }
            else
            {
                DoNormalAction(pkValues, AbstractPrintOperation.Print, false);
            }
        }

        /// <summary>
        /// 执行单张操作
        /// </summary>
        /// <param name="Id"></param>
        protected override IOperationResult ExecuteSingleOperation(object Id)
        {
            // Warnings are switched off on the shared options before printing the given id, so
            // single-record prints run without warning prompts.
            OperateOptionUtils.SetIgnoreWarning(Option, true);
            return ExecutePrintOperation(Id);
        }
    }
}
