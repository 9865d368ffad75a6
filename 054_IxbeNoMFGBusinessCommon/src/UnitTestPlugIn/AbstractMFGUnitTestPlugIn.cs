/*
 * Base class for manufacturing unit-test plugins, built on the platform's AbstractUnitTestPlugIn.
 * InitData runs first and puts the test session under organization 1: it reads that organization's
 * functions and its 2052-locale name, and seeds a stock start date if none is set. Later helpers
 * depend on that context. They press toolbar buttons and check the resulting actions, switch views
 * without losing the organization, and look up the next work day from a workshop or organization
 * calendar to fill FPlanStartDate. MFGCommonUnitTest is a concrete subclass that adds nothing.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.UnitTest;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper.ENG;
using static IxbeNo.MFG.Common.BusinessEntity.ENG.WorkCalDataView;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace IxbeNo.MFG.BusinessCommon.UnitTestPlugIn
{
    /// <summary>
    /// 制造领域单元测试基类插件！
    /// </summary>
    [Description("制造领域单元测试基类插件！")]
    public abstract class AbstractMFGUnitTestPlugIn : AbstractUnitTestPlugIn
    {
        /// <summary>
        /// 库存盘点冲账确认单锁定库存单据
        /// </summary>
        /// <param name="bIsOK"></param>
        /// <param name="keyword"></param>
        /// <param name="message"></param>
        public virtual void CheckMinusInvCheckForm(bool bIsOK, string keyword, string message)
        {
            // Opens the STK_InvCheckResult form and answers it with FBtnOk when bIsOK is true,
            // otherwise FBtnNo. The keyword and message are passed on unchanged to
            // CheckDynamicForm.
            CheckDynamicForm("STK_InvCheckResult", view =>
            {
                (view as IDynamicFormViewService).ButtonClick(bIsOK ? "FBtnOk" : "FBtnNo", "");
            }, keyword, message);
        }

        /// <summary>
        /// 设置库存启用日期(未配置时才写入)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="stockStartDate"></param>
        /// <param name="lOrgId"></param>
        /// <param name="lAcctBookId"></param>
        protected void UpdateStockStartDate(Context ctx, DateTime stockStartDate, long lOrgId, long lAcctBookId = 0)
        {
            // Starts true, so the insert runs when there is no row, when FVALUE fails to parse, or
            // when it parses to DateTime.MinValue.
            bool shouldExec = true;
            using (IDataReader reader = DBServiceHelper.ExecuteReader(ctx, string.Format("select FVALUE from t_bas_systemprofile where FCATEGORY='STK' AND FKEY='STARTSTOCKDATE' AND FORGID={0}", lOrgId)))
            {
                DateTime temp = new DateTime();
                // Only the first returned row is examined. An unparseable FVALUE counts as not
                // configured.
                if (reader.Read() && DateTime.TryParse(reader.GetString(0), out temp))
                {
                    if (temp != DateTime.MinValue) //已配置启用日期
                    {
                        shouldExec = false;
                    }
                }
            }
            if (shouldExec)
            {
                // Writes the date as text with a midnight time, e.g. 2011-1-1 becomes '2011-01-01
                // 00:00:00'. The account book column is always 0.
                DBServiceHelper.Execute(ctx, $"INSERT INTO t_bas_systemprofile(FCATEGORY,FORGID,FACCOUNTBOOKID,FKEY,FVALUE,FACCTPOLICYID,FACCTSYSTEMID) VALUES ('STK',{lOrgId},0,'STARTSTOCKDATE',N'{stockStartDate.ToString("yyyy-MM-dd")} 00:00:00',0,0)");
            }
        }

        /// <summary>
        /// Calls the base first, then builds the organization info for ID 1, seeds the stock date
        /// and makes that organization current, so every later test runs under organization 1.
        /// </summary>
        public override void InitData()
        {
            base.InitData();
            // 初始化当前登录的默认组织
            var org = new OrganizationInfo();
            org.FunctionIds = new List<long>();
            var orgMetadata = (FormMetadata)MetaDataServiceHelper.Load(View.Context, "ORG_Organizations", true);
            var orgInfo = BusinessDataServiceHelper.LoadSingle(View.Context, 1, orgMetadata.BusinessInfo.GetDynamicObjectType()) as DynamicObject;
            // OrgFunctions is a comma list. RemoveEmptyEntries drops empty pieces, so "101,102,"
            // yields 101 and 102. A non-numeric piece makes Convert.ToInt64 throw.
            string[] arrOrgType = orgInfo.GetDynamicObjectItemValue<string>("OrgFunctions", null).Trim().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string item in arrOrgType)
            {
                if (!string.IsNullOrWhiteSpace(item))
                {
                    org.FunctionIds.Add(Convert.ToInt64(item));
                }
            }
            org.ID = 1;
            UpdateStockStartDate(View.Context, new DateTime(2011, 1, 1), 1, 0);
            // Keeps only the 2052 locale entry. When there is none, FirstOrDefault gives a default
            // pair, so the name becomes null.
            var name = ((IEnumerable<KeyValuePair<int, string>>)orgInfo.GetDynamicObjectItemValue<LocaleValue>("Name", null)).Where(w => w.Key == 2052).FirstOrDefault();
            org.Name = name.Value;
            View.Context.CurrentOrganizationInfo = org;
            View.Refresh();
        }

        /// <summary>
        /// 确认单据体指定的物料是否正确配置了物料控制类
        /// </summary>
        /// <param name="FMaterialId_Key">实体的物料标识,默认FmaterialId</param>
        public void CheckMaterialController(string FMaterialId_Key = "FMaterialId")
        {
            // GetField returns null for an unknown key, and the check is then skipped.
            Kingdee.BOS.Core.Metadata.FieldElement.Field fMaterialId = this.View.Model.BusinessInfo.GetField(FMaterialId_Key);
            // Only a base-data field that looks up BD_MATERIAL is checked. Any other field passes
            // silently.
            if (fMaterialId != null && fMaterialId is Kingdee.BOS.Core.Metadata.FieldElement.BaseDataField
                && ((Kingdee.BOS.Core.Metadata.FieldElement.BaseDataField)fMaterialId).LookUpObject.FormId == "BD_MATERIAL")
            {
                string materialControllerStr = "IxbeNo.BD.BaseDataController.MaterialController,IxbeNo.BD.BaseDataController";
                // Requires an exact string match of the full type-and-assembly name of the
                // controller.
                IsTrue(((Kingdee.BOS.Core.Metadata.FieldElement.BaseDataField)fMaterialId).LookUpObject.ControllerClass == materialControllerStr,
                    string.Format(ResManager.LoadKDString("物料基础资料未配置控制类:{0}！", "015065000002554", SubSystemType.MFG), materialControllerStr));
            }
        }

        /// <summary>
        /// 排除不参与权限测试的操作
        /// </summary>
        /// <returns></returns>
        public override List<string> OperatesForPermissionAuth()
        {
            // Takes the base list and removes five operations. List.Remove drops only the first
            // occurrence, so a duplicated entry would stay.
            var result = base.OperatesForPermissionAuth();
            //打印预览,不测试
            if (result.Contains("PrintPreview"))
            {
                result.Remove("PrintPreview");
            }
            //工具栏推式下查按钮,不测试
            if (result.Contains("Push"))
            {
                result.Remove("Push");
            }
            //工具栏拉式下查按钮,不测试
            if (result.Contains("Draw"))
            {
                result.Remove("Draw");
            }
            //工作台下达,不测试
            if (result.Contains("Issue"))
            {
                result.Remove("Issue");
            }
            //工作台取消下达,不测试
            if (result.Contains("CancelIssue"))
            {
                result.Remove("CancelIssue");
            }
            return result;
        }

        /// <summary>
        /// Only forwards to the base, so behaviour is unchanged.
        /// </summary>
        public override void BeforeTestF7ButtonClick(string key, ref bool cancel)
        {
            base.BeforeTestF7ButtonClick(key, ref cancel);
        }

        /// <summary>
        /// 验证MFG插件是否成功触发错误
        /// </summary>
        /// <param name="result"></param>
        /// <param name="message"></param>
        public void IsErrorOccur(bool result, string message)
        {
            // Looks for a pending client action whose actionname is "ShowErrMsg".
            JSONArray actions = this.ViewService.GetActions();
            var isFailed = false;
            if (actions != null)
            {
                // Each action is cast to a dictionary. An action without an "actionname" key makes
                // the indexer throw.
                var failedAct = actions.FirstOrDefault(o => ((Dictionary<string, object>)o)["actionname"].Equals("ShowErrMsg")) as JSONObject;
                isFailed = failedAct != null;
            }

            // Throws when the observed error state differs from the expected one. For example,
            // result true with no ShowErrMsg throws with message.
            if (isFailed != result)
            {
                throw new ApplicationException(message);
            }
        }

        /// <summary>
        /// 模拟界面间跳转(但是不想切换当前组织)
        /// </summary>
        /// <param name="para"></param>
        public void SwitchToNewView(DynamicFormShowParameter para)
        {
            //调用基类方法
            var org = View.Context.CurrentOrganizationInfo;
            // This method hides the base one rather than overriding it, so only calls made through
            // this type restore the organization. The org saved before the base switch is written
            // back afterwards.
            base.SwitchToNewView(para);
            View.Context.CurrentOrganizationInfo = org;
        }

        /// <summary>
        /// 获取单号(根据传入的长度来截取)
        /// </summary>
        /// <param name="len"></param>
        /// <returns></returns>
        public string GetSimpleNo(int len = 8)
        {
            // Takes the first len characters of the sequential GUID text (8 by default). A len
            // longer than that text makes Substring throw.
            return SequentialGuid.NewGuid().ToString().Substring(0, len);
        }

        /// <summary>
        /// 设置计划开始日期(根据工作日历)
        /// </summary>
        /// <param name="row"></param>
        protected DateTime SetWorkStartDate(int row = 0)
        {
            // -1 is returned when the field has no value.
            var workShopID = this.View.Model.GetValue<long>("FWorkShopID", -1);
            var bizOrgId = this.View.Model.GetValue<long>("FPrdOrgId", -1);
            // The date comes from the workshop calendar, or from the organization calendar as a
            // fallback. It is written into FPlanStartDate on the given row and also returned.
            var workDate = GetWorkDate(workShopID, bizOrgId);
            this.View.Model.SetValue("FPlanStartDate", workDate, row);
            return workDate;
        }

        /// <summary>
        /// 获取车间的下一工作日或者组织的下一工作日
        /// </summary>
        /// <param name="workShopID"></param>
        /// <param name="lBizOrgId"></param>
        /// <returns></returns>
        private DateTime GetWorkDate(long workShopID, long lBizOrgId)
        {
            #region 工作日历
            // 工作日历FDetailID
            DynamicObject detailCalendarObj = CalendarServiceHelper.GetWorkCalendarData(View.Context,
                workShopID,
                Enu_CalendarOwnerLayerType.KdDepart);
            // The workshop is looked up as a department calendar. Only when none exists is the
            // organization calendar used.
            if (detailCalendarObj == null)
            {
                detailCalendarObj = CalendarServiceHelper.GetWorkCalendarData(View.Context,
                    lBizOrgId,
                    Enu_CalendarOwnerLayerType.KdOrgan);
            }
            // Fails the test, naming both IDs, when neither calendar exists.
            IsTrue(detailCalendarObj != null, string.Format(ResManager.LoadKDString("内码为{0}的部门或内码为{1}的组织都没有配置工作日历！", "015065000002555", SubSystemType.MFG), workShopID, lBizOrgId));
            var workCalEntry = detailCalendarObj
                .GetDynamicObjectItemValue<DynamicObjectCollection>("WorkCalData", null);
            // 直接取第一个>当前日期的工作日
            var tmpData = workCalEntry.Where(o => ((WorkCalData)o).InterId > 0 && ((WorkCalData)o).Day > DateTime.Now).FirstOrDefault();
            IsTrue(tmpData != null && ((WorkCalData)tmpData).Day.HasValue, string.Format(ResManager.LoadKDString("工作日历{0}中取不到大于当前系统日期的可用工作日！", "015065000002556", SubSystemType.MFG), detailCalendarObj["Id"]));
            return ((WorkCalData)tmpData).Day.Value;

            #endregion 工作日历
        }

        /// <summary>
        /// 执行操作，先从工具栏点击，再验证，当出现错误时抛异常
        /// ！！注意，抛异常时终止后续验证
        /// </summary>
        /// <param name="actionlogo"></param>
        /// <param name="stringShowErrorMsg"></param>
        /// <param name="hasError">为true时不执行操作直接返回</param>
        public void VerifyMFGAction(string actionlogo, string stringShowErrorMsg, bool hasError = false)
        {
            // Lets a caller pass an earlier failure flag and skip the click entirely.
            if (hasError)
            {
                return;
            }
            // Clicks the toolbar item, then CheckAction throws stringShowErrorMsg unless the
            // resulting action reports the success text.
            this.ViewService.MainBarItemClick(actionlogo);
            this.CheckAction(ResManager.LoadKDString("成功", "015065000002557", SubSystemType.MFG), stringShowErrorMsg);
        }
    }

    /// <summary>
    /// 制造领域通用的单元测试插件
    /// </summary>
    [Description("制造领域通用的单元测试插件！")]
    public class MFGCommonUnitTest : AbstractMFGUnitTestPlugIn
    {
    }
}
