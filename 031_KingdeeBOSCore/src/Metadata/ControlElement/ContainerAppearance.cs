using Kingdee.BOS.JSON;
using System;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    /// <summary>
    /// 容器
    /// </summary>
    [Serializable]
    public class ContainerAppearance : ControlAppearance
    {
        ///<summary>
        /// Initializes a new instance of the <see cref="ContainerAppearance"/> class.
        /// </summary>
        public ContainerAppearance()
        {
        }
        ///<summary>
        /// Initializes a new instance of the <see cref="ContainerAppearance"/> class.
        /// </summary>
        /// <param name="key">
        /// The key.
        /// </param>
        public ContainerAppearance(string key)
            : base(key)
        {
        }
        /// <summary>
        /// Renders as a panel that lays out its children with kdlayout.
        /// </summary>
        public override JSONObject CreateControl()
        {
            JSONObject controlJSON = base.CreateControl();
            controlJSON.Put("xtype", "panel");
            controlJSON.Put("layout", "kdlayout");

            return controlJSON;
        }

        /// <summary>
        /// Only the title is locale-dependent for a container. This throws if Caption is null.
        /// </summary>
        public override Kingdee.BOS.JSON.JSONObject GetLanguageValue()
        {
            Kingdee.BOS.JSON.JSONObject controlJSON = new Kingdee.BOS.JSON.JSONObject();
            controlJSON["title"] = base.Caption.ToString();
            return controlJSON;
        }


        /// <summary>
        /// 是否被锁定（容器无需填写）
        /// </summary>
        [SimpleProperty]
        public override int Locked
        { get => 0; set => base.Locked = value; }

        /// <summary>
        /// 向导容器
        /// </summary>
        [SimpleProperty]
        public virtual bool IsWizardContainer { get; set; }

        /// <summary>
        /// Containers are never locked, whatever the operation status. This matches Locked always
        /// reading 0.
        /// </summary>
        public override bool IsLocked(OperationStatus operationStatus)
        {
            return false;
        }
    }

}
