/*
 * Bill plug-in for a process instance that lets an instance with status 2 open the template
 * configuration it ran with. For such an instance, AfterBindData looks up the template id and
 * detail id and shows the modify button only when the detail id is negative. Clicking that button
 * first makes sure a copy of the template exists under the negated template id. It then opens that
 * copy in view mode and passes the detail id along. The tuple cached in _tupleHisConfig is the
 * state these steps share.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Model;

namespace Kingdee.BOS.Workflow.PlugIns.ProcManage
{
    /// <summary>
    /// 流程实例表单插件
    /// </summary>
    [HotUpdate, Description("流程实例表单插件")]
    public class ProcInstBillPlugIn : AbstractBillPlugIn
    {
        /// <summary>
        /// Item1 is the template id and Item2 the detail id from GetHisProcConfig. It is null when
        /// the status is not 2 or the lookup finds no row.
        /// </summary>
        private Tuple<int, int> _tupleHisConfig;

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // Hidden by default, so only the status and negative-detail case below shows it again.
            this.View.GetBarItem("", "tbModifyHisProcConfig").Visible = false;

            var obj = this.Model.DataObject;
            var hisFlag = ObjectUtils.Object2Int(obj["FStatus"], 0) == 2;
            if (hisFlag) //判断是否有对应的历史流程配置
            {
                var procInstId = ObjectUtils.Object2String(obj["Id"]);
                this._tupleHisConfig = this.GetHisProcConfig(procInstId);
                if (this._tupleHisConfig != null && this._tupleHisConfig.Item2 < 0)
                {
                    this.View.GetBarItem("", "tbModifyHisProcConfig").Visible = true;
                }
            }
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbModifyHisProcConfig"))
            {
                //确认流程配置历史记录是否在db中
                var flag = this.EnsureTemplateConfigInDB();
                if (flag)
                {
                    var showParameter = new BillShowParameter
                    {
                        FormId = WFBillConst.Template,
                        PKey = (-this._tupleHisConfig.Item1).ToString(),
                        Status = OperationStatus.VIEW
                    };
                    showParameter.CustomParams.Add("ModifyHisProcConfigEntryPkId", this._tupleHisConfig.Item2.ToString());
                    this.View.ShowForm(showParameter);
                }
                else
                {
                    this.View.ShowMessage(ResManager.LoadKDString("相关的历史流程配置已丢失，无法修改。", "00215573000009539", SubSystemType.WORKFLOW), MessageBoxType.Notice);
                }
            }
        }

        /// <summary>
        /// 确保历史流程配置的内存对象在数据库表中有记录
        /// </summary>
        private bool EnsureTemplateConfigInDB()
        {
            if (this._tupleHisConfig != null)
            {
                //判断模板记录是否存在
                var sql = "SELECT 1 FROM T_WF_TEMPLATE  WHERE FTMPID = @FTMPID";
                // Copies are keyed by the negated template id, so template 1001 is looked for as
                // -1001. When no row exists the scalar comes back as the default 0, and any result
                // other than 1 triggers the copy.
                var rst = DBServiceHelper.ExecuteScalar<int>(
                    this.Context, sql, 0, new SqlParam("@FTMPID", KDDbType.Int32, -this._tupleHisConfig.Item1));
                if (rst != 1)
                {
                    var metadata = MetaDataServiceHelper.Load(Context, WFBillConst.Template, true) as FormMetadata;
                    var objType = metadata.BusinessInfo.GetDynamicObjectType();
                    var obj = BusinessDataServiceHelper.LoadSingle(Context, this._tupleHisConfig.Item1, objType, null);
                    var hisObj = new DynamicObject(objType);
                    // Read-only properties and the launch-config entity are skipped. The copy
                    // therefore carries the template's writable fields but not its launch
                    // configuration rows.
                    foreach (var property in objType.Properties)
                    {
                        if (property.IsReadOnly || property.Name == "wf_PrcLaunchConfig")
                        {
                            continue;
                        }
                        hisObj[property.Name] = obj[property.Name];
                    }
                    // The negated id and the "_his" number suffix keep the copy apart from the
                    // source template, so number T01 becomes T01_his.
                    hisObj["Id"] = -this._tupleHisConfig.Item1;
                    hisObj["Number"] = obj["Number"] + "_his";
                    BusinessDataServiceHelper.Save(Context, hisObj);
                }

                // Returns true whenever the tuple is set, whether the copy already existed or was
                // just saved.
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取历史流程配置
        /// </summary>
        /// <param name="procInstId">流程实例Id</param>
        private Tuple<int, int> GetHisProcConfig(string procInstId)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(procInstId))
            {
                return null;
            }

            // The inner joins drop the instance when its template row or launch-config row is
            // missing, and the method then returns null.
            var sql = @"SELECT t0.FTMPID, t0.FTMPDETAILID FROM T_WF_PROCINST t0
                        INNER JOIN T_WF_TEMPLATE t1 ON t1.FTMPID =t0.FTMPID
                        INNER JOIN T_WF_PRCLAUNCHCONFIG t2 ON t2.FTMPDETAILID = t0.FTMPDETAILID
                        WHERE t0.FPROCINSTID = @FPROCINSTID";
            var dys = DBServiceHelper.ExecuteDynamicObject(
                this.Context, sql, null, null, System.Data.CommandType.Text, new SqlParam("@FPROCINSTID", KDDbType.AnsiString, procInstId));
            if (!ListUtils.IsEmpty(dys))
            {
                // Only the first row is used, and values that cannot be converted become 0.
                var templateId = ObjectUtils.Object2Int(dys.First()["FTMPID"], 0);
                var detailId = ObjectUtils.Object2Int(dys.First()["FTMPDETAILID"], 0);
                return Tuple.Create<int, int>(templateId, detailId);
            }

            return null;
        }

    }
}
