/*
 * Collects an accounting system, accounting organization, accounting policy and, when the policy
 * needs them, expense items in a dialog, then hands them to the parent window for exporting
 * initial costing data. The three selections cascade. DataChanged clears downstream values when an
 * upstream one changes, and BeforeF7Select blocks a lookup until its upstream value exists.
 * GetFilter narrows each lookup list. The OK button validates the selections, then DoOutPut runs
 * Check against the costing service before returning a dictionary and closing. isUseExp is shared
 * state: it is set from the chosen policy and decides whether expense items are required and
 * returned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object;
using IxbeNo.FIN.HS.ServiceHelper;
using IxbeNo.FIN.ServiceHelper;



namespace IxbeNo.FIN.HS.Business.PlugIn
{
    [Description("初始核算数据录入，新的按引入模板引出")]
    public class StockInitOutPut : AbstractDynamicFormPlugIn
    {

        /// <summary>
        /// Field and button keys. BeforeF7Select and ButtonClick compare them with upper-cased
        /// event keys, so they must stay upper case.
        /// </summary>
        private const string FACCTGSYSTEMID = "FACCTGSYSTEMID";
        private const string FACCTGORGID = "FACCTGORGID";
        private const string FACCTPOLICYID = "FACCTPOLICYID";
        private const string FCMDCANCLE = "FCMDCANCLE";
        private const string FCMDOK = "FCMDOK";
        private const string FEXPENIDS = "FEXPENIDS";
        private int ProcessRate = 0;
        /// <summary>
        /// Set by AfterCreateNewData and by a policy change in DataChanged. It is read on OK to
        /// require expense items and in DoOutPut to choose what EXPENIDS holds.
        /// </summary>
        public bool isUseExp = false;

        /// <summary>
        /// 核算体系Id
        /// </summary>
        private long AcctSysId
        {
            // Returns 0 when no system is chosen. ButtonClick treats any value of 0 or less as
            // missing.
            get
            {
                var AcctSys = Model.GetValue(FACCTGSYSTEMID) as DynamicObject;
                if (AcctSys != null)
                {
                    return Convert.ToInt64(AcctSys["Id"]);
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// 核算组织Id
        /// </summary>
        private long AcctOrgId
        {
            // Uses the platform empty check rather than a plain null test, and returns 0 when that
            // check passes.
            get
            {
                var ctl = Model.GetValue(FACCTGORGID) as DynamicObject;
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(ctl))
                {
                    return 0;
                }
                else
                {
                    return Convert.ToInt64(ctl["Id"]);
                }

            }
        }

        /// <summary>
        /// 会计政策Id
        /// </summary>
        private long AcctPolicyId
        {
            // Reads through View.Model and returns 0 when no policy is chosen, the same as the
            // other two id properties.
            get
            {
                DynamicObject AcctPatyId = View.Model.GetValue(FACCTPOLICYID) as DynamicObject;
                if (AcctPatyId != null)
                {
                    return Convert.ToInt64(AcctPatyId["Id"]);
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// 核算体系
        /// </summary>
        private DynamicObject AcctSys
        {
            // Returns the selected object or null. Check reads Name from this and the next two
            // properties only after ButtonClick has required all three ids to be positive.
            get
            {
                var AcctSys = Model.GetValue(FACCTGSYSTEMID) as DynamicObject;
                if (AcctSys != null)
                {
                    return AcctSys;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// 核算组织
        /// </summary>
        private DynamicObject AcctOrg
        {
            get
            {
                var ctl = Model.GetValue(FACCTGORGID) as DynamicObject;
                if (ctl != null)
                {
                    return ctl;
                }
                else
                {
                    return null;
                }

            }
        }

        /// <summary>
        /// 会计政策
        /// </summary>
        private DynamicObject AcctPolicy
        {
            get
            {
                DynamicObject AcctPatyId = View.Model.GetValue(FACCTPOLICYID) as DynamicObject;
                if (AcctPatyId != null)
                {
                    return AcctPatyId;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// 费用项目
        /// </summary>
        private List<long> ExpenIds
        {
            // Builds a new list from each row's EXPENIDS_Id in the multi-select value. It returns
            // an empty list, never null, when nothing is selected.
            get
            {
                var ids = new List<long>();
                var selctIds = Model.GetValue(FEXPENIDS) as DynamicObjectCollection;
                if (!ListUtils.IsEmpty(selctIds))
                {
                    foreach (var item in selctIds)
                    {
                        ids.Add(Convert.ToInt64(item["EXPENIDS_Id"]));
                    }
                    return ids;
                }
                return new List<long>();
            }
        }

        /// <summary>
        /// In multi-org mode only the default system is preset. In a single org, the main org is
        /// derived from the current org and its default policy is looked up. All three values and
        /// isUseExp are set only when the system, org and policy ids are all positive; otherwise
        /// the user is told to configure the defaults.
        /// </summary>
        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);

            var defaultAcctSysId = CommonServiceHelper.GetDefaultAccountSystemID(this.Context);
            if (this.Context.IsMultiOrg)
            {
                this.View.Model.SetValue(FACCTGSYSTEMID, defaultAcctSysId);
            }
            else
            {
                var mainOrgId = CommonServiceHelper.GetMainOrgIDBySubOrgID(this.Context, this.Context.CurrentOrganizationInfo.ID);
                var defaultAcctPolicyId = CommonServiceHelper.GetDefaultAccountPolicyID(this.Context, mainOrgId, defaultAcctSysId);
                if (defaultAcctSysId > 0 && mainOrgId > 0 && defaultAcctPolicyId > 0)
                {
                    this.View.Model.SetValue(FACCTGSYSTEMID, defaultAcctSysId);
                    this.View.Model.SetValue(FACCTGORGID, mainOrgId);
                    this.View.Model.SetValue(FACCTPOLICYID, defaultAcctPolicyId);
                    this.isUseExp = CommonServiceHelper.GetIsCalByExpenItem(this.Context, defaultAcctPolicyId);
                }
                else
                {
                    this.View.ShowMessage(ResManager.LoadKDString("当前为单体组织，请先设定默认核算体系及核算组织默认会计政策！", "003043000000523", SubSystemType.FIN));
                }
            }
        }

        /// <summary>
        /// An org lookup is cancelled until a system is chosen, and a policy lookup is cancelled
        /// until an org is chosen. Otherwise GetFilter's clause is applied, but only when it is
        /// non-empty.
        /// </summary>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            string key = e.FieldKey.ToUpperInvariant();
            switch (key)
            {
                case FACCTGORGID:
                    {
                        var AcctSys = (DynamicObject)this.View.Model.GetValue(FACCTGSYSTEMID);
                        if (AcctSys == null)
                        {
                            this.View.ShowMessage(ResManager.LoadKDString("请先选择核算体系！", "003043000000544", SubSystemType.FIN));
                            e.Cancel = true;
                            return;
                        }
                        break;
                    }
                case FACCTPOLICYID:
                    {
                        this.View.Model.GetValue(FACCTGSYSTEMID);
                        var AcctOrg = this.View.Model.GetValue(FACCTGORGID) as DynamicObject;
                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(AcctOrg))
                        {
                            this.View.ShowMessage(ResManager.LoadKDString("请先选择核算体系和核算组织！", "003043000000532", SubSystemType.FIN));
                            e.Cancel = true;
                            return;
                        }
                        break;
                    }
            }
            var str = GetFilter(key);
            if (!string.IsNullOrEmpty(str))
            {
                e.ListFilterParameter.Filter = str;
            }


        }

        /// <summary>
        /// Example: picking a new system sets org and policy to 0, so AcctOrgId and AcctPolicyId
        /// read 0 until the user chooses them again.
        /// </summary>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            switch (e.Field.OriginKey)
            {
                case FACCTGSYSTEMID:
                    this.View.Model.SetValue(FACCTGORGID, 0);
                    this.View.Model.SetValue(FACCTPOLICYID, 0);
                    break;
                case FACCTGORGID:
                    this.View.Model.SetValue(FACCTPOLICYID, 0);
                    break;
                case FACCTPOLICYID:
                    // The new policy id decides whether costing runs by expense item. The expense
                    // field is enabled only in that case.
                    this.isUseExp = CommonServiceHelper.GetIsCalByExpenItem(this.Context, Convert.ToInt64(e.NewValue));
                    this.View.GetControl(FEXPENIDS).Enabled = this.isUseExp;
                    this.View.Model.SetValue(FEXPENIDS, 0);
                    break;
            }
        }

        /// <summary>
        /// Cancel closes the dialog. For OK, the expense-item requirement is checked before the
        /// three mandatory ids, and DoOutPut runs only when both checks pass.
        /// </summary>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            if (e.Key.ToUpperInvariant() == FCMDCANCLE)
            {
                this.View.Close();
            }
            if (e.Key.ToUpperInvariant() == FCMDOK)
            {
                if (this.isUseExp && ListUtils.IsEmpty(ExpenIds))
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("该会计政策已经启用费用项目核算，费用项目不能为空！", "0034861000028552", SubSystemType.FIN));
                }
                else if (this.AcctSysId <= 0 || this.AcctOrgId <= 0 || this.AcctPolicyId <= 0)
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("核算体系、核算组织、会计政策 为必填项！", "0034861000028301", SubSystemType.FIN));
                }
                else
                {
                    DoOutPut();
                }
            }
        }

        /// <summary>
        /// 检查当前核算体系、核算组织、会计政策是否可以引出初始核算数据。
        /// </summary>
        private bool Check()
        {
            // The last two arguments are passed as 0. A true result stops the export with a
            // message naming the three selections.
            bool isInitLoad = InitCalculateServiceHelper.IsInitLoad(this.Context, AcctSysId, AcctOrgId, AcctPolicyId, 0, 0);

            if (isInitLoad)
            {
                this.View.ShowMessage(string.Format(ResManager.LoadKDString("核算体系【{0}】+组织【{1}】+政策【{2}】未录入初始核算数据！", "0034861000028302", SubSystemType.FIN), Convert.ToString(this.AcctSys["Name"]), Convert.ToString(this.AcctOrg["Name"]), Convert.ToString(this.AcctPolicy["Name"])));
                return false;
            }

            return true;
        }

        private void DoOutPut()
        {
            if (!this.Check())
            {
                return;
            }
            // Both branches return the same four keys for the parent window to read. With expense
            // items 101 and 102, EXPENIDS is "101,102"; without expense costing it is an empty
            // string.
            if (this.isUseExp)
            {
                var resultDictionary = new Dictionary<string, object>();

                resultDictionary.Add("ACCTSYSID", this.AcctSysId);
                resultDictionary.Add("ACCTORGID", this.AcctOrgId);
                resultDictionary.Add("ACCTPOLICID", this.AcctPolicyId);
                resultDictionary.Add("EXPENIDS", string.Join(",", this.ExpenIds.ToArray()));

                this.View.ReturnToParentWindow(resultDictionary);
            }
            else
            {
                var resultDictionary = new Dictionary<string, object>();

                resultDictionary.Add("ACCTSYSID", this.AcctSysId);
                resultDictionary.Add("ACCTORGID", this.AcctOrgId);
                resultDictionary.Add("ACCTPOLICID", this.AcctPolicyId);
                resultDictionary.Add("EXPENIDS", "");

                this.View.ReturnToParentWindow(resultDictionary);
            }

            // Reached only after Check passes, so a failed check leaves the dialog open.
            this.View.Close();

        }

        /// <summary>
        /// Builds a lookup filter clause for the given upper-cased key. Any other key, such as the
        /// expense field, gets an empty string, so BeforeF7Select leaves that list unfiltered.
        /// </summary>
        private string GetFilter(string keyUpper)
        {
            var sb = new StringBuilder();
            switch (keyUpper)
            {
                case FACCTGSYSTEMID:
                    // The system list is limited by its document status and forbid status columns.
                    sb.Append(" FDOCUMENTSTATUS = 'C' AND  FFORBIDSTATUS = 'A' ");
                    break;
                case FACCTGORGID:
                    {
                        var AcctSys = (DynamicObject)this.View.Model.GetValue(FACCTGSYSTEMID);
                        if (AcctSys != null)
                        {
                            //业务系统已启用的核算组织
                            long AcctSysId = Convert.ToInt64(AcctSys["Id"]);
                            // The base filter covers orgs enabled for the chosen system. The IN
                            // clause below narrows it further.
                            var filter = CommonBusinessUtils.GetAcctOrgFilter(this.Context, this.View, AcctSysId);
                            //已启用且尚未结束初始化的组织才显示
                            var orgIds = this.GetStartNoInitOrgList(AcctSysId);
                            // If no org qualifies, no IN clause is added and only the base filter
                            // applies. Example: qualifying orgs 1001 and 1002 append " and FORGID
                            // in (1001,1002) ".
                            if (!ListUtils.IsEmpty(orgIds))
                            {
                                filter += string.Format(" and FORGID in ({0}) ", string.Join(",", orgIds));
                            }
                            sb.AppendLine(filter);

                        }
                        break;
                    }
                case FACCTPOLICYID:
                    // Uses the current AcctSysId and AcctOrgId properties. BeforeF7Select has
                    // already required an org before reaching this point.
                    sb.AppendLine(CommonBusinessUtils.GetAcctPolicyFilterByStart(AcctSysId, AcctOrgId));
                    break;
            }


            return sb.ToString();
        }

        /// <summary>
        /// 已启用且尚未结束初始化的组织
        /// </summary>
        /// <param name="AcctSysId"></param>
        /// <returns></returns>
        private List<long> GetStartNoInitOrgList(long AcctSysId)
        {
            // The dimension query is restricted to these two app ids, together with "HS" and
            // "HS_EndOrAntiInit" below.
            List<string> appIdList = new List<string>();
            appIdList.Add("b9fdbd57c6c34bd49d9e668ce35418d2");
            appIdList.Add("e919c89baa4944ffa8a7ec96c4b5240e");

            List<CalDimension> allList = CommonServiceHelper.GetAllMatchCalDimesion(this.Context, "HS", "HS_EndOrAntiInit", appIdList);
            // Keeps dimensions that are started, belong to the given system and have not ended
            // initialization. Each kept dimension adds its AcctOrgId, and duplicates are not
            // removed.
            List<CalDimension> tempList = allList.Where(o => o.IsStarted == true && o.AcctSystemId == Convert.ToInt64(AcctSysId) && !o.IsEndInit).ToList();//核算体系启用
            if (ListUtils.IsEmpty(tempList))
            {
                return new List<long>();
            }
            var orgIds = new List<long>();

            foreach (var item in tempList)
            {
                orgIds.Add(item.AcctOrgId);
            }
            return orgIds;
        }

    }
}
