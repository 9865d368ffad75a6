/*
 * Groups four values for one collection property: the parent DynamicObject, the DTO collection
 * property, the source rows as an untyped IList and the set of field names to update. All four
 * come from the constructor and can be replaced through setters, and no value is checked.
 */
using Kingdee.BOS.DataEntity.Metadata.Service;
using System.Collections;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Business.Bill.OperationService
{
    internal class EntityPropertyMapInfo
    {
        private DynamicObject _parentObject;
        private DTOCollectionProperty _prop;
        private IList _sourceRows;
        private HashSet<string> _needUpDateFields;
        /// <summary>
        /// The rows list and field set are stored by reference, so later changes the caller makes
        /// to them are seen here.
        /// </summary>
        public EntityPropertyMapInfo(DynamicObject paraentObj, DTOCollectionProperty prop, IList rows, HashSet<string> needUpDateFields)
        {
            this._parentObject = paraentObj;
            this._prop = prop;
            this._sourceRows = rows;
            this._needUpDateFields = needUpDateFields;
        }

        public DynamicObject ParentObject
        {
            get { return _parentObject; }
            set { _parentObject = value; }
        }

        public DTOCollectionProperty Prop
        {
            get { return _prop; }
            set { _prop = value; }
        }

        public IList SourceRows
        {
            get { return _sourceRows; }
            set { _sourceRows = value; }
        }

        public HashSet<string> NeedUpDateFields
        {
            get { return _needUpDateFields; }
            set { _needUpDateFields = value; }
        }
    }
}
