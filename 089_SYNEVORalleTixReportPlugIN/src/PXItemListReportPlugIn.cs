/*
 * Adds list-view behaviour shared by several forms, which are told apart by the opened form id. On
 * the course list, a refresh click runs the CourseCount stored procedure and then refreshes. On
 * any list, two toolbar buttons turn the selected rows into one parameterised UPDATE each, built
 * by Sql, and run them as a batch: one marks training entries released and the other clears
 * students' FOPENID. Opening the course list also runs CourseCount, and clicking a button cell on
 * it opens a related attendance or evaluation list filtered to that row's course.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;


namespace SYNEVO.RalleTix.ReportPlugIN
{
    [HotUpdate]
    [Description("列表插件")]
    public class PXItemListReportPlugIn : AbstractListPlugIn
    {
        public override void BarItemClick(BarItemClickEventArgs e)
        {
           
            string ButtonKey = e.BarItemKey;
            base.BarItemClick(e); 
            string formId = this.View.Model.OpenParameter.FormId;
            //获取当前列表选中项集合
            ListSelectedRowCollection Sele = this.ListView.SelectedRowsInfo;
            List<SqlObject> sqlList = new List<SqlObject>();//批量SQL语句集合
            int result = 0;
            // Only the two batch-update buttons need a selection; other keys, such as refresh,
            // pass this check with an empty selection.
            if (Sele.Count==0&&(ButtonKey.Equals("SYNEVO_ClassIssue")|| ButtonKey.Equals("SYNEVO_Relieve")))
            {
                this.View.ShowMessage("您没有选择任何数据");
                return ;
            }
            // This branch does not return, so the switch below still runs for tbRefresh but
            // matches no case.
            if (formId == "SYNEVO_Course" && ButtonKey== "tbRefresh") {
                //添加课程后点刷新，将生成课程人数统计及状态判断
                string sql = "exec CourseCount";
                DBServiceHelper.Execute(this.Context, sql);
                this.View.Refresh();
            }
                switch (ButtonKey)
                {
                    case "SYNEVO_ClassIssue":
                    sqlList = Sql(ButtonKey, Sele);
                    // The success message appears only when the value ExecuteBatch returns is
                    // above zero; otherwise there is no message, and neither case refreshes the
                    // view.
                    result = DBServiceHelper.ExecuteBatch(this.Context, sqlList);
                    if (result > 0)
                    {
                        this.View.ShowMessage("发布成功！");
                    }
                    break;
                    case "SYNEVO_Relieve":
                    sqlList = Sql(ButtonKey, Sele);
                    result = DBServiceHelper.ExecuteBatch(this.Context, sqlList);
                    if(result>0)
                    {
                        this.View.ShowMessage("解绑成功！");
                    }
                    break;

                }

        }
        /// <summary>
        /// 返回SQL
        /// </summary>
        /// <param name="barItemKey"></param>
        /// <param name="listcoll"></param>
        /// <returns></returns>
        private List<SqlObject> Sql(string barItemKey,ListSelectedRowCollection listcoll)
        {
            // Builds one SqlObject per selected row, each with its own @FID parameter typed Int64;
            // for example, three selected rows give three UPDATE statements in the batch.
            List<SqlObject> list = new List<SqlObject>();
            string sql = "";
            string id = "";
            for (int i = 0; i < listcoll.Count; i++)
            {
                switch (barItemKey)
                {
                    case "SYNEVO_ClassIssue":
                        // Release works on entry rows, so the entry key is bound to FENTRYID,
                        // while unbinding binds the header primary key to FSTUDENTID.
                        string entryid = listcoll[i].EntryPrimaryKeyValue;
                        sql = "update T_PX_TRAININGPROINFOENTRY set FISRELEASE='1' where FENTRYID=@FID";
                        id = entryid;
                        break;
                        case "SYNEVO_Relieve":
                     string PK = listcoll[i].PrimaryKeyValue;
                     sql = "update T_PX_StudentsInfo set FOPENID='' where FSTUDENTID=@FID";
                     id = PK;
                        break;
                }
    
                list.Add(new SqlObject(sql, new List<SqlParam> { new SqlParam("@FID", KDDbType.Int64, id) }));
            }
            return list ;
        }

        //重写列表初始化事件
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);

            string formId = this.View.Model.OpenParameter.FormId;
            if (formId.Equals("SYNEVO_Course")) {
                //打开课程资料列表后，将执行存储过程
                string sql = "exec CourseCount";
                DBServiceHelper.Execute(this.Context, sql);
            }
           
           
        }
        /// <summary>
        /// Opens a list related to the clicked course row. The field key picks the target form and
        /// a filter on the row's FCOURSEID, and most filters also require FDOCUMENTSTATUS 'C' and
        /// FFORBIDSTATUS 'A'.
        /// </summary>
        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);

            string formId = this.View.Model.OpenParameter.FormId;
            ///打开课程情况
            if (formId == "SYNEVO_Course")
            {
                string fieldKey = e.FieldKey;
                // GetData is asked for one row starting at index e.Row - 1, and its first element
                // is taken, so FCOURSEID comes from the clicked row.
                DynamicObject dy = this.ListModel.GetData(e.Row - 1, 1, false)[0];
                //定义参数变量
                ListShowParameter para = new ListShowParameter();
                string filter = "";
                switch (fieldKey)
                {
                    //出勤记录
                    case "FAttendanceRecord":
                        para.FormId = "SYNEVO_AttendanceRecord";
                        break;
                    case "FRepairCard"://补卡记录
                        para.FormId = "SYNEVO_AttendanceRecord";
                        // Covers both repair types, QTBQ and QDBQ, and unlike the other cases it
                        // takes records whose status is not C.
                        filter = $"FCOURSEID={dy["FCOURSEID"]} and (FCOCKINTYPE='QTBQ' OR FCOCKINTYPE='QDBQ') and FDOCUMENTSTATUS!='C' AND FFORBIDSTATUS='A'";
                        break;
                    case "FNormalCheckIn"://签到
                        para.FormId = "SYNEVO_AttendanceRecord";
                        filter = $"FCOURSEID={dy["FCOURSEID"]} and FCOCKINTYPE='QD'  and FDOCUMENTSTATUS='C' AND FFORBIDSTATUS='A'";
                        break;
                    case "FRepairCheckIn"://补签
                        para.FormId = "SYNEVO_AttendanceRecord";
                        filter = $"FCOURSEID={dy["FCOURSEID"]} and FCOCKINTYPE='QDBQ'  and FDOCUMENTSTATUS='C' AND FFORBIDSTATUS='A'";
                        break;
                    case "FQDAskForFeave"://请假
                        para.FormId = "SYNEVO_AttendanceRecord";
                        filter = $"FCOURSEID={dy["FCOURSEID"]} and FCOCKINTYPE='QDQJ'  and FDOCUMENTSTATUS='C' AND FFORBIDSTATUS='A'";
                        break;
                    case "FQTAskForFeave"://签退请假
                        para.FormId = "SYNEVO_AttendanceRecord";
                        filter = $"FCOURSEID={dy["FCOURSEID"]} and FCOCKINTYPE='QTQJ'  and FDOCUMENTSTATUS='C' AND FFORBIDSTATUS='A'";
                        break;
                    case "FNormalCheckOut"://签退
                        para.FormId = "SYNEVO_AttendanceRecord";
                        filter = $"FCOURSEID={dy["FCOURSEID"]} and FCOCKINTYPE='QT'  and FDOCUMENTSTATUS='C' AND FFORBIDSTATUS='A'";
                        break;
                    case "FRepairCheckOut"://补签退
                        para.FormId = "SYNEVO_AttendanceRecord";
                        filter = $"FCOURSEID={dy["FCOURSEID"]} and FCOCKINTYPE='QTBQ'  and FDOCUMENTSTATUS='C' AND FFORBIDSTATUS='A'";
                        break;
                    case "FEvaluated"://已评价
                        para.FormId = "SYNEVO_Evaluates";
                        // The evaluation form names its course field FCOURSE, not FCOURSEID.
                        filter = $"FCOURSE={dy["FCOURSEID"]}   and FDOCUMENTSTATUS='C' AND FFORBIDSTATUS='A'";
                        break;

                }
                // The list opens only when a case built a filter; an unmatched field key leaves
                // the filter blank and nothing is shown.
                if (!string.IsNullOrWhiteSpace(filter))
                {
                    para.ListFilterParameter.Filter = filter;
                    this.View.ShowForm(para);
                }
            }
        }


    }
}
