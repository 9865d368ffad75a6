/*
 * Lets one field hold several assistant-data references, stored as a child collection of the
 * owning row instead of a single reference. RegisterDynamicProperty builds the child type and
 * registers it on the row type as RefEntityDynamicProperty. Until it runs, SetFieldValue does
 * nothing and GetFieldValue returns null. SetFieldValue turns a comma list, a collection, a single
 * object or an object array into ids, loads the referenced records in input order and rewrites the
 * child rows in place. Check warns at design time when TableName is blank.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.DataEntity.Metadata.Service;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Xml.Serialization;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
	[Serializable]
	public class MulAssistantField : AssistantField
	{
		public MulAssistantField()
			: this(Constants.EmptyString)
		{

		}

		private int _funControl = 62543;
		public MulAssistantField(string key)
			: base(key)
		{
			this.ElementType = 31;
		}

		[SimpleProperty]
		[DefaultValue(62543)]
		public override int FunControl
		{
			get { return this._funControl; }
			set
			{
				// Each assignment passes through FilterFunControl and then MustIncludeFunControl,
				// so the stored value can differ from the one assigned; the initial 62543 matches
				// DefaultFunControl.
				this._funControl = this.FilterFunControl(value);
				this._funControl = this.MustIncludeFunControl(this._funControl);
			}
		}

		protected override int DefaultFunControl
		{
			get
			{
				return 62543;
			}
		}

		/// <summary>
		/// 注册DTO类型
		/// </summary>
		/// <param name="dt"></param>
		protected internal override void RegisterDTOProperty(DTOType dt)
		{
			if (LookUpObject == null) return;
			// The DTO exposes the field as a collection of the referenced DTO type; nothing is
			// registered without a lookup object.
			dt.RegisterProperty(new DTOCollectionProperty { Name = Key, Type = RefDTOType });
		}

		/// <summary>
		/// F7结果集包括被影响的字段
		/// </summary>
		/// <param name="selectedItems"></param>
		public override void AddNoteSelectedItem(List<SelectorItemInfo> selectedItems)
		{
			selectedItems.Exists(p => p.Key.Equals(Key, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// When this is empty, RegisterDynamicProperty marks the child collection DbIgnore and
		/// Check adds a warning.
		/// </summary>
		[SimpleProperty]
		[DefaultValue(Constants.EmptyString)]
		public override string TableName
		{
			get
			{
				return _tableName;

			}
			set
			{
				_tableName = value;
			}
		}

		/// <summary>
		/// 多辅助资料不需要表和字段注册
		/// </summary>
		/// <param name="queryInfo"></param>
		/// <param name="entityTable"></param>
		/// <returns></returns>
		internal override List<SelectField> GetSelectFields(QueryInfo queryInfo, EntityTable entityTable)
		{
			// Returns an empty list, so this field adds no columns to the query's select list.
			return new List<SelectField>();
		}

		public DynamicObjectType RefEntityDynamicObjectType
		{
			get;
			set;
		}

		/// <summary>
		/// Set by RegisterDynamicProperty together with RefEntityDynamicObjectType; while it is
		/// null, SetFieldValue does nothing and GetFieldValue returns null.
		/// </summary>
		public DynamicProperty RefEntityDynamicProperty
		{
			get;
			set;
		}

		/// <summary>
		/// 动态属性注册
		/// </summary>
		/// <param name="dt"></param>
		protected internal override void RegisterDynamicProperty(DynamicObjectType dt)
		{
			if (LookUpObject == null) return;
			String entityCode = this.PropertyName;
			DataEntityTypeFlag dataEntityflag = DataEntityTypeFlag.None;
			// The child type is named after PropertyName, aliased to TableName, and given its own
			// PkId key of the entity's key type.
			RefEntityDynamicObjectType = new DynamicObjectType(entityCode, null, null, dataEntityflag,
				new DataEntityTypeAttribute()
				{
					Alias = this.TableName
				});
			string pkPropertyName = "PkId";
			RefEntityDynamicObjectType.RegisterSimpleProperty(pkPropertyName, Entity.PkFieldType,
							null, false, new SimplePropertyAttribute(true) { Alias = "F" + pkPropertyName });
			// Base registration targets the child type, not dt, so the inherited DynamicProperty
			// and RefIDDynamicProperty that SetFieldValue writes live on each child row.
			base.RegisterDynamicProperty(RefEntityDynamicObjectType);
			//分录属性
			if (string.IsNullOrWhiteSpace(this.TableName))
			{
				// A blank TableName registers the collection with DbIgnoreAttribute; otherwise it
				// is registered without it.
				RefEntityDynamicProperty = dt.RegisterCollectionProperty(this.PropertyName, RefEntityDynamicObjectType, null, new DbIgnoreAttribute());
			}
			else
			{
				RefEntityDynamicProperty = dt.RegisterCollectionProperty(this.PropertyName, RefEntityDynamicObjectType, null);
			}
		}

		public string GetTableName(DynamicObjectType dt)
		{
			object[] types = dt.GetCustomAttributes(typeof(DataEntityTypeAttribute), true);
			if (types != null && types.Length > 0)
			{
				string tableName = ((DataEntityTypeAttribute)types[0]).Alias;
				if (!string.IsNullOrEmpty(tableName))
				{
					return tableName;
				}
			}

			return dt.Name;
		}

		/// <summary>
		/// 设置字段值
		/// </summary>
		/// <param name="model"></param>
		/// <param name="activeRow"></param>
		/// <param name="value"></param>
		internal override void SetFieldValue(IDynamicFormModel model, DynamicObject activeRow, object value)
		{
			if (activeRow == null || RefEntityDynamicProperty == null) return;
			DynamicObjectCollection dygValue = RefEntityDynamicProperty.GetValueFast(activeRow) as DynamicObjectCollection;

			// A missing collection is created with activeRow as parent and stored on the row, so
			// later writes reuse it.
			if (dygValue == null)
			{
				dygValue = new DynamicObjectCollection(RefEntityDynamicObjectType, activeRow);
				RefEntityDynamicProperty.SetValue(activeRow, dygValue);
			}

			DynamicObject[] batchValues = new DynamicObject[0];
			if (value != null)
			{
				object[] valueList;
				//也会被服务端调用，不是UI表现
				if (value is string)
				{
					// A string is read as comma-separated ids with empty pieces dropped, e.g.
					// "1001,,1002" gives 1001 and 1002.
					valueList = value.ToString().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
				}
				else if (value is DynamicObjectCollection)
				{
					DynamicObjectCollection valueObjs = (DynamicObjectCollection)value;
					valueList = new object[valueObjs.Count];
					// Each element's id comes from Id, or else from its type name plus _Id; an
					// element with neither leaves a null slot.
					for (int index = 0; index < valueObjs.Count; index++)
					{
						if (valueObjs[index].DynamicObjectType.Properties.ContainsKey("Id"))
						{
							valueList[index] = valueObjs[index]["Id"];
						}
						else if (valueObjs[index].DynamicObjectType.Properties.ContainsKey(valueObjs[index].DynamicObjectType.Name + "_Id"))
						{
							valueList[index] = valueObjs[index][valueObjs[index].DynamicObjectType.Name + "_Id"];
						}
					}
				}
				else if (value is DynamicObject)
				{
					valueList = new object[1];
					valueList[0] = ((DynamicObject)value)["Id"];
				}
				else
				{
					// Any other value must be an object array, or this cast throws
					// InvalidCastException.
					valueList = (object[])value;
				}

				batchValues = this.LoadReferenceDataBatch(model, valueList);
			}

			int batchValuesLength = batchValues.Length;

			if (batchValuesLength <= 0)
			{
				dygValue.Clear();
			}
			else
			{
				// Existing child rows are overwritten in order and new ones are appended, then
				// surplus rows are removed from the end; e.g. 3 old rows and 2 records leave rows
				// 0 and 1 rewritten and row 2 removed.
				for (int index = 0; index < batchValuesLength; index++)
				{
					DynamicObject data = null;
					if (dygValue.Count <= index)
					{
						data = new DynamicObject(RefEntityDynamicObjectType);
						dygValue.Add(data);
					}
					else
					{
						data = dygValue[index];
					}
					object pk = batchValues[index]["Id"];
					// Each child row keeps the record's Id through RefIDDynamicProperty and the
					// whole record through DynamicProperty.
					RefIDDynamicProperty.SetValue(data, pk);
					DynamicProperty.SetValue(data, batchValues[index]);
				}
				for (int index = dygValue.Count; index > batchValuesLength; index--)
				{
					dygValue.RemoveAt(index - 1);
				}
			}
		}

		/// <summary>
		/// 判断该行数据的新值与原值是否相同
		/// </summary>
		/// <param name="newValue"></param>
		/// <param name="activeRow"></param>
		/// <param name="oldValue"></param>
		/// <returns></returns>
		public override bool ValueEqual(object newValue, DynamicObject activeRow, out object oldValue)
		{
			bool equals = true;
			if (DynamicProperty != null)
			{
				oldValue = DynamicProperty.GetValue(activeRow);
			}
			else
			{
				oldValue = null;
			}

			if (!ObjectUtils.IsNullOrEmpty(newValue) && !ObjectUtils.IsNullOrEmpty(oldValue) && !Object.Equals(oldValue, newValue))
			{
				DynamicObjectCollection oldValues = oldValue as DynamicObjectCollection;
				List<Object> newValues = new List<Object>();
				// newValue may be one value or a sequence; DynamicObject items add the string form
				// of Id or of typename_Id, and other items are added as they are.
				if (!(newValue is System.Collections.IEnumerable))
				{
					newValues.Add(newValue);
				}
				else
				{
					foreach (Object obj in (System.Collections.IEnumerable)newValue)
					{
						if (obj is DynamicObject)
						{
							DynamicObject value = obj as DynamicObject;

							if (value.DynamicObjectType.Properties.ContainsKey("Id"))
							{
								newValues.Add((value["Id"]).ToString());
							}
							else if (value.DynamicObjectType.Properties.ContainsKey(value.DynamicObjectType.Name + "_Id"))
							{
								newValues.Add((value[value.DynamicObjectType.Name + "_Id"]).ToString());
							}
						}
						else
						{
							newValues.Add(obj);
						}
					}
				}
				// Counts must match and each old child's referenced record must have its Id among
				// the new values, so order is ignored.
				if (oldValues.Count != newValues.Count)
				{
					equals = false;
				}
				else
				{
					foreach (DynamicObject old in oldValues)
					{
						object pkVal = this.DynamicProperty.GetValueFast(old);
						if (pkVal == null || !newValues.Contains(((DynamicObject)pkVal)["Id"]))
						{
							equals = false;
							break;
						}
					}
				}
			}
			else
			{
				equals = false;
			}

			return equals;
		}

		/// <summary>
		/// 获取属性值
		/// </summary>
		/// <param name="dataEntity"></param>
		/// <returns></returns>
		public override object GetFieldValue(DynamicObject dataEntity)
		{
			// Returns the child collection, or null for a null row or before registration.
			if (dataEntity == null)
			{
				return null;
			}
			if (RefEntityDynamicProperty == null)
			{
				return null;
			}
			return RefEntityDynamicProperty.GetValueFast(dataEntity);
		}

		private DynamicObject[] LoadReferenceDataBatch(IDynamicFormModel model, object[] pkValues)
		{
			DynamicObject[] result = new DynamicObject[0];
			if (pkValues != null)
			{
				// Records are loaded in one batch, then reordered to follow pkValues, dropping ids
				// with no record; e.g. ids 7,5,9 with records for 5 and 7 give 7 then 5. Ids are
				// compared by their string form.
				result = model.LoadReferenceDataBatch(RefFormDynamicObjectType, pkValues);
			}
			List<DynamicObject> sortResult = new List<DynamicObject>();
			foreach (object value in pkValues)
			{
				foreach (DynamicObject data in result)
				{
					if (value.ToString() == data["Id"].ToString())
					{
						sortResult.Add(data);
						break;
					}
				}
			}
			result = sortResult.ToArray();

			return result;
		}

		public override PropertyCheckResult Check(AbstractBusinessMetadata metadata, int currentLocaleId, List<ElementMetadata.ElementProperty> propertys, ISV isv)
		{
			PropertyCheckResult checkResult = base.Check(metadata, currentLocaleId, propertys, isv);
			this.CheckTableName(metadata, propertys, checkResult);
			return checkResult;
		}

		private void CheckTableName(AbstractBusinessMetadata metadata, List<ElementMetadata.ElementProperty> propertys, PropertyCheckResult checkResult)
		{
			string propertyKey = "TableName";
			ElementMetadata.ElementProperty eleProperty = null;
			// Nothing is checked when the property list has no TableName definition.
			if (!TryGetPropertyDefine(propertys, propertyKey, out eleProperty))
			{
				return;
			}

			string btnCaption = string.Format(ResManager.LoadKDString("未设置{0}，字段[{1}]所选的多个辅助资料，将无法存储", "002024030024466"/*未设置{0}，字段[{1}]所选的多个辅助资料，将无法存储*/, SubSystemType.BOS, new object[0]),
				eleProperty.Name.ToString(), Name);
			if (Entity != null && !string.IsNullOrWhiteSpace(Entity.TableName))
			{
				// When the entity has a table name, the warning also suggests that name followed
				// by _MB.
				btnCaption = string.Format(ResManager.LoadKDString("未设置{0}，字段[{1}]所选的多个辅助资料，将无法存储；建议填写为{2}_MB", "002024030024467"/*未设置{0}，字段[{1}]所选的多个辅助资料，将无法存储；建议填写为{2}_MB*/, SubSystemType.BOS, new object[0]),
				eleProperty.Name.ToString(), Name, Entity.TableName);
			}

			// A blank TableName gives a warning, not an error.
			if (string.IsNullOrWhiteSpace(this.TableName))
			{
				checkResult.Add(btnCaption, metadata.Id, metadata.Name.ToString(), this.Key, this.Name.ToString(), propertyKey, eleProperty.Name.ToString(), PropertyCheckResultRow.CheckResultType.Warning);
			}
		}
	}
}
