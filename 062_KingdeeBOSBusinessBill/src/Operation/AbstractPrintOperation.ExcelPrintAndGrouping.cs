/*
 * Turns a set of bill ids into print work: it groups them by Excel print template and sends them
 * to the Excel print service, and it splits them into groups by field values for merged or
 * sequenced printing. Both Excel entry points validate the bills with CheckBatchPrint2 and keep
 * only the successful results. They then build a map from template id to bill ids and pass it to
 * DoBaseExcelPrintAction, which wraps the map and the caller's objData in one JSON object. The
 * advanced path matches bills against each advantage setting's filter in turn, while the normal
 * path maps each bill's type to its configured template. PreparePageNumber can insert a modal
 * page-number form before NotePrintCommand runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.ServiceHelper.ExcelPrint;
using Kingdee.BOS.ServiceHelper.Report;
using Kingdee.BOS.Util;
using Kingdee.BOS.Serialization;
using System.Web.UI;
using Kingdee.BOS.Authentication;

using Kingdee.BOS.Resource;
using ValidationResult = Kingdee.BOS.Core.NotePrint.ValidationResult;
using BillTypeSetting = Kingdee.BOS.Core.NotePrint.BillTypeSetting;
using AdvantageSetting = Kingdee.BOS.Core.NotePrint.AdvantageSetting;


namespace Kingdee.BOS.Business.Bill.Operation
{
    public abstract partial class AbstractPrintOperation : AbstractDynamicFormOperation
    {
        #region Excellent打印通用方法

        /// <summary>
        /// 调用新锐印服务打印(精锐版)
        /// 调用新锐印服务打印(精锐版)
        /// </summary>
        /// <param name="action">action行为</param>
        /// <param name="billIDs">billIDs</param>
        /// <param name="objData">objData参数</param>
        public virtual void DoAdvancedExcelPrintAction(Kingdee.BOS.Core.NotePrint.ExcelPrintAction action, string[] billIDs, Kingdee.BOS.JSON.JSONObject objData = null)
        {
            ////精锐设置集合
            System.Collections.Generic.List<Kingdee.BOS.Core.NotePrint.AdvantageSetting> excelAdvantageSetting =
                this.GetExcelAdvantageSetting();
            ////待筛选的单据Id
            List<string> inBillId = billIDs.ToList();
            ////按打印模板Id分组的单据集
            System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> dictPrint =
                new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>>();
            ////按单据Id索引的校验结果
            System.Collections.Generic.Dictionary<string, Kingdee.BOS.Core.NotePrint.ValidationResult> dictResult =
                new System.Collections.Generic.Dictionary<string, Kingdee.BOS.Core.NotePrint.ValidationResult>();
            // Validation runs once for all ids, and each result carries the success flag, bill
            // number, message and print-count data used below.
            System.Collections.Generic.List<Kingdee.BOS.Core.NotePrint.ValidationResult> checkResuList = 
                this.CheckBatchPrint2(billIDs);
            // Only bills that passed validation can be printed; the failed ones are reported only
            // when none pass.
            System.Collections.Generic.List<Kingdee.BOS.Core.NotePrint.ValidationResult> inPrintResultList =
                checkResuList.FindAll((System.Predicate<Kingdee.BOS.Core.NotePrint.ValidationResult>)
                    (p => p.IsSuccess));
            // When no bill passes, every result's message is collected into one notice and nothing
            // is sent to the print service.
            if (inPrintResultList.Count <= 0)
            {
                var chkError = new StringBuilder();
                foreach (ValidationResult result in checkResuList)
                {
                    // Each line pairs the bill number with its validation message, one line per
                    // result.
                    chkError.AppendLine(string.Format(ResManager.LoadKDString("编号为{0}的单据,{1}", "002012030033541", SubSystemType.BOS, new object[0]), (object) result.BillNo, (object) result.Message));
                }
                this.View.ShowErrMessage(chkError.ToString(), "", MessageBoxType.Notice);
                return;
            }

            // Indexes results by bill id so each setting's filter hits can be looked up; for a
            // repeated id the first result is kept and later ones are skipped.
            foreach (ValidationResult result3 in checkResuList)
            {
                if (!dictResult.ContainsKey(result3.BillId))
                {
                    dictResult[result3.BillId] = result3;
                }
            }

            // With filter-first on, a bill claimed by one setting is removed from inBillId, so
            // later settings never see it. Otherwise a bill can match several settings and be sent
            // to several templates.
            bool isFirstFilter = this.IsExcelPrintFirstFilter;
            ////逐个打印设置按筛选条件匹配单据
            foreach (Kingdee.BOS.Core.NotePrint.AdvantageSetting settingItem in excelAdvantageSetting)
            {
                // The returned ids are treated as this setting's matches among the bills still in
                // inBillId, so the order of excelAdvantageSetting decides which setting gets a
                // bill first.
                string[] validationString = ValidateByFilter(inBillId, settingItem.FilterString);
                if (validationString != null && validationString.Length > 0)
                {
                    List<ValidationResult> custCheckResu = new List<ValidationResult>();
                    foreach (string item in validationString)
                    {
                        // Ids that failed validation or have no result are dropped here without
                        // any message.
                        if (dictResult.ContainsKey(item) &&
                            dictResult[item].IsSuccess == true)
                        {
                            custCheckResu.Add(dictResult[item]);
                        }
                    }

                    if (custCheckResu.Count != 0)
                    {
                        // The matched result objects are the shared instances from dictResult, so
                        // the count changes below carry over to later settings.
                        foreach (ValidationResult result4 in custCheckResu)
                        {
                            ////最后一次可打印或筛选优先时,从待筛选单据中移除该项
                            if ((result4.IsControlPrintCount && result4.MaxPrintCount - result4.PrintedCount == 1) || isFirstFilter)
                            {
                                // Removing the id shrinks the input to the next ValidateByFilter
                                // call, so the bill stops matching further settings.
                                inBillId.Remove(result4.BillId);
                            }
                            // Counts this planned print. For example, with MaxPrintCount 3 and
                            // PrintedCount 1, the first matching setting sees a difference of 2,
                            // keeps the bill and raises the count to 2. The next match sees 1,
                            // removes the bill and raises the count to 3.
                            result4.PrintedCount += 1;
                            // Settings that share a template id append into one list, so a bill
                            // matched by two such settings appears twice in it.
                            if (!dictPrint.ContainsKey(settingItem.TemplateId))
                                dictPrint[settingItem.TemplateId] = new List<string>();
                            dictPrint[settingItem.TemplateId].Add(result4.BillId);
                        }
                    }
                }
            }

            // No setting matched any valid bill, so the user gets a notice and no print request is
            // sent.
            if (dictPrint.Count == 0)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("没有符合条件的数据", "002012030026833", SubSystemType.BOS), "", MessageBoxType.Notice);
                return;
            }
            // Hands the template-to-bills map to the shared sender.
            this.DoBaseExcelPrintAction(action, dictPrint, objData);
        }

        /// <summary>
        /// 调用新锐印服务打印(旧版)
        /// 调用新锐印服务打印(旧版)
        /// </summary>
        /// <param name="action">action行为</param>
        /// <param name="billIDs">billIDs</param>
        /// <param name="objData">objData参数</param>
        public virtual void DoNormalExcelPrintAction(Kingdee.BOS.Core.NotePrint.ExcelPrintAction action, string[] billIDs, Kingdee.BOS.JSON.JSONObject objData = null)
        {
            // A null list ends the call silently, unlike an empty list, which leads to the warning
            // below.
            System.Collections.Generic.List<Kingdee.BOS.Core.NotePrint.ValidationResult> list =
                this.CheckBatchPrint2(billIDs);
            if (list == null)
            {
                return;
            }
            System.Collections.Generic.List<Kingdee.BOS.Core.NotePrint.ValidationResult> validationResults =
                list.FindAll((System.Predicate<Kingdee.BOS.Core.NotePrint.ValidationResult>) (p => p.IsSuccess));
            // When no bill passes, the messages are shown as an advisory warning here, not as the
            // error notice used by the advanced path.
            if (validationResults.Count <= 0)
            {
                var chkError = new StringBuilder();
                foreach (ValidationResult result in list)
                {
                    chkError.AppendLine(string.Format(ResManager.LoadKDString("编号为{0}的单据,{1}", "002012030033541",
                        SubSystemType.BOS, new object[0]), (object) result.BillNo, (object) result.Message));
                }
                this.View.ShowWarnningMessage(chkError.ToString(), "", MessageBoxOptions.OK, null, MessageBoxType.Advise);
                return;
            }
            System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> dictionary =
                new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>>();
            // Maps bill type id to its setting, and that setting supplies the Excel template id
            // used as the grouping key.
            System.Collections.Generic.Dictionary<string, Kingdee.BOS.Core.NotePrint.BillTypeSetting> billTypeSetting =
                this.GetBillTypeSetting();
            foreach (Kingdee.BOS.Core.NotePrint.ValidationResult current in validationResults)
            {
                // Bills whose type has no entry, a null setting or a blank template id are skipped
                // without a message.
                if (billTypeSetting.ContainsKey(current.BillTypeId) && billTypeSetting[current.BillTypeId] != null &&
                    !ObjectUtils.IsNullOrEmptyOrWhiteSpace(billTypeSetting[current.BillTypeId].ExcelPrintTemplateId))
                {
                    // Bills of different types that share one template end up in the same list, in
                    // validation order.
                    if (!dictionary.ContainsKey(billTypeSetting[current.BillTypeId].ExcelPrintTemplateId))
                        dictionary[billTypeSetting[current.BillTypeId].ExcelPrintTemplateId] =
                            new System.Collections.Generic.List<string>();
                    dictionary[billTypeSetting[current.BillTypeId].ExcelPrintTemplateId].Add(current.BillId);
                }
            }
            // Reached when every valid bill was skipped for lack of a template.
            if (dictionary.Count == 0)
            {
                this.View.ShowWarnningMessage(
                    ResManager.LoadKDString("无法进行套打，检查对应单据的单据类型模板设置是否没有设置套打模板", "002012030033542",
                        SubSystemType.BOS, new object[0]), "", MessageBoxOptions.OK, null, MessageBoxType.Advise);
                return;
            }
            this.DoBaseExcelPrintAction(action, dictionary, objData);
        }

        /// <summary>
        /// 适用于新锐印服务打印(精锐版&旧版)
        /// </summary>
        /// <param name="action">应用程序行为</param>
        /// <param name="dictPrint">打印模板id+单据Id集合</param>
        /// <param name="objData">objData对象</param>
        private void DoBaseExcelPrintAction(Kingdee.BOS.Core.NotePrint.ExcelPrintAction action, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> dictPrint, Kingdee.BOS.JSON.JSONObject objData = null)
        {
            // The outgoing payload has two keys: Data holds the template-to-bills map and
            // JSONObject holds the caller's extra options.
            Kingdee.BOS.JSON.JSONObject jSONObject = new Kingdee.BOS.JSON.JSONObject();
            jSONObject.Add("Data", dictPrint);
            // Only the advanced export action gets a custom file name and the exportType check.
            if (action == Kingdee.BOS.Core.NotePrint.ExcelPrintAction.ExportAdv)
            {
                // objData is created when missing so the file name can be added; for other actions
                // it may stay null in the payload.
                objData = (objData ?? new Kingdee.BOS.JSON.JSONObject());
                string customExportFileName = this.GetCustomExportFileName(dictPrint);
                if (!Kingdee.BOS.Util.StringUtils.IsEmpty(customExportFileName))
                {
                    objData.Add("CustomExportFileName", customExportFileName);
                }
                object obj;
                // An exportType of 1 switches the action to Detail, so the service receives Detail
                // rather than ExportAdv.
                objData.TryGetValue("exportType", out obj, true);
                if (Kingdee.BOS.Util.ObjectUtils.Object2Int(obj) == 1)
                {
                    action = Kingdee.BOS.Core.NotePrint.ExcelPrintAction.Detail;
                }
            }
            jSONObject.Add("JSONObject", objData);

            Kingdee.BOS.Core.LoginExcelPrintParam loginParam = new Kingdee.BOS.Core.LoginExcelPrintParam();
            loginParam.ActionType = action;
            // The form id and page id tie the print request back to the open view.
            loginParam.FormId = this.View.BillBusinessInfo.GetForm().Id;
            loginParam.PageId = this.View.PageId;
            // ActionNumber is the runtime type name of the concrete operation subclass, because
            // GetType reports the derived type.
            loginParam.ActionNumber = base.GetType().Name;
            loginParam.PrintParam = jSONObject;
            // Sends the assembled request through the Excel print service helper for this view.
            Kingdee.BOS.ServiceHelper.ExcelPrint.ExcelPrintServiceHelper.SendExcelPrintAction(this.View, loginParam);
        }

        /// <summary>
        /// 获取自定义大Excel表导出名称
        /// </summary>
        /// <param name="printMap"></param>
        /// <returns></returns>
        private string GetCustomExportFileName(Dictionary<string, List<string>> printMap)
        {
            // Returns an empty name when no template has any bill id, so no plug-in event is
            // fired.
            if (printMap == null || !printMap.Any(t => t.Value != null && t.Value.Count > 0))
            {
                return string.Empty;
            }

            string fromId = this.View.BillBusinessInfo.GetForm().Id;
            PrintExportInfo exportInfo = new PrintExportInfo { PageId = this.View.PageId, FormId = fromId };
            BeforePrintExportEventArgs e = new BeforePrintExportEventArgs { ExportInfo = exportInfo };
            // Form plug-ins get BeforePrintExport and may set ExportDynamicFileName on the shared
            // exportInfo.
            this.View.GetService<DynamicFormViewPlugInProxy>().FireBeforePrintExport(e);

            // With no plug-in file name the export keeps its default name.
            if (e.ExportInfo == null || StringUtils.IsEmpty(e.ExportInfo.ExportDynamicFileName))
            {
                return string.Empty;
            }

            // Only the first bill of the first template entry is loaded, so the dynamic name is
            // resolved against that one bill.
            string billid = printMap.First().Value[0];
            FormMetadata billMetadata = FormMetaDataCache.GetCachedFormMetaData(this.View.Context, fromId);
            // Loads the full bill object using the form's cached metadata, which is needed to
            // evaluate the name expression.
            DynamicObject[] billDatas = BusinessDataServiceHelper.Load(this.View.Context, new object[] { billid }, billMetadata.BusinessInfo.GetDynamicObjectType());
            PrintDynamicItem PrintDynamicItem;
            if (billDatas != null && billDatas.Count() > 0)
            {
                // The plug-in's file name is wrapped as a dynamic item bound to the loaded bill.
                PrintDynamicItem = new PrintDynamicItem(billDatas[0], billMetadata.BusinessInfo, string.Empty, string.Empty, exportInfo.ExportDynamicFileName);
                // RunDynamicItem evaluates the item, and the value is read back from
                // DynamicResult.
                PrintServiceHelper.RunDynamicItem(this.View.Context, new List<PrintDynamicItem> { PrintDynamicItem });
                return PrintDynamicItem.DynamicResult;
            }

            // When the bill cannot be loaded, the plug-in's unevaluated name string is returned as
            // is.
            return e.ExportInfo.ExportDynamicFileName;
        }

        /// <summary>
        /// 得到需要打印的单据对应的分录ID
        /// </summary>
        /// <param name="billIds"></param>
        /// <returns></returns>
        public List<string> SetSelectedEtyIds(string billIds, out string entryEntityKey)
        {
            // billIds is a comma-separated list of bill primary keys.
            string[] billIdList = billIds.Split(',');
            List<string> selectedEntryIds = new List<string>();
            string entryKey = string.Empty;
            foreach (var billID in billIdList)
            {
                // Entry ids are gathered for every bill, in the order the bills are listed.
                List<string> selectedEtyIds = this.GetSelectedEtyIds(billID);
                selectedEntryIds.AddRange(selectedEtyIds);
                // The entry entity key is looked up only until one is found, taken from the first
                // selected list row whose primary key equals the bill id; later bills reuse it.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(entryKey))
                {
                    ListSelectedRowCollection lstRowCollection = this.ListView.SelectedRowsInfo;
                    entryKey = lstRowCollection.Where(p => p.PrimaryKeyValue.Equals(billID)).FirstOrDefault()
                            .EntryEntityKey;
                }
            }
            entryEntityKey = entryKey;

            // Duplicate entry ids are removed; LINQ Distinct keeps the first occurrence order.
            return selectedEntryIds.Distinct<string>().ToList();
        }

        /// <summary>
        /// 创建打印作业；
        /// </summary>
        /// <param name="setting"></param>
        /// <param name="printType"></param>
        /// <param name="printInfoList"></param>
        /// <returns></returns>
        public Kingdee.BOS.Core.NotePrint.PrintJob CreatPrintJob(Kingdee.BOS.Core.NotePrint.AdvantageSetting setting, string printType, System.Collections.Generic.List<Kingdee.BOS.Core.NotePrint.PrintJobItem> printInfoList)
        {
            // Each job gets a fresh GUID id, and it is marked merged when printType is PrintMerge
            // or PrintMergePreview, compared without regard to case.
            return new Kingdee.BOS.Core.NotePrint.PrintJob
            {
                Id = Guid.NewGuid().ToString(),
                FormId = this.View.BillBusinessInfo.GetForm().Id,
                Printer = setting.Printer,
                IsEconomizePaper = setting.IsEconomizePaper,
                PrintJobItems = printInfoList,
                IsMergedPrint = (printType.EqualsIgnoreCase("PrintMerge")
                                 || printType.EqualsIgnoreCase("PrintMergePreview")),
                BatchPrintPageCount = this.BatchPrintPageCount,
                ////单据多次打印只按单张按单个打印机打印传入参数
                IsSingleBillPrint = this.IsSingleBillPrint
            };
        }
        #endregion

        #region 单据合并打印通用方法

        /// <summary>
        /// 判断能否通过打印控件批量打印
        /// </summary>
        /// <param name="printType"></param>
        /// <param name="settings"></param>
        /// <returns></returns>
        public bool IsPrintBillBySequence(string printType, List<AdvantageSetting> settings)
        {
            // The result is true only when multi-template printing is on, the print is not a
            // merge, and all settings share one printer and paper-saving flag.
            bool flag = false;

            ////多模板打印，预览或修改后打印，或是合并成一张，都不能调用批量打印控件
            flag = IsMultTemplatePrintByBill &&
                   !printType.EqualsIgnoreCase("PrintMerge") &&
                   !printType.EqualsIgnoreCase("PrintMergePreview");
            // Merged prints or a disabled multi-template option stop here with false.
            if (!flag)
            {
                return flag;
            }
            ////通过相同打印机及节点纸打印
            flag = false;
            // A null or empty settings list gives false. For example, two settings on the same
            // printer where only one saves paper form two groups and also give false.
            if (settings != null && settings.Count > 0)
            {
                var resultGroup = settings.GroupBy(p => new { p.IsEconomizePaper, p.Printer });
                if (resultGroup != null && resultGroup.Count() == 1)
                {
                    flag = true;
                }
            }
            return flag;
        }

        /// <summary>
        /// 单据分组
        /// </summary>
        /// <returns>每组的单据Id，以逗号分隔</returns>
        internal List<string> BillGroupBy(string groupByString, string[] billIDs, string groupSortString)
        {
            // A blank group string returns null, while a failed query further down yields an empty
            // list; callers must handle both.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(groupByString))
            {
                return null;
            }
            var result = new List<string>();
            var form = this.View.Model.BillBusinessInfo.GetForm();
            var pkFieldName = form.PkFieldName;
            QueryBuilderParemeter parameter = new QueryBuilderParemeter();
            parameter.FormId = form.Id;
            // The primary key is always selected so each group can report its bill ids.
            parameter.SelectItems.Add(new SelectorItemInfo(pkFieldName));

            DynamicObjectCollection billDyns = null;
            string[] groupFields = groupByString.Split(',');
            // Records each id's first position in billIDs so the queried rows can be put back into
            // the caller's order; repeated ids keep their first index.
            Dictionary<string, int> orderBillIds = new Dictionary<string, int>();
            for (int i = 0; i < billIDs.Length; i++)
            {
                if (!orderBillIds.ContainsKey(billIDs[i]))
                {
                    orderBillIds[billIDs[i]] = i;
                }
            }


            try
            {
                if (groupFields.Any())
                {
                    foreach (var groupfield in groupFields)
                    {
                        // Dotted names select a field of a referenced object, and plain names
                        // select the bill's own field.
                        if (groupfield.Contains("."))
                        {
                            parameter.SelectItems.Add(new SelectorRefItemInfo(groupfield));
                        }
                        else
                        {
                            ////_Tag为辅助资料的文本字段，不缓存即可；
                            if (!groupfield.EndsWith("_Tag"))
                            {
                                parameter.SelectItems.Add(new SelectorItemInfo(groupfield));
                            }
                        }
                    }
                }
                // The ids are passed as one comma-joined string to a temporary-table query for the
                // selected fields.
                billDyns = PrintServiceHelper.GetPrintDataByTemporaryTable(this.View.Model.Context, parameter, string.Join(",", billIDs), pkFieldName, form.PkFieldType);
                // Restores input order; for example, ids ["7","3"] returned as rows 3 then 7
                // become 7 then 3. Rows whose id is not in the map get -1 and sort first.
                var ordered = billDyns.OrderBy(i =>
                {
                    var billId = Convert.ToString(i[pkFieldName]);
                    return orderBillIds.ContainsKey(billId) ? orderBillIds[billId] : -1;
                }).ToList<DynamicObject>();
                billDyns = new DynamicObjectCollection(billDyns.DynamicCollectionItemPropertyType, null, ordered);
            }
            catch (Exception err)
            {
                // A failure is only logged. If billDyns is still null, the method returns an empty
                // list; if the failure came during reordering, the unsorted rows are grouped.
                Logger.Error("NotePrinting", "BillGroupBy", err);
            }

            if (billDyns != null && billDyns.Count > 0 && groupFields.Any())
            {
                // GroupBy keeps the order of each key's first row, so groups follow the reordered
                // bills unless sorted below.
                var results = billDyns
                    .GroupBy(p =>
                    {
                        string pStr = "";
                        foreach (var groupfield in groupFields)
                        {
                            // The key joins every field value followed by "_", reading dotted
                            // names with dots replaced by underscores. For example, values A and
                            // 01 give the key "A_01_".
                            pStr += Convert.ToString(p[groupfield.Replace(".", "_")]) + "_";
                        }
                        return pStr;
                    }).ToList();
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(groupSortString))
                {
                    CompareFunction compareFunc = new CompareFunction(groupSortString);
                    // Groups are ordered by comparing only their first rows with a comparer built
                    // from groupSortString.
                    results.Sort((x, y) => compareFunc.Compare(x.FirstOrDefault(), y.FirstOrDefault()));
                }

                if (results != null)
                {
                    foreach (var item in results)
                    {
                        // Each group becomes one comma-separated string of primary-key values.
                        string ids = string.Join(",", item.Select(p => p[pkFieldName]).ToArray<object>());
                        result.Add(ids);

                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 单据分组
        /// </summary>
        /// <returns></returns>
        public List<string> BillGroupBy(string groupByString, string[] billIDs)
        {
            // Same grouping with no group sorting.
            return BillGroupBy(groupByString, billIDs, string.Empty);
        }

        /// <summary>
        /// 获取单据分组后的分组(按GROUP BY字段分组)
        /// </summary>
        /// <returns></returns>
        internal List<List<string>> GetBillGroupByGroups(string groupByString, string[] billIDs, string groupSortString)
        {
            // Returns null both for a blank group string and, further down, for a failed or empty
            // query, rather than an empty list.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(groupByString))
            {
                return null;
            }
            var resultGroups = new List<List<string>>();
            string[] groupFields = groupByString.Split(',');
            if (!(groupFields.Length > 0))
            {
                return null;
            }
            var form = this.View.Model.BillBusinessInfo.GetForm();
            var pkFieldName = form.PkFieldName;
            QueryBuilderParemeter parameter = new QueryBuilderParemeter();
            parameter.FormId = form.Id;
            parameter.SelectItems.Add(new SelectorItemInfo(pkFieldName));

            DynamicObjectCollection billDyns = null;

            try
            {
                if (groupFields.Length > 0)
                {
                    foreach (var groupfield in groupFields)
                    {
                        if (groupfield.Contains("."))
                        {
                            parameter.SelectItems.Add(new SelectorRefItemInfo(groupfield));
                        }
                        else
                        {
                            ////_Tag为辅助资料的文本字段，不缓存即可；
                            if (!groupfield.EndsWith("_Tag"))
                            {
                                parameter.SelectItems.Add(new SelectorItemInfo(groupfield));
                            }
                        }
                    }
                }
                // Unlike BillGroupBy, rows are not put back into billIDs order, so groups follow
                // the order the query returns.
                billDyns = PrintServiceHelper.GetPrintDataByTemporaryTable(this.View.Model.Context, parameter, string.Join(",", billIDs), pkFieldName, form.PkFieldType);
            }
            catch (Exception err)
            {
                Logger.Error("NotePrinting", "BillGroupBy", err);
            }

            // A logged query failure leaves billDyns null and lands here.
            if (billDyns == null || billDyns.Count <= 0)
            {
                return null;
            }
            //按分组字段值分组
            var results = billDyns
                .GroupBy(p =>
                {
                    // The key is built the same way as in BillGroupBy: each field value plus "_",
                    // with dots in names read as underscores.
                    string pStr = "";
                    foreach (var groupfield in groupFields)
                    {
                        pStr += Convert.ToString(p[groupfield.Replace(".", "_")]) + "_";
                    }
                    return pStr;
                })
                .ToList();
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(groupSortString))
            {
                CompareFunction compareFunc = new CompareFunction(groupSortString);
                // Groups are sorted by their first rows only, as in BillGroupBy.
                results.Sort((x, y) => compareFunc.Compare(x.FirstOrDefault(), y.FirstOrDefault()));
            }
            foreach (var item in results)
            {
                // Ids are returned as strings per group, not joined, so callers get one list per
                // group.
                List<string> billIds = item.Select(x => ObjectUtils.Object2String(x[pkFieldName])).ToList();
                resultGroups.Add(billIds);
            }
            return resultGroups;
        }
        #endregion


        #region 实时打印设置页码

        /// <summary>
        /// 当先通过实时打印设置页码时，在弹出一个表单，先设置页码
        /// </summary>
        internal void PreparePageNumber(BeforeNotePrintEventArgs e)
        {
            // A cancelled or missing event skips both the page-number form and the print command.
            if (e == null || e.Cancel)
            {
                return;
            }

            // When ListSetPrintNumber is true, printing waits for the page-number form; otherwise
            // it runs at once.
            bool flag = this.ListSetPrintNumber();
            if (flag)
            {
                // The modal BOS_SetPrintPage form is opened as a child of the current page with a
                // fresh page id.
                var dyFormParam = new DynamicFormShowParameter { ParentPageId = this.View.PageId, PageId = System.Guid.NewGuid().ToString(), FormId = "BOS_SetPrintPage" };
                dyFormParam.OpenStyle.ShowType = ShowType.Modal;
                dyFormParam.HiddenCloseButton = false;
                // Printing continues only inside the close callback. The returned data is stored
                // on the event as a JSONObject, or null if it is anything else, before
                // NotePrintCommand runs.
                this.View.ShowForm(dyFormParam, (r1) =>
                {
                    e.PageNumberSetting = r1.ReturnData as JSONObject;
                    this.NotePrintCommand(e, null);
                });
            }
            else
            {
                // No page-number setting is needed, so the print command runs directly with the
                // event unchanged.
                this.NotePrintCommand(e, null);
            }
        }

        #endregion
    }
}
