/*
 * Runs a due-date calculation settings dialog: it loads the values the parent form passes in,
 * shows the tab page for the chosen confirm method, checks fixed-day and quarter settings on OK,
 * builds a readable summary, and sends the settings back to the parent as JSON. AfterCreateNewData
 * fills the model and stores the open parameters in parameterDic, which AfterBindData then uses to
 * pick the visible page. DataChanged switches pages or defaults the month when the user edits. On
 * the OK button, CheckFixDay and CheckSeason run first, then ReAppendDueCalMethod writes the
 * summary fields, and only then does SetReturnValue read them and return the JSON. The top-level
 * Check methods return true when the settings pass, while the NoFull, Order and DateIsOrder
 * helpers return true when they find a problem.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxbeNo.FIN.Business.PlugIn
{
    public class PayRecDueDateConCalMed : AbstractDynamicFormPlugIn
	{
        #region Tab Page常量
        /// <summary>
        /// Keys of the tab pages. SetControl shows the first five, one per confirm-method code 1 to
        /// 5. FTab_All is only ever hidden, by SetPageUnVisible.
        /// </summary>
        private const string FTab_Trade = "FTab_Trade";

        private const string FTabPage_XDay = "FTab_XDay";

        private const string FTabPage_MonthEnd = "FTab_MonthEnd";

        private const string FTabPage_FixDay = "FTab_FixDay";

        private const string FTabPage_Season = "FTab_Season";

        private const string FTab_All = "FTab_All";
        #endregion

        #region 字段常量
        /// <summary>
        /// Confirm method combo key; its values "1" to "5" choose the tab page, the checks that
        /// run, the summary builder and the keys that are returned.
        /// </summary>
        private const string FODCONFIRMMETHOD = "FODConfirmMethod";

        // N天后月底         
        private const string FODDAYTOENDMONTH = "FODDayToEndMonth";


        // 固定日
        private const string FODFIXEDDAYONE = "FODFixedDayOne";

        /// <summary>
        /// The first three fixed-day keys hold day numbers in fixed-day mode ("4"). In quarter mode
        /// ("5") all four hold quarter numbers, which CheckSeason limits to 0..4.
        /// </summary>
        private const string FODFIXEDDAYTWO = "FODFixedDayTwo";

        private const string FODFIXEDDAYTHREE = "FODFixedDayThree";

        private const string FODFIXEDDAYFOUR = "FODFixedDayFour";

        /// <summary>
        /// Match way: "2" turns on the begin/end section checks and adds section text to the
        /// fixed-day summary. Changing it also triggers SetMonthDefault.
        /// </summary>
        private const string FODFIXEDDAYMATCHWAY = "FODFixedDayMatchWay";

        /// <summary>
        /// Section bounds. In fixed-day mode both are days of the month that must tile 1..31. In
        /// quarter mode CheckSeasonOrder uses the begin value as a month and the end value as a
        /// day.
        /// </summary>
        private const string FODFIXEDDAYONEBEG = "FODFIXEDDAYONEBEG";

        private const string FODFIXEDDAYONEEND = "FODFIXEDDAYONEEND";

        private const string FODFIXEDDAYTWOBEG = "FODFIXEDDAYTWOBEG";

        private const string FODFIXEDDAYTWOEND = "FODFIXEDDAYTWOEND";

        private const string FODFIXEDDAYTHREEBEG = "FODFIXEDDAYTHREEBEG";

        private const string FODFIXEDDAYTHREEEND = "FODFIXEDDAYTHREEEND";

        private const string FODFIXEDDAYFOURBEG = "FODFIXEDDAYFOURBEG";

        private const string FODFIXEDDAYFOUREND = "FODFIXEDDAYFOUREND";

        /// <summary>
        /// These keys are only used on the parameter dictionary and the returned JSON. Values under
        /// them are moved into the SD fields in fixed-day mode and into the SY fields in quarter
        /// mode, and read back the same way.
        /// </summary>
        private const string FNEXTPERIOD1 = "FNEXTPERIOD1";

        private const string FNEXTPERIOD2 = "FNEXTPERIOD2";

        private const string FNEXTPERIOD3 = "FNEXTPERIOD3";

        private const string FNEXTPERIOD4 = "FNEXTPERIOD4";

        /// <summary>
        /// Per-fixed-day flag. The value "1" moves that day into the next month when
        /// CheckFixDayOrder orders the days. The value "0" gives the "不跨月" summary text, and any
        /// other value gives "跨月".
        /// </summary>
        private const string FODFixedDayOneSD = "FODFixedDayOneSD";

        private const string FODFixedDayTwoSD = "FODFixedDayTwoSD";

        private const string FODFixedDayThreeSD = "FODFixedDayThreeSD";

        // 季度
        private const string FODFixedDayOneSY = "FODFixedDayOneSY";

        /// <summary>
        /// Per-quarter flag. The value "1" adds one year in CheckSeasonOrder. The value "0" gives
        /// the "不跨年" summary text, and any other value gives "跨年".
        /// </summary>
        private const string FODFixedDayTwoSY = "FODFixedDayTwoSY";

        private const string FODFixedDayThreeSY = "FODFixedDayThreeSY";

        private const string FODFixedDayFourSY = "FODFixedDayFourSY";

        /// <summary>
        /// SetMonthDefault sets this to 0 or 1 when the match way changes while the parent form is
        /// adding a new record.
        /// </summary>
        private const string FODMONTH = "FODMonth";

        private const string FODDAY = "FODDay";

        private const string FTHISMONTHEND = "FTHISMONTHEND";

        private const string FISMONTHEND = "FISMONTHEND";

        /// <summary>
        /// Holds the display name of the confirm method, written by the ReAppendDueCalMethod_*
        /// builders.
        /// </summary>
        private const string FDUECALMETHOD = "FDueCalMethod";

        /// <summary>
        /// Used only as the JSON key for the FIN_DueCalMethod FID found in SetReturnValue. This
        /// code never sets a model field with it.
        /// </summary>
        private const string FDUECALMETHODID = "FDueCalMethodID";

        /// <summary>
        /// Holds the summary text that SetReturnValue sends back. The trade-day builder does not
        /// change it.
        /// </summary>
        private const string FDUECALMETHODDESC = "FDueCalMethodDesc";

        // 工作日历
        private const string FWORKCALID = "FWorkCalID";

        private const string FendDateBegin = "FendDateBegin";
        #endregion

        /// <summary>
        /// The parent's custom open parameters. AfterCreateNewData sets it and AfterBindData reads
        /// it, so AfterBindData depends on AfterCreateNewData having run first.
        /// </summary>
        private Dictionary<string, object> parameterDic;


        /// <summary>
        /// Seeds the new dialog from the parent's parameters. Any parameter whose key equals a form
        /// field key is copied into that field. After that, the generic FNEXTPERIOD values are
        /// moved into the flag fields of the active mode.
        /// </summary>
        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
            parameterDic = View.OpenParameter.GetCustomParameters();
            List<Field> allFieldList = View.BusinessInfo.GetFieldList();
            foreach (Field oneField in allFieldList)
            {
                // Matching is by exact key, so a parameter with a different case, or for a field
                // not on this form, is ignored here.
                if (parameterDic.Keys.Contains(oneField.Key))
                {
                    View.Model.SetValue(oneField.Key, parameterDic[oneField.Key]);
                    View.UpdateView(oneField.Key);
                }
            }

            string sMethod = string.Empty;
            if (parameterDic.ContainsKey(FODCONFIRMMETHOD))
            {
                sMethod = Convert.ToString(parameterDic[FODCONFIRMMETHOD]);
            }
            // This uses the passed-in method, not the model value. The FNEXTPERIOD mapping is the
            // reverse of the one in SetReturnValue: three SD flags for mode "4" and four SY flags
            // for mode "5".
            if (sMethod == "4")
            {
                if (parameterDic.ContainsKey(FNEXTPERIOD1))
                {
                    View.Model.SetValue(FODFixedDayOneSD, parameterDic[FNEXTPERIOD1]);
                    View.UpdateView(FODFixedDayOneSD);
                }
                if (parameterDic.ContainsKey(FNEXTPERIOD2))
                {
                    View.Model.SetValue(FODFixedDayTwoSD, parameterDic[FNEXTPERIOD2]);
                    View.UpdateView(FODFixedDayTwoSD);
                }
                if (parameterDic.ContainsKey(FNEXTPERIOD3))
                {
                    View.Model.SetValue(FODFixedDayThreeSD, parameterDic[FNEXTPERIOD3]);
                    View.UpdateView(FODFixedDayThreeSD);
                }
            }
            else if (sMethod == "5")
            {
                if (parameterDic.ContainsKey(FNEXTPERIOD1))
                {
                    View.Model.SetValue(FODFixedDayOneSY, parameterDic[FNEXTPERIOD1]);
                    View.UpdateView(FODFixedDayOneSY);
                }
                if (parameterDic.ContainsKey(FNEXTPERIOD2))
                {
                    View.Model.SetValue(FODFixedDayTwoSY, parameterDic[FNEXTPERIOD2]);
                    View.UpdateView(FODFixedDayTwoSY);
                }
                if (parameterDic.ContainsKey(FNEXTPERIOD3))
                {
                    View.Model.SetValue(FODFixedDayThreeSY, parameterDic[FNEXTPERIOD3]);
                    View.UpdateView(FODFixedDayThreeSY);
                }
                if (parameterDic.ContainsKey(FNEXTPERIOD4))
                {
                    View.Model.SetValue(FODFixedDayFourSY, parameterDic[FNEXTPERIOD4]);
                    View.UpdateView(FODFixedDayFourSY);
                }
            }

            // This reads the model, which may have been set from the parameters above. Trade-day
            // mode needs no other settings, so its method name is filled in right away.
            if (Convert.ToString(View.Model.GetValue(FODCONFIRMMETHOD)) == "1")
            {
                ReAppendDueCalMethod_Trdad();
            }
        }

        /// <summary>
        /// Sets the starting tab page after binding. If the parent passed no confirm method, the
        /// pages keep the visibility set in the form design.
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            if (!parameterDic.Keys.Contains(FODCONFIRMMETHOD))
            {
                return;
            }
            string sCM = Convert.ToString(parameterDic[FODCONFIRMMETHOD]);

            // All pages are hidden first, so that exactly the page for the passed method (or the
            // trade page, when the value is blank) is left visible.
            this.SetPageUnVisible();
            this.OnInitPageByODConfirmMethod(sCM);
        }

        /// <summary>
        /// Every toolbar click closes the dialog. Only TBBTNOK validates and returns data, and a
        /// failed check returns before View.Close, so the dialog stays open with the message shown.
        /// </summary>
        public override void AfterBarItemClick(AfterBarItemClickEventArgs e)
        {
            base.AfterBarItemClick(e);
            if (e.BarItemKey.ToUpperInvariant() == "TBBTNOK")
            {
                //校验固定日
                if (!CheckFixDay())
                {
                    return;
                }

                //校验季度
                if (!CheckSeason())
                {
                    return;
                }

                // The summary must be rebuilt before SetReturnValue, because SetReturnValue reads
                // FDueCalMethodDesc from the model.
                string sConfirmMethod = (string)View.Model.GetValue(FODCONFIRMMETHOD);
                this.ReAppendDueCalMethod(sConfirmMethod);

                this.SetReturnValue();
            }
            //关闭页面
            View.Close();
        }

        /// <summary>
        /// Reacts to user edits. Changing the confirm method swaps the visible tab page and
        /// returns. Changing the match way resets the month default.
        /// </summary>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            var sConfirmMethod = (string)View.Model.GetValue(FODCONFIRMMETHOD);
            if (e.Field.Key == FODCONFIRMMETHOD)
            {
                this.SetPageUnVisible();
                this.SetControl(sConfirmMethod);
                return;
            }

            // The comparison ignores case, unlike the confirm-method check above, which compares
            // keys exactly.
            if (e.Field.Key.ToUpperInvariant() == FODFIXEDDAYMATCHWAY.ToUpperInvariant())
            {
                this.SetMonthDefault();
            }
        }

        /// <summary>
        /// Applies only while the parent view is in ADDNEW status. Match way "1" sets FODMonth to 0
        /// and "2" sets it to 1; other values leave it as it is.
        /// </summary>
        private void SetMonthDefault()
        {
            if (View.ParentFormView.OpenParameter.Status == OperationStatus.ADDNEW)
            {
                string sConfirmMethod = Convert.ToString(View.Model.GetValue(FODFIXEDDAYMATCHWAY));
                if (sConfirmMethod == "1")
                {
                    View.Model.SetValue(FODMONTH, 0);
                    View.UpdateView(FODMONTH);
                }
                else if (sConfirmMethod == "2")
                {
                    View.Model.SetValue(FODMONTH, 1);
                    View.UpdateView(FODMONTH);
                }
            }
        }

        /// <summary>
        /// Before the lookup list for the work calendar field opens, it turns off the list's
        /// IsIsolationOrg flag. Other fields are left unchanged.
        /// </summary>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            switch (e.FieldKey.ToUpperInvariant())
            {
                //工作日历
                case "FWORKCALID":
                    (e.DynamicFormShowParameter as ListShowParameter).IsIsolationOrg = false;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Validates quarter mode ("5"). At least one quarter must be non-zero, no quarter may
        /// exceed 4, and no section begin month may exceed 12. With match way "2" the sections must
        /// also be complete, without duplicates, and in date order.
        /// </summary>
        private bool CheckSeason()
        {
            string sConfirmMethod = (string)View.Model.GetValue(FODCONFIRMMETHOD);
            if (sConfirmMethod != "5")
            {
                return true;
            }
            int iFODFixedDayOne = Convert.ToInt16(View.Model.GetValue(FODFIXEDDAYONE));
            int iFODFixedDayTwo = Convert.ToInt16(View.Model.GetValue(FODFIXEDDAYTWO));
            int iFODFixedDayThree = Convert.ToInt16(View.Model.GetValue(FODFIXEDDAYTHREE));
            int iFODFixedDayFour = Convert.ToInt16(View.Model.GetValue(FODFIXEDDAYFOUR));

            // Example: quarters 0,0,0,0 are rejected here, while 2,0,0,0 passes on to the range
            // checks.
            if (iFODFixedDayOne == 0 && (iFODFixedDayTwo == 0 && (iFODFixedDayThree == 0 && iFODFixedDayFour == 0)))
            {
                View.ShowMessage(ResManager.LoadKDString("到期日确定方式为季度的情况下，季度必须有一个大于0！", "003192030034629", SubSystemType.FIN, new object[0]), MessageBoxType.Notice);
                return false;
            }

            // Only upper bounds are checked. Zero means the entry is unused.
            if (iFODFixedDayOne > 4 || iFODFixedDayTwo > 4 || iFODFixedDayThree > 4 || iFODFixedDayFour > 4)
            {
                View.ShowMessage(ResManager.LoadKDString("季度设置只能是1到4！", "003192030035205", SubSystemType.FIN, new object[0]), MessageBoxType.Notice);
                return false;
            }

            int iFODFixedDayOneBeg = Convert.ToInt16(View.Model.GetValue(FODFIXEDDAYONEBEG));
            int iFODFixedDayTwoBeg = Convert.ToInt16(View.Model.GetValue(FODFIXEDDAYTWOBEG));
            int iFODFixedDayThreeBeg = Convert.ToInt16(View.Model.GetValue(FODFIXEDDAYTHREEBEG));
            int iFODFixedDayFourBeg = Convert.ToInt16(View.Model.GetValue(FODFIXEDDAYFOURBEG));

            if (iFODFixedDayOneBeg > 12 || iFODFixedDayTwoBeg > 12 || iFODFixedDayThreeBeg > 12 || iFODFixedDayFourBeg > 12)
            {
                View.ShowMessage(ResManager.LoadKDString("月份设置只能是1到12！", "003192030035206", SubSystemType.FIN, new object[0]), MessageBoxType.Notice);
                return false;
            }

            if (Convert.ToString(View.Model.GetValue(FODFIXEDDAYMATCHWAY)) == "2")
            {
                // The duplicate check must run before CheckSeasonOrder, which uses the quarter
                // numbers as dictionary keys and would fail on a repeated quarter.
                if (CheckSeasonNoFull(iFODFixedDayOne, iFODFixedDayTwo, iFODFixedDayThree, iFODFixedDayFour))
                {
                    View.ShowMessage(ResManager.LoadKDString("起止段有重复或不完整，请重新设置！", "003192000024246", SubSystemType.FIN, new object[0]), MessageBoxType.Notice);
                    return false;
                }

                if (CheckSeasonOrder(iFODFixedDayOne, iFODFixedDayTwo, iFODFixedDayThree, iFODFixedDayFour))
                {
                    View.ShowMessage(ResManager.LoadKDString("存在后面的固定日早于前面的固定日，请重新设置！", "003192030035203", SubSystemType.FIN, new object[0]), MessageBoxType.Notice);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Builds one date per used quarter, keyed by the quarter number. The date has the current
        /// year (plus one when its SY flag is "1"), the section begin as the month and the section
        /// end as the day, and DateIsOrder then checks the order.
        /// </summary>
        private bool CheckSeasonOrder(int iOne, int iTwo, int iThree, int iFour)
        {
            Dictionary<long, DateTime> dctDate = new Dictionary<long, DateTime>();

            int iCurrentYear = System.DateTime.Today.Year;

            int iFODFixedDayOneBeg = Convert.ToInt16(View.Model.GetValue(FODFIXEDDAYONEBEG));
            int iFODFixedDayOneEnd = Convert.ToInt16(View.Model.GetValue(FODFIXEDDAYONEEND));
            int iFODFixedDayTwoBeg = Convert.ToInt16(View.Model.GetValue(FODFIXEDDAYTWOBEG));
            int iFODFixedDayTwoEnd = Convert.ToInt16(View.Model.GetValue(FODFIXEDDAYTWOEND));
            int iFODFixedDayThreeBeg = Convert.ToInt16(View.Model.GetValue(FODFIXEDDAYTHREEBEG));
            int iFODFixedDayThreeEnd = Convert.ToInt16(View.Model.GetValue(FODFIXEDDAYTHREEEND));
            int iFODFixedDayFourBeg = Convert.ToInt16(View.Model.GetValue(FODFIXEDDAYFOURBEG));
            int iFODFixedDayFourEnd = Convert.ToInt16(View.Model.GetValue(FODFIXEDDAYFOUREND));

            string sFODFixedDayOneSY = Convert.ToString(View.Model.GetValue(FODFixedDayOneSY));
            string sFODFixedDayTwoSY = Convert.ToString(View.Model.GetValue(FODFixedDayTwoSY));
            string sFODFixedDayThreeSY = Convert.ToString(View.Model.GetValue(FODFixedDayThreeSY));
            string sFODFixedDayFourSY = Convert.ToString(View.Model.GetValue(FODFixedDayFourSY));


            if (iOne != 0)
            {
                // Example: quarter 1 with begin 3, end 31, flag "0" gives 31 March of this year.
                // Quarter 2 with begin 1, end 15, flag "1" gives 15 January of next year, which is
                // later, so the order holds.
                dctDate.Add(iOne, this.GetDateTime(iCurrentYear + (sFODFixedDayOneSY == "1" ? 1 : 0), iFODFixedDayOneBeg, iFODFixedDayOneEnd));
            }
            if (iTwo != 0)
            {
                dctDate.Add(iTwo, this.GetDateTime(iCurrentYear + (sFODFixedDayTwoSY == "1" ? 1 : 0), iFODFixedDayTwoBeg, iFODFixedDayTwoEnd));
            }
            if (iThree != 0)
            {
                dctDate.Add(iThree, this.GetDateTime(iCurrentYear + (sFODFixedDayThreeSY == "1" ? 1 : 0), iFODFixedDayThreeBeg, iFODFixedDayThreeEnd));
            }
            if (iFour != 0)
            {
                dctDate.Add(iFour, this.GetDateTime(iCurrentYear + (sFODFixedDayFourSY == "1" ? 1 : 0), iFODFixedDayFourBeg, iFODFixedDayFourEnd));
            }

            return this.DateIsOrder(dctDate);
        }

        /// <summary>
        /// Returns true (problem) when a used quarter has a zero section end day, or when the same
        /// non-zero quarter number is used more than once.
        /// </summary>
        private bool CheckSeasonNoFull(int iOne, int iTwo, int iThree, int iFour)
        {
            int iFODFixedDayOneEnd = Convert.ToInt16(View.Model.GetValue(FODFIXEDDAYONEEND));
            int iFODFixedDayTwoEnd = Convert.ToInt16(View.Model.GetValue(FODFIXEDDAYTWOEND));
            int iFODFixedDayThreeEnd = Convert.ToInt16(View.Model.GetValue(FODFIXEDDAYTHREEEND));
            int iFODFixedDayFourEnd = Convert.ToInt16(View.Model.GetValue(FODFIXEDDAYFOUREND));

            if (iOne != 0 && iFODFixedDayOneEnd == 0)
            {
                return true;
            }
            if (iTwo != 0 && iFODFixedDayTwoEnd == 0)
            {
                return true;
            }
            if (iThree != 0 && iFODFixedDayThreeEnd == 0)
            {
                return true;
            }
            if (iFour != 0 && iFODFixedDayFourEnd == 0)
            {
                return true;
            }

            List<int> lstOne = new List<int>
            {
                iOne,
                iTwo,
                iThree,
                iFour
            };
            // Counts how often each quarter number occurs. Example: 1,1,0,0 gives {1:2, 0:2}. Only
            // the repeated 1 counts, because zeros stand for unused entries.
            Dictionary<int, int> dct = (from x in lstOne
                                        group x by x into y
                                        select new
                                        {
                                            key = y.Key,
                                            value = y.ToList().Count
                                        }).ToDictionary(x => x.key, y => y.value);

            foreach (KeyValuePair<int, int> kv in dct)
            {
                if (kv.Key != 0 && kv.Value > 1)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Validates fixed-day mode ("4"). At least one of the three days must be non-zero. With
        /// match way "2" the begin/end sections must tile 1..31 without overlap, and the days must
        /// come in date order.
        /// </summary>
        private bool CheckFixDay()
        {
            string sConfirmMethod = (string)View.Model.GetValue(FODCONFIRMMETHOD);
            if (sConfirmMethod != "4")
            {
                return true;
            }
            int iFODFixedDayOne = Convert.ToInt16(View.Model.GetValue(FODFIXEDDAYONE));
            int iFODFixedDayTwo = Convert.ToInt16(View.Model.GetValue(FODFIXEDDAYTWO));
            int iFODFixedDayThree = Convert.ToInt16(View.Model.GetValue(FODFIXEDDAYTHREE));

            if (iFODFixedDayOne == 0 && (iFODFixedDayTwo == 0 && iFODFixedDayThree == 0))
            {
                View.ShowMessage(ResManager.LoadKDString("到期日确定方式为固定日的情况下，三个固定日期必须有一个大于0！", "003192000009382", SubSystemType.FIN, new object[0]), MessageBoxType.Notice);
                return false;
            }

            if (Convert.ToString(View.Model.GetValue(FODFIXEDDAYMATCHWAY)) == "2")
            {

                // The sections are checked before the order. An overlap or gap is reported with
                // its own message before any ordering message.
                if (CheckFixDayNoFull(iFODFixedDayOne, iFODFixedDayTwo, iFODFixedDayThree))
                {
                    View.ShowMessage(ResManager.LoadKDString("起止段有重复或不完整，请重新设置！", "003192000024246", SubSystemType.FIN, new object[0]), MessageBoxType.Notice);
                    return false;
                }

                if (CheckFixDayOrder())
                {
                    View.ShowMessage(ResManager.LoadKDString("存在后面的固定日早于前面的固定日，请重新设置！", "003192030035203", SubSystemType.FIN, new object[0]), MessageBoxType.Notice);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Turns each used fixed day into a date in January of the current year, or in February
        /// when its SD flag is "1". Keys are the positions 1, 2 and 3, so DateIsOrder compares them
        /// in that order.
        /// </summary>
        private bool CheckFixDayOrder()
        {
            Dictionary<long, DateTime> dctDate = new Dictionary<long, DateTime>();

            int iIndex = 1;
            int iCurrentYear = System.DateTime.Today.Year;
            int iCurrentMonth = 1;

            int iFODFixedDayOne = Convert.ToInt16(View.Model.GetValue(FODFIXEDDAYONE));
            int iFODFixedDayTwo = Convert.ToInt16(View.Model.GetValue(FODFIXEDDAYTWO));
            int iFODFixedDayThree = Convert.ToInt16(View.Model.GetValue(FODFIXEDDAYTHREE));

            string sFODFixedDayOneSD = Convert.ToString(View.Model.GetValue(FODFixedDayOneSD));
            string sFODFixedDayTwoSD = Convert.ToString(View.Model.GetValue(FODFixedDayTwoSD));
            string sFODFixedDayThreeSD = Convert.ToString(View.Model.GetValue(FODFixedDayThreeSD));

            if (iFODFixedDayOne != 0)
            {
                // Example: day one 20 with flag "0" gives 20 January, and day two 15 with flag "0"
                // gives 15 January, so the order check fails. With day two's flag "1" it becomes
                // 15 February and passes.
                dctDate.Add(iIndex, GetDateTime(iCurrentYear, iCurrentMonth + ((sFODFixedDayOneSD == "1") ? 1 : 0), iFODFixedDayOne));
            }
            if (iFODFixedDayTwo != 0)
            {
                dctDate.Add(iIndex + 1, GetDateTime(iCurrentYear, iCurrentMonth + ((sFODFixedDayTwoSD == "1") ? 1 : 0), iFODFixedDayTwo));
            }
            if (iFODFixedDayThree != 0)
            {
                dctDate.Add(iIndex + 2, GetDateTime(iCurrentYear, iCurrentMonth + ((sFODFixedDayThreeSD == "1") ? 1 : 0), iFODFixedDayThree));
            }

            return DateIsOrder(dctDate);
        }

        /// <summary>
        /// Clamps its inputs into a valid date. A month outside 1..12 becomes January. A day of 0,
        /// or past the end of the month, becomes the last day of the month. Example: (2024, 2, 31)
        /// gives 29 February 2024, and (2023, 13, 0) gives 31 January 2023.
        /// </summary>
        private DateTime GetDateTime(int year, int month, int day)
        {
            int iMonth = 1;
            if (month > 0 && month <= 12)
            {
                iMonth = month;
            }
            int iDaycount = DateTime.DaysInMonth(year, iMonth);   //算出月有多少天
            if (day <= iDaycount && day != 0) //day小于天数
            {
                iDaycount = day;
            }
            // The date is built as year-month-day text and parsed back, so the result depends on
            // Convert.ToDateTime accepting that format.
            return Convert.ToDateTime(string.Format("{0}-{1}-{2}", year, iMonth, iDaycount)); //当月固定日
        }
        /// <summary>
        /// Returns true when some entry has an earlier date than an entry with a smaller key,
        /// meaning the dates are out of key order. It returns false for null, for an empty
        /// dictionary and for a single entry. All pairs are compared, so the cost grows with the
        /// square of the count, which here is at most four.
        /// </summary>
        private bool DateIsOrder(Dictionary<long, DateTime> dctDateData)
        {
            bool result = false;
            if (dctDateData != null && dctDateData.Count > 0)
            {
                foreach (KeyValuePair<long, DateTime> data in dctDateData)
                {
                    List<long> lstKey = dctDateData.Keys.Where(p => p < data.Key).ToList();
                    if (lstKey != null && lstKey.Count > 0)
                    {
                        foreach (long key in lstKey)
                        {
                            if (data.Value < dctDateData[key])
                            {
                                result = true;
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns true (problem) when the used fixed days' sections do not cover exactly 1..31 as
        /// back-to-back, non-overlapping ranges. It checks in this order: a lone day must span
        /// 1..31, no two used sections may overlap, each used section must start the day after the
        /// previous used one ends, and together they must run from 1 to 31.
        /// </summary>
        private bool CheckFixDayNoFull(int iOne, int iTwo, int iThree)
        {
            int iFODFixedDayOneBeg = Convert.ToInt16(View.Model.GetValue(FODFIXEDDAYONEBEG));
            int iFODFixedDayOneEnd = Convert.ToInt16(View.Model.GetValue(FODFIXEDDAYONEEND));
            int iFODFixedDayTwoBeg = Convert.ToInt16(View.Model.GetValue(FODFIXEDDAYTWOBEG));
            int iFODFixedDayTwoEnd = Convert.ToInt16(View.Model.GetValue(FODFIXEDDAYTWOEND));
            int iFODFixedDayThreeBeg = Convert.ToInt16(View.Model.GetValue(FODFIXEDDAYTHREEBEG));
            int iFODFixedDayThreeEnd = Convert.ToInt16(View.Model.GetValue(FODFIXEDDAYTHREEEND));

            // The argument order puts the day being tested first. Example: only day two set, with
            // section 1-31, passes; with section 1-30 it fails here.
            if (CheckFixDayIsOnlyFirst(iOne, iTwo, iThree))
            {
                if (iFODFixedDayOneBeg != 1 || iFODFixedDayOneEnd != 31)
                {
                    return true;
                }
            }
            if (CheckFixDayIsOnlyFirst(iTwo, iOne, iThree))
            {
                if (iFODFixedDayTwoBeg != 1 || iFODFixedDayTwoEnd != 31)
                {
                    return true;
                }
            }
            if (CheckFixDayIsOnlyFirst(iThree, iOne, iTwo))
            {
                if (iFODFixedDayThreeBeg != 1 || iFODFixedDayThreeEnd != 31)
                {
                    return true;
                }
            }

            if (iOne != 0 && iTwo != 0 && CheckFixDayIsContain(iFODFixedDayOneBeg, iFODFixedDayOneEnd, iFODFixedDayTwoBeg, iFODFixedDayTwoEnd))
            {
                return true;
            }
            if (iOne != 0 && iThree != 0 && CheckFixDayIsContain(iFODFixedDayOneBeg, iFODFixedDayOneEnd, iFODFixedDayThreeBeg, iFODFixedDayThreeEnd))
            {
                return true;
            }
            if (iTwo != 0 && iThree != 0 && CheckFixDayIsContain(iFODFixedDayTwoBeg, iFODFixedDayTwoEnd, iFODFixedDayThreeBeg, iFODFixedDayThreeEnd))
            {
                return true;
            }

            // iEndDay starts at 0, so if day one is unused, day two's section must begin on day 1.
            // Example: sections 1-10, 11-20 and 21-31 pass, while 1-10 and 12-31 fail at the next
            // check.
            int iEndDay = 0;

            if (iOne != 0)
            {
                iEndDay = iFODFixedDayOneEnd;
            }
            if ((iTwo != 0) && (iEndDay + 1 != iFODFixedDayTwoBeg))
            {
                return true;
            }

            if (iTwo != 0)
            {
                iEndDay = iFODFixedDayTwoEnd;
            }

            // If day two is unused, iEndDay keeps day one's end (or 0), so day three must continue
            // directly from whichever used section comes before it.
            if ((iThree != 0) && (iEndDay + 1 != iFODFixedDayThreeBeg))
            {
                return true;
            }

            // Finds the smallest begin and largest end over the used sections. A zero iMinDay
            // means none has been taken yet, so the first used begin always replaces it.
            int iMinDay = 0;
            int iMaxDay = 0;
            if (iOne != 0)
            {
                iMinDay = iFODFixedDayOneBeg;
                iMaxDay = iFODFixedDayOneEnd;
            }
            if (iTwo != 0)
            {
                if (iMinDay > iFODFixedDayTwoBeg || iMinDay == 0)
                {
                    iMinDay = iFODFixedDayTwoBeg;
                }
                if (iMaxDay < iFODFixedDayTwoEnd)
                {
                    iMaxDay = iFODFixedDayTwoEnd;
                }
            }
            if (iThree != 0)
            {
                if (iMinDay > iFODFixedDayThreeBeg || iMinDay == 0)
                {
                    iMinDay = iFODFixedDayThreeBeg;
                }
                if (iMaxDay < iFODFixedDayThreeEnd)
                {
                    iMaxDay = iFODFixedDayThreeEnd;
                }
            }
            if (iMinDay != 1 || iMaxDay != 31)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True only when the first argument is non-zero and the other two are zero. The callers
        /// rotate the arguments to test each fixed day as the only one in use.
        /// </summary>
        private bool CheckFixDayIsOnlyFirst(int iOne, int iTwo, int iThree)
        {
            if (iOne != 0 && iTwo == 0 && iThree == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks containment in both directions, so nested ranges are caught too. Example: for
        /// 1-31 against 5-10, neither end of 1-31 lies inside 5-10, but 5 lies inside 1-31, so the
        /// result is true.
        /// </summary>
        private bool CheckFixDayIsContain(int iOneBeg, int iOneEnd, int iTwoBeg, int iTwoEnd)
        {
            bool bResult = false;

            bResult = CheckFixDayIsContainTo(iOneBeg, iOneEnd, iTwoBeg, iTwoEnd);
            if (!bResult)
            {
                bResult = CheckFixDayIsContainTo(iTwoBeg, iTwoEnd, iOneBeg, iOneEnd);
            }

            return bResult;
        }

        /// <summary>
        /// True when the first range's begin or end falls within the second range, bounds included.
        /// Example: 1-10 against 10-20 is true, because the shared day 10 counts as an overlap.
        /// </summary>
        private bool CheckFixDayIsContainTo(int iOneBeg, int iOneEnd, int iTwoBeg, int iTwoEnd)
        {
            bool bResult = false;

            if (iOneBeg >= iTwoBeg && iOneBeg <= iTwoEnd)
            {
                bResult = true;
            }
            else if (iOneEnd >= iTwoBeg && iOneEnd <= iTwoEnd)
            {
                bResult = true;
            }

            return bResult;
        }

        /// <summary>
        /// A blank method shows only the trade page and leaves the selected tab as it is. Any other
        /// value goes to SetControl.
        /// </summary>
        private void OnInitPageByODConfirmMethod(string sODConfirmMethod)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(sODConfirmMethod))
            {
                View.GetControl(FTab_Trade).Visible = true;
                return;
            }

            this.SetControl(sODConfirmMethod);
        }

        /// <summary>
        /// Makes one page visible and selects its tab index (1 to 5, the same as the method code).
        /// An unknown code shows no page but still selects index 1. The caller must hide the other
        /// pages first, because this method only turns one page on.
        /// </summary>
        private void SetControl(string confirmMethod)
        {
            int selectedIndex = 1;
            switch (confirmMethod)
            {
                //交易日
                case "1":
                    View.GetControl(FTab_Trade).Visible = true;
                    selectedIndex = 1;
                    break;
                //N天后
                case "2":
                    View.GetControl(FTabPage_XDay).Visible = true;
                    selectedIndex = 2;
                    break;
                //N个月后月底
                case "3":
                    View.GetControl(FTabPage_MonthEnd).Visible = true;
                    selectedIndex = 3;
                    break;
                //固定日
                case "4":
                    View.GetControl(FTabPage_FixDay).Visible = true;
                    selectedIndex = 4;
                    break;
                //季度
                case "5":
                    View.GetControl(FTabPage_Season).Visible = true;
                    selectedIndex = 5;
                    break;
                default:
                    break;
            }
            View.GetControl<TabControl>("FTab").SelectedIndex = selectedIndex;
        }

        private void SetPageUnVisible()
        {
            View.GetControl(FTab_Trade).Visible = false;
            View.GetControl(FTabPage_XDay).Visible = false;
            View.GetControl(FTabPage_MonthEnd).Visible = false;
            View.GetControl(FTabPage_FixDay).Visible = false;
            View.GetControl(FTabPage_Season).Visible = false;
            View.GetControl(FTab_All).Visible = false;
        }
        /// <summary>
        /// Builds the JSON returned to the parent. It always contains the confirm method, the
        /// FIN_DueCalMethod FID found for it and the summary text, plus the fields of the active
        /// mode. Mode "1" sends only those three entries.
        /// </summary>
        private void SetReturnValue()
        {
            Dictionary<string, object> sendBackData = View.OpenParameter.GetCustomParameters();
            List<Field> allFieldList = View.BusinessInfo.GetFieldList();

            JSONObject jsonReturnValue = new JSONObject();

            string sConfirmMethod = (string)View.Model.GetValue(FODCONFIRMMETHOD);
            jsonReturnValue.Add(FODCONFIRMMETHOD, sConfirmMethod);
            long iDueCalMethod;

            // 先查到待赋值的 FDueCalMethod的FID
            int iConfirmMethodValue;
            // If the method is not a number, TryParse leaves 0, so the query filter becomes
            // FODConfirmMethod = 0.
            int.TryParse(sConfirmMethod, out iConfirmMethodValue);
            DynamicObject dyndue = BaseFunction.GetBasePerpty(Context,
                "FIN_DueCalMethod", "FID", string.Format("FODConfirmMethod = {0}", iConfirmMethodValue)).FirstOrDefault();
            // With no matching FID row, nothing is returned to the parent, but AfterBarItemClick
            // still closes the dialog.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(dyndue))
            {
                return;
            }
            iDueCalMethod = Convert.ToInt64(dyndue["FID"]);

            jsonReturnValue.Add(FDUECALMETHODID, iDueCalMethod);



            // An empty description value is sent as an empty string. It is filled by
            // ReAppendDueCalMethod just before this call.
            string sDueCalMethodDesc = Convert.ToString(View.Model.GetValue(FDUECALMETHODDESC));
            jsonReturnValue.Add(FDUECALMETHODDESC, sDueCalMethodDesc);

            switch (sConfirmMethod)
            {
                //到期日确定方式为N天后的情况下
                case "2":
                    // Keys match the model field keys, so the parent can pass them back in as open
                    // parameters and AfterCreateNewData will load them into the same fields.
                    jsonReturnValue.Add(FODMONTH, View.Model.GetValue(FODMONTH));
                    jsonReturnValue.Add(FODDAY, View.Model.GetValue(FODDAY));
                    jsonReturnValue.Add(FISMONTHEND, View.Model.GetValue(FISMONTHEND));
                    jsonReturnValue.Add(FODDAYTOENDMONTH, View.Model.GetValue(FODDAYTOENDMONTH));
                    jsonReturnValue.Add(FWORKCALID, View.Model.GetValue(FWORKCALID));
                    break;
                case "3":
                    jsonReturnValue.Add(FTHISMONTHEND, View.Model.GetValue(FTHISMONTHEND));
                    jsonReturnValue.Add(FODMONTH, View.Model.GetValue(FODMONTH));
                    jsonReturnValue.Add(FODDAY, View.Model.GetValue(FODDAY));
                    jsonReturnValue.Add(FISMONTHEND, View.Model.GetValue(FISMONTHEND));
                    jsonReturnValue.Add(FODDAYTOENDMONTH, View.Model.GetValue(FODDAYTOENDMONTH));
                    jsonReturnValue.Add(FendDateBegin, View.Model.GetValue(FendDateBegin));
                    break;
                //到期日确定方式为固定日的情况下
                case "4":
                    jsonReturnValue.Add(FODMONTH, View.Model.GetValue(FODMONTH));
                    jsonReturnValue.Add(FODDAY, View.Model.GetValue(FODDAY));
                    jsonReturnValue.Add(FODFIXEDDAYONE, View.Model.GetValue(FODFIXEDDAYONE));
                    jsonReturnValue.Add(FODFIXEDDAYTWO, View.Model.GetValue(FODFIXEDDAYTWO));
                    jsonReturnValue.Add(FODFIXEDDAYTHREE, View.Model.GetValue(FODFIXEDDAYTHREE));
                    jsonReturnValue.Add(FODFIXEDDAYMATCHWAY, View.Model.GetValue(FODFIXEDDAYMATCHWAY));
                    jsonReturnValue.Add(FODFIXEDDAYONEBEG, View.Model.GetValue(FODFIXEDDAYONEBEG));
                    jsonReturnValue.Add(FODFIXEDDAYONEEND, View.Model.GetValue(FODFIXEDDAYONEEND));
                    jsonReturnValue.Add(FODFIXEDDAYTWOBEG, View.Model.GetValue(FODFIXEDDAYTWOBEG));
                    jsonReturnValue.Add(FODFIXEDDAYTWOEND, View.Model.GetValue(FODFIXEDDAYTWOEND));
                    jsonReturnValue.Add(FODFIXEDDAYTHREEBEG, View.Model.GetValue(FODFIXEDDAYTHREEBEG));
                    jsonReturnValue.Add(FODFIXEDDAYTHREEEND, View.Model.GetValue(FODFIXEDDAYTHREEEND));

                    // The SD flags go out under the generic FNEXTPERIOD keys, which
                    // AfterCreateNewData maps back to the SD fields when it reopens in mode "4".
                    jsonReturnValue.Add(FNEXTPERIOD1, View.Model.GetValue(FODFixedDayOneSD));
                    jsonReturnValue.Add(FNEXTPERIOD2, View.Model.GetValue(FODFixedDayTwoSD));
                    jsonReturnValue.Add(FNEXTPERIOD3, View.Model.GetValue(FODFixedDayThreeSD));
                    break;
                case "5":
                    jsonReturnValue.Add(FODMONTH, View.Model.GetValue(FODMONTH));
                    jsonReturnValue.Add(FODDAY, View.Model.GetValue(FODDAY));
                    jsonReturnValue.Add(FODFIXEDDAYONE, View.Model.GetValue(FODFIXEDDAYONE));
                    jsonReturnValue.Add(FODFIXEDDAYTWO, View.Model.GetValue(FODFIXEDDAYTWO));
                    jsonReturnValue.Add(FODFIXEDDAYTHREE, View.Model.GetValue(FODFIXEDDAYTHREE));
                    jsonReturnValue.Add(FODFIXEDDAYFOUR, View.Model.GetValue(FODFIXEDDAYFOUR));
                    jsonReturnValue.Add(FODFIXEDDAYMATCHWAY, View.Model.GetValue(FODFIXEDDAYMATCHWAY));
                    jsonReturnValue.Add(FODFIXEDDAYONEBEG, View.Model.GetValue(FODFIXEDDAYONEBEG));
                    jsonReturnValue.Add(FODFIXEDDAYONEEND, View.Model.GetValue(FODFIXEDDAYONEEND));
                    jsonReturnValue.Add(FODFIXEDDAYTWOBEG, View.Model.GetValue(FODFIXEDDAYTWOBEG));
                    jsonReturnValue.Add(FODFIXEDDAYTWOEND, View.Model.GetValue(FODFIXEDDAYTWOEND));
                    jsonReturnValue.Add(FODFIXEDDAYTHREEBEG, View.Model.GetValue(FODFIXEDDAYTHREEBEG));
                    jsonReturnValue.Add(FODFIXEDDAYTHREEEND, View.Model.GetValue(FODFIXEDDAYTHREEEND));
                    jsonReturnValue.Add(FODFIXEDDAYFOURBEG, View.Model.GetValue(FODFIXEDDAYFOURBEG));
                    jsonReturnValue.Add(FODFIXEDDAYFOUREND, View.Model.GetValue(FODFIXEDDAYFOUREND));

                    // In quarter mode the same FNEXTPERIOD keys carry the four SY flags instead,
                    // which AfterCreateNewData maps back when it reopens in mode "5".
                    jsonReturnValue.Add(FNEXTPERIOD1, View.Model.GetValue(FODFixedDayOneSY));
                    jsonReturnValue.Add(FNEXTPERIOD2, View.Model.GetValue(FODFixedDayTwoSY));
                    jsonReturnValue.Add(FNEXTPERIOD3, View.Model.GetValue(FODFixedDayThreeSY));
                    jsonReturnValue.Add(FNEXTPERIOD4, View.Model.GetValue(FODFixedDayFourSY));
                    break;
                default:
                    break;
            }

            View.ReturnToParentWindow(jsonReturnValue);
        }

        /// <summary>
        /// Sends the confirm method to its summary builder. Each builder sets FDueCalMethod to the
        /// method's combo display name, and all but the trade-day builder also rewrite
        /// FDueCalMethodDesc. Unknown codes leave both fields unchanged.
        /// </summary>
        private void ReAppendDueCalMethod(string sConfirmMethod)
        {
            switch (sConfirmMethod)
            {
                case "1":
                    ReAppendDueCalMethod_Trdad();
                    break;
                case "2":
                    ReAppendDueCalMethod_XDay();
                    break;
                case "3":
                    ReAppendDueCalMethod_MonthEnd();
                    break;
                case "4":
                    ReAppendDueCalMethod_FixDay();
                    break;
                case "5":
                    ReAppendDueCalMethod_Season();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Sets only the method name. Any existing FDueCalMethodDesc value is left as it is.
        /// </summary>
        private void ReAppendDueCalMethod_Trdad()
        {
            string strMethod = string.Empty;
            strMethod = this.GetConfirmMethodNameAndText("1");

            View.Model.SetValue(FDUECALMETHOD, strMethod);
        }
        /// <summary>
        /// The summary is the "name = value;" parts of month, day, month-end flag and
        /// days-to-month-end, joined in that order. Fields with empty values add nothing.
        /// </summary>
        private void ReAppendDueCalMethod_XDay()
        {
            string strMethod = string.Empty;
            string strMethodDesc = string.Empty;

            strMethod = this.GetConfirmMethodNameAndText("2");
            View.Model.SetValue(FDUECALMETHOD, strMethod);

            strMethodDesc += GetNameAndValue(FODMONTH);
            strMethodDesc += GetNameAndValue(FODDAY);
            strMethodDesc += GetNameAndValue(FISMONTHEND);
            strMethodDesc += GetNameAndValue(FODDAYTOENDMONTH);

            View.Model.SetValue(FDUECALMETHODDESC, strMethodDesc);
        }
        /// <summary>
        /// Like the N-day summary, but it starts with the this-month-end flag and ends with
        /// FendDateBegin.
        /// </summary>
        private void ReAppendDueCalMethod_MonthEnd()
        {
            string strMethod = string.Empty;
            string strMethodDesc = string.Empty;

            strMethod = this.GetConfirmMethodNameAndText("3");
            View.Model.SetValue(FDUECALMETHOD, strMethod);

            strMethodDesc += GetNameAndValue(FTHISMONTHEND);
            strMethodDesc += GetNameAndValue(FODMONTH);
            strMethodDesc += GetNameAndValue(FODDAY);
            strMethodDesc += GetNameAndValue(FISMONTHEND);
            strMethodDesc += GetNameAndValue(FODDAYTOENDMONTH);
            strMethodDesc += GetNameAndValue(FendDateBegin);
            View.Model.SetValue(FDUECALMETHODDESC, strMethodDesc);
        }
        /// <summary>
        /// For each of the three fixed days it adds the day's "name = value;", then the section
        /// "业务日期区间N=begin-end;" when the match way is "2", then the cross-month text from its SD
        /// flag. The match way entry comes last. The month text is added even when the fixed day
        /// itself is empty.
        /// </summary>
        private void ReAppendDueCalMethod_FixDay()
        {
            string strMethod = string.Empty;
            string strMethodDesc = string.Empty;

            strMethod = this.GetConfirmMethodNameAndText("4");
            View.Model.SetValue(FDUECALMETHOD, strMethod);

            string sDueDateMatchMethod = Convert.ToString(View.Model.GetValue(FODFIXEDDAYMATCHWAY));
            strMethodDesc += GetNameAndValue(FODMONTH);
            strMethodDesc += GetNameAndValue(FODDAY);

            string strDueDateSectionPeriod = ResManager.LoadKDString("业务日期区间", "003192030035209", SubSystemType.FIN, new object[0]);
            string strDueDateCombinationMethodMonth = ResManager.LoadKDString("不跨月", "003192030035370", SubSystemType.FIN, new object[0]);
            string strDueDateCombinationMethodMonth2 = ResManager.LoadKDString("跨月", "003192000022799", SubSystemType.FIN, new object[0]);

            strMethodDesc += GetNameAndValue(FODFIXEDDAYONE);
            // Example: with match way "2", day one set to 10, section 1-10 and flag "0", this part
            // reads "<day field name> = 10;业务日期区间1=1-10;不跨月;".
            if (sDueDateMatchMethod == "2")
            {
                strMethodDesc += strDueDateSectionPeriod + "1=" + GetValue(FODFIXEDDAYONEBEG) + "-" + GetValue(FODFIXEDDAYONEEND) + ";";
            }
            if (Convert.ToString(View.Model.GetValue(FODFixedDayOneSD)) == "0")
            {
                strMethodDesc = strMethodDesc + strDueDateCombinationMethodMonth + ";";
            }
            else
            {
                strMethodDesc = strMethodDesc + strDueDateCombinationMethodMonth2 + ";";
            }
            strMethodDesc += GetNameAndValue(FODFIXEDDAYTWO);
            if (sDueDateMatchMethod == "2")
            {
                strMethodDesc += strDueDateSectionPeriod + "2=" + GetValue(FODFIXEDDAYTWOBEG) + "-" + GetValue(FODFIXEDDAYTWOEND) + ";";
            }
            if (Convert.ToString(View.Model.GetValue(FODFixedDayTwoSD)) == "0")
            {
                strMethodDesc = strMethodDesc + strDueDateCombinationMethodMonth + ";";
            }
            else
            {
                strMethodDesc = strMethodDesc + strDueDateCombinationMethodMonth2 + ";";
            }
            strMethodDesc += GetNameAndValue(FODFIXEDDAYTHREE);
            if (sDueDateMatchMethod == "2")
            {
                strMethodDesc += strDueDateSectionPeriod + "3=" + GetValue(FODFIXEDDAYTHREEBEG) + "-" + GetValue(FODFIXEDDAYTHREEEND) + ";";
            }
            if (Convert.ToString(View.Model.GetValue(FODFixedDayThreeSD)) == "0")
            {
                strMethodDesc = strMethodDesc + strDueDateCombinationMethodMonth + ";";
            }
            else
            {
                strMethodDesc = strMethodDesc + strDueDateCombinationMethodMonth2 + ";";
            }

            strMethodDesc += GetNameAndValue(FODFIXEDDAYMATCHWAY);
            View.Model.SetValue(FDUECALMETHODDESC, strMethodDesc);
        }
        /// <summary>
        /// Builds one block for each of the four quarters: "季度N=quarter;固定日N=begin-end;" followed
        /// by the cross-year text from its SY flag. The block is added even when the quarter is
        /// empty, because GetValue returns an empty string and not nothing. The match way entry
        /// comes last.
        /// </summary>
        private void ReAppendDueCalMethod_Season()
        {
            string strMethod = string.Empty;
            string strMethodDesc = string.Empty;

            strMethod = this.GetConfirmMethodNameAndText("5");
            View.Model.SetValue(FDUECALMETHOD, strMethod);

            string strDueDateCombinationMethodQuarter = ResManager.LoadKDString("季度", "003192030034622", SubSystemType.FIN, new object[0]);
            string strDueDateOne = ResManager.LoadKDString("固定日", "003192030035207", SubSystemType.FIN, new object[0]);

            string strDueDateCombinationMethodYear = ResManager.LoadKDString("不跨年", "003192030035372", SubSystemType.FIN, new object[0]);
            string strDueDateCombinationMethodYear2 = ResManager.LoadKDString("跨年", "003192030035373", SubSystemType.FIN, new object[0]);
            strMethodDesc = strMethodDesc + strDueDateCombinationMethodQuarter + "1=" + GetValue(FODFIXEDDAYONE) + ";";
            strMethodDesc = strMethodDesc + strDueDateOne + "1=" + GetValue(FODFIXEDDAYONEBEG) + "-" + GetValue(FODFIXEDDAYONEEND) + ";";
            if (Convert.ToString(View.Model.GetValue(FODFixedDayOneSY)) == "0")
            {
                strMethodDesc = strMethodDesc + strDueDateCombinationMethodYear + ";";
            }
            else
            {
                strMethodDesc = strMethodDesc + strDueDateCombinationMethodYear2 + ";";
            }
            strMethodDesc = strMethodDesc + strDueDateCombinationMethodQuarter + "2=" + GetValue(FODFIXEDDAYTWO) + ";";
            strMethodDesc = strMethodDesc + strDueDateOne + "2=" + GetValue(FODFIXEDDAYTWOBEG) + "-" + GetValue(FODFIXEDDAYTWOEND) + ";";
            if (Convert.ToString(View.Model.GetValue(FODFixedDayTwoSY)) == "0")
            {
                strMethodDesc = strMethodDesc + strDueDateCombinationMethodYear + ";";
            }
            else
            {
                strMethodDesc = strMethodDesc + strDueDateCombinationMethodYear2 + ";";
            }
            strMethodDesc = strMethodDesc + strDueDateCombinationMethodQuarter + "3=" + GetValue(FODFIXEDDAYTHREE) + ";";
            strMethodDesc = strMethodDesc + strDueDateOne + "3=" + GetValue(FODFIXEDDAYTHREEBEG) + "-" + GetValue(FODFIXEDDAYTHREEEND) + ";";
            if (Convert.ToString(View.Model.GetValue(FODFixedDayThreeSY)) == "0")
            {
                strMethodDesc = strMethodDesc + strDueDateCombinationMethodYear + ";";
            }
            else
            {
                strMethodDesc = strMethodDesc + strDueDateCombinationMethodYear2 + ";";
            }
            strMethodDesc = strMethodDesc + strDueDateCombinationMethodQuarter + "4=" + GetValue(FODFIXEDDAYFOUR) + ";";
            strMethodDesc = strMethodDesc + strDueDateOne + "4=" + GetValue(FODFIXEDDAYFOURBEG) + "-" + GetValue(FODFIXEDDAYFOUREND) + ";";
            if (Convert.ToString(View.Model.GetValue(FODFixedDayFourSY)) == "0")
            {
                strMethodDesc = strMethodDesc + strDueDateCombinationMethodYear + ";";
            }
            else
            {
                strMethodDesc = strMethodDesc + strDueDateCombinationMethodYear2 + ";";
            }

            strMethodDesc += GetNameAndValue(FODFIXEDDAYMATCHWAY);
            View.Model.SetValue(FDUECALMETHODDESC, strMethodDesc);
        }

        /// <summary>
        /// Returns the display text of a field value: localized 是/否 for checkboxes, the enum item
        /// name for combos, and the plain string otherwise. An empty value gives an empty string.
        /// </summary>
        private string GetValue(string sKey)
        {
            string strValue = string.Empty;
            Field field = View.BusinessInfo.GetField(sKey);
            object objValue = View.Model.GetValue(sKey);

            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(objValue))
            {
                return string.Empty;
            }

            if (field is CheckBoxField)
            {
                strValue = (Convert.ToBoolean(objValue) ? ResManager.LoadKDString("是", "003192000009383", SubSystemType.FIN, new object[0]) : ResManager.LoadKDString("否", "003192000009384", SubSystemType.FIN, new object[0]));
            }
            else if (field is ComboField)
            {
                strValue = (field as ComboField).GetEnumItemName(objValue);
            }
            else
            {
                strValue = Convert.ToString(View.Model.GetValue(sKey));
            }

            return strValue;
        }

        /// <summary>
        /// Looks up the display name of a confirm-method code from the combo field's enum items.
        /// </summary>
        private string GetConfirmMethodNameAndText(string sConfirmMethod)
        {
            string strRet = string.Empty;
            ComboField combo = View.BusinessInfo.GetField(FODCONFIRMMETHOD) as ComboField;
            strRet = combo.GetEnumItemName(sConfirmMethod);

            return strRet;
        }

        /// <summary>
        /// Formats a field as "field name = display value;", with the display value formed the same
        /// way as in GetValue. It returns an empty string when the value is empty, so the summaries
        /// leave out unset fields completely, label included.
        /// </summary>
        private string GetNameAndValue(string sKey)
        {
            string strValue = string.Empty;
            string strName = string.Empty;

            Field field = View.BusinessInfo.GetField(sKey);
            object objValue = View.Model.GetValue(sKey);

            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(objValue))
            {
                return string.Empty;
            }

            strName = (string)field.Name;

            if (field is CheckBoxField)
            {
                strValue = (Convert.ToBoolean(objValue) ? ResManager.LoadKDString("是", "003192000009383", SubSystemType.FIN, new object[0]) : ResManager.LoadKDString("否", "003192000009384", SubSystemType.FIN, new object[0]));
            }
            else if (field is ComboField)
            {
                strValue = (field as ComboField).GetEnumItemName(objValue);
            }
            else
            {
                strValue = Convert.ToString(View.Model.GetValue(sKey));
            }


            return strName + " = " + strValue + ";";
        }
    }
}
