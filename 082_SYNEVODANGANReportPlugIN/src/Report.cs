/*
 * Moves selected archive-detail rows into archive file records through the Web API, then marks
 * those rows as filed. AfterBindData locks rows that already carry a cabinet value. AfterSave
 * stamps a receipt time on new bills and a transfer count on the others. The SYNEVO_YRDANGAN
 * button validates the selected rows and checks them against active FilesManage ID cards. It then
 * sends one BatchSave of SYNEVO_FilesManage records, writes the returned numbers into
 * T_DA_ArchiveEntry by SQL, and hands rows with more than one share to MultipleReport, which saves
 * numbered extra copies; JsonEscape builds every JSON string value.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.WebApi.Client;
using SYNEVO.LicVerify;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SYNEVO.DANGAN.ReportPlugIN
{
    /// <summary>
    /// 单据插件定义
    /// </summary>
    [HotUpdate]
    [Description("动态表单")]
    public class Report : AbstractBillPlugIn
    {
        /// <summary>
        /// In ADDNEW status FDatetime gets the current time as "yyyy-MM-dd HH:mm", the same format
        /// BarItemClick and MultipleReport fall back to when FDatetime is empty. In any other
        /// status FTransferQty is set to the row count of F_SYNEVO_ProfileInfoEntity. Each
        /// UpdateView refreshes the field just set.
        /// </summary>
        public override void AfterSave(AfterSaveEventArgs e)
        {
            if (!LicScheduler.LicVerify()) throw new Exception("lic过期");
            base.AfterBindData(e);
            if (base.View.OpenParameter.Status.Equals(OperationStatus.ADDNEW))
            {

                this.View.Model.SetValue("FDatetime", DateTime.Now.ToString("yyyy-MM-dd HH:mm"));
                this.View.UpdateView("FDatetime");
            }
            else
            {
                var Entity = "F_SYNEVO_ProfileInfoEntity";
                var rowCount = this.Model.GetEntryRowCount(Entity);

                this.View.Model.SetValue("FTransferQty", rowCount);
                this.View.UpdateView("FTransferQty");
            }
        }

        /// <summary>
        /// On bills that are not new, locks every entry row whose FFileCabinet is already filled,
        /// so rows filed by BarItemClick or MultipleReport can't be edited on the form. New bills
        /// are skipped.
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            if (!LicScheduler.LicVerify()) throw new Exception("lic过期");
            base.AfterBindData(e);

            if (base.View.OpenParameter.Status.Equals(OperationStatus.ADDNEW))
            {
                return;

            }

            var Entity = "F_SYNEVO_ProfileInfoEntity";

            DynamicObjectCollection FlqkjAssigneEntity;
            // The loop counts rows through F_SYNEVO_ProfileInfoEntity but reads them from
            // DA_ArchiveEntry, so both keys must describe the same entry rows; BarItemClick relies
            // on the same pairing.
            var rowCount = this.Model.GetEntryRowCount(Entity);
            FlqkjAssigneEntity = this.Model.DataObject["DA_ArchiveEntry"] as DynamicObjectCollection;

            //锁定行
            for (int row = 0; row < rowCount; row++)
            {
                DynamicObject selectedRow = FlqkjAssigneEntity[row];

                // A non-blank FFileCabinet marks a row as filed; BarItemClick uses the same test
                // to keep such rows from being sent again.
                if (selectedRow["FFileCabinet"] != null && selectedRow["FFileCabinet"].ToString().Trim() != "")
                {
                    this.LockEntityRow(this.View, "DA_ArchiveEntry", row);
                }

            }

        }
        /// <summary>
        /// Handles only the SYNEVO_YRDANGAN button, and does nothing on new bills. All row checks
        /// run before the single BatchSave call, so a rejected row returns with nothing sent to the
        /// API and no SQL update run.
        /// </summary>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            if (base.View.OpenParameter.Status.Equals(OperationStatus.ADDNEW))
            {
                return;

            }
            //判断处理状态
            if (e.BarItemKey.Equals("SYNEVO_YRDANGAN"))
            {
                if (this.View.Model.GetValue("FHandleStates").ToString() != "Y")
                {
                    this.View.ShowErrMessage("请办理业务后进行移入档案柜操作！");
                    return;

                }
                //保存数据
                this.View.Model.Save();
                #region API调用
                // Login settings come from the Dbid, username, password and url keys of the
                // application configuration. The same client object is later passed to
                // MultipleReport for its own BatchSave calls.
                var dbid = KDConfiguration.Current.CommonConfiguration.AppSettings.Settings["Dbid"].Value;
                var username = KDConfiguration.Current.CommonConfiguration.AppSettings.Settings["username"].Value;
                var password = KDConfiguration.Current.CommonConfiguration.AppSettings.Settings["password"].Value;
                var serverUrl = KDConfiguration.Current.CommonConfiguration.AppSettings.Settings["url"].Value;

                var client = new AlleTraApiClient(serverUrl);
                var isSuccess = client.ValidateLogin(dbid, username, password, 2052);
                var jObject = JObject.Parse(isSuccess);
                // Any LoginResultType other than 1 aborts with an exception before the rows are
                // read.
                var code = jObject["LoginResultType"].Value<int>();
                if (code != 1)
                {
                    throw new Exception("登陆失败");
                }
                var Entity = "F_SYNEVO_ProfileInfoEntity";
                var rowCount = this.Model.GetEntryRowCount(Entity);
                if (rowCount == 0)
                {
                    this.View.ShowErrMessage("没有数据！");
                    return;
                }

                //从  档案管理提取出身份证组成一个数据集

                var archieveTable = DBServiceHelper.ExecuteDataSet(this.Context, $@"/*dialect*/select FIDCARD from T_SYNEVO_FilesManage where FINVALIDATEDSTATUS='A'").Tables[0];


                //从界面中提取所有行数据组成一个数据集

                var selectedRowsDy = this.Model.DataObject["DA_ArchiveEntry"] as DynamicObjectCollection;
                // rowJson collects one Model object per accepted row. The header here and the
                // closing "]}" added in the try block wrap these objects into the BatchSave
                // payload, with IsDeleteEntry false and IsAutoAdjustField true.
                var rowJson = new StringBuilder();

                var rowsJson = "{\"IsDeleteEntry\": \"false\",\"IsAutoAdjustField\": \"true\",\"Model\":[";

                rowJson.Append(rowsJson);

                string item = "";
                string slectReceiptDate;

                // One receipt date serves every record in this batch: FDatetime when it has text,
                // otherwise the current minute in the same format AfterSave uses.
                if (string.IsNullOrWhiteSpace(this.View.Model.GetValue("FDatetime")?.ToString()))
                {
                    slectReceiptDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
                }
                else
                {
                    slectReceiptDate = this.View.Model.GetValue("FDatetime")?.ToString();
                }
                // OkRowsIndex maps a position in the Model array to its grid row, because items
                // are appended in the same order as these indexes. FShareTransferList holds grid
                // rows whose FShareTransfer is above 1. Example: accepted rows 0, 2 and 5 give
                // OkRowsIndex [0, 2, 5], so a response DIndex of 1 means grid row 2, shown to the
                // user as 3.
                List<int> OkRowsIndex = new List<int>();
                List<int> FShareTransferList = new List<int>();


                // A row is sent only when FSelection is true and FFileCabinet is blank. Each such
                // row needs a cabinet number, a name and an ID card, a valid ID format, and an ID
                // card not already on an active FilesManage record. The first failing row shows
                // its 1-based sequence and ends the whole click.
                for (int row = 0; row < rowCount; row++)
                {
                    DynamicObject selectedRow = selectedRowsDy[row];
                    //判断选中行是否之前移入过档案柜
                    if ((bool)selectedRow["FSelection"] && (selectedRow["FFileCabinet"] == null || selectedRow["FFileCabinet"].ToString().Trim() == ""))
                    {
                        //判断选中行中必填项不能为空
                        if (string.IsNullOrWhiteSpace(selectedRow["FFileCabinetNumber"]?.ToString()) || string.IsNullOrWhiteSpace(selectedRow["FName"]?.ToString()) || string.IsNullOrWhiteSpace(selectedRow["FIDCards"]?.ToString()))
                        {
                            this.View.ShowErrMessage("选择的所有行的档案柜编号,姓名，身份证不能为空！");
                            return;
                        }
                        //判断身份证是否合法
                        if (!ValidateIdCardNumber(selectedRow["FIDCards"]?.ToString()))
                        {
                            this.View.ShowErrMessage($"序号为{row + 1}的行身份证格式不正确！请修改");
                            return;

                        }

                        //提取选中行的身份证，查询档案管理的身份证，从而判断是否存在身份证一致的档案信息
                        if (archieveTable.AsEnumerable().Where(s => s.Field<string>("FIDCARD") == selectedRow["FIDCards"].ToString().Trim()).Count() > 0)
                        {
                            this.View.ShowErrMessage($@"移入失败！ 选择的行中：序号为{(row + 1).ToString()},姓名，身份证为  {selectedRow["FName"].ToString().Trim()}  {selectedRow["FIDCards"].ToString().Trim()}档案已存在");
                            return;
                        }

                        // FShareTransfer must parse as an integer for every accepted row; values
                        // of 0 or 1 add nothing to FShareTransferList.
                        if (int.Parse(selectedRow["FShareTransfer"]?.ToString()) > 1)
                        {
                            FShareTransferList.Add(row);
                        }

                        OkRowsIndex.Add(row);


                        // Maps the row to a FilesManage record: FIDCards goes to FIDCard,
                        // FReceiptDate takes the shared receipt date, and FDocumentStatus is
                        // fixed. Every value passes through JsonEscape, so quotes or backslashes
                        // in the row can't break a string literal.
                        item =
                       $"{{" +
                       $"\"FDocumentStatus\":\" C \", " +
                       $"\"FFileCabinetNumber\": \"{JsonEscape(selectedRow["FFileCabinetNumber"])}\"," +
                       $"\"FGroupAffiliation\": \"{JsonEscape(selectedRow["FGroupAffiliation"])}\"," +
                       $"\"FhandedOverCompanies\": \"{JsonEscape(selectedRow["FhandedOverCompanies"])}\"," +
                       $"\"FStreet\": \"{JsonEscape(selectedRow["FStreet"])}\"," +
                       $"\"FCommunity\": \"{JsonEscape(selectedRow["FCommunity"])}\"," +
                       $"\"FName\": \"{JsonEscape(selectedRow["FName"])}\"," +
                       $"\"FIDCard\": \"{JsonEscape(selectedRow["FIDCards"])}\"," +
                       $"\"FSex\": \"{JsonEscape(selectedRow["FSex"])}\"," +
                       $"\"FPhone\": \"{JsonEscape(selectedRow["FPhone"])}\"," +
                       $"\"FISParty\": \"{JsonEscape(selectedRow["FISParty"])}\"," +
                       $"\"FPartyLocation\": \"{JsonEscape(selectedRow["FPartyLocation"])}\"," +
                       $"\"FEnterpriseQuality\": \"{JsonEscape(selectedRow["FEnterpriseQuality"])}\"," +
                       $"\"FReceiptDate\": \"{JsonEscape(slectReceiptDate)}\"}},";
                        rowJson.Append(item);
                    }
                }
                // Reached when no row is both selected and unfiled; this case shows a plain
                // message, not an error.
                if (OkRowsIndex.Count == 0)
                {
                    this.View.ShowMessage("未选择任何行！");
                    return;
                }
                #endregion
                try
                {
                    var rowsJsonEnd = "]}";
                    rowJson.Append(rowsJsonEnd);

                    // The response is read as Result.ResponseStatus with IsSuccess, SuccessEntitys
                    // (each giving Number and DIndex) and Errors (each giving DIndex). DIndex is
                    // used as the position in the Model array that was sent.
                    var batchSaveRes = JObject.Parse(client.BatchSave("SYNEVO_FilesManage", rowJson.ToString()));
                    var batchSavestatus = batchSaveRes["Result"]["ResponseStatus"]["IsSuccess"];
                    List<string> strs = new List<string>();
                    #region 逻辑判断
                    if ((bool)batchSavestatus)
                    {

                        // For each saved record, the returned Number becomes the row's
                        // FFileCabinet, FSELECTION is cleared and the file state is set to 'B'.
                        // The updates are collected and run as one batch after the loop.
                        foreach (var x in batchSaveRes["Result"]["ResponseStatus"]["SuccessEntitys"])
                        {
                            //获取行数不需要-1
                            //修改档案明细行的信息为已存档案,移入档案柜编号
                            string FileCabinetNumber = x["Number"].ToString();
                            int index = OkRowsIndex[(int)x["DIndex"]];
                            string entryPKValue = this.View.Model.GetEntryPKValue("F_SYNEVO_ProfileInfoEntity", index).ToString();
                            var updateSql = $"update T_DA_ArchiveEntry set FFileCabinet='{FileCabinetNumber}',FSELECTION=0,FFileStateFFILESTATE='B' where FEntryID='{entryPKValue}';";
                            strs.Add(updateSql);


                        }
                        // MultipleReport runs after this batch and may overwrite FFileCabinet on
                        // share rows with the joined list of all copy numbers.
                        DBServiceHelper.ExecuteBatch(this.Context, strs);
                        //当出现共享转让时，再多次保存数据，提交
                        MultipleReport(selectedRowsDy, FShareTransferList, client);
                        this.View.ShowMessage($@"选中行全部已全部移入成功");



                    }
                    else
                    {
                        //所有的行是否全部为存在档案，全部不保存
                        if (batchSaveRes["Result"]["ResponseStatus"]["SuccessEntitys"]?.Count() == 0)
                        {
                            // Covers a failed response where no record was saved; no row is
                            // written back.
                            this.View.ShowErrMessage("全部移入失败！档案已存在或输入的数据不合法");

                        }
                        else
                        {
                            // 并不是所有行都不合法
                            foreach (var x in batchSaveRes["Result"]["ResponseStatus"]["SuccessEntitys"])
                            {
                                //获取行数不需要-1
                                //修改档案明细行的信息为已存档案,移入档案柜编号

                                string FileCabinetNumber = x["Number"].ToString();
                                int index = OkRowsIndex[(int)x["DIndex"]];

                                string entryPKValue = this.View.Model.GetEntryPKValue("F_SYNEVO_ProfileInfoEntity", index).ToString();

                                var updateSql = $"update T_DA_ArchiveEntry set FFileCabinet='{FileCabinetNumber}',FSELECTION=0 ,FFileStateFFILESTATE='B' where FEntryID='{entryPKValue}'";
                                strs.Add(updateSql);

                            }

                            // 返回出现错误的行的行数
                            var errors = "";
                            // Errors gives Model positions. Mapping them through OkRowsIndex and
                            // adding 1 turns them into the sequence numbers the user sees, e.g.
                            // DIndex 0 with OkRowsIndex [4, 7] reports row 5. The list keeps a
                            // trailing comma.
                            foreach (var x in batchSaveRes["Result"]["ResponseStatus"]["Errors"])
                            {
                                errors += $"{OkRowsIndex[(int)x["DIndex"]] + 1}" + ",";
                            }


                            // Only share rows whose grid index appears among the successful DIndex
                            // values go to MultipleReport, so failed rows get no extra copies.
                            DBServiceHelper.ExecuteBatch(this.Context, strs);
                            //成功的行中出现共享转让时，再多次保存数据，提交
                            MultipleReport(selectedRowsDy, FShareTransferList.Where(r => batchSaveRes["Result"]["ResponseStatus"]["SuccessEntitys"].Any(x => OkRowsIndex[(int)x["DIndex"]] == r)).ToList(), client);
                            this.View.ShowErrMessage($@"序号为：{errors}的档案信息移入失败！档案已存在或输入的数据不合法");




                        }

                    }
                    #region 保存数据
                    //保存数据
                    this.View.Model.Save();

                    // Saves the bill again and refreshes the view after the direct SQL updates to
                    // the entry table.
                    this.View.Refresh();

                    #endregion 
                    #endregion
                }
                catch (Exception ex)
                {
                    // Any exception inside the try, such as a response that can't be parsed or a
                    // failing SQL batch, is shown as a message. SQL updates already executed stay
                    // in place.
                    this.View.ShowErrMessage($"移入失败，请检查数据是否合法!!" + ex.Message);
                    return;
                }


            }
        }
        /// <summary>
        /// Disables the editor of every field in one row of entryKey, except properties whose name
        /// contains "Id" or equals "Seq". Field names come from the first row's DynamicObjectType,
        /// so every row is locked with the same field list. A missing or empty collection does
        /// nothing.
        /// </summary>
        public void LockEntityRow(IDynamicFormView formView, string entryKey, int row)
        {
            DynamicObjectCollection entityCollection = formView.Model.DataObject[entryKey] as DynamicObjectCollection;

            if (entityCollection == null || entityCollection.Count == 0)
                return;

            foreach (var prop in entityCollection[0].DynamicObjectType.Properties)
            {
                string fieldName = prop.Name;
                // Contains is case-sensitive, so a name like "FMaterialId" is skipped but "FID" is
                // not.
                if (fieldName.Contains("Id") || fieldName.Equals("Seq"))
                {
                    continue;
                }
                formView.GetFieldEditor(fieldName, row).Enabled = false;
            }

        }
        /// <summary>
        /// 群众接收（主要是身份证）校验方式判断  首位是字母时不校验，否则必须是15位数字或17位数字加一位数字或X
        /// </summary>
        /// <param name="idCardNumber"></param>
        /// <returns></returns>
        private bool ValidateIdCardNumber(string idCardNumber)
        {

            // Callers rule out null and blank input first, since idCardNumber[0] needs at least
            // one character. The value is not trimmed, so a leading space fails the pattern.
            // Example: 17 digits followed by "x" passes, while 16 digits fails.
            if (!char.IsLetter(idCardNumber[0]))
            {
                string pattern = @"(^\d{15}$)|(^\d{17}(\d|X|x)$)";

                // 创建正则表达式对象
                Regex regex = new Regex(pattern);

                // 判断字符串是否符合正则表达式
                if (!regex.IsMatch(idCardNumber))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 将值转换为 JSON 字符串内容（不含两侧引号）
        /// </summary>
        private static string JsonEscape(object value)
        {
            // JsonConvert.ToString returns a quoted JSON literal with escapes, and dropping its
            // first and last character leaves the escaped content. Example: a"b becomes "a\"b" and
            // then a\"b. Null becomes an empty string.
            string quoted = JsonConvert.ToString(value?.ToString() ?? string.Empty);
            return quoted.Substring(1, quoted.Length - 2);
        }

        /// <summary>
        /// 处理多份数的转让问题
        /// </summary>
        /// <param name="selectedRowsDy"></param>
        /// <param name="FShareTransferList"></param>
        /// <param name="Client"></param>
        public void MultipleReport(DynamicObjectCollection selectedRowsDy, List<int> FShareTransferList, AlleTraApiClient Client)
        {
            // Each share row gets its own BatchSave call for its extra copies. Row indexes are
            // grid positions into selectedRowsDy.
            foreach (int rowIndex in FShareTransferList)
            {
                DynamicObject selectRow = selectedRowsDy[rowIndex];
                // 提交多份数
                int FShareTransfer = int.Parse(selectRow["FShareTransfer"]?.ToString());
                // Rows with a share count of 1 or less are skipped here as well.
                if (FShareTransfer <= 1)
                {
                    continue;
                }

                // 开始提交
                // 检索当前资料数据的档案编号
                string identifyRetrieve = $"select FID,FBillNo,FIDCard from T_SYNEVO_FilesManage where FDOCUMENTSTATUS='C'and FINVALIDATEDSTATUS='A' AND FIDCARD='{selectRow["FIDCards"]?.ToString().Replace("'", "''")}'";

                // Looks up the submitted, active FilesManage record for this row's ID card, with
                // apostrophes doubled. The first match's FBillNo names all the copies, and a row
                // with no match gets no copies.
                DataTable identifyRetrieveRes = DBServiceHelper.ExecuteDataSet(this.Context, identifyRetrieve).Tables[0];
                if (identifyRetrieveRes == null || identifyRetrieveRes.Rows.Count < 1)
                {
                    continue;
                }

                string FBillNo = identifyRetrieveRes.Rows[0]["FBillNo"]?.ToString();

                string slectReceiptDate;

                if (string.IsNullOrWhiteSpace(this.View.Model.GetValue("FDatetime")?.ToString()))
                {
                    slectReceiptDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
                }
                else
                {
                    slectReceiptDate = this.View.Model.GetValue("FDatetime")?.ToString();
                }



                StringBuilder FShareTransferStr = new StringBuilder();
                var rowsJson = "{\"IsDeleteEntry\": \"false\",\"IsAutoAdjustField\": \"true\",\"Model\":[";




                FShareTransferStr.Append(rowsJson);
                // Builds one copy fewer than the share count, numbered from [2]. Example: with
                // FShareTransfer 3 and FBillNo A, the payload holds A[2] and A[3].
                for (int i = 1; i < FShareTransfer; i++)
                {
                    FShareTransferStr.Append($"{{\"FBillNo\":\"" + JsonEscape(FBillNo + $"[{(i + 1).ToString()}]") + $"\",\"FDocumentStatus\":\" C \", \"FFileCabinetNumber\": \"{JsonEscape(selectRow["FFileCabinetNumber"])}\",\"FGroupAffiliation\": \"{JsonEscape(selectRow["FGroupAffiliation"])}\",\"FhandedOverCompanies\": \"{JsonEscape(selectRow["FhandedOverCompanies"])}\",\"FStreet\": \"{JsonEscape(selectRow["FStreet"])}\",\"FCommunity\": \"{JsonEscape(selectRow["FCommunity"])}\",\"FName\": \"{JsonEscape(selectRow["FName"])}\",\"FIDCard\": \"{JsonEscape(selectRow["FIDCards"])}\",\"FSex\": \"{JsonEscape(selectRow["FSex"])}\",\"FPhone\": \"{JsonEscape(selectRow["FPhone"])}\",\"FISParty\": \"{JsonEscape(selectRow["FISParty"])}\",\"FPartyLocation\": \"{JsonEscape(selectRow["FPartyLocation"])}\",\"FEnterpriseQuality\": \"{JsonEscape(selectRow["FEnterpriseQuality"])}\",\"FReceiptDate\": \"{JsonEscape(slectReceiptDate)}\"}},");

                }
                var rowsJsonEnd = "]}";
                FShareTransferStr.Append(rowsJsonEnd);


                var batchSaveRes = JObject.Parse(Client.BatchSave("SYNEVO_FilesManage", FShareTransferStr.ToString()));
                var batchSavestatus = batchSaveRes["Result"]["ResponseStatus"]["IsSuccess"];

                // Only on full success is the original record renamed to FBillNo[1], and the entry
                // row's FFileCabinet becomes the comma-joined list, e.g. "A[1],A[2],A[3]" when the
                // returned numbers match those sent. On failure the original record and the entry
                // row keep their earlier values.
                if ((bool)batchSavestatus)
                {
                    // 将原单据进行修改档案编号
                    string fileCabineteRundate = $"update T_SYNEVO_FilesManage SET FBillNo='{FBillNo + "[1]"}' WHERE FBillNo='{FBillNo}'";

                    DBServiceHelper.Execute(this.Context, fileCabineteRundate);
                    // 档案明细数据本行的档案编号修改
                    List<string> archiveBillNos = new List<string> { FBillNo + "[1]" };

                    foreach (var x in batchSaveRes["Result"]["ResponseStatus"]["SuccessEntitys"])
                    {
                        archiveBillNos.Add(x["Number"].ToString());
                    }


                    // rowIndex is the same grid index used for selectedRowsDy, so the update
                    // targets the row whose copies were just saved.
                    var entryPKValue = this.View.Model.GetEntryPKValue("F_SYNEVO_ProfileInfoEntity", rowIndex).ToString();

                    var updateSql = $"update T_DA_ArchiveEntry set FFileCabinet='{string.Join(",", archiveBillNos)}',FSELECTION=0,FFileStateFFILESTATE='B' where FEntryID='{entryPKValue}';";

                    DBServiceHelper.Execute(this.Context, updateSql);



                }
            }

        }
    }



}
