/*
 * Loads one bill and copies its data into the nested response DTO of a web operation service.
 * Execute picks the primary key: a non-empty request Id wins, and otherwise the key is looked up
 * by bill number and creating organisation. It then loads the bill into the model, builds
 * Result.Result on the response, and hands it to MapComplexProperty. MapComplexProperty walks the
 * DTO type's properties recursively, matches each complex property to a bill element through
 * GetElement, and branches on the element kind. Row indexes are passed down so that model lookups
 * read the same entry row as the data object being mapped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.DataEntity.Metadata.Service;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.OperationWebService;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Business.Bill.OperationService
{
    public class GetData : OperationWebServiceBase
    {
        public override void Execute()
        {
            // The request DTO type must define Number; billNo is used both for the lookup and in
            // the not-found message.
            DTOProperty numberProperty = ServiceContext.ServiceModel.RequestDTOType["Number"];
            var billNo = numberProperty.GetValue(ServiceContext.RequestDTO) as string;

            //如果提供了FId优先使用id否则使用编码查询
            DTOProperty orgProperty = ServiceContext.ServiceModel.RequestDTOType["CreateOrgId"];
            // CreateOrgId falls back to 0 when the request value cannot be read as an int.
            int CreateOrgId = ObjectUtils.Object2Int(orgProperty.GetValue(ServiceContext.RequestDTO), 0);
            object id = null;
            // Id is optional in the request DTO type, so its presence is checked before indexing
            // it.
            if (ServiceContext.ServiceModel.RequestDTOType.Properties.Where(p => p.Name == "Id").Count() > 0)
            {
                DTOProperty idProperty = ServiceContext.ServiceModel.RequestDTOType["Id"];
                id = idProperty.GetValue(ServiceContext.RequestDTO);
            }
            // A null id and an empty string both give length 0, so either one falls back to the
            // number-and-organisation lookup.
            if (ObjectUtils.Object2String(id).Length == 0)
            {
                id = OperationUtil.GetPkByNumber(Model.Context, BillBusinessInfo, billNo, CreateOrgId);
            }
            else
            {
                // For non-string keys the request id is converted, so "1001" becomes 1001L; a
                // value that is not numeric makes Convert.ToInt64 throw.
                if (((IBillModel)Model).BillBusinessInfo.GetForm().PkFieldType != EnumPkFieldType.STRING)
                {
                    id = Convert.ToInt64(id);
                }
            }
            // Only the number lookup can leave id null here, because a supplied Id is non-empty at
            // this point.
            if (id != null)
            {
                ((IBillModel)Model).Load(id);

                // dynamic is used because the response DTO properties are defined at runtime by
                // the service model.
                dynamic resultDto = ServiceContext.ResponseDTO;
                dynamic number_resultDto = ServiceContext.ServiceModel.ResponseDTOType["Result"] as DTOComplexProperty;
                resultDto.Result = number_resultDto.Type.NewInstance();
                // The response shape is ResponseDTO.Result.Result; the outer object is created
                // from the Result property's type and the inner one from that type's own Result
                // property.
                var resultType = number_resultDto.Type["Result"].Type;
                resultDto.Result.Result = resultType.NewInstance();

                // Mapping starts from the bill header data object with row index 0.
                this.MapComplexProperty(resultType, resultDto.Result.Result, Model.DataObject, 0);
            }
            else
            {
                // The message is built from the service name and the requested bill number.
                throw new KDException("###", string.Format(ResManager.LoadKDString("执行服务{0}时，未发现编码为 {1}的数据。", "002012030013738", SubSystemType.BOS), ServiceContext.ServiceModel.Name, billNo));
            }
        }

        /// <summary>
        /// Creates a List&lt;&gt; on the parent for the collection property, then builds one item
        /// per source row. Each row is mapped with its own index so that base data and flex lookups
        /// on the model hit that row; an empty source list gives an empty list.
        /// </summary>
        private void MapCollectionProperty(object parentObject, DTOCollectionProperty prop, IList sourceRows)
        {
            //初始化
            prop.InitializeValue(parentObject, typeof(List<>));
            IList targetRows = prop.GetValue(parentObject) as IList;

            for (int rowIndex = 0; rowIndex < sourceRows.Count; rowIndex++)
            {
                DynamicObject row = (DynamicObject)sourceRows[rowIndex];
                object dto_Row = prop.ItemType.NewInstance();

                this.MapComplexProperty(prop.ItemType, dto_Row, row, rowIndex);

                targetRows.Add(dto_Row);
            }
        }

        /// <summary>
        /// 映射复杂DTO类型
        /// </summary>
        /// <param name="dTOType"></param>
        /// <param name="targetObj"></param>
        /// <param name="sourceObj"></param>
        /// <param name="rowIndex"></param>
        private void MapComplexProperty(DTOType dTOType, object targetObj, DynamicObject sourceObj, int rowIndex)
        {
            // Complex properties are matched to bill elements and handled by kind below; simple
            // ones go to MapSimpleProperty.
            foreach (var prop in dTOType.Properties)
            {
                if (prop is DTOComplexProperty)
                {
                    Element element = this.GetElement(prop);
                    // An entity paired with a collection DTO is an entry; its rows are read from
                    // the source object and mapped as list items.
                    if (element is Entity && prop is DTOCollectionProperty)
                    {
                        //集合类型的处理
                        EntryEntity entryEntity = element as EntryEntity;
                        MapCollectionProperty(targetObj, prop as DTOCollectionProperty, entryEntity.DynamicProperty.GetValueFast(sourceObj) as IList);
                        continue;
                    }

                    // Collection properties that are not entries, such as multi-select base data,
                    // get an initialized list to fill; other complex properties get a fresh DTO
                    // instance.
                    DTOType dtoType = (prop as DTOComplexProperty).Type;
                    object complexObject;
                    if (prop is DTOCollectionProperty)
                    {
                        (prop as DTOCollectionProperty).InitializeValue(targetObj, typeof(List<>));
                        complexObject = prop.GetValue(targetObj) as IList;
                    }
                    else
                    {
                        complexObject = dtoType.NewInstance();
                    }

                    if (element is SubHeadEntity)
                    {
                        // A sub-head has a single data object, taken at index 0 and mapped
                        // recursively into the new instance.
                        DynamicObject subHead = Model.GetEntityDataObject(element as Entity, 0);
                        this.MapComplexProperty(dtoType, complexObject, subHead, 0);
                    }
                    else if (element is RelatedFlexGroupField)
                    {
                        RelatedFlexGroupField flexField = element as RelatedFlexGroupField;
                        DynamicObject flexRow = Model.GetValue(flexField.Key, rowIndex) as DynamicObject;

                        // With no flex row, continue skips the assignment at the end of the loop,
                        // so the property stays unset.
                        if (ObjectUtils.IsNullOrEmpty(flexRow)) continue;

                        //遍历辅助属性所有属性, 进行赋值
                        List<Field> flexFields = flexField.RelateFlexBusinessInfo.GetFieldList();
                        foreach (Field field in flexFields)
                        {
                            // DTO keys for flex sub-fields combine both keys in upper case, e.g.
                            // element "FAuxProp" and field "FF1" give "FAUXPROP__FF1", matched
                            // ignoring case.
                            String key = String.Format("{0}__{1}", element.Key.ToUpperInvariant(), field.Key.ToUpperInvariant());

                            DTOProperty tempProperty = (prop as DTOComplexProperty).Type.Properties
                                .ToArray().SingleOrDefault(p => p.Name.Equals(key, StringComparison.InvariantCultureIgnoreCase));

                            object value = flexRow[field.PropertyName];
                            if (tempProperty == null || ObjectUtils.IsNullOrEmpty(value)) continue;
                            // Base data sub-fields contribute their number rather than the whole
                            // data object; other values are copied as they are.
                            if (field is BaseDataField)
                            {
                                object temp = ((value as DynamicObject)[(field as BaseDataField).NumberProperty.PropertyName]);
                                tempProperty.SetValue(complexObject, temp);
                            }
                            else
                            {
                                tempProperty.SetValue(complexObject, value);
                            }
                        }
                    }
                    else if (element is MulBaseDataField || element is MulAssistantField)
                    {
                        //多选基础资料和多选辅助资料类型的处理
                        BaseDataField bdField = element as BaseDataField;
                        // Each row of the multi-select collection holds its base data object under
                        // the field's property name. That object becomes a list item carrying its
                        // number and display name.
                        IList items = (IList)complexObject;
                        DynamicObjectCollection row = Model.GetValue(bdField, rowIndex) as DynamicObjectCollection;
                        DTOType dtoType_item = (prop as DTOCollectionProperty).ItemType;
                        //  找到数据实体包的属性  后面要赋值
                        DTOProperty dto_baseDataNumber = dtoType_item.Properties.ToArray().SingleOrDefault(p => p.Name.Equals(bdField.SrcFindFieldName, StringComparison.InvariantCultureIgnoreCase));
                        //  如果是存的编码  获取编码的属性  数据包用于赋值
                        DTOProperty dto_nameProperty = dtoType_item.Properties.ToArray().SingleOrDefault(p => p.Name.Equals(bdField.SrcDisplayFieldName, StringComparison.InvariantCultureIgnoreCase));
                        for (int i = 0; i < row.Count; i++)
                        {
                            DynamicObject dtItem = row[i][bdField.PropertyName] as DynamicObject;
                            object itemObj = (prop as DTOCollectionProperty).ItemType.NewInstance();
                            this.SetBaseDataFieldValue(itemObj, bdField, dto_baseDataNumber, dto_nameProperty, dtItem);
                            items.Add(itemObj);
                        }
                    }
                    else if (element is BaseDataField)
                    {
                        // Modifier and creator fields are not filled, but the empty instance
                        // created above is still attached to the target below.
                        if (!(element is ModifyerField) && !(element is CreaterField))
                        {
                            //基础资料类型的处理
                            BaseDataField bdField = element as BaseDataField;
                            object row_pk = Model.GetValue(bdField, rowIndex);
                            // When no base data is selected the property is left unset on the
                            // target.
                            if (row_pk == null)
                            {
                                continue;
                            }
                            DTOProperty dto_baseDataNumber = (prop as DTOComplexProperty).Type.Properties.ToArray().SingleOrDefault(p => p.Name.Equals(bdField.SrcFindFieldName, StringComparison.InvariantCultureIgnoreCase));
                            DTOProperty dto_nameProperty = (prop as DTOComplexProperty).Type.Properties.ToArray().SingleOrDefault(p => p.Name.Equals(bdField.SrcDisplayFieldName, StringComparison.InvariantCultureIgnoreCase));
                            SetBaseDataFieldValue(complexObject, bdField, dto_baseDataNumber, dto_nameProperty, row_pk as DynamicObject);
                        }
                    }
                    else
                    {
                        //普通字段类型的处理
                        Field targetField = element as Field;
                        // A plain field is read from the current source object and written onto
                        // the new complex instance under the same DTO property.
                        object fieldValue = targetField.DynamicProperty.GetValue(sourceObj);
                        if (fieldValue != null)
                        {
                            prop.SetValue(complexObject, targetField.DynamicProperty.GetValue(sourceObj));
                        }
                    }
                    // In the collection case this re-assigns the same list that InitializeValue
                    // put on the target.
                    if (complexObject != null)
                    {
                        prop.SetValue(targetObj, complexObject);
                    }
                }
                else
                {
                    MapSimpleProperty(prop as DTOSimpleProperty, targetObj, sourceObj, rowIndex);
                }
            }
        }

        /// <summary>
        /// 获取DTO属性对应的元素：先查找是否有直接对应，如果没有再假定有多级结构，从多级结构中查找
        /// </summary>
        /// <param name="prop"></param>
        /// <returns></returns>
        private Element GetElement(DTOProperty prop)
        {
            // The full property name is tried first as an element key.
            Element element = BillBusinessInfo.GetElement(prop.Name);
            if (element != null)
            {
                return element;
            }
            // Otherwise the part after the first "__" is used, so "FEntity__FMaterial" looks up
            // "FMaterial"; null is returned when neither key matches.
            int index = prop.Name.IndexOf("__");
            if (index > -1)
            {
                string key = prop.Name.Substring(index + 2);
                element = BillBusinessInfo.GetElement(key);
            }
            return element;
        }

        /// <summary>
        /// 基础资料、辅助资料赋值
        /// </summary>
        /// <param name="targetObj"></param>
        /// <param name="baseDataField"></param>
        /// <param name="propNumber"></param>
        /// <param name="propName"></param>
        /// <param name="srcObj"></param>
        private void SetBaseDataFieldValue(object targetObj, BaseDataField baseDataField, DTOProperty propNumber, DTOProperty propName, DynamicObject srcObj)
        {
            // A null or empty base data object leaves the target untouched.
            if (ObjectUtils.IsNullOrEmpty(srcObj))
                return;

            if (baseDataField.NumberProperty != null)
            {
                // The number is written only when both the field's number property and a matching
                // DTO property exist.
                object numberValue = srcObj[baseDataField.NumberProperty.PropertyName];
                if (numberValue != null && propNumber != null)
                {
                    propNumber.SetValue(targetObj, numberValue);
                }
            }
            if (baseDataField.NameProperty != null)
            {
                object nameValue = srcObj[baseDataField.NameProperty.PropertyName];
                // When number and display name resolve to the same DTO property, the number
                // already written is kept. Names are stored as strings.
                if (nameValue != null && propName != null && propNumber != propName)
                {
                    propName.SetValue(targetObj, nameValue.ToString());
                }
            }
        }

        /// <summary>
        /// 映射简单DTO类型
        /// </summary>
        /// <param name="prop"></param>
        /// <param name="target"></param>
        /// <param name="source"></param>
        /// <param name="rowIndex"></param>
        private void MapSimpleProperty(DTOSimpleProperty prop, object target, DynamicObject source, int rowIndex)
        {
            // Proxy fields and base property fields are never mapped.
            Field field = BillBusinessInfo.GetField(prop.Name);
            if (field is ProxyField)
                return;

            if (field is BasePropertyField)
                return;

            // The key property takes the source object's Id, so in entry rows it gets the row's
            // own Id.
            if (prop is DTOPKProperty)
            {
                prop.SetValue(target, source["Id"]);
                return;
            }

            // DTO properties with no matching field, or a field without a data property, are
            // skipped.
            if (field == null || field.DynamicProperty == null)
                return;

            object fieldValue = field.DynamicProperty.GetValue(source);

            // Multi-language text is written as its string form; other values are set as read.
            if (field is MultiLangTextField)
            {
                prop.SetValue(target, fieldValue.ToString());
            }
            else
            {
                prop.SetValue(target, fieldValue);
            }
        }
    }
}
