/*
 * Limits the base print export to the entry rows picked in a list. DoAuthPermission rejects the
 * run unless the filter scheme selects an entry-type entity, and then defers to the base check.
 * ExecuteOperation returns null without exporting unless the view is a list and the print type is
 * Note. Only when both hold does the base export run.
 */
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Authentication;
using Kingdee.BOS.Core;
using static Kingdee.BOS.Core.Enums.BOSEnums;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 所选分录套打导出
    /// </summary>
    [Description("所选分录套打导出")]
    public class PrintExportSelectedEntity : PrintExport
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public PrintExportSelectedEntity()
            : base(true)
        {
        }

        public override IFormOperation GetNewInstance()
        {
            return new PrintExportSelectedEntity();
        }

        /// <summary>
        /// 检查是否存在体分录的单据体
        /// </summary>
        protected override bool DoAuthPermission(IOperationResult result)
        {
            // Only the ordinary entry type counts here. A scheme that selects only sub-entities
            // still fails this test.
            if (!ListView.Model.FilterParameter.SelectedEntities.Any(x => x.EntityType == Enum_EntityType.EntityType_Entry))
            {
            
                this.View.ShowErrMessage(ResManager.LoadKDString("列表选择数据中不存在单据体，请在过滤方案中勾选对应的单据体", "002012000008572", Kingdee.BOS.Resource.SubSystemType.PROD), "", MessageBoxType.Notice);
                return false;
            }
            return base.DoAuthPermission(result);
        }

        protected override IOperationResult ExecuteOperation()
        {
            if (!(this.View is IListView))
            {
                // Outside a list the operation ends quietly with a null result and no message.
                return null;
            }
            PrintType getPrintType = this.GetPrintType;
            // Any print type other than Note, Report included, is refused with a notification and
            // a null result.
            if (getPrintType != PrintType.Note)
            {
              
               this.View.ShowNotificationMessage(ResManager.LoadKDString("套打导出所选分录操作只支持使用套打模板进行导出!", "00215177000007226", Kingdee.BOS.Resource.SubSystemType.PROD), "", MessageBoxType.Notice);
               return null;
            }

            return base.ExecuteOperation();
        }
    }
}
