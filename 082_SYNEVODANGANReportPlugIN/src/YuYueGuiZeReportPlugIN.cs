/*
 * On a new bill, replaces the DA_RuleInformation rows with a fixed set of one-hour booking slots,
 * each with one place and one remaining place. It then loads references for these rows and
 * refreshes the entry on the form. Existing bills keep their stored rows.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using SYNEVO.LicVerify;
using System;
using System.ComponentModel;
using System.Linq;

namespace SYNEVO.DANGAN.ReportPlugIN
{
    /// <summary>
    /// 单据插件定义
    /// </summary>
    [HotUpdate]
    [Description("表单插件,新增预约时间信息")]
    public class YuYueGuiZeReportPlugIN : AbstractBillPlugIn
    {
        /// <summary>
        /// 自定义初始化
        /// </summary>
        /// <param name="e"></param>
        /// <exception cref="Exception"></exception>
        public override void AfterBindData(EventArgs e)
        {
            if (!LicScheduler.LicVerify()) throw new Exception("lic过期");
            base.AfterBindData(e);
            // 已经存在的数据不需要下面的步骤
            if (!base.View.OpenParameter.Status.Equals(OperationStatus.ADDNEW))
            {
                return;
            }
            var DA_RuleInformation = this.Model.DataObject["DA_RuleInformation"] as DynamicObjectCollection;
            // 将 DA_RuleInformation 集合中的所有项移除
            DA_RuleInformation.Clear();

            // Only the time of day is used. Stepping hourly from 9:30 to 16:30 and skipping hours
            // 11 to 13 gives start times 9:30, 10:30, 14:30, 15:30 and 16:30, so five slots, the
            // last ending at 17:30.
            DateTime startTime = new DateTime(2023, 09, 26, 9, 30, 0);
            DateTime endTime = new DateTime(2023, 09, 26, 16, 30, 0);

            // 循环生成并添加60分钟区间的时间数据到 DynamicObjectCollection 中
            for (DateTime time = startTime; time <= endTime; time = time.AddMinutes(60))
            {
                if (time.Hour == 11 || time.Hour == 12 || time.Hour == 13)
                {
                    continue;
                }
                // Rows are created from the collection's own item type. The loop always adds five
                // rows, so LoadReferenceObject can take the type from the first row.
                DynamicObject newItem = DA_RuleInformation.DynamicCollectionItemPropertyType.CreateInstance() as DynamicObject;

                newItem["F_SYNEVO_MakeTime"] = time.ToString("HH:mm:ss");

                newItem["F_SYNEVO_EndTime"] = time.AddMinutes(60).ToString("HH:mm:ss");
                newItem["FPlacesNumber"] = 1;
                newItem["FRemainderNumber"] = 1;
                // 添加到 DynamicObjectCollection 中
                DA_RuleInformation.Add(newItem);
            }
            //定义引用加载，从而在界面中显示,添加此句保证重新显示刷新  还有一种是一次性显示
            DBServiceHelper.LoadReferenceObject(base.Context, DA_RuleInformation.ToArray(), DA_RuleInformation.FirstOrDefault<DynamicObject>().DynamicObjectType, false);
            this.View.UpdateView("F_SYNEVO_RuleInfoRuleInformation");
        }
    }
}
