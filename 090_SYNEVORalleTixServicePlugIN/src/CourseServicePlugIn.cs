/*
 * Runs after an operation's transaction ends: it checks the license, then writes SQL updates that
 * copy data from the saved bills into related tables. The form id of the business info picks which
 * updates are built. For class bills, the course record of each course row in the class entry gets
 * the class's Id as its class id. For class-detail bills, the class's confirmed quantity is set to
 * the number of address-book entry rows. The statements are collected in one list and run through
 * DBServiceHelper.ExecuteBatch under the operation's context.
 */
using SYNEVO.LicVerify;
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using SYNEVO.RalleTix.ServicePlugIN;
using Kingdee.BOS.Core.Metadata;
using System.ComponentModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Validation;
using System.Linq;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;

namespace SYNEVO.RalleTix.ServicePlugIN
{
    [HotUpdate]
    [Description("服务插件")]
    public class CourseServicePlugIn : AbstractOperationServicePlugIn
    {
        public string dbid = Kingdee.BOS.KDConfiguration.Current.CommonConfiguration.AppSettings.Settings["Dbid"].Value;

        public string username = Kingdee.BOS.KDConfiguration.Current.CommonConfiguration.AppSettings.Settings["username"].Value;

        public string password = Kingdee.BOS.KDConfiguration.Current.CommonConfiguration.AppSettings.Settings["password"].Value;

        public string url = Kingdee.BOS.KDConfiguration.Current.CommonConfiguration.AppSettings.Settings["url"].Value;

        public override void EndOperationTransaction(EndOperationTransactionArgs e)
        {
            base.EndOperationTransaction(e);
            // The license check comes before any SQL is built, so a failed check throws and no
            // update is issued for any entity.
            if (!SYNEVO.LicVerify.LicScheduler.LicVerify())
            {
                throw new Exception("lic过期");
            }
            // The form id selects the branch; any form other than the two listed falls to default
            // and nothing is written.
            string key = this.BusinessInfo.GetForm().Id;
            List<string> sqlStringList = new List<string>();
            string ID;
            string sql = "";
            switch (key)
            {
                case "SYNEVO_Class":
                    // Every saved entity is read, so in a batch save each class's course rows are
                    // linked.
                    foreach (var dataEntity in e.DataEntitys)
                    {
                    var entrys = dataEntity["PX_CLASSENTRY"] as DynamicObjectCollection;
                    // Id is the class's primary key; it and the course id are formatted straight
                    // into the SQL text.
                    ID = dataEntity["Id"].ToString();
                    for (int i = 0; i < entrys.Count; i++)
                    {
                        // FCourseId_Id holds the id of the course chosen on this entry row; for
                        // example, class Id 100 with courses 7 and 8 yields statements setting
                        // FCLASSID=100 where FCOURSEID is 7 and where it is 8.
                        var courseid = entrys[i]["FCourseId_Id"];
                        sql = string.Format("update T_PX_COURSE set FCLASSID={0} where FCOURSEID={1}", ID, courseid);
                        sqlStringList.Add(sql);
                        DBServiceHelper.ExecuteBatch(this.Context, sqlStringList);
                    }
                    }
                    break;
                case "SYNEVO_ClassDetails":
                    foreach (var dataEntity in e.DataEntitys)
                    {
                    var entrys1 = dataEntity["PX_ADDRESSBOOKENTRY"] as DynamicObjectCollection;
                    // Class_Id is the id of the class that the detail bill refers to, and it keys
                    // the T_PX_CLASS row to update.
                    ID = dataEntity["Class_Id"].ToString();
                    // The confirmed quantity is the entry row count: 25 address-book rows set
                    // FCONFIRMQTY=25, and an empty entry sets it to 0.
                    sql = string.Format("update T_PX_CLASS set FCONFIRMQTY={0} where FCLASSID={1}", entrys1.Count, ID);
                    sqlStringList.Add(sql);
                    }
                    // One batch call covers the statements for every saved detail bill.
                    DBServiceHelper.ExecuteBatch(this.Context, sqlStringList);
                    break;
                default:
                    break;
            }

        }
    }
}
