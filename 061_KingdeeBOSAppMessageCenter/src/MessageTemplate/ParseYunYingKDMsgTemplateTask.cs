/*
 * Scheduled job that pulls message templates through IMsgTemplateOperateKDParseService and saves
 * each one as a BAS_MSGTEMPLATE bill. Run loads that form's metadata once and has the service turn
 * every template into a data package with it. Each package is handed to SaveService separately.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.MessageCenter.MessageTemplate;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Contracts.MessageCenter;
using Kingdee.BOS.App.MessageCenter.Log;

namespace Kingdee.BOS.App.MessageCenter.MessageTemplate
{
    /// <summary>
    /// 同步云应用软件的消息模板到本地系统计划任务
    /// </summary>
    public class ParseYunYingKDMsgTemplateTask
    {
        public void Run(Context ctx, Schedule schedule)
        {
            try
            {
                string formId = "BAS_MSGTEMPLATE";
                IMsgTemplateOperateKDParseService kdService = ServiceFactory.GetService<IMsgTemplateOperateKDParseService>(ctx);
                FormMetadata billMetadata = ServiceHelper.GetService<IMetaDataService>().Load(ctx, formId) as FormMetadata;

                List<YunYingKDMsgTemplateModel> templates = kdService.GetOperateKdMsgTemplateModel(ctx);
                // An empty list ends the run before a save service is created.
                if(templates.Count <=  0)
                {
                    return;
                }
                Kingdee.BOS.App.Core.SaveService saveService = new SaveService();
                // One Save call per template. The try wraps the whole loop, so an exception on any
                // template also skips the ones after it.
                foreach (var local in templates)
                {
                    List<DynamicObject> datas = new List<DynamicObject>();
                    var data = kdService.CreateMsgTemplateDataPackage(ctx, local, billMetadata);
                    datas.Add(data);
                    saveService.Save(ctx, datas.ToArray());
                }
            }
            catch(Exception ex)
            {
                // The error is logged and swallowed, so the caller sees a normal return; schedule
                // is never read.
                LogHelper.Error(ex, "ParseYunYingKDMsgSetTask异常.");
                return;
            }
        }
    }
}
