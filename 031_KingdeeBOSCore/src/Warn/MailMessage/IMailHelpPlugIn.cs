using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Warn.Message;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Warn.MailMessage
{
   /// <summary>
   /// Mail helper plug-in that supplies message variables for report-based alerts: the variables in
   /// a filter of the given warnId, and the variables of a report data source form.
   /// </summary>
   public interface IMailHelpPlugIn
    {
       /// <summary>
       /// 过滤参数中的变量
       /// </summary>
       /// <param name="ctx"></param>
       /// <param name="warnId"></param>
       /// <returns></returns>
       List<WarnMessageVeriable> GetReportFilterField(Context ctx, string warnId);

       /// <summary>
       /// 分布报表数据包变量
       /// </summary>
       /// <param name="ctx"></param>
       /// <param name="dataSrouceForm"></param>
       /// <returns></returns>
       List<WarnMessageVeriable> GetSqlRptVeriable(Context ctx, Form dataSrouceForm);

    }
}
