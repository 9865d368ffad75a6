/*
 * Gives typed access to the help assistant operations: fetching assistant content for a form,
 * checking whether a tab has assistant list data, and saving the active version. The check and the
 * save each have a separate IDE variant. Without a constructor, timeout, format and host stay as
 * BaseServiceProxy leaves them. Each method passes its form info, plus the show info when saving,
 * as a positional array to the inherited ExecuteService.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.HelpAssistant;

namespace Kingdee.BOS.ServiceFacade.PelvaRa.HelpAssistant
{
    public class HelpAssistantServiceProxy : BaseServiceProxy
    {
        //
        // 摘要:
        //     服务名称
        protected override string ServiceName
        {
            get
            {
                return "Kingdee.BOS.ServiceFacade.ServicesStub.HelpAssistant.HelpAssistantService";
            }
        }

        /// <summary>
        /// 获取助手
        /// </summary>
        public ResultInfo<HelpAssistantantInfo> GetHelpAssistInfo(HelpAssistFormInfo formInfo)
        {
            return this.ExecuteService<ResultInfo<HelpAssistantantInfo>>("GetHelpAssistInfo", new object[1] { formInfo });
        }

        /// <summary>
        /// 判断页签是否有知识助手的列表数据
        /// </summary>
        public ResultInfo<NewHelpShowInfo> IsExistHelpAssistInfo(HelpAssistFormInfo formInfo)
        {
            return this.ExecuteService<ResultInfo<NewHelpShowInfo>>("IsExistHelpAssistInfo", new object[1] { formInfo });
        }

        public void SaveUserParameterActiveVersion(HelpAssistFormInfo formInfo, NewHelpShowInfo showinfo)
        {
            // The result is requested as object and then dropped, so the caller gets no sign of
            // whether the save succeeded.
            this.ExecuteService<object>("SaveUserParameterActiveVersion", new object[2] { formInfo, showinfo });
        }

        public ResultInfo<NewHelpShowInfo> IsExistHelpAssistInfoForIDE(HelpAssistFormInfo formInfo)
        {
            // Takes the same argument as IsExistHelpAssistInfo but is sent under its own operation
            // name.
            return ExecuteService<ResultInfo<NewHelpShowInfo>>("IsExistHelpAssistInfoForIDE", new object[1] { formInfo });
        }

        public void SaveHelpAssistantActiveVersionForIDE(HelpAssistFormInfo formInfo, NewHelpShowInfo showinfo)
        {
            // The IDE save sends formInfo then showinfo in the same order as
            // SaveUserParameterActiveVersion, but to a different operation.
            ExecuteService<object>("SaveHelpAssistantActiveVersionForIDE", new object[2] { formInfo, showinfo });
        }
    }
}
