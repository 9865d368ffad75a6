// Plain stand-in for the outside AI service's privacy consent (005's WFBoardAIReport, WFEffAnalyPlugin):
// where the administrator's and each user's consent are kept, and which status means agreed, stands in no
// file and the AI service is not had here, so no consent is ever found and every AI entry stays closed.
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Business.PlugIn.AI
{
    /// <summary>
    /// AI应用的隐私政策同意检查
    /// </summary>
    public static class CommonHelper
    {
        /// <summary>
        /// 管理员是否已同意AI隐私政策：未同意
        /// </summary>
        public static bool CheckAdministratorAIProvacy(IDynamicFormView view)
        {
            return false;
        }

        /// <summary>
        /// 用户是否已同意AI隐私政策：未同意
        /// </summary>
        public static bool CheckAIProvacyPolicy(IDynamicFormView view, long userId, bool isShowForm)
        {
            return false;
        }
    }
}
