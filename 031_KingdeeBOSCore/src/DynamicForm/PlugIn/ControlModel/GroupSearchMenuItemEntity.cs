/*
 * Tree node used by the group search menu panel. Its constructor turns on IsShowSplit and
 * IsCustomIcon and sets a default Forecolor, which object initializers may override.
 */
using Kingdee.BOS.Core.Metadata;
using System;


namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
    [Serializable]
    public class GroupSearchMenuItemEntity : TreeNode
    {

        public bool IsShowSplit { get; set; }

        public double ContainerHeight { get; set; }

        public double ContainerWidth { get; set; }


        public GroupSearchMenuItemEntity()
            : base()
        {
            this.IsShowSplit = true;
            this.IsCustomIcon = true;
            this.Forecolor = "#FF000000";
        
        }


    }

}
