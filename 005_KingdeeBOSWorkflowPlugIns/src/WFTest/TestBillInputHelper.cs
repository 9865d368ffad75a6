/*
 * Holds the shared logic behind both bill input plugins for starting a workflow test.
 * LoadParamObject supplies the WorkFlowTestArgs, either taken once from the parent view's session
 * or built from a process definition id passed as JSON. WFTest checks that an originator is chosen
 * and copies its id and post into the arguments. It then puts a placeholder bill number on the
 * embedded bill if it has none, attaches the bill data and opens the floating progress form; when
 * that form returns true, the result form replaces the current one. UpdateOriginatorPost fills the
 * post combo with the originator's posts, each labelled with its organization name.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models.ServiceArgs;
using Kingdee.BOS.Workflow.ServiceHelper;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Kingdee.BOS.Workflow.PlugIns.WFTest
{
    internal class TestBillInputHelper
    {
        /// <summary>
        /// Field keys shared with the plugins: the originator base data field, and the post combo
        /// whose item values are post ids.
        /// </summary>
        public const string KEY_FOriginatorId = "FOriginatorId";
        public const string KEY_FOriginatorPostId = "FOriginatorPostId";
        /// <summary>
        /// Error shown by both plugins and by CheckBillData when no test arguments exist.
        /// </summary>
        public static string NoParamError = ResManager.LoadKDString("请向父界面的Session['TestParamObject']中，存放本界面需要的WorkFlowTestArgs对象!", "002406030017977", SubSystemType.BOS);

        /// <summary>
        /// 加载测试参数对象
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static WorkFlowTestArgs LoadParamObject(IDynamicFormView view)
        {
            WorkFlowTestArgs testParamObj = null;
            string key = "TestParamObject";
            // The session entry takes precedence over the open parameter and is removed once read,
            // so a second call finds only the inputData path; a session value of another type
            // gives null.
            if (view.ParentFormView != null && view.ParentFormView.Session.ContainsKey(key))
            {
                testParamObj = view.ParentFormView.Session[key] as WorkFlowTestArgs;
                view.ParentFormView.Session.Remove(key);
            }
            else
            {
                // inputData holds a JSON string; for example, "\"P1\"" deserializes to P1. That
                // value is taken as a process definition id, and its model supplies the object
                // type for the new arguments.
                string inputData = ObjectUtils.Object2String(view.OpenParameter.GetCustomParameter("inputData"));
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(inputData))
                {
                    // No session entry and no inputData yields null, which the plugins report with
                    // NoParamError.
                    return testParamObj;
                }
                string procDefId = JsonConvert.DeserializeObject<string>(inputData);
                if (!string.IsNullOrWhiteSpace(procDefId))
                {
                    var model = WorkflowModelServiceHelper.GetModelById(view.Context, procDefId);
                    testParamObj = new WorkFlowTestArgs();
                    testParamObj.InitArgsForTestDefine(model.ObjectTypeId, procDefId);
                }
            }
            return testParamObj;
        }

        /// <summary>
        /// 工作流测试流程启动
        /// </summary>
        public static void WFTest(IDynamicFormView view, WorkFlowTestArgs args, string billPageId)
        {
            // Stops with a message when the arguments or the originator are missing, and silently
            // when the bill view is gone or has no data.
            if (!CheckBillData(view, args))
            {
                return;
            }
            IDynamicFormView billView = view.GetView(billPageId);
            if (billView == null || billView.Model.DataObject == null)
            {
                return;
            }

            // The placeholder bill number is set before the data object is attached, so the
            // arguments carry it.
            FillBillData(billView);
            args.BOSBill = billView.Model.DataObject;
            DoWFTest(view, args);
        }

        /// <summary>
        /// 检查单据数据
        /// </summary>
        private static bool CheckBillData(IDynamicFormView view, WorkFlowTestArgs args)
        {
            if (args == null)
            {
                view.ShowErrMessage(NoParamError);
                return false;
            }
            // The originator is a base data object whose first property is read as its id.
            DynamicObject dyo = view.Model.GetValue(KEY_FOriginatorId) as DynamicObject;
            if (dyo == null)
            {
                view.ShowErrMessage(ResManager.LoadKDString("请选择发起人!", "002406030017980", SubSystemType.BOS));
                return false;
            }
            long originator = Convert.ToInt64(dyo[0]);
            args.Originator = originator;
            // The post combo value is a post id string; a blank one leaves OriginatorPostId as it
            // was.
            string post = view.Model.GetValue(KEY_FOriginatorPostId) as string;
            if (!string.IsNullOrWhiteSpace(post))
            {
                long postId = Convert.ToInt64(post);
                args.OriginatorPostId = postId;
            }
            return true;
        }

        /// <summary>
        /// 补充单据数据
        /// </summary>
        private static void FillBillData(IDynamicFormView billView)
        {
            // Forms without a bill number field are left untouched, and an existing number is
            // never overwritten.
            Field fieldBillNo = billView.BillBusinessInfo.GetBillNoField();
            if (fieldBillNo == null)
            {
                return;
            }
            string billNo = Convert.ToString(billView.Model.GetValue(fieldBillNo));
            if (string.IsNullOrWhiteSpace(billNo))
            {
                billView.Model.SetValue(fieldBillNo.Key, ResManager.LoadKDString("{单据编号}", "002406030017983", SubSystemType.BOS));
            }
        }

        /// <summary>
        /// 工作流测试
        /// </summary>
        private static void DoWFTest(IDynamicFormView view, WorkFlowTestArgs args)
        {
            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            // The progress form receives the arguments as a complex parameter and starts the test
            // itself. It returns true on completion, and only then are the results shown.
            showParameter.OpenStyle.ShowType = ShowType.Floating;
            showParameter.FormId = "WF_TestProgress";
            showParameter.CustomComplexParams.Add("testParamObj", args);
            view.ShowForm(showParameter, (formResult) =>
            {
                // ReturnData is cast to bool, so any non-null return has to be a boolean.
                if (formResult.ReturnData != null && (bool)formResult.ReturnData)
                {
                    // 显示测试结果
                    ShowTestResult(view, args.TestCaseId);
                }
            });
        }

        /// <summary>
        /// 显示测试结果
        /// </summary>
        private static void ShowTestResult(IDynamicFormView view, string testCaseId)
        {
            DynamicFormShowParameter show = new DynamicFormShowParameter();
            // The result form, keyed by the test case id of the arguments, opens in the current
            // form.
            show.OpenStyle.ShowType = ShowType.InCurrentForm;
            show.FormId = "WF_TESTRESULT";
            show.CustomParams.Add("testCaseID", testCaseId);
            view.ShowForm(show);

            // When this view was opened without an openstyle custom parameter, it is closed after
            // the result form is shown.
            OpenStyle openStyle = view.OpenParameter.GetCustomParameter("openstyle") as OpenStyle;
            if (openStyle == null)
            {
                view.Close();
            }
        }

        /// <summary>
        /// 更新发起人岗位
        /// </summary>
        public static void UpdateOriginatorPost(IDynamicFormView view)
        {
            ComboFieldEditor cmb = view.GetControl<ComboFieldEditor>(KEY_FOriginatorPostId);
            List<EnumItem> enumItems = new List<EnumItem>();
            string firsKey = "";
            long originatorId = GetOriginatorId(view);
            // With no originator, the combo is cleared and its value set to an empty string.
            if (originatorId == 0)
            {
                cmb.SetComboItems(enumItems);
                view.Model.SetValue(KEY_FOriginatorPostId, firsKey);
                return;
            }

            List<KeyValuePair<int, string>> posts = null;
            // Organization names are fetched in one query for all post ids; posts without a name
            // get no suffix.
            posts = WorkflowParticipantServiceHelper.GetUserPostList(view.Context, originatorId).ToList();
            var postOrgNames = GetPostOrgNames(view.Context, posts.Select(p => p.Key.ToString()).ToArray());
            if (posts.Count > 0)
            {
                EnumItem enumItem;
                string key;
                string caption;
                foreach (var kp in posts)
                {
                    enumItem = new EnumItem(new DynamicObject(EnumItem.EnumItemType));
                    key = Convert.ToString(kp.Key);
                    // The first post in service order becomes the selected value. For example,
                    // posts 1001 "Manager" and 1002 "Clerk", with organization "HQ" found only for
                    // 1001, give the captions "Manager (HQ)" and "Clerk" and select 1001.
                    if (string.IsNullOrWhiteSpace(firsKey))
                    {
                        firsKey = key;
                    }
                    enumItem.Value = key;
                    enumItem.EnumId = key;
                    caption = postOrgNames.ContainsKey(key) ? " (" + postOrgNames[key] + ")" : "";
                    enumItem.Caption = new LocaleValue(kp.Value + caption, view.Context.UserLocale.LCID);
                    enumItems.Add(enumItem);
                }
            }
            // With no posts the combo is emptied and the value set to an empty string.
            cmb.SetComboItems(enumItems);
            view.Model.SetValue(KEY_FOriginatorPostId, firsKey);
        }

        /// <summary>
        /// 获取流程参与者对应的所属组织名称字典
        /// </summary>
        private static Dictionary<string, string> GetPostOrgNames(Context ctx, string[] postIds)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            // An empty id list returns an empty dictionary without running a query.
            if (postIds.IsEmpty<string>())
            {
                return dict;
            }
            // The ids are joined into the IN list, and organization names come in the user's
            // locale through the FLOCALEID parameter; a post returned twice keeps the last name
            // read.
            string strSql = string.Format(@"select a.FPOSTID, b.FNAME from T_ORG_POST a
                        join T_ORG_ORGANIZATIONS_L b on a.FUSEORGID = b.FORGID and b.FLOCALEID = @FLOCALEID
                        where a.FPOSTID in ({0})", string.Join(",", postIds));
            DynamicObjectCollection dycPostOrgs = DBServiceHelper.ExecuteDynamicObject(ctx, strSql, null, null, CommandType.Text, new SqlParam("FLOCALEID", KDDbType.Int32, ctx.UserLocale.LCID));
            dycPostOrgs.ToList().ForEach((dyo) =>
            {
                dict[dyo["FPOSTID"].ToString()] = dyo["FNAME"].ToString();
            });
            return dict;
        }

        /// <summary>
        /// 获取发起人ID
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        private static long GetOriginatorId(IDynamicFormView view)
        {
            // Returns 0 when no originator is chosen, which UpdateOriginatorPost treats as none.
            long originatorId = 0L;
            DynamicObject dyOOriginator = view.Model.GetValue(KEY_FOriginatorId) as DynamicObject;
            if (dyOOriginator != null)
            {
                originatorId = Convert.ToInt64(dyOOriginator[0]);
            }
            return originatorId;
        }
    }
}
