/*
 * Obsolete element that groups a subsystem id with two collections, conversion bills and
 * conversion paths, exposed as collection properties for the data entity layer. Both collections
 * are created once in the constructor and have no setters, so callers add to and remove from them
 * rather than replacing them.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.ObjectModel;

namespace Kingdee.BOS.Core.Metadata.ConvertElement
{
    [Serializable, DataEntityType]
    [Obsolete("此类作废")]
    public class ConvertFlowElement : Element
    {
        private string _subSystemID;

        private System.Collections.ObjectModel.Collection<ConvertBillElement> _bills;

        private System.Collections.ObjectModel.Collection<ConvertPathElement> _paths;

        [SimpleProperty]
        public string SubSystemID
        {
            get
            {
                return this._subSystemID;
            }
            set
            {
                this._subSystemID = value;
            }
        }

        [CollectionProperty]
        public System.Collections.ObjectModel.Collection<ConvertBillElement> Bills => this._bills;

        [CollectionProperty]
        public Collection<ConvertPathElement> Paths => this._paths;

        public ConvertFlowElement()
        {
            this._bills = new System.Collections.ObjectModel.Collection<ConvertBillElement>();
            this._paths = new Collection<ConvertPathElement>();
        }
    }
}
