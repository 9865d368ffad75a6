/*
 * Hosts the workflow calendar for an organization or department node. On bind, it embeds the
 * WF_Calendar bill in FCalDataPanel, in edit mode when FID names an existing calendar and in
 * add-new mode otherwise. Without the WF_CalendarSetup permission, the FCalendar selector is
 * disabled, and an existing calendar opens in view status. Choosing a calendar in FCalendar first
 * deletes the node's currently mapped calendar, map row and day data. It then saves a copy of the
 * chosen calendar and its days under fresh ids, maps the copy to the node and reloads the embedded
 * view on it. isShowingCalData keeps the FCalendar assignment made during binding from triggering
 * that copy.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models.WorkFlowCalendar;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;


namespace Kingdee.BOS.Workflow.PlugIns.Calendar
{
    [Description("日历选择插件")]
    public class CalendarSelect : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Page id of the embedded WF_Calendar view; DataChanged finds that view by it, so
        /// ShowCalData must have set it first.
        /// </summary>
        protected string CalDataPageId
        {
            get;
            set;
        }

        /// <summary>
        /// True only while ShowCalData writes FCalendar; DataChanged returns at once while it is
        /// set.
        /// </summary>
        private bool isShowingCalData;

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            this.ShowCalData();
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            if (e.FieldKey.EqualsIgnoreCase("FCalendar"))
            {
                // Only calendars with FIsShared = '1' are offered; the copy made on selection is
                // saved with FIsShared false, so copies do not show up in this list.
                string filter = "FIsShared = '1'";
                e.ListFilterParameter.Filter = filter;
            }
        }


        /// <summary>
        /// 判断权限
        /// </summary>
        /// <returns></returns>
        public bool VaildatePermission()
        {

            // Checks a fixed function permission item against the WF_CalendarSetup business object
            // in the current model's subsystem; ShowCalData decides edit or view status and
            // selector locking from the result.
            string permisionItemId = "f323992d896745fbaab4a2717c79ce2e";
            var itemObj = new BusinessObject();
            itemObj.Id = "WF_CalendarSetup";

            itemObj.SubSystemId =  this.View.Model.SubSytemId;
            var permission = PermissionServiceHelper.FuncPermissionAuth(this.Context, itemObj, permisionItemId);
            return permission.Passed;
        }


        private void ShowCalData()
        {

           
            // FID must be passed as a custom parameter. The calendar counts as existing only when
            // the id is not "0" and a T_WF_CALENDAR row with that id exists.
            string id = this.View.OpenParameter.GetCustomParameter("FID").ToString();
            int calrows = this.getCalMap(id);
  
            OperationStatus operationStatus;
            if (id != "0" && calrows > 0)
            {
                operationStatus = OperationStatus.EDIT;
                this.isShowingCalData = true;
                // Clearing the flag in finally means a failing SetValue cannot leave DataChanged
                // muted.
                try
                {
                    this.View.Model.SetValue("FCalendar", id);
                }
                finally
                {
                    this.isShowingCalData = false;
                }
                this.View.UpdateView("FCalendar");
                // An existing calendar without permission opens in view status with the selector
                // disabled; a new one only loses the selector and still opens in add-new status.
                if (this.VaildatePermission()== false)
                {
                    operationStatus = OperationStatus.VIEW;
                    this.View.GetControl("FCalendar").Enabled = false;
                }
               
            }
            else
            {
                // Normalized to "0" so the embedded bill opens with that value as its key.
                id = "0";
                operationStatus = OperationStatus.ADDNEW;
               
                if (this.VaildatePermission() == false)
                {
                    this.View.GetControl("FCalendar").Enabled = false;
                }
                
            }
            // A fresh sequential GUID per bind; the child is parented to this page, and
            // DataChanged later locates it through GetView with this id.
            this.CalDataPageId = SequentialGuid.NewGuid().ToString();
            BillShowParameter billShowParameter = new BillShowParameter();
            billShowParameter.OpenStyle.ShowType = Kingdee.BOS.Core.DynamicForm.ShowType.InContainer;
            billShowParameter.OpenStyle.TagetKey = "FCalDataPanel";
            billShowParameter.PageId = this.CalDataPageId;
            billShowParameter.ParentId = this.View.PageId;
            billShowParameter.Status  = operationStatus;
            
            billShowParameter.PKey = id;

            billShowParameter.FormId = "WF_Calendar";
            View.ShowForm(billShowParameter);
          
          
         



        }


        /// <summary>
        /// 根据id获取日历记录数
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private int getCalMap(string id)
        {          
            // Parameterized row count for the id; 0 means there is no such calendar.
            string sql = "select count(*) from T_WF_CALENDAR where fid = @fid";
            SqlParam[] param = new SqlParam[]
            {
                new SqlParam("@fid", KDDbType.AnsiString,id),
            };
            int rows = DBServiceHelper.ExecuteScalar<int>(this.Context, sql, 0, param);



            return rows;
        }


        public override void DataChanged(DataChangedEventArgs e)
        {
            
            base.DataChanged(e);
            if (this.isShowingCalData)
            {
                return;
            }
            
            if (e.Field.Key.EqualsIgnoreCase("FCalendar"))
            {
                // IsOrg equal to "True", case-insensitively, marks an organization node, and any
                // other value marks a department; nodeid selects the forgid or fdeptid column
                // accordingly.
                int nodeid = int.Parse(this.View.OpenParameter.GetCustomParameter("FNodeId").ToString());
                string isorg = this.View.OpenParameter.GetCustomParameter("IsOrg").ToString();

                if(e.NewValue!= null)
                {
                    //删除当前的日历关系
                    string sql;
                    if(isorg.EqualsIgnoreCase(true.ToString()))
                    {
                        sql = "select fid from T_WF_CALENDARMAP where forgid=@nodeid";
                    }
                    else
                    {
                        sql = "select fid from T_WF_CALENDARMAP where fdeptid=@nodeid";
                    }
                    SqlParam[] param = new SqlParam[]
                    {
                        new SqlParam("@nodeid", KDDbType.AnsiString,nodeid),
                    };
                    // Gives the fid of the node's mapped calendar, or 0 when the node has none; a
                    // nonzero fid is then removed from the map, calendar and calendar-data tables.
                    int fid = Convert.ToInt32(DBServiceHelper.ExecuteScalar<int>(
                              this.Context, sql, 0, param));

                    if (fid !=0)
                    {
                        string sizs = string.Format("delete from T_WF_CALENDARMAP where fid = {0}",fid);
                        DBServiceHelper.Execute(this.Context, sizs);
                        string wtss = string.Format("delete from T_WF_CALENDAR where fid = {0}", fid);
                        DBServiceHelper.Execute(this.Context, wtss);
                        string sql6 = string.Format("delete from T_WF_CALENDARDATA where fid = {0}", fid);
                        DBServiceHelper.Execute(this.Context, sql6);
                    }
                 

                }
                

                List<long> CalId = null;
                List<long> CalMapId = null;



                // One id is reserved from each sequence. The copied calendar, its data rows and
                // the map's Id all use CalId[0], and the map row's own key is CalMapId[0].
                CalId = DBServiceHelper.GetSequenceInt64(this.Context, "T_WF_CALENDAR", 1).ToList();
                CalMapId = DBServiceHelper.GetSequenceInt64(this.Context, "T_WF_CALENDARMAP", 1).ToList();
                var CalDataIds = DBServiceHelper.GetSequenceInt64(this.Context, "T_WF_CALENDARData", 1).ToList();
                long CalDataId = CalDataIds[0];


                Kingdee.BOS.Workflow.Models.WorkFlowCalendar.CalendarMap map = new CalendarMap(new DynamicObject(CalendarMap.CalendarMapType));
                var valuecal = View.Model.GetValue("FCalendar");
                if (valuecal != null)
                {
                    DynamicObject dy = valuecal as DynamicObject;
                    // ids is the chosen calendar; its header row, localized name and day rows are
                    // all read by this id.
                    string ids = dy["Id"].ToString();

                    //拷贝日历模板,并保存

                    DateTime nowtime = TimeServiceHelper.GetSystemDateTime(Context);
                    string calsql = "select * from t_wf_Calendar where fid = @fid";
                    SqlParam[] para = new SqlParam[]
                    {
                                new SqlParam("@fid", KDDbType.Int64,ids)
                    };

                    var calrow = DBServiceHelper.ExecuteDynamicObject(Context, calsql, null, null, System.Data.CommandType.Text, para);

                    //获取关联日历模板名称

                    string calnamesql = "select FName from t_wf_Calendar_l where fid = @fid";
                    SqlParam[] paraname = new SqlParam[]
                    {
                                new SqlParam("@fid", KDDbType.Int64,ids)
                    };

                    // An empty string is used when no localized name row exists.
                    string calname = DBServiceHelper.ExecuteScalar<string>(Context, calnamesql, "", paraname);








                    // Builds the new header from the source row. It gets the new id, the copied
                    // name, forbid status and template id, and the current user and time as
                    // creator and modifier. Status is A and it is not shared. The use org is the
                    // node id for an organization and 0 for a department.
                    if (calrow != null && calrow.Count > 0)
                    {
                        var formstructure = ServiceFactory.GetMetaDataService(this.Context).Load(this.Context, "WF_Calendar") as FormMetadata;
                        DynamicObject calentity = new DynamicObject(formstructure.BusinessInfo.GetDynamicObjectType());
                        foreach (var row in calrow)
                        {

                            calentity["Id"] = CalId[0];
                            
                            calentity["Name"] = calname;
                            calentity["CreatorId_Id"] = Context.UserId;
                            calentity["CreateDate"] = nowtime;
                            calentity["ModifierId_Id"] = Context.UserId;
                            calentity["FModifyDate"] = nowtime;
                            calentity["DocumentStatus"] = "A";
                            calentity["ForbidStatus"] = row["FForbidStatus"].ToString();
                            // 0 when the context has no current organization.
                            calentity["CreateOrgId_Id"] = this.Context.CurrentOrganizationInfo != null ? this.Context.CurrentOrganizationInfo.ID : 0;

                            if (isorg.EqualsIgnoreCase(true.ToString()))
                            {
                                calentity["UseOrgId_Id"] = nodeid;
                            }
                            else
                            {
                                calentity["UseOrgId_Id"] = 0;
                            }


  
                            
                            calentity["FCalendarTemplateId_Id"] = long.Parse(row["FCalendarTemplateId"].ToString());
                            calentity["FIsShared"] =false;
                            
                        }
                        BusinessDataServiceHelper.Save(Context, formstructure.BusinessInfo, new DynamicObject[] { calentity });





                        //开始拷贝明细数据


                    }

                    var calData = new List<DynamicObject>();
                    // Rows are read in ascending day order, so Seq follows the days; for example,
                    // three source days are saved with Seq 1, 2 and 3, all under CalId[0].
                    string caldatasql = "select * from t_wf_Calendardata where fid=@fid order by fday asc";
                    SqlParam[] calpara = new SqlParam[]
                    {
                                new SqlParam("@fid", KDDbType.Int64,ids)
                    };

                    var caldatarows = DBServiceHelper.ExecuteDynamicObject(Context, caldatasql, null, null, System.Data.CommandType.Text, calpara);
                    long seq = 1;
                    if (caldatarows != null && caldatarows.Count>0)
                    {
                        foreach (var row in caldatarows)
                        {
                            CalendarData data = new CalendarData(new DynamicObject(CalendarData.CalendarDataType));
                            data.Seq = seq;
                            data.Id = CalId[0];
                            data.Day = DateTime.Parse(row["FDay"].ToString());
                            data.DateStyle = row["FDateStyle"].ToString();
                            // Only a stored value of "1" counts as work time.
                            data.IsWorkTime = row["FIsWorkTime"].ToString() == "1"? true:false;
                            data.WorkHours = Decimal.Parse(row["FWorkHours"].ToString());
                            data.PeriodStart1 = DateTime.Parse(row["FPeriodStart1"].ToString());
                            data.PeriodEnd1 = DateTime.Parse(row["FPeriodEnd1"].ToString());
                            data.PeriodStart2 = DateTime.Parse(row["FPeriodStart2"].ToString());
                            data.PeriodEnd2 = DateTime.Parse(row["FPeriodEnd2"].ToString());
                            calData.Add(data);
                            seq++;

                        }
                        // Data is saved only when the source has day rows; otherwise the copy has
                        // no days.
                        BusinessDataServiceHelper.Save(this.Context, calData.ToArray<DynamicObject>());
                    }






                    map.Id = CalId[0];
                    map.MapId = CalMapId[0];
                    // The map fills OrgId or DeptId and sets the other to 0; its node id comes
                    // from the FCalendarId parameter, not from FNodeId.
                    if (isorg.EqualsIgnoreCase(true.ToString()))
                    {
                        map.DeptId = 0;
                        map.OrgId = long.Parse(this.View.OpenParameter.GetCustomParameter("FCalendarId").ToString());
                    }
                    else
                    {
                        map.OrgId = 0;
                        map.DeptId = long.Parse(this.View.OpenParameter.GetCustomParameter("FCalendarId").ToString());
                    }
                    BusinessDataServiceHelper.Save(this.Context, new DynamicObject[] { map });
                    // Points the embedded view at the new calendar in edit status and refreshes
                    // it; SendDynamicFormAction passes the child view's pending actions on.
                    var view = this.View.GetView(this.CalDataPageId);
                    ((BillOpenParameter)view.OpenParameter).PkValue = CalId[0];
                    view.OpenParameter.Status = OperationStatus.EDIT;
                    view.Refresh();
                    this.View.SendDynamicFormAction(view);

                }

            }


        }
    
    }
}
