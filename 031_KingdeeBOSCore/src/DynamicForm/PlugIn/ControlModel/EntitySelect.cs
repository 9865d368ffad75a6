/*
 * Server-side wrapper for an entity selection control. Each method writes one named property for
 * this control's appearance into FormState and keeps nothing on the object, so the class never
 * reads a value back.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Report.PlugIn.Args;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
    public class EntitySelect : Control
    {

        /// <summary>
        ///  设置实体
        /// </summary>
        /// <param name="entities">实体标识列表，如
        /// [{"EntityId":"PUR_RequisitionOrder","NumberField":"BillNo","NameField":"textmapname"}]
        /// </param>
        public void SetEntities(JSONArray entities)
        {
            // The array is stored under setEntities exactly as passed, with one object per entity
            // in the shape the parameter doc shows.
            FormState.SetControlProperty(this.ControlAppearance, "setEntities", entities);
        }

        /// <summary>
        ///  设置禁止选择
        /// </summary>
        /// <param name="disable"></param>
        public void SetDisable(bool disable)
        {
            // Reuses the shared FS_DISABLED property key rather than a literal string.
            FormState.SetControlProperty(this.ControlAppearance, FS_DISABLED, disable);
        }

        /// <summary>
        ///  设置事件
        /// </summary>
        public void SetListeners(JSONArray listeners)
        {
            FormState.SetControlProperty(this.ControlAppearance, "Listeners", listeners);
        }

        /// <summary>
        /// 设置并互斥校验的选择项
        /// </summary>
        /// <param name="entities"></param>
        public void SetSelectEntities(string entities)
        {
            // A single plain string is stored under setSelectEntities; this class neither parses
            // nor checks it.
            FormState.SetControlProperty(this.ControlAppearance, "setSelectEntities", entities);
        }

        /// <summary>
        /// 设置不与现在互斥的实体
        /// </summary>
        /// <param name="val"></param>
        public void SetNoMultexEntities(string val)
        {
            // The property key is ExceptMutualEntities, which is not the same as the method name.
            FormState.SetControlProperty(this.ControlAppearance, "ExceptMutualEntities", val);
        }

    }
}
