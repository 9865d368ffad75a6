/*
 * Builds the request arguments for opening image pages for a set of selected bills. GetImageArgs
 * checks that the operation carries a GetImagePageParameter, then calls GetImageArgsRow once per
 * selected bill and appends that bill's entries. GetImageArgsRow runs every enabled lookup mode on
 * the bill and adds one input entry per identifier found. The modes are the bill itself, source
 * bills named on multi-bill entry rows, custom barcode fields, referenced bills, invoice number
 * plus date, draft plus row, and contract. GetValueByProperty reads a header field, or that field
 * on every row of a named entry, as strings, turning reference values into their primary keys. If
 * any bill yields null, the whole request is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.BusinessEntity.BusinessFlow;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.ShareCenter.Enum;
using Kingdee.BOS.Core.ShareCenter.Parameter;
using Kingdee.BOS.Core.ShareCenter.PlugIn.Args;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models;
using EnumStatus = Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.ShareCenter;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.Business.Bill.Utils;

namespace Kingdee.BOS.Business.Bill.Operation.ShareCenter
{
    #region 获取影像操作共用

    public class ASCGetImagePageHelper
    {
        /// <summary>
        /// Returns null after showing a notice when the operation parameter is missing or of
        /// another type. It also returns null when any bill's row builder returns null. Otherwise
        /// it returns one InList holding every bill's entries, in the dictionary's enumeration
        /// order.
        /// </summary>
        public ASCImageGetImagePageEventArgs GetImageArgs(IDynamicFormView view, FormOperation formOperation, string selectedFormId, Dictionary<string, DynamicObject> selectedDataDict)
        {
            ASCImageGetImagePageEventArgs getImageArgs = null;
            GetImagePageParameter getImagePageParameter = formOperation.Parmeter as GetImagePageParameter;
            if (getImagePageParameter == null)
            {
                view.ShowErrMessage(ResManager.LoadKDString("无法解析操作参数，请在IDE中重新配置查看影像操作。", "002012030032118", Kingdee.BOS.Resource.SubSystemType.IDE, new object[0]), "", MessageBoxType.Notice);
                return getImageArgs;
            }

            getImageArgs = new ASCImageGetImagePageEventArgs();
            foreach (var kv in selectedDataDict)
            {
                var getImageArgsRow = GetImageArgsRow(view, formOperation, selectedFormId, kv.Key, kv.Value);
                if (getImageArgsRow == null)
                {
                    // Drops the entries already collected for earlier bills, so the caller never
                    // gets a partial request; GetImageArgsRow has already shown the notice.
                    return null;
                }
                getImageArgs.InList.AddRange(getImageArgsRow);
            }
            return getImageArgs;
        }

        /// <summary>
        /// Assumes the caller has already checked that the parameter is a GetImagePageParameter,
        /// because it is cast again here without a null check. The modes are cumulative: a bill
        /// with several modes enabled gets entries from each, in the order of the blocks below.
        /// Null is returned only when a bill-field parameter has no foreign form type.
        /// </summary>
        private List<ASCImageGetImagePageInArgs> GetImageArgsRow(IDynamicFormView view, FormOperation formOperation, string selectedFormId, string selectedKey, DynamicObject selectedData)
        {
            FormMetadata meta = FormMetaDataCache.GetCachedFormMetaData(view.Context, selectedFormId);
            BusinessInfo info = meta.BusinessInfo;

            List<ASCImageGetImagePageInArgs> inArgsList = new List<ASCImageGetImagePageInArgs>();
            GetImagePageParameter getImagePageParameter = formOperation.Parmeter as GetImagePageParameter;
            // Stays null here, so GetValueByProperty builds its own property cache on each call
            // and that cache is not shared between calls.
            Dictionary<string, DynamicPropertyCollection> entryProperties = null;

            // 按当前单据
            if (getImagePageParameter.ByBarcodeAuto)
            {
                // This entry identifies the bill by form id and primary key instead of by a
                // barcode.
                ASCImageGetImagePageInArgs getImageInArgs = new ASCImageGetImagePageInArgs();
                inArgsList.Add(getImageInArgs);
                getImageInArgs.InContext.ObjectTypeId = selectedFormId;
                getImageInArgs.InContext.ObjectKeyValue = selectedKey;
                // Rescanning is off when no BarcodeAutoParameter is configured.
                getImageInArgs.CanReScan = getImagePageParameter.BarcodeAutoParameter != null && getImagePageParameter.BarcodeAutoParameter.CanReScan;
            }

            // 按来源单据
            if (getImagePageParameter.BySource)
            {
                // Only the first entry of multi-bill type is read; any further ones are ignored.
                Entity entryEntity = info.Entrys.FirstOrDefault(p => p.EntityType == EntityType.EntityTypeMutilBill);
                if (entryEntity != null)
                {
                    ExtendedDataEntitySet entitySet = new ExtendedDataEntitySet();
                    // Parsing the single bill into extended entities lets FindByEntityKey return
                    // every row of that entry.
                    entitySet.Parse(new List<DynamicObject>() { selectedData }, info);
                    ExtendedDataEntity[] entryData = entitySet.FindByEntityKey(entryEntity.Key);
                    if (entryData != null && entryData.Count() > 0)
                    {
                        foreach (ExtendedDataEntity billEntry in entryData)
                        {
                            if (billEntry.DataEntity == null)
                            {
                                continue;
                            }
                            // Rows with an empty source id or an empty source table name produce
                            // no entry.
                            object souBillId = billEntry.DataEntity["SBillId"];
                            string souBillTableName = Convert.ToString(billEntry.DataEntity["STableName"]);
                            if (ObjectUtils.IsEmptyPrimaryKey(souBillId) || string.IsNullOrEmpty(souBillTableName))
                            {
                                continue;
                            }
                            string sBillId = Convert.ToString(souBillId);
                            if (string.IsNullOrEmpty(sBillId))
                            {
                                continue;
                            }
                            // The table name is resolved to a table definition to get the source
                            // form id that the instance lookup needs; unknown tables are skipped.
                            TableDefine tableDefine = BusinessFlowServiceHelper.LoadTableDefine(view.Context, souBillTableName);
                            if (tableDefine == null)
                            {
                                continue;
                            }

                            // 获取流程实例信息
                            ASCProcInst procInst = ShareCenterServiceHelper.GetInstanceByFormKey(view.Context, tableDefine.FormId, sBillId);
                            // A source bill with no process instance, or one still unsubmitted, is
                            // skipped; otherwise its instance's BillNo becomes the barcode.
                            if (procInst == null || procInst.State == EnumStatus.ShareCenter.ASCProcInstState.UN_SUBMIT_STATUS)
                            {
                                continue;
                            }
                            ASCImageGetImagePageInArgs getImageInArgs = new ASCImageGetImagePageInArgs();
                            getImageInArgs.Barcode = procInst.BillNo;
                            inArgsList.Add(getImageInArgs);
                        }
                    }
                }
            }

            // 按条形码-自定义字段
            if (getImagePageParameter.ByBarcodeCustom && getImagePageParameter.BarcodeCustomFields != null)
            {
                foreach (BaseFieldParameter baseFieldParameter in getImagePageParameter.BarcodeCustomFields)
                {
                    // Uses the overload without keepEmpty, so blank values are dropped here.
                    var barcodes = GetValueByProperty(selectedData, baseFieldParameter.KeyEntry, baseFieldParameter.Key, entryProperties);
                    foreach (string barcode in barcodes)
                    {
                        // The separator falls back to ';' when KeySplit is empty or the zero
                        // character. With that default, "A01;;A02" yields A01 and A02, because
                        // empty pieces are removed.
                        char splitChar = ObjectUtils.IsNullOrEmpty(baseFieldParameter.KeySplit) || baseFieldParameter.KeySplit == 0 ? ';' : baseFieldParameter.KeySplit;
                        string[] barcodeArrays = barcode.Split(new char[] { splitChar }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (string barcodeSplit in barcodeArrays)
                        {
                            ASCImageGetImagePageInArgs getImagePageInArgs = new ASCImageGetImagePageInArgs();
                            getImagePageInArgs.Barcode = barcodeSplit;
                            inArgsList.Add(getImagePageInArgs);
                        }
                    }
                }
            }

            // 按源单据
            if (getImagePageParameter.ByBill && getImagePageParameter.BillFields != null)
            {
                foreach (BaseFieldParameter baseFieldParameter in getImagePageParameter.BillFields)
                {
                    string foreign = baseFieldParameter.KeyForeignForm;
                    if (string.IsNullOrEmpty(foreign))
                    {
                        // A missing foreign form type aborts this bill, and therefore the whole
                        // request, after a notice.
                        view.ShowErrMessage(ResManager.LoadKDString("无法获取基础资料类型，请在IDE中重新配置查看影像操作。", "002012030032125", Kingdee.BOS.Resource.SubSystemType.IDE, new object[0]), "", MessageBoxType.Notice);
                        return null;
                    }
                    // Reference fields come back as primary keys of the referenced records. The
                    // service looks those keys up as instances of the foreign form, and each
                    // instance found contributes its BillNo as a barcode.
                    var barcodesFormIds = GetValueByProperty(selectedData, baseFieldParameter.KeyEntry, baseFieldParameter.Key, entryProperties);
                    // 获取源单信息
                    List<ASCProcInst> procInsts = ShareCenterServiceHelper.GetInstanceByFormKey(view.Context, foreign, barcodesFormIds);
                    foreach (ASCProcInst procInst in procInsts)
                    {
                        ASCImageGetImagePageInArgs getImagePageInArgs = new ASCImageGetImagePageInArgs();
                        getImagePageInArgs.Barcode = procInst.BillNo;
                        inArgsList.Add(getImagePageInArgs);
                    }
                }
            }

            // 按发票和开票日期
            if (getImagePageParameter.ByInvoice && getImagePageParameter.InvoiceAndDateFields != null)
            {
                foreach (BaseFieldPairParameter baseFieldParameter in getImagePageParameter.InvoiceAndDateFields)
                {
                    // keepEmpty is true, so an invoice number and a date taken from the same row
                    // stay at the same index. Pairing stops at the shorter list.
                    var invoiceNoList = GetValueByProperty(selectedData, baseFieldParameter.KeyEntry, baseFieldParameter.Key, entryProperties, true);
                    var invoiceDateList = GetValueByProperty(selectedData, baseFieldParameter.ValueEntry, baseFieldParameter.Value, entryProperties, true);
                    for (int i = 0; i < invoiceNoList.Count && i < invoiceDateList.Count; i++)
                    {
                        // 发票号
                        DateTime invoiceDate = DateTime.MinValue;
                        string invoiceNo = invoiceNoList[i];
                        string stringDate = invoiceDateList[i];
                        // A pair is skipped when either side is blank or the date text does not
                        // parse.
                        if (string.IsNullOrEmpty(invoiceNo) || string.IsNullOrEmpty(stringDate) || !DateTime.TryParse(stringDate, out invoiceDate))
                        {
                            continue;
                        }
                        // 拆分多个发票号
                        char splitChar = ObjectUtils.IsNullOrEmpty(baseFieldParameter.KeySplit) || baseFieldParameter.KeySplit == 0 ? ';' : baseFieldParameter.KeySplit;
                        string[] invoiceNoArrays = invoiceNo.Split(new char[] { splitChar }, StringSplitOptions.RemoveEmptyEntries);
                        // 数字连接处理
                        invoiceNoArrays = CommonUtils.GetContinuousNumbers(invoiceNoArrays, 100L, '-');
                        foreach (string invoiceNoSplit in invoiceNoArrays)
                        {
                            // The barcode is the number, an underscore, then the eight-digit
                            // yyyyMMdd date. For example, number 00123 becomes "00123_" followed
                            // by that date.
                            string bracodeInvoiceNoDate = string.Format("{0}_{1}", invoiceNoSplit, invoiceDate.ToString("yyyyMMdd"));
                            ASCImageGetImagePageInArgs setImagePageInArgs = new ASCImageGetImagePageInArgs();
                            // Rescan permission comes from the pair parameter itself here, not
                            // from BarcodeAutoParameter.
                            setImagePageInArgs.CanReScan = baseFieldParameter.CanReScan;
                            setImagePageInArgs.Type = ASCImageGetImagePageType.VOUCHER;
                            setImagePageInArgs.Barcode = bracodeInvoiceNoDate;
                            inArgsList.Add(setImagePageInArgs);
                        }
                    }
                }
            }

            // 按汇票号和出票日
            if (getImagePageParameter.ByDraft && getImagePageParameter.DraftAndRowFields != null)
            {
                foreach (BaseFieldPairParameter baseFieldParameter in getImagePageParameter.DraftAndRowFields)
                {
                    var draftIdList = GetValueByProperty(selectedData, baseFieldParameter.KeyEntry, baseFieldParameter.Key, entryProperties, true);
                    // Both lists are read with keepEmpty so draft and row values pair by row
                    // position. For example, draft "D1" with row "3" gives the barcode "D1_3".
                    var rowIdList = GetValueByProperty(selectedData, baseFieldParameter.ValueEntry, baseFieldParameter.Value, entryProperties, true);
                    for (int i = 0; i < draftIdList.Count && i < rowIdList.Count; i++)
                    {
                        string draftId = draftIdList[i];
                        string rowId = rowIdList[i];
                        if (string.IsNullOrEmpty(draftId) || string.IsNullOrEmpty(rowId))
                        {
                            continue;
                        }
                        string barcodeDraftIdRwoId = string.Format("{0}_{1}", draftId, rowId);
                        ASCImageGetImagePageInArgs setImagePageInArgs = new ASCImageGetImagePageInArgs();
                        setImagePageInArgs.Type = ASCImageGetImagePageType.DRAFT;
                        setImagePageInArgs.Barcode = barcodeDraftIdRwoId;
                        inArgsList.Add(setImagePageInArgs);
                    }
                }
            }

            // 按合同
            if (getImagePageParameter.ByContract && getImagePageParameter.ContractFields != null)
            {
                foreach (BaseFieldParameter baseFieldParameter in getImagePageParameter.ContractFields)
                {
                    // Contract values are not split; each non-blank value becomes one CONTRACT
                    // entry.
                    var contractNoList = GetValueByProperty(selectedData, baseFieldParameter.KeyEntry, baseFieldParameter.Key, entryProperties);
                    foreach (string contractNo in contractNoList)
                    {
                        ASCImageGetImagePageInArgs setImagePageInArgs = new ASCImageGetImagePageInArgs();
                        setImagePageInArgs.Type = ASCImageGetImagePageType.CONTRACT;
                        setImagePageInArgs.Barcode = contractNo;
                        inArgsList.Add(setImagePageInArgs);
                    }
                }
            }

            return inArgsList;
        }

        /// <summary>
        /// Drops blank values; used where values need not line up with another field.
        /// </summary>
        private List<string> GetValueByProperty(DynamicObject billData, string entryKey, string propertyKey, Dictionary<string, DynamicPropertyCollection> entryProperties)
        {
            return GetValueByProperty(billData, entryKey, propertyKey, entryProperties, false);
        }

        /// <summary>
        /// Same as above, but with keepEmpty set an empty header or row value is kept as an empty
        /// string, so values of different fields stay aligned by row position.
        /// </summary>
        private List<string> GetValueByProperty(DynamicObject billData, string entryKey, string propertyKey, Dictionary<string, DynamicPropertyCollection> entryProperties, bool keepEmpty)
        {
            // An empty entryKey means propertyKey is a header field; otherwise it is read from
            // every row of that entry.
            DynamicPropertyCollection properties = billData.DynamicObjectType.Properties;
            List<object> values = new List<object>();
            List<string> results = new List<string>();

            // 头/单体属性
            if (string.IsNullOrEmpty(entryKey))
            {
                // An unknown header field yields an empty list rather than an error.
                if (properties.ContainsKey(propertyKey))
                {
                    values.Add(billData[propertyKey]);
                }
            }
            else
            {
                if (properties.ContainsKey(entryKey))
                {
                    // 单据体属性
                    if (entryProperties == null)
                    {
                        entryProperties = new Dictionary<string, DynamicPropertyCollection>();
                    }
                    // A missing, non-collection or empty entry yields an empty list.
                    DynamicObjectCollection entryCollection = billData[entryKey] as DynamicObjectCollection;
                    if (entryCollection != null && entryCollection.Count > 0)
                    {
                        if (!entryProperties.ContainsKey(entryKey))
                        {
                            // The row properties come from the first row and are cached per entry
                            // key, so every row is assumed to share that row type.
                            entryProperties.Add(entryKey, ((DynamicObject)entryCollection[0]).DynamicObjectType.Properties);
                        }
                        if (entryProperties[entryKey].ContainsKey(propertyKey))
                        {
                            foreach (DynamicObject entry in entryCollection)
                            {
                                values.Add(entry[propertyKey]);
                            }
                        }
                    }
                }
            }

            // 取值
            foreach (var val in values)
            {
                // A single reference value is converted to its record's primary key. A null value
                // falls to the last branch, where it becomes "" and is kept only when keepEmpty is
                // set.
                if (val is DynamicObject)
                {
                    DynamicObject dynamicObject = val as DynamicObject;
                    if (dynamicObject != null)
                    {
                        DynamicProperty pkProperty = dynamicObject.DynamicObjectType.PrimaryKey;
                        string pk = Convert.ToString(dynamicObject[pkProperty]);
                        if (keepEmpty || !string.IsNullOrWhiteSpace(pk))
                        {
                            results.Add(pk);
                        }
                    }
                }
                else if (val is DynamicObjectCollection)
                {
                    // In a multi-value reference, every element contributes its primary key and
                    // blanks are always dropped. Such a value can add several strings or none,
                    // whatever keepEmpty is.
                    DynamicObjectCollection dynamicObjects = val as DynamicObjectCollection;
                    foreach (DynamicObject dynamicObject in dynamicObjects)
                    {
                        DynamicProperty pkProperty = dynamicObject.DynamicObjectType.PrimaryKey;
                        string pk = Convert.ToString(dynamicObject[pkProperty]);
                        if (!string.IsNullOrWhiteSpace(pk))
                        {
                            results.Add(pk);
                        }
                    }
                }
                else
                {
                    // Any other value is converted with Convert.ToString; a date becomes
                    // culture-formatted text, which callers then parse back with
                    // DateTime.TryParse.
                    string pk = Convert.ToString(val);
                    if (keepEmpty || !string.IsNullOrWhiteSpace(pk))
                    {
                        results.Add(pk);
                    }
                }
            }

            return results;
        }
    }

    #endregion
}
