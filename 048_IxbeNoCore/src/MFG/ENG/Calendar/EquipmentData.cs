/*
 * Calendar tree view for an equipment node whose parent is a resource node. A DynamicObject
 * converts implicitly into an EquipmentData that wraps it. ToTreeNodeObject builds the node id
 * from the equipment type and Id, and the parent id from the resource type and Parent.Id. The node
 * text is the Number and the Name.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;
using System;
using static IxbeNo.Core.MFG.ENG.ParamOption.DiffCalendarOption;
using static IxbeNo.Core.MFG.EnumConst.Enums;


namespace IxbeNo.Core.MFG.ENG.Calendar
{

    [Serializable]
    public class EquipmentData : AbstractBaseDataView
    {
        public EquipmentData(DynamicObject dataEntity) : base(dataEntity) { }

        public static implicit operator EquipmentData(DynamicObject dataEntity)
        {
            return new EquipmentData(dataEntity);
        }

        internal override TreeNode ToTreeNodeObject()
        {
            TreeNode node = new TreeNode();
            node.id = new NodeInfo(Enu_CalendarOwnerLayerType.KdEquipment, this.Id).FullNodeId;
            node.parentid = new NodeInfo(this.ParentNodeType, this.Parent.Id).FullNodeId;
            // Example: Number EQ01 and Name Press give the text "EQ01 - Press".
            node.text = string.Format("{0} - {1}", this.Number, this.Name);
            return node;
        }

        public override Enu_CalendarOwnerLayerType ParentNodeType
        {
            get { return Enu_CalendarOwnerLayerType.KdResource; }
        }

        public override Enu_CalendarOwnerLayerType NodeType
        {
            get { return Enu_CalendarOwnerLayerType.KdEquipment; }
        }
    }
}
