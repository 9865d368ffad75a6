/*
 * Drives an on-site archive consultation form with two parallel flows: one for a person consulting
 * their own archive, and one for a visitor consulting someone else's. The ID card buttons ask a
 * card reader service on the local machine for a name and card number and write them into the
 * form. A query button looks up the archive and any current appointment; with an appointment it
 * shows the archive and cabinet numbers at once, and without one it sets Zt or Zt1, which the
 * matching insert button requires. Insert runs an overdue check, finds the archive and saves an
 * access record through a Web API client that logs in once when the type loads.
 */
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using SYNEVO.LicVerify;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace SYNEVO.DANGAN.ReportPlugIN
{
    [HotUpdate]
    [Description("动态表单,现场查阅")]
    public class OnSiteInspection : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Set true by Deposit only when the own archive exists but no current appointment does;
        /// InsertBtn refuses to record without it, and a new query, a card read or any finished
        /// save attempt clears it.
        /// </summary>
        public bool Zt = false;
        /// <summary>
        /// While true, InsertBtn runs the overdue check; a warning sets it false so the next insert
        /// click skips the check and saves, and any finished save attempt sets it back to true.
        /// </summary>
        public bool Yq = true;
        /// <summary>
        /// Plays the role of Zt for the other-person flow: OthersDeposit sets it and
        /// OthersInsertBtn requires it.
        /// </summary>
        public bool Zt1 = false;
        /// <summary>
        /// Plays the role of Yq for the overdue check in OthersInsertBtn.
        /// </summary>
        public bool Yq1 = true;
        #region
        /// <summary>
        /// These static fields are set once, when the type is first used: the four settings come
        /// from the application configuration, the client is built on url, and ValidateLogin runs
        /// right then, so every form instance in the process shares one login and its result.
        /// </summary>
        private static string dbid = Kingdee.BOS.KDConfiguration.Current.CommonConfiguration.AppSettings.Settings["Dbid"].Value;
        private static string username = Kingdee.BOS.KDConfiguration.Current.CommonConfiguration.AppSettings.Settings["username"].Value;
        private static string password = Kingdee.BOS.KDConfiguration.Current.CommonConfiguration.AppSettings.Settings["password"].Value;
        private static string url = Kingdee.BOS.KDConfiguration.Current.CommonConfiguration.AppSettings.Settings["url"].Value;
        private static Kingdee.BOS.WebApi.Client.AlleTraApiClient Client = new Kingdee.BOS.WebApi.Client.AlleTraApiClient(url);
        private static string loginResult = Client.ValidateLogin(dbid, username, password, 2052);
        /// <summary>
        /// Only a LoginResultType of 1 lets InsertBtn and OthersInsertBtn go on; any other value
        /// makes them throw before they read the form.
        /// </summary>
        private static int resultType = (int)JObject.Parse(loginResult)["LoginResultType"];
        #endregion

        public override void OnLoad(EventArgs e)
        {
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            // Keys are compared after ToUpper, so the match ignores case; both query buttons clear
            // the shown archive and cabinet numbers first, so an earlier result never stays on
            // screen when the new lookup fails.
            base.ButtonClick(e);
            if (e.Key.ToUpper().Equals("F_SYNEVO_SelectButton".ToUpper()))
            {
                Zt = false;
                this.View.Model.SetValue("FBillNo", "");
                this.View.Model.SetValue("FFileCabinetNumber", "");
                Deposit();
            }
            else if (e.Key.ToUpper().Equals("F_SYNEVO_InsertBtn".ToUpper()))
            {
                InsertBtn();
            }
            else if (e.Key.ToUpper().Equals("F_SYNEVO_SelectButton1".ToUpper()))
            {
                Zt1 = false;
                this.View.Model.SetValue("F_SYNEVO_BillNo", "");
                this.View.Model.SetValue("F_SYNEVO_FileCabinetNumber", "");
                OthersDeposit();
            }
            else if (e.Key.ToUpper().Equals("F_SYNEVO_InsertBtn1".ToUpper()))
            {
                OthersInsertBtn();
            }
            else if (e.Key.ToUpper().Equals("F_SYNEVO_Button".ToUpper()))//本人的实名认证按钮
            {
                // Reading a card clears the matching flag, so the insert button needs a fresh
                // query for the new identity; the third card button clears Zt1 too, because the
                // card it fills is used in the other-person flow.
                Zt = false;
                ReadingIDcard(0);
            }
            else if (e.Key.ToUpper().Equals("F_SYNEVO_Button1".ToUpper()))//其它的实名认证按钮
            {
                Zt1 = false;
                ReadingIDcard(1);
            }
            else if (e.Key.ToUpper().Equals("F_SYNEVO_Button11".ToUpper()))//受托人的实名通过认证按钮
            {
                Zt1 = false;
                ReadingIDcard(2);
            }
        }

        /// <summary>
        /// 身份证读卡
        /// </summary>
        /// <param name="Type"></param>
        public void ReadingIDcard(int Type)
        {
            #region 连接身份证读卡器
            //连接
            string accessTokentp = "http://127.0.0.1:18889/api/connect";
            //创建post请求
            HttpWebRequest requestForm = (HttpWebRequest)WebRequest.Create(accessTokentp);
            // The reader service is called in two steps, connect and then readCard, each as a POST
            // with no body; GetResponse throws a WebException when the service cannot be reached
            // or answers with an error status.
            requestForm.Method = "POST";
            requestForm.ContentType = "textml;charset=UTF-8";

            string resultCF = "";
            //定义 请求 后 返回值
            using (HttpWebResponse response = (HttpWebResponse)requestForm.GetResponse())
            {
                //new streamReader 对返回值进行读取
                using (StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    //并赋值
                    resultCF = sr.ReadToEnd();
                    sr.Close();
                }
                response.Close();
            }
            // An empty body skips the check and goes on to read the card; on connect, a resultFlag
            // of 1 means failure and stops before any read.
            if (resultCF != "")
            {
                string resposeResult = resultCF;
                JObject token = JObject.Parse(resposeResult);
                if (token["resultFlag"]?.ToString() == "1")
                {
                    this.View.ShowErrMessage("连接失败!请检查刷卡机是否连接");
                    return;
                }
            }
            #endregion

            #region 读卡
            //读卡
            string accessToken = "http://127.0.0.1:18889/api/readCard";
            //创建post请求
            HttpWebRequest requestCF = (HttpWebRequest)WebRequest.Create(accessToken);
            requestCF.Method = "POST";
            requestCF.ContentType = "textml;charset=UTF-8";

            string result = "";
            //定义 请求 后 返回值
            using (HttpWebResponse response = (HttpWebResponse)requestCF.GetResponse())
            {
                //new streamReader 对返回值进行读取
                using (StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    //并赋值
                    result = sr.ReadToEnd();
                    sr.Close();
                }
                response.Close();
            }

            if (result != "")
            {
                string resposeResult = result;
                JObject token = JObject.Parse(resposeResult);
                // On readCard, a resultFlag of -1 means failure; any other flag is taken as
                // success, and partyName and certNumber are read from resultContent.
                if (token["resultFlag"]?.ToString() == "-1")
                {
                    View.ShowErrMessage("获取身份证信息失败！！");
                }
                else
                {
                    // Type picks the target fields: 0 fills the own-archive name and card used by
                    // Deposit and InsertBtn; 1 fills F_SYNEVO_Name and F_SYNEVO_IdCard1, which the
                    // other-person flow treats as the visitor; any other value, 2 from its button,
                    // fills F_SYNEVO_Name1 and F_SYNEVO_IdCard11, which that flow treats as the
                    // archive owner.
                    if (Type == 0)
                    {
                        View.Model.SetValue("FName", token["resultContent"]["partyName"]?.ToString());
                        View.Model.SetValue("F_SYNEVO_IdCard", token["resultContent"]["certNumber"]?.ToString());
                    }
                    else if (Type == 1)
                    {
                        View.Model.SetValue("F_SYNEVO_Name", token["resultContent"]["partyName"]?.ToString());
                        View.Model.SetValue("F_SYNEVO_IdCard1", token["resultContent"]["certNumber"]?.ToString());
                    }
                    else
                    {
                        View.Model.SetValue("F_SYNEVO_Name1", token["resultContent"]["partyName"]?.ToString());
                        View.Model.SetValue("F_SYNEVO_IdCard11", token["resultContent"]["certNumber"]?.ToString());
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(string value)
        {
            // Doubling each single quote lets the value sit inside a quoted SQL literal, so ab'c
            // becomes ab''c; null stays null, and concatenating null into the query adds nothing,
            // which leaves an empty literal.
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// 其它人身份现场查验
        /// </summary>
        void OthersDeposit()
        {
            string IdCard = this.View.Model.GetValue("F_SYNEVO_IdCard1")?.ToString();
            string IdCard1 = this.View.Model.GetValue("F_SYNEVO_IdCard11")?.ToString();
            string XM = this.View.Model.GetValue("F_SYNEVO_Name")?.ToString();
            string XM1 = this.View.Model.GetValue("F_SYNEVO_Name1")?.ToString();
            // Both cards must be non-blank: IdCard is the visitor's card and IdCard1 is the card
            // of the archive owner.
            if (string.IsNullOrWhiteSpace(IdCard) || string.IsNullOrWhiteSpace(IdCard1))
            {
                this.View.ShowErrMessage("身份证号不能为空！！");
            }
            else
            {
                // The archive is found by the owner's card alone, without the FInvalidatedStatus
                // filter that the insert step applies; only the first matching row's numbers are
                // shown.
                string strMDA = @"/*dialect*/select FBillNo,FFileCabinetNumber from T_SYNEVO_FilesManage where FIDCARD='" + SqlText(IdCard1) + "'";
                var dtMDA = DBServiceHelper.ExecuteDataSet(this.Context, strMDA);
                // The row count is read only after the data set and its table collection are
                // confirmed present; an empty first table means no archive.
                if (!(dtMDA != null && dtMDA.Tables != null) || dtMDA.Tables[0].Rows.Count < 1)
                {
                    this.View.ShowErrMessage("所查询的档案不存在！！");
                }
                else
                {
                    // A current appointment is a type 1 access row for this visitor and owner that
                    // is not forbidden (A) and not in state Q, and whose first ten FDATETIME1
                    // characters compare as text at or after today in yyyy-MM-dd; the text
                    // comparison orders dates correctly only while the stored value begins in that
                    // format.
                    string strSql = $@"/*dialect*/select fid,FHANDLESTATES from T_DA_ArchiveAccess where left(FDATETIME1,10)>=format(GETDATE(),'yyyy-MM-dd')and FReferToType=1 and FIDCARD='{SqlText(IdCard.Trim())}'and FDAIDCARD='{SqlText(IdCard1.Trim())}' and FFORBIDSTATUS='A' and FHANDLESTATES!='Q' ";
                    var dt = DBServiceHelper.ExecuteDataSet(this.Context, strSql);
                    if (!(dt != null && dt.Tables != null) || dt.Tables[0].Rows.Count < 1)
                    {
                        this.View.ShowErrMessage("无预约信息，点击添加现场查阅记录按钮后，查看档案编号和档案柜编号！！");
                        // Only this branch, where the archive exists and no appointment does,
                        // unlocks OthersInsertBtn.
                        Zt1 = true;
                    }
                    else
                    {
                        // With an appointment no record is added, and the archive and cabinet
                        // numbers are shown straight away.
                        this.View.Model.SetValue("F_SYNEVO_BillNo", dtMDA.Tables[0].Rows[0]["FBillNo"].ToString());
                        this.View.Model.SetValue("F_SYNEVO_FileCabinetNumber", dtMDA.Tables[0].Rows[0]["FFileCabinetNumber"].ToString());
                    }
                }
            }
        }

        /// <summary>
        /// 其它人身份现场查验记录
        /// </summary>
        void OthersInsertBtn()
        {
            // The shared login result is checked first; when the static login did not return type
            // 1, the click ends in an exception.
            if (!(resultType == 1))
            {
                throw new Exception("登陆失败");
            }
            // Zt1 is true only after OthersDeposit found the archive without an appointment, so a
            // record can be added only along that path.
            if (Zt1)
            {
                string IdCard = this.View.Model.GetValue("F_SYNEVO_IdCard1")?.ToString();
                string IdCard1 = this.View.Model.GetValue("F_SYNEVO_IdCard11")?.ToString();
                string XM = this.View.Model.GetValue("F_SYNEVO_Name")?.ToString();
                string XM1 = this.View.Model.GetValue("F_SYNEVO_Name1")?.ToString();

                if (string.IsNullOrEmpty(IdCard) || string.IsNullOrEmpty(IdCard1))
                {
                    this.View.ShowErrMessage("身份证号不能为空！！");
                }
                else
                {
                    // The template marks the record as type 1, a visit to someone else's archive,
                    // with no appointment; its empty fields are filled below once the archive is
                    // found.
                    string strmode = "{\"IsDeleteEntry\":\"false\",\"Model\":{\"FAppointedBy\":\"\",\"FIDCard\":\"\",\"FPhoneNumber\":\"\",\"FDatetime\":\"\",\"FReservationQty\":0,\"FReferToType\":\"1\",\"FDAName\":\"\",\"FDAIDCard\":\"\",\"FDAPhoneNumber\":\"\",\"FNoAppointment\":\"true\"}}";
                    JObject mode = JObject.Parse(strmode);
                    // The access time is the current local time to the minute.
                    mode["Model"]["FDatetime"] = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm");
                    int YQC = 0;
                    if (Yq1)
                    {
                        // OverduetVerification runs with the visitor's card; its first column is a
                        // status code, and its named columns carry detail for some codes.
                        string strSql = $@"exec OverduetVerification @FIDCARD='{SqlText(IdCard)}'";
                        var dt = DBServiceHelper.ExecuteDataSet(this.Context, strSql).Tables[0];
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            // Codes 1 (blacklisted), 2 (restricted until XzDate) and 4 with a
                            // non-empty CYDATE (already booked) show a warning, clear Yq1 and
                            // stop, so the next click skips this check and saves anyway; code 3
                            // carries the overdue count into FReservationQty; any other code, or 4
                            // with an empty CYDATE, goes on with a count of 0.
                            if (dt.Rows[0][0].ToString() == "1")
                            {
                                this.View.ShowErrMessage("该用户已加入黑名单,如需继续查询，再次点击查询按钮！");
                                Yq1 = false;
                                return;
                            }
                            else if (dt.Rows[0][0].ToString() == "2")
                            {
                                this.View.ShowErrMessage("逾期未办理次数过多！限制到期时间未" + dt.Rows[0]["XzDate"].ToString() + "，如需继续查询，再次点击查询按钮！");
                                Yq1 = false;
                                return;
                            }
                            else if (dt.Rows[0][0].ToString() == "4" && dt.Rows[0]["CYDATE"].ToString() != "")
                            {

                                this.View.ShowErrMessage("已预约了" + dt.Rows[0]["CYDATE"].ToString() + "，如需继续查询，再次点击查询按钮！");
                                Yq1 = false;
                                return;
                            }
                            else if (dt.Rows[0][0].ToString() == "3")
                                YQC = int.Parse(dt.Rows[0]["YuQiCount"].ToString());

                        }
                    }
                    //根据查询出来身份证号在档案里面找档案的细节数据
                    String sqlStr1 = "select FBillNo,FFileCabinetNumber,FNAME,FPHONE,FIDCARD From T_SYNEVO_FilesManage where FIDCARD='" + SqlText(IdCard1) + "' and FInvalidatedStatus='A'";
                    // Unlike the query step, this lookup keeps only archives whose
                    // FInvalidatedStatus is A, so an archive found earlier can still be missing
                    // here.
                    var othersArchiveRows = DBServiceHelper.ExecuteDataSet(this.Context, sqlStr1).Tables[0];
                    if (othersArchiveRows == null || othersArchiveRows.Rows.Count < 1)
                    {
                        View.ShowErrMessage($"您所查阅的 {mode["Model"]["FDAName"].ToString()} 的档案不存在！！");
                    }
                    else
                    {
                        //补充录入信息
                        JObject addmode = (JObject)mode["Model"];
                        // These keys add the archive number, cabinet number and handling state.
                        addmode.Add("FFileNumber", (JToken)othersArchiveRows.Rows[0]["FBillNo"].ToString());
                        // addmode is the Model object inside mode, not a copy, so these Add calls
                        // change the payload; Add would throw on a key already present, and the
                        // template holds none of these three.
                        addmode.Add("FFileCabinetNo", (JToken)othersArchiveRows.Rows[0]["FFileCabinetNumber"].ToString());
                        addmode.Add("FHANDLESTATES", (JToken)"Y");
                        mode["Model"]["FDAPhoneNumber"] = (JToken)othersArchiveRows.Rows[0]["FPHONE"].ToString();
                        // The visitor supplies FAppointedBy and FIDCard, while the archive row
                        // supplies the owner's name, card and phone; FPhoneNumber stays empty.
                        mode["Model"]["FAppointedBy"] = (JToken)XM;
                        mode["Model"]["FDAName"] = (JToken)othersArchiveRows.Rows[0]["FNAME"].ToString();
                        mode["Model"]["FIDCard"] = (JToken)IdCard;
                        mode["Model"]["FDAIDCard"] = (JToken)othersArchiveRows.Rows[0]["FIDCard"].ToString();
                        mode["Model"]["FReservationQty"] = (JToken)YQC;
                        //进行保存为预约记录
                        JObject jresult = JObject.Parse(Client.Save("SYNEVO_ArchiveAccess", (mode).ToString()));
                        JToken rst = jresult["Result"]["ResponseStatus"]["IsSuccess"];
                        if ((bool)rst)
                        {
                            this.View.ShowMessage("现场查阅成功");
                            // Both outcomes reset Zt1 and Yq1, so another record needs a new query
                            // and runs the overdue check again.
                            Zt1 = false;
                            Yq1 = true;
                            this.View.Model.SetValue("F_SYNEVO_BillNo", othersArchiveRows.Rows[0]["FBillNo"].ToString());
                            this.View.Model.SetValue("F_SYNEVO_FileCabinetNumber", othersArchiveRows.Rows[0]["FFileCabinetNumber"].ToString());
                        }
                        else
                        {
                            this.View.ShowErrMessage("现场查阅失败，请联系管理员");
                            Zt1 = false;
                            Yq1 = true;
                        }
                    }

                }
            }
            else
            {
                // Reached whenever Zt1 is false: no query was run, the last query found an
                // appointment or no archive, or a save was already attempted.
                this.View.ShowErrMessage("查询的身份信息不存在线上预约的情况下才允许记录");
            }
        }

        void InsertBtn()
        {
            if (!(resultType == 1))
            {
                throw new Exception("登陆失败");
            }
            // Zt is set only by Deposit when the own archive exists without a current appointment.
            if (Zt)
            {
                if (string.IsNullOrWhiteSpace(this.View.Model.GetValue("F_SYNEVO_IdCard")?.ToString()))
                {
                    this.View.ShowErrMessage("身份证号不能为空！");
                }
                else
                {
                    // The type 0 template is for a person consulting their own archive, so visitor
                    // and owner are the same card.
                    string strmode = "{\"IsDeleteEntry\":\"false\",\"Model\":{\"FAppointedBy\":\"\",\"FIDCard\":\"\",\"FPhoneNumber\":\"\",\"FDatetime\":\"\",\"FReservationQty\":0,\"FReferToType\":\"0\",\"FDAName\":\"\",\"FDAIDCard\":\"\",\"FDAPhoneNumber\":\"\",\"FNoAppointment\":\"true\"}}";
                    JObject mode = JObject.Parse(strmode);
                    mode["Model"]["FDatetime"] = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm");
                    string strShenFen = this.View.Model.GetValue("F_SYNEVO_IdCard")?.ToString();

                    int YQC = 0;
                    if (Yq)
                    {
                        // The overdue check and its codes work as in OthersInsertBtn, here with
                        // the person's own card, and the warnings ask whether to continue.
                        string strSql = $@"exec OverduetVerification @FIDCARD='{SqlText(strShenFen)}'";
                        var dt = DBServiceHelper.ExecuteDataSet(this.Context, strSql).Tables[0];
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            if (dt.Rows[0][0].ToString() == "1")
                            {
                                this.View.ShowErrMessage("该用户已加入黑名单,是否继续查询");
                                Yq = false;
                                return;
                            }
                            else if (dt.Rows[0][0].ToString() == "2")
                            {
                                this.View.ShowErrMessage("逾期未办理次数过多！限制到期时间未" + dt.Rows[0]["XzDate"].ToString() + "，是否继续查询？");
                                Yq = false;
                                return;
                            }
                            else if (dt.Rows[0][0].ToString() == "4" && dt.Rows[0]["CYDATE"].ToString() != "")
                            {
                                this.View.ShowErrMessage("已预约了" + dt.Rows[0]["CYDATE"].ToString() + "，是否继续查询");
                                Yq = false;
                                return;
                            }
                            else if (dt.Rows[0][0].ToString() == "3")
                                YQC = int.Parse(dt.Rows[0]["YuQiCount"].ToString());
                        }
                    }
                    //根据查询出来身份证号在档案里面找档案的细节数据
                    String sqlStr1 = "select FBillNo,FFileCabinetNumber,FNAME,FPHONE,FIDCARD From T_SYNEVO_FilesManage where FIDCARD='" + SqlText(strShenFen) + "' and FInvalidatedStatus='A'";
                    // The own card finds the archive, and the row found then fills both the
                    // visitor and the owner fields below.
                    var archiveRows = DBServiceHelper.ExecuteDataSet(this.Context, sqlStr1).Tables[0];
                    if (archiveRows == null || archiveRows.Rows.Count < 1)
                    {
                        View.ShowErrMessage($"您所查阅的 {mode["Model"]["FDAName"].ToString()} 的档案不存在！！");
                    }
                    else
                    {
                        //补充录入信息
                        JObject addmode = (JObject)mode["Model"];
                        addmode.Add("FFileNumber", (JToken)archiveRows.Rows[0]["FBillNo"].ToString());
                        addmode.Add("FFileCabinetNo", (JToken)archiveRows.Rows[0]["FFileCabinetNumber"].ToString());
                        addmode.Add("FHANDLESTATES", (JToken)"Y");
                        mode["Model"]["FDAPhoneNumber"] = (JToken)archiveRows.Rows[0]["FPHONE"].ToString();
                        // FAppointedBy, FDAName, FIDCard and FDAIDCard all come from the archive
                        // row, because visitor and owner are the same person.
                        mode["Model"]["FAppointedBy"] = (JToken)archiveRows.Rows[0]["FNAME"].ToString();
                        mode["Model"]["FDAName"] = (JToken)archiveRows.Rows[0]["FNAME"].ToString();
                        mode["Model"]["FIDCard"] = (JToken)archiveRows.Rows[0]["FIDCard"].ToString();
                        mode["Model"]["FDAIDCard"] = (JToken)archiveRows.Rows[0]["FIDCard"].ToString();
                        mode["Model"]["FReservationQty"] = (JToken)YQC;
                        //进行保存为预约记录
                        JObject jresult = JObject.Parse(Client.Save("SYNEVO_ArchiveAccess", (mode).ToString()));
                        JToken rst = jresult["Result"]["ResponseStatus"]["IsSuccess"];
                        if ((bool)rst)
                        {
                            this.View.ShowMessage("现场查阅成功");
                            // Both outcomes reset Zt and Yq, so another record needs a new Deposit
                            // query and a fresh overdue check.
                            Zt = false;
                            Yq = true;
                            this.View.Model.SetValue("FBillNo", archiveRows.Rows[0]["FBillNo"].ToString());
                            this.View.Model.SetValue("FFileCabinetNumber", archiveRows.Rows[0]["FFileCabinetNumber"].ToString());
                        }
                        else
                        {
                            this.View.ShowErrMessage("现场查阅失败，请联系管理员");
                            Zt = false;
                            Yq = true;
                        }
                    }
                }
            }
            else
            {
                this.View.ShowErrMessage("查询的身份信息不存在线上预约的情况下才允许记录");
            }
        }


        void Deposit()
        {

            string strShenFen = this.View.Model.GetValue("F_SYNEVO_IdCard")?.ToString();
            // Unlike OthersDeposit, only null or empty is rejected and the card is not trimmed, so
            // a value made of spaces reaches the queries.
            if (string.IsNullOrEmpty(strShenFen))
            {
                this.View.ShowErrMessage("身份证号不能为空！！");
            }
            else
            {
                string strMDA = @"/*dialect*/select FBillNo,FFileCabinetNumber from T_SYNEVO_FilesManage where FIDCARD='" + SqlText(strShenFen) + "'";
                var dtMDA = DBServiceHelper.ExecuteDataSet(this.Context, strMDA);
                if (!(dtMDA != null && dtMDA.Tables != null) || dtMDA.Tables[0].Rows.Count < 1)
                {
                    this.View.ShowErrMessage("所查询的档案不存在！！");
                }
                else
                {


                    // Type 0 appointments are matched on the visitor's card alone, with the same
                    // date, forbid and state rules as the other-person flow.
                    string strSql = $@"/*dialect*/select fid,FHANDLESTATES from T_DA_ArchiveAccess where left(FDATETIME1,10)>=format(GETDATE(),'yyyy-MM-dd')and FReferToType=0 and FIDCARD='{SqlText(strShenFen)}'and FFORBIDSTATUS='A' and FHANDLESTATES!='Q' ";
                    var dt = DBServiceHelper.ExecuteDataSet(this.Context, strSql);
                    if (!(dt != null && dt.Tables != null) || dt.Tables[0].Rows.Count < 1)
                    {
                        this.View.ShowErrMessage("无预约信息，请点击添加现场查阅记录按钮后，查看档案编号和档案柜编号！！");
                        // Only this branch, where the archive exists and no appointment does,
                        // unlocks InsertBtn.
                        Zt = true;
                    }
                    else
                    {
                        this.View.Model.SetValue("FBillNo", dtMDA.Tables[0].Rows[0]["FBillNo"].ToString());
                        this.View.Model.SetValue("FFileCabinetNumber", dtMDA.Tables[0].Rows[0]["FFileCabinetNumber"].ToString());
                    }
                }
            }

        }
    }
}
