/*
 * Builds one settlement bill per street from a date range and a monthly storage fee entered on a
 * dynamic form. When the form's button is clicked, the inputs are checked and a Web API client
 * logs in with credentials from the application settings. Cousdsd then runs the CustomSettlement
 * procedure for each distinct street among archive rows whose FINVALIDATEDSTATUS is 'A'. For each
 * street it builds a save request as a JSON string, with one entry per month, and saves it as a
 * SYNEVO_T_SettlementForm bill. The field JdCount counts successful saves, and its value is
 * returned to the parent window before the form closes.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.WebApi.Client;
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Newtonsoft.Json;
using Kingdee.BOS.Util;

namespace SYNEVO.DANGAN.ReportPlugIN
{
    [HotUpdate]
    [Description("动态表单插件，定制结算单")]
    public class DynamicReport:AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// These connection settings for the Web API login are read from the application
        /// configuration when the plugin instance is created.
        /// </summary>
        private string dbid = Kingdee.BOS.KDConfiguration.Current.CommonConfiguration.AppSettings.Settings["Dbid"].Value;
        private string username = Kingdee.BOS.KDConfiguration.Current.CommonConfiguration.AppSettings.Settings["username"].Value;
        private string password = Kingdee.BOS.KDConfiguration.Current.CommonConfiguration.AppSettings.Settings["password"].Value;
        private string url = Kingdee.BOS.KDConfiguration.Current.CommonConfiguration.AppSettings.Settings["url"].Value;
        /// <summary>
        /// Counts the settlement bills saved successfully by Cousdsd and DynamicAsync. Nothing in
        /// this class resets it, so it grows across calls on the same instance.
        /// </summary>
        private int JdCount = 0;
        /// <summary>
        /// Returns a logged-in client. Any LoginResultType other than 1 throws, so no bill is saved
        /// without a successful login.
        /// </summary>
        private AlleTraApiClient Login()
        {
            var Client = new AlleTraApiClient(url);
            var loginResult = Client.ValidateLogin(dbid, username, password, 2052);
            var Type = JObject.Parse(loginResult)["LoginResultType"].Value<int>();
            //结果判断
            if (Type != 1)
            {
                throw new Exception("登陆失败");
            }
            return Client;
        }
        public override void OnLoad(EventArgs e)
        {
            if (!LicVerify.LicScheduler.LicVerify())
                throw new Exception("lic过期");
        }
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            if (!LicVerify.LicScheduler.LicVerify())
                throw new Exception("lic过期");
            base.ButtonClick(e);

            // The key is compared case-insensitively by upper-casing both sides, and clicks on
            // other buttons return after the base handler.
            if (!e.Key.ToUpper().Equals("F_SYNEVO_Button".ToUpper())) return;

            if (View.Model.GetValue("FDate1") == null
                    || View.Model.GetValue("FDate2") == null)
            {
                View.ShowErrMessage("时间区间不能为空");
                return;
            }
            // double.Parse throws on text that is not a number, so only a null or negative fee
            // reaches this message.
            if (View.Model.GetValue("FFeiYon") == null || double.Parse(View.Model.GetValue("FFeiYon").ToString()) < 0)
            {
                View.ShowErrMessage("每月存放费用每年为空且不能小于0！");
                return;
            }
            double Feiyon = double.Parse(View.Model.GetValue("FFeiYon").ToString());
            DateTime Date1 = DateTime.Parse(View.Model.GetValue("FDate1")?.ToString());
            DateTime Date2 = DateTime.Parse(View.Model.GetValue("FDate2")?.ToString());
            // Equal start and end dates pass this check.
            if (Date1 > Date2)
            {
                View.ShowErrMessage("开始时间不能大于结束时间！！");
                return;
            }
            var client = Login();
            // This local hides the field of the same name and receives the field's value as
            // returned by Cousdsd.
            int JdCount = Cousdsd(client, Date1, Date2, Feiyon);
            //关闭动态表单
            var result = new FormResult(JdCount);
            // The count becomes the returned data of this form, so it must be set before the form
            // closes.
            View.ReturnToParentWindow(result);
            View.Close();
        }

       
        /// <summary>
        /// Returns 0 when no street rows exist; otherwise it returns the field JdCount, not a count
        /// local to this call. A street whose procedure yields no result set, or whose save reports
        /// failure, is skipped without an error.
        /// </summary>
        private int Cousdsd(AlleTraApiClient Client,DateTime Date1, DateTime Date2, double Feiyon)
        {
            
            
            string selectstr2= @"select DISTINCT FSTREET from T_SYNEVO_FilesManage WHERE FINVALIDATEDSTATUS='A'";
            DataTable data = DBServiceHelper.ExecuteDataSet(this.Context, selectstr2).Tables[0];
            if (data == null || data.Rows.Count < 1)
            {
                return 0;
            }


            // Adding one makes the month count include both the start month and the end month.
            int Yuecount = GetMonthsDifference(Date1, Date2)+1;

            foreach (DataRow item in data.Rows) {

                // Single quotes in the street name are doubled before it goes inside the quoted
                // procedure argument, and both dates are passed as yyyy-MM-dd.
                string selectstr = "EXEC CustomSettlement @JD='" + item[0].ToString().Replace("'", "''") + "',@Date1='" + Date1.ToString("yyyy-MM-dd") + "',@Date2='" + Date2.ToString("yyyy-MM-dd") + "'";
                DataSet datas = DBServiceHelper.ExecuteDataSet(this.Context, selectstr);
                // Result sets are read by position. Tables 0 and 1 each supply a single count from
                // their first cell. Tables 2 and 3 hold per-month rows with a Date text column and
                // a Count or YueCount column. Table 4 holds personnel rows whose columns 1 to 5
                // are read as name, sex, phone, ID card and month.
                if (datas.Tables == null || datas.Tables.Count < 1) { continue; }
                //原始人数
                int YyCount = int.Parse(datas.Tables[0].Rows[0][0].ToString());
                // Fee for the original people over the whole range: with 10 people, 3 months and a
                // fee of 5, this is 10 * 3 * 5 = 150.
                double Fy1 = YyCount * Yuecount * Feiyon;
                int XzCount = int.Parse(datas.Tables[1].Rows[0][0].ToString());
                //档案总数
                int SumR = YyCount + XzCount;
                int SumYue = 0;
                DataTable Dt01 = datas.Tables[2];
                DataTable Dt02 = datas.Tables[3];
                DataTable Dt03 = datas.Tables[4];
                DateTime EndDate = Date2;
                DateTime StartDate = Date1;
                StringBuilder stringBuilder = new StringBuilder();
                string header = "{\"IsDeleteEntry\": \"false\",\"Model\": {" +
                    "\"FSettlementDate\":\"" + Date1.ToString("yyyy年MM月dd日") + "-" + Date2.ToString("yyyy年MM月dd日") + "\"" +
                    ",\"FEndDate\": \"" + Date2.ToString() + "\"" +
                    ",\"FStartDate\": \"" + Date1.ToString() + "\",\"FEntity\": [";
                stringBuilder.Append(header);
                string context = "";
                string StrIdJson = "";
                // Adds one entry per month, stepping from the start date by whole months while it
                // stays before the end date. From day 15 of month 1 to day 10 of month 3, the loop
                // runs for months 1 and 2 only; equal dates produce no entry.
                while (StartDate < EndDate)
                {
                    // Rows match when their Date text contains the month as yyyy-MM. Only the
                    // first match is used, and a month with no row counts as 0.
                    var rows1 = Dt01.AsEnumerable().Where(row => row.Field<string>("Date").Contains(StartDate.ToString("yyyy-MM")));
                    var rows2 = Dt02.AsEnumerable().Where(row => row.Field<string>("Date").Contains(StartDate.ToString("yyyy-MM")));

                    int YRCount = 0, YueyCount = 0;
                    if (rows1.Any())
                    {
                        YRCount = rows1.FirstOrDefault().Field<int>("Count");
                    }
                    if (rows2.Any())
                    {
                        YueyCount = rows2.FirstOrDefault().Field<int>("YueCount");
                        // SumYue totals the monthly increases over the whole loop, and they are
                        // priced later at Feiyon each.
                        SumYue += YueyCount;

                    }
                    // Personnel rows match the month by exact equality rather than by Contains.
                    // Each row becomes an object whose property names become the JSON keys of the
                    // list.
                    var rowes3 = Dt03.AsEnumerable().Where(x => x.Field<string>("Date") == StartDate.ToString("yyyy-MM")).Select(x=>new { FName=x[1].ToString(),FSex=x[2].ToString(),FPhone=x[3].ToString(),FIDCard=x[4].ToString(),Date= x[5].ToString()});
                    // A month with no personnel still gets an empty JSON array, so
                    // F_SYNEVO_PersonnelList always has a value.
                    if (rowes3.Count() < 1)
                    {
                        StrIdJson = "[]";
                    }
                    else
                    {                        
                        StrIdJson = JsonConvert.SerializeObject(rowes3,Newtonsoft.Json.Formatting.Indented).ToString();
                    }

                    // FSummaryExpenses is that month's increase times the fee, for example 4 * 5 =
                    // 20.
                    context = "{\"FDateAcceptance\": \"" + StartDate.ToString("yyyy-MM-dd")
                        + "\",\"FMonthlyAdditions\": " + YRCount.ToString()
                        + ",\"FMonthlyIncrease\": " + YueyCount.ToString()
                        + ",\"FSummaryExpenses\": " + (YueyCount * Feiyon).ToString()
                        + ",\"F_SYNEVO_PersonnelList\": " + StrIdJson
                        + "},";
                    stringBuilder.Append(context);

                    StartDate = StartDate.AddMonths(1);

                }

                // With monthly increases totalling 4 and a fee of 5, XzSumFy is 20. With Fy1 at
                // 150, the figure written to FTotalPeople is 170.
                double XzSumFy = SumYue * Feiyon;
                double ZFeiYon = Fy1 + XzSumFy;
                // Closes the entry array and adds the street totals; FDangAnSum is the original
                // count plus the added count.
                string last = "],\"FStreet\":\"" + item[0]?.ToString()+ "\""
                    + ",\"FOriginalPeople\":" + YyCount.ToString()
                    + ",\"FOriginalCost\":" + Fy1.ToString()
                    + ",\"FDangAnSum\":" + (YyCount + XzCount).ToString()
                    + ",\"FTotalPeople\":" + ZFeiYon.ToString()
                    + ",\"FNumberAdded\":" + XzCount.ToString()
                    + ",\"FNumberMonthsAdded\":" + SumYue.ToString()
                    + ",\"FNewTotalExpenses\":" + XzSumFy.ToString()
                    + "}}";
                stringBuilder.Append(last);

                // The save response is parsed for Result.ResponseStatus.IsSuccess. A false value
                // skips this street without counting it.
                string unAuditret = Client.Save("SYNEVO_T_SettlementForm", stringBuilder.ToString());
                bool IsunAudiSuccess = (bool)JObject.Parse(unAuditret)["Result"]["ResponseStatus"]["IsSuccess"];
                if (IsunAudiSuccess== false) { continue; }
                JdCount++;
            }


            return JdCount;
        }
        /// <summary>
        /// Counts calendar months between the dates and ignores the days: from month 11 of one year
        /// to month 2 of the next gives 12 + 2 - 11 = 3, and Cousdsd adds one for 4.
        /// </summary>
        private int GetMonthsDifference(DateTime startDate, DateTime endDate)
        {
            return (endDate.Year - startDate.Year) * 12 + endDate.Month - startDate.Month;
        }
       
        /// <summary>
        /// Runs the same calculation and save as one pass of Cousdsd's loop, for a single street
        /// with the month count passed in. It writes no personnel list and no FStartDate or
        /// FEndDate, and increments JdCount on success. The zero delay is already complete when
        /// awaited, so the rest of the method runs synchronously on the caller's thread.
        /// </summary>
        public async Task DynamicAsync(AlleTraApiClient Client, string JD, DateTime Date1, DateTime Date2, double Feiyon, int Yuecount)
        {
            await Task.Delay(0); // 模拟异步任务，避免编译警告
            int threadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
            string selectstr = "EXEC CustomSettlement @JD ='" + JD?.Replace("'", "''") + "',@Date1='" + Date1.ToString("yyyy-MM-dd") + "',@Date2='" + Date2.ToString("yyyy-MM-dd") + "'";
            DataSet datas = DBServiceHelper.ExecuteDataSet(this.Context, selectstr);
            if (datas.Tables == null || datas.Tables.Count < 1) return;
            //原始人数
            int YyCount = int.Parse(datas.Tables[0].Rows[0][0].ToString());
            double Fy1 = YyCount * Yuecount * Feiyon;
            int XzCount = int.Parse(datas.Tables[1].Rows[0][0].ToString());
            //档案总数
            int SumR = YyCount + XzCount;
            int SumYue = 0;
            DataTable Dt01 = datas.Tables[2];
            DataTable Dt02 = datas.Tables[3];
            DateTime EndDate = Date2;
            DateTime StartDate = Date1;
            StringBuilder stringBuilder = new StringBuilder();
            string header = "{\"IsDeleteEntry\": \"false\",\"Model\": {\"FSettlementDate \":\"" + Date1.ToString("yyyy年MM月dd日") + "-" + Date2.ToString("yyyy年MM月dd日") + "\",\"FEntity\": [";
            stringBuilder.Append(header);
            string context = "";
            while (StartDate < EndDate)
            {
                var rows1 = Dt01.AsEnumerable().Where(row => row.Field<string>("Date").Contains(StartDate.ToString("yyyy-MM")));
                var rows2 = Dt02.AsEnumerable().Where(row => row.Field<string>("Date").Contains(StartDate.ToString("yyyy-MM")));

                int YRCount = 0, YueyCount = 0;
                if (rows1.Any())
                {
                    YRCount = rows1.FirstOrDefault().Field<int>("Count");
                }
                if (rows2.Any())
                {
                    YueyCount = rows2.FirstOrDefault().Field<int>("YueCount");
                    SumYue += YueyCount;
                }
                context = "{\"FDateAcceptance\": \"" + StartDate.ToString("yyyy-MM-dd") + "\",\"FMonthlyAdditions\": " + YRCount.ToString() + ",\"FMonthlyIncrease\": " + YueyCount.ToString() + ",\"FSummaryExpenses\": " + (YueyCount * Feiyon).ToString() + "},";
                stringBuilder.Append(context);

                StartDate = StartDate.AddMonths(1);

            }
            double XzSumFy = SumYue * Feiyon;
            double ZFeiYon = Fy1 + XzSumFy;
            string last = "],\"FStreet\":\"" + JD + "\",\"FOriginalPeople\":" + YyCount.ToString() + ",\"FOriginalCost\":" + Fy1.ToString() + ",\"FDangAnSum \":" + (YyCount + XzCount).ToString() + ",\"FTotalPeople\":" + ZFeiYon.ToString() + ",\"FNumberAdded\":" + XzCount.ToString() + ",\"FNumberMonthsAdded\":" + SumYue.ToString() + ",\"FNewTotalExpenses\":" + XzSumFy.ToString() + "}}";
            stringBuilder.Append(last);

            string unAuditret = Client.Save("SYNEVO_T_SettlementForm", stringBuilder.ToString());
            bool IsunAudiSuccess = (bool)JObject.Parse(unAuditret)["Result"]["ResponseStatus"]["IsSuccess"];
            if (IsunAudiSuccess == false) { return; }
            JdCount++;
        }
    }
}
