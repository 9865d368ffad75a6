/*
 * Reads and writes the value of a multi-select base-data field on a data row for dependency rules.
 * GetValue maps the source entity to its row through RowHandle, reads the field's collection, and
 * wraps it in a LazyCollection that projects each row through the field's DynamicProperty.
 * SetValue takes one of three paths. With IsWirteBack it rebuilds the row's reference collection
 * from such a LazyCollection. Without a model it writes the properties directly, and otherwise it
 * hands the value to the model.
 */
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Data;
using System.Linq;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm;
using Kingdee.BOS;

namespace Kingdee.BOS.Core.DependencyRules.RowModel
{
    internal class MulBDFieldMemberValueHandler : AbstractMemberValueHandler
    {
        private MulBaseDataField baseDataField;

        /// <summary>
        /// When true, SetValue only rebuilds the reference collection and returns before either of
        /// the other paths; false by default.
        /// </summary>
        public bool IsWirteBack { get; set; }

        public MulBDFieldMemberValueHandler(IDynamicFormModel model, MulBaseDataField field, Func<object, object> rowHandle) :
            base(model, field, rowHandle)
        {
            this.baseDataField = field;
        }

        public override object GetValue(object sourceDataEntity)
        {
            DynamicObject entity = RowHandle(sourceDataEntity) as DynamicObject;
            DynamicObjectCollection data;
            if (this.Field.DynamicProperty == null)
            {
                data = this.Field.GetFieldValue(entity) as DynamicObjectCollection;
            }
            else
            {
                data = this.Field.DynamicProperty.GetValue(entity) as DynamicObjectCollection;
            }
            if (data == null)
            {
                // An empty collection of the referenced row type keeps the result non-null when
                // the row holds no value.
                data = new DynamicObjectCollection((this.Field as MulBaseDataField).RefEntityDynamicObjectType, null);
            }
            // The property is captured once here. When DynamicProperty is null, the projection
            // below yields each source row as it is.
            DynamicProperty tmpP = this.Field.DynamicProperty;
            LazyCollection<object, object> result = new LazyCollection<object, object>(data, sources =>
            {
                // The array is sized by one enumeration and filled by a second, so three rows give
                // a three-element array in row order.
                object[] objs = new object[sources.Count<object>()];
                var i = 0;
                foreach (var ee in sources)
                {
                    objs[i] = tmpP == null ? ee : tmpP.GetValueFast((DynamicObject)ee);
                    i++;
                }
                return objs;
            });
            return result;
        }

        public override void SetValue(object dataEntity, int rowIndex, object value)
        {
            BaseFieldDynamicRow br = value as BaseFieldDynamicRow;
            if (br != null)
            {
                value = br.ActiveObject;
            }
            DynamicObject entity = RowHandle(dataEntity) as DynamicObject;
            if (this.IsWirteBack)
            {
                LazyCollection<object, object> tmpValues = value as LazyCollection<object, object>;
                MulBaseDataField mBasedataField = this.Field as MulBaseDataField;
                if (mBasedataField != null)
                {
                    var dts = mBasedataField.RefEntityDynamicProperty.GetValue(entity) as DynamicObjectCollection;
                    // Clearing first means the collection ends with only the incoming items; a
                    // null value, or one that isn't a LazyCollection, leaves it empty.
                    dts.Clear();
                    if (tmpValues != null)
                    {
                        foreach (var tmpEvaValue in tmpValues)
                        {
                            DynamicObject tmpCelValue = tmpEvaValue as DynamicObject;
                            if (tmpCelValue != null)
                            {
                                // Each DynamicObject item becomes a new row, added before its
                                // fields are set: the reference id takes the item's first property
                                // value and the field property holds the item itself. Other items
                                // are skipped, so two objects and one string give two rows.
                                DynamicObject newEntity = new DynamicObject(mBasedataField.RefEntityDynamicObjectType);
                                dts.Add(newEntity);
                                mBasedataField.RefIDDynamicProperty.SetValue(newEntity, tmpCelValue[0]);
                                mBasedataField.DynamicProperty.SetValue(newEntity, tmpCelValue);
                            }
                        }
                    }
                }
                return;
            }

            // Without a model, the field and its reference id are set directly; the id comes from
            // the object's Id property, or is null when the value isn't a DynamicObject.
            if (this.Model == null)
            {
                this.Field.DynamicProperty.SetValue(entity, value);
                var refValue = default(object);
                if (value != null && value is DynamicObject)
                { 
                    refValue = ((DynamicObject)value)["Id"];
                }
                (this.Field as MulBaseDataField).RefIDDynamicProperty.SetValue(entity, refValue);
            }
            else
            {
                DynamicObject tmpDy = value as DynamicObject;
                // An object whose type differs from the field's form type is replaced by its
                // primary key before the model receives it.
                if (tmpDy != null && tmpDy.DynamicObjectType != (this.Field as MulBaseDataField).RefFormDynamicObjectType)
                {
                    value = OrmUtils.GetPrimaryKeyValue(tmpDy as IDataEntityBase, false);
                }

                this.Model.SetValue(this.Field, entity, value);
            }

        }
    }
}
