/*
 * Turns the current data record into rows. Each configured field becomes a row with the field name
 * in itemName and its value as a string in itemValue. trans returns these rows as a
 * DynamicObjectCollection of a two-property type. ToList returns the same pairs as two-element
 * ArrayLists. PWLoopArea passes both results to a TransposedDataHelper.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Loop
{
    public class DataTransposer
    {
        private Field[] _fieldsSet;
        private bool _exceptZero;
        private string col1 = "itemName";
        private string col2 = "itemValue";

        public DataTransposer(Field[] fieldsSet)
        {
            _fieldsSet = fieldsSet;
        }

        public void setExceptZero(bool exceptZero)
        {
            _exceptZero = exceptZero;
        }

        /// <summary>
        /// Reads each field from the current record of ds, in the order of the field array. Values
        /// are turned into text with ToString, so a null field value makes this throw. Example:
        /// fields Qty and Price give two rows, (Qty, "5") and (Price, "2.5").
        /// </summary>
        public DynamicObjectCollection trans(IDataHelper helper, string ds)
        {
            DynamicObjectType ot = BuildDynamicObjectType();
            DynamicObjectCollection objs = new DynamicObjectCollection(ot);

            DynamicObject dyna = null;
            for (int i = 0; i < _fieldsSet.Length; ++i)
            {
                string fieldName = _fieldsSet[i].Name;

                dyna = new DynamicObject(ot);
                dyna[col1] = fieldName;
                dyna[col2] = helper.GetFieldValue(ds, fieldName).ToString();

                objs.Add(dyna);
            }

            return objs;
        }
        /// <summary>
        /// Gives the same name and value pairs as trans, each one an ArrayList of two strings.
        /// </summary>
        public IList ToList(IDataHelper helper, string ds)
        {
            IList list = new ArrayList();  //结果集初始化
            for (int i = 0; i < _fieldsSet.Length; ++i)
            {
                ArrayList arr = new ArrayList();

                string fieldName = _fieldsSet[i].Name;
                arr.Add(fieldName);
                arr.Add(helper.GetFieldValue(ds, fieldName).ToString());

                list.Add(arr);
            }
            return list;
        }
        /// <summary>
        /// Builds a new type on each call, with two object-typed properties whose aliases match
        /// their names.
        /// </summary>
        private DynamicObjectType BuildDynamicObjectType()
        {
            DynamicObjectType ot = new DynamicObjectType("objType");

            if (!ot.Properties.Contains(col1))
            {
                SimplePropertyAttribute sa1 = new SimplePropertyAttribute();
                sa1.Alias = col1;
                ot.RegisterSimpleProperty(col1, typeof(object),  null, false, sa1);
            }
            if (!ot.Properties.Contains(col2))
            {
                SimplePropertyAttribute sa2 = new SimplePropertyAttribute();
                sa2.Alias = col2;
                ot.RegisterSimpleProperty(col2, typeof(object), null, false, sa2);
            }
            return ot;
        }
    }

}
