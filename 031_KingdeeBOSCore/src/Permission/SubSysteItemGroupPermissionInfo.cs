
/*
 * Carries one subsystem item-group permission entry: its id, value, caption, sequence and
 * permission action type.
 */
namespace Kingdee.BOS.Core.Permission
{
    public class SubSysteItemGroupPermissionInfo
    {
        public string Id { get; set; }

        public string Value
        {
            get;
            set;
        }

        public string Caption
        {
            get;
            set;
        }

        /// <summary>
        /// The sequence is held as text, not as a number.
        /// </summary>
        public string Seq { get; set; }

        public PermissionActionType PermissionActionType { get; set; }
    }
}
