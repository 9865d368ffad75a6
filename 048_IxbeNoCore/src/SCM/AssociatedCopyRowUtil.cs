/*
 * Copies one entry row of a bill into a newly created row at a given index, field by field, and
 * can also copy the row's child sub-entry rows. CopyRow finds the copy parameter in the form's
 * operations when none is passed. It then creates the target row, copies the first child entity
 * whose key ends in "_Link", copies each field that FieldCanCopy allows through CopyFieldValue,
 * and copies the other child entities unless only link sub-entities are wanted. A flow-status
 * value found while copying travels through ref parameters shared by every CopyFieldValue call and
 * is written once at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;

namespace IxbeNo.Core.SCM
{
    /// <summary>
    /// Static helpers only; nothing is kept between calls.
    /// </summary>
    public class AssociatedCopyRowUtil
    {
        /// <summary>
        /// Finds the source row by its position in the entity's current data and hands it to the
        /// object-based overload, so srcIndex must be a valid index into that collection. A
        /// parameter resolved here is passed on, so the other overload does not look it up again.
        /// </summary>
        public static bool CopyRow(IBillView billView, string entryEntityKey, int srcIndex,
            int newIndex, bool onlyLinkSubEntity, OperationParmListParameter operationParam = null, bool doUpdateView = true,
            List<string> noCopyFields = null)
        {
            if (operationParam == null)
            {
                operationParam = GetBillEntryAssocateCopyPara(billView, entryEntityKey);
            }
            EntryEntity entity = (EntryEntity)billView.BillBusinessInfo.GetEntity(entryEntityKey);
            DynamicObjectCollection entryDatas = billView.Model.GetEntityDataObject(entity);
            return CopyRow(billView, entryEntityKey, entryDatas[srcIndex], newIndex, onlyLinkSubEntity, operationParam,
                doUpdateView, noCopyFields);
        }

        /// <summary>
        /// Returns false when no row can be read at newIndex after the new row is created, and true
        /// otherwise. srcRowObj is only read, so it can be any row of this entity type.
        /// </summary>
        public static bool CopyRow(IBillView billView, string entryEntityKey, DynamicObject srcRowObj,
            int newIndex, bool onlyLinkSubEntity, OperationParmListParameter operationParam = null, bool doUpdateView = true,
            List<string> noCopyFields = null)
        {
            if (operationParam == null)
            {
                operationParam = GetBillEntryAssocateCopyPara(billView, entryEntityKey);
            }
            EntryEntity entity = (EntryEntity)billView.BillBusinessInfo.GetEntity(entryEntityKey);
            DynamicObjectCollection entryDatas = billView.Model.GetEntityDataObject(entity);
            // The model inserts the row, and the same entryDatas collection is then read at
            // newIndex to get it; the check below stops the copy if no row is there.
            billView.Model.CreateNewEntryRow(entity, newIndex);
            if (newIndex >= entryDatas.Count) { return false; }
            var curRowObj = entryDatas[newIndex];
            List<Field> copyFields = new List<Field>();
            // noCopyFields is matched against field keys; null or empty makes every field of the
            // entity a candidate.
            if (noCopyFields != null && noCopyFields.Count > 0)
            {
                copyFields.AddRange(entity.Fields.Where(p => !noCopyFields.Contains(p.Key)));
            }
            else
            {
                copyFields.AddRange(entity.Fields);
            }
            // Sorting by Tabindex writes the values in the form's tab order, so the model's value
            // changes happen in that order.
            copyFields.Sort((x, y) =>
            {
                return x.Tabindex.CompareTo(y.Tabindex);
            });
            // The key field name is passed to FieldCanCopy so the new row keeps its own primary
            // key.
            string pkFieldName = entity.EntryPkFieldName;

            #region 特殊处理
            // CopyFieldValue fills these three values when it meets the flow-status field, and
            // they are applied after all copying; iFlowRow of -1 means no such field was met.
            string sFlowFieldKey = "";
            string sFlowFieldValue = "";
            int iFlowRow = -1;

            // 分录的关联下级,Bar系列单据没有分录的关联下级，但是需要处理
            if (entity != null && entity.ChildEntitys.Count > 0)
            {
                // Only the first child entity whose key ends in "_Link" is copied here, before the
                // row's own fields; the break stops at it.
                foreach (var s in entity.ChildEntitys)
                {
                    // Bar系列单据分录关联下级
                    if (s.Key.EndsWith("_Link"))
                    {
                        CopySubEntryEntityRowData(billView, s, noCopyFields, srcRowObj, curRowObj, operationParam, ref sFlowFieldKey, ref sFlowFieldValue, ref iFlowRow);
                        break;
                    }
                }
            }
            #endregion

            foreach (var field in copyFields)
            {
                if (FieldCanCopy(billView, pkFieldName, field, operationParam))
                {
                    CopyFieldValue(billView, field, srcRowObj, curRowObj, newIndex, ref sFlowFieldKey, ref sFlowFieldValue, ref iFlowRow);
                }
            }

            // The new row becomes the current row before the other child entities are copied.
            billView.Model.SetEntryCurrentRowIndex(entryEntityKey, newIndex);

            // 子单据体， 比如整单关联，并且列表关联设置了关联下级
            if (!onlyLinkSubEntity)
            {
                if (entity != null && entity.ChildEntitys.Count > 0)
                {
                    foreach (var s in entity.ChildEntitys)
                    {
                        // Bar系列单据分录关联下级并且不是下级分录
                        if (!s.Key.EndsWith("_Link") && s.ElementType != 60531)
                        {
                            CopySubEntryEntityRowData(billView, s, noCopyFields, srcRowObj, curRowObj, operationParam, ref sFlowFieldKey, ref sFlowFieldValue, ref iFlowRow);
                        }
                    }
                }
            }

            #region 收料通知单 分录完成情况 值设置
            // Written after all fields and child rows, so no later copy step changes it; if
            // several flow fields were met, only the last captured one is applied.
            if (!string.IsNullOrEmpty(sFlowFieldKey) && iFlowRow >= 0)
            {
                billView.Model.SetValue(sFlowFieldKey, sFlowFieldValue, iFlowRow);
            }
            #endregion

            // A caller copying many rows can pass false and refresh the view once at the end.
            if (doUpdateView)
            {
                billView.UpdateView(entryEntityKey, newIndex);
            }

            return true;
        }

        /// <summary>
        /// Returns the parameter of the first form operation with id 30001 whose first in-parameter
        /// field key equals entryEntityKey, or null when none matches.
        /// </summary>
        private static OperationParmListParameter GetBillEntryAssocateCopyPara(IBillView billView, string entryEntityKey)
        {
            OperationParmListParameter paraListParam = null;

            // 从元数据中获取
            foreach (var item in billView.BusinessInfo.GetForm().FormOperations)
            {
                if (item.OperationId == 30001)
                {
                    var param = item.Parmeter as OperationParmListParameter;
                    if (param.InParamFieldList != null && param.InParamFieldList.Count > 0 && !string.IsNullOrWhiteSpace(param.InParamFieldList[0].FieldKey) && param.InParamFieldList[0].FieldKey.Equals(entryEntityKey))
                    {
                        paraListParam = param;
                        break;
                    }
                }
            }
            return paraListParam;
        }

        /// <summary>
        /// Reads the source value and writes it to curRowObj. Most branches go through the model's
        /// SetValue by key and rowIndex, so model value events fire; the organization branch and
        /// parts of the multi-select and attachment branches write properties directly. rowIndex is
        /// the position of curRowObj within its own collection.
        /// </summary>
        private static void CopyFieldValue(IBillView billView, Field field, DynamicObject srcRowObj, DynamicObject curRowObj, int rowIndex, 
            ref string sFlowFieldKey, ref string sFlowFieldValue, ref int iFlowRow)
        {
            var srcVal = field.DynamicProperty.GetValueFast(srcRowObj);
            object valToSet = null;
            // Flex group values are deep-copied so the two rows do not share one object, and the
            // companion "_Id" property is copied straight across.
            if (field is RelatedFlexGroupField)
            {
                valToSet = Kingdee.BOS.Util.ObjectUtils.CreateCopy(srcVal);
                var idPropName = field.PropertyName + "_Id";
                curRowObj[idPropName] = srcRowObj[idPropName];
            }
            else
            {
                valToSet = srcVal;
            }

            // For multi-select base data, each cell in a copy of the source collection gets its
            // primary key set back to the default, is marked dirty and is added to the target
            // collection. Cells already in the target are not removed.
            if (field is MulBaseDataField)
            {
                // 多选基础资料,需要克隆单元格来复制
                var fieldProp = (field as MulBaseDataField);
                var srcCellValues = (DynamicObjectCollection)fieldProp.RefEntityDynamicProperty.GetValueFast(srcRowObj);
                DynamicObjectCollection newCellValues = Kingdee.BOS.Util.ObjectUtils.CreateCopy(srcCellValues) as DynamicObjectCollection;
                var tarCellValues = (DynamicObjectCollection)fieldProp.RefEntityDynamicProperty.GetValueFast(curRowObj);
                for (int i = 0; i < srcCellValues.Count; i++)
                {
                    DynamicObject newValObj = newCellValues[i];
                    DynamicObject newValSrcObj = newCellValues[i];
                    var props = fieldProp.RefEntityDynamicObjectType.Properties;
                    foreach (var property in props)
                    {
                        // 多选基础资料的单元格属性，Id类型已经被设置过了
                        // 如果是主键，设置默认值是为了保证设置Id的操作不受影响，因为new的DynamicObject有默认值
                        if (fieldProp.RefEntityDynamicObjectType.PrimaryKey.Name == property.Name)
                        {
                            property.SetValue(newValObj, property.DefaultValue);
                        }
                        else
                        {
                            // 其他属性取原来的值即可
                            object value = property.GetValueFast(newValSrcObj);
                            property.SetValue(newValObj, value);
                        }
                    }
                    newValObj.DataEntityState.SetDirty(true);
                    tarCellValues.Add(newValObj);
                }
            }
            else if (field is MulAssistantField)
            {
                // 多选辅助资料
                var fieldProp = (field as MulAssistantField);
                // Same steps as the multi-select base data branch, applied to multi-select
                // assistant data.
                var srcCellValues = (DynamicObjectCollection)fieldProp.RefEntityDynamicProperty.GetValueFast(srcRowObj);
                DynamicObjectCollection newCellValues = Kingdee.BOS.Util.ObjectUtils.CreateCopy(srcCellValues) as DynamicObjectCollection;
                var tarCellValues = (DynamicObjectCollection)fieldProp.RefEntityDynamicProperty.GetValueFast(curRowObj);
                for (int i = 0; i < srcCellValues.Count; i++)
                {
                    DynamicObject newValObj = newCellValues[i];
                    DynamicObject newValSrcObj = newCellValues[i];
                    var props = fieldProp.RefEntityDynamicObjectType.Properties;
                    foreach (var property in props)
                    {
                        // 多选辅助资料的单元格属性，Id类型已经被设置过了
                        // 如果是主键，设置默认值是为了保证设置Id的操作不受影响，因为new的DynamicObject有默认值
                        if (fieldProp.RefEntityDynamicObjectType.PrimaryKey.Name == property.Name)
                        {
                            property.SetValue(newValObj, property.DefaultValue);
                        }
                        else
                        {
                            // 其他属性取原来的值即可
                            object value = property.GetValueFast(newValSrcObj);
                            property.SetValue(newValObj, value);
                        }
                    }
                    newValObj.DataEntityState.SetDirty(true);
                    tarCellValues.Add(newValObj);
                }
            }
            else if (field is LotField)
            {
                // 批次号
                if (((LotField)field).InputModel == LotField.Enum_InputModel.LotNumber)
                {
                    // Id
                    billView.Model.SetValue(field, curRowObj, field.DynamicProperty.GetValue(srcRowObj));
                }
                else
                {
                    // Text
                    var val = ((LotField)field).TextDynamicProperty.GetValueFast(srcRowObj);
                    // In text input mode the lot's text property is copied instead of its
                    // referenced value.
                    billView.Model.SetValue(field, curRowObj, val);
                }
            }
            else if (field is BaseDataField)
            {
                // Organization fields bypass the model: the object and its reference ID are set
                // directly on the row, and the method returns, so no SetValue event fires for
                // them.
                if (field is OrgField || (field as BaseDataField).LookUpObjectID == "ORG_Organizations")
                {
                    // 受控基础资料必须先设置ID，再设置NUMBER,否则数据会丢失，因为界面上的保存会同步Id与Number的基础资料集合
                    field.DynamicProperty.SetValue(curRowObj, valToSet);
                    var fieldRefID = (field as BaseDataField).RefIDDynamicProperty.GetValueFast(srcRowObj);
                    (field as BaseDataField).RefIDDynamicProperty.SetValue(curRowObj, fieldRefID);
                    return;
                }

                // Other base data fields are set through the model by the referenced object's
                // "Id", or cleared with null when the source has no value.
                if (valToSet == null)
                {
                    billView.Model.SetValue(field.Key, null, rowIndex);
                }
                else
                {
                    // 设置基础资料属性与引用ID
                    billView.Model.SetValue(field.Key, ((DynamicObject)valToSet)["Id"], rowIndex);
                    // 收料通知单中的流程状态字段，复制时特殊处理
                    if (field.FieldType == 167 && field.ElementType == 56)
                    {
                        // Saves the field key, the Id as a string and rowIndex for CopyRow to
                        // apply at the end; a later match overwrites an earlier one.
                        sFlowFieldKey = field.Key;
                        sFlowFieldValue = Convert.ToString(((DynamicObject)valToSet)["Id"]);
                        iFlowRow = rowIndex;
                    }
                }
            }
            else if (field is AttachmentField)
            {
                var subField = (AttachmentField)field;
                var sourceFiles = subField.FileInfosRefProperty.GetValueFast(srcRowObj) as DynamicObjectCollection;
                // With no source files, the field takes the plain SetValue path and the branch
                // ends.
                if (sourceFiles is null || sourceFiles.Count == 0)
                {
                    // 没有任何附件，则借用引用通用赋值
                    billView.Model.SetValue(field.Key, valToSet, rowIndex);
                    return;
                }

                // The source file objects are added to the target's file collection as the same
                // instances, and the SetValue call after the loop raises the assignment for the
                // new row.
                var tarFiles = subField.FileInfosRefProperty.GetValueFast(curRowObj) as DynamicObjectCollection;
                if (tarFiles != null)
                {
                    foreach (DynamicObject sourceFile in sourceFiles)
                    {
                        // 赋值一样走界面赋值模型，还是无法正确赋值，显示正确但后台值丢失
                        // 因此直接调用新建赋值
                        tarFiles.Add(sourceFile);
                    }
                }

                // 附件字段的赋值是以新增行的 DataRow为准的，需调用该方法发出赋值事件，单据体附件字段才可更新
                billView.Model.SetValue(field.Key, valToSet, rowIndex);
            }
            else
            {
                // All remaining field kinds are set through the model.
                billView.Model.SetValue(field.Key, valToSet, rowIndex);
            }
        }

        /// <summary>
        /// 赋值下级单据体的指定字段
        /// </summary>
        /// <param name="billView"></param>
        /// <param name="subEntity"></param>
        /// <param name="noCopyFields"></param>
        /// <param name="parentOldObj"></param>
        /// <param name="parentNewObj"></param>
        /// <param name="operationParam"></param>
        private static void CopySubEntryEntityRowData(IBillView billView, SubEntryEntity subEntity, List<string> noCopyFields, 
            DynamicObject parentOldObj, DynamicObject parentNewObj, OperationParmListParameter operationParam, ref string sFlowFieldKey, ref string sFlowFieldValue, ref int iFlowRow)
        {
            // Clears the new parent's child rows first, so repeated copies do not pile up. Each
            // source child row becomes a new object of the child type, keeps its Seq when the
            // entity has a sequence field and a Seq property, and has its fields filtered and
            // sorted as in CopyRow. Its own index i is passed as rowIndex.
            DynamicObjectCollection entryDatas = (DynamicObjectCollection)subEntity.DynamicProperty.GetValueFast(parentOldObj);
            DynamicObjectCollection newEnties = (DynamicObjectCollection)subEntity.DynamicProperty.GetValueFast(parentNewObj);
            newEnties.Clear();
            if (entryDatas != null && entryDatas.Count > 0)
            {
                for (int i = 0; i < entryDatas.Count; i++)
                {
                    var srcRow = entryDatas[i];
                    var newRow = new DynamicObject(subEntity.DynamicObjectType);
                    newEnties.Add(newRow);
                    if (!Kingdee.BOS.Util.StringUtils.IsEmpty(subEntity.SeqFieldKey))
                    {
                        subEntity.DynamicObjectType.Properties.TryGetValue("Seq", out DynamicProperty prop);
                        if (prop != null)
                        {
                            newRow["Seq"] = srcRow["Seq"];
                        }
                    }
                    List<Field> copyFields = new List<Field>();
                    if (noCopyFields != null && noCopyFields.Count > 0)
                    {
                        copyFields.AddRange(subEntity.Fields.Where(p => !noCopyFields.Contains(p.Key)));
                    }
                    else
                    {
                        copyFields.AddRange(subEntity.Fields);
                    }
                    copyFields.Sort((x, y) => x.Tabindex.CompareTo(y.Tabindex));
                    string pkFieldName = subEntity.EntryPkFieldName;
                    foreach (var field in copyFields)
                    {
                        if (FieldCanCopy(billView, pkFieldName, field, operationParam))
                        {
                            CopyFieldValue(billView, field, srcRow, newRow, i, ref sFlowFieldKey, ref sFlowFieldValue, ref iFlowRow);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Excludes fields with no dynamic property or field name and the key field, then applies
        /// copy control and the bill-status rule.
        /// </summary>
        private static bool FieldCanCopy(IBillView billView, string pkFieldName, Field field, OperationParmListParameter operationParam)
        {
            if (field.DynamicProperty == null)
            {
                return false;
            }
            if (string.IsNullOrWhiteSpace(field.FieldName))
            {
                return false;
            }
            if (field.FieldName.EqualsIgnoreCase(pkFieldName))
            {
                return false;
            }

            bool invokeCrossOrgCopy = false;
            if (operationParam != null && operationParam.InParamFieldList != null && operationParam.InParamFieldList.Count > 0)
            {
                // Index 0 holds the entry key matched in GetBillEntryAssocateCopyPara, so the
                // search starts at 1. With a list of [entry, FA, FB], fields FA and FB pass the
                // copy-control check even when copy control forbids them.
                for (int i = 1; i < operationParam.InParamFieldList.Count(); i++)
                {
                    ParmValue item = operationParam.InParamFieldList[i];
                    if (field.Key == item.FieldKey)
                    {
                        invokeCrossOrgCopy = true;
                        break;
                    }
                }
            }

            // 不允许复制控制
            if (!field.IsCopyControl() && !invokeCrossOrgCopy)
            {
                return false;
            }

            // 处理入库单特殊产生的紧急放行
            if (field.Key == "FEmergencyRelease" && billView.BusinessInfo.GetForm().Id == "PUR_ReceiveBill")
            {

            }
            else
            {
                // 红蓝字单据 忽略掉 单据状态字段
                if (field is BillStatusField && !(field is RedBlueField))
                {
                    // Bill status fields are not copied unless they are red/blue fields;
                    // FEmergencyRelease on the PUR_ReceiveBill form skips this test and is copied.
                    return false;
                }
            }

            return true;
        }
  

    }
}
