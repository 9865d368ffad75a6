/*
 * Rebuilds data entities from a parsed JSON tree by asking the DcxmlBinder for each object's data
 * entity type and then applying every JSON key to the property of the same name. ReadElement hands
 * each key to the simple, complex or collection reader, and the complex and collection readers
 * call ReadElement again, so nested objects are read depth first. Per-object "_Type_" metadata
 * (and a simple property's own "action" key) choose between setting, resetting, nulling, adding,
 * editing and removing. Entities implementing ISupportInitialize get BeginInit as they are entered
 * and are stacked so that one later EndInitialize call ends them all in reverse order. Errors are
 * routed through the binder's ThrowException, and the setter cache and last-list cache last as
 * long as the reader instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Exceptions.SerializationException;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Serialization;
using Newtonsoft.Json;

namespace Kingdee.BOS.JSON.DynamicObjectSerialization
{
	/// <summary>
	/// One instance carries state across a whole read (init stack, caches), so it is created per
	/// read and finished with EndInitialize.
	/// </summary>
	internal sealed class DcJsonSerializerReaderImplement
	{
		/// <summary>
		/// When true, a property of exact type LocaleValue expects a JSON array of Key/Value
		/// objects covering several cultures instead of one string for the binder's culture.
		/// </summary>
		private readonly bool _isLocaleValueFull;

		/// <summary>
		/// Holds every entity that received BeginInit, in entry order, until EndInitialize pops
		/// them.
		/// </summary>
		private Stack<ISupportInitialize> _supportInitializeObjects;

		private DcxmlBinder _binder;

		/// <summary>
		/// A single context object is reused; ConvertFromString points it at the current property
		/// and entity before every conversion.
		/// </summary>
		private DcxmlTypeDescriptorContext _context;

		/// <summary>
		/// Setters keyed by the property's CLR type; each is built once by CreateSetValueAction and
		/// reused for every later property of that type.
		/// </summary>
		private Dictionary<Type, Action<ISimpleProperty, object, object>> _setValueActionsCache;

		/// <summary>
		/// This field and the next two form a one-entry cache for SafeGetList: the last
		/// property/entity pair, compared by reference, and the list it resolved to.
		/// </summary>
		private ICollectionProperty _lastColProperty;

		private object _lastColEntity;

		private IList _lastList;

		private Action<ISimpleProperty, object, object> GetSetValueAction(Type propertyType)
		{
			Action<ISimpleProperty, object, object> action;
			// First lookup of a type builds and stores the setter; every later lookup of that type
			// returns the stored delegate.
			if (!this._setValueActionsCache.TryGetValue(propertyType, out action))
			{
				action = this.CreateSetValueAction(propertyType);
				this._setValueActionsCache.Add(propertyType, action);
			}
			return action;
		}
		/// <summary>
		/// Chooses a default setter from the property type, then either swaps in the full-locale
		/// array reader or lets the binder wrap or replace the default through BindJSONReadAction.
		/// </summary>
		private Action<ISimpleProperty, object, object> CreateSetValueAction(Type propertyType)
		{
			Action<ISimpleProperty, object, object> action = null;
			Action<ISimpleProperty, object, object> action2 = null;
			Action<ISimpleProperty, object, object> action3 = null;
			// Checks use IsAssignableFrom, so the value-type branches match only that exact type;
			// a bool? or int? property falls through to the converter branch.
			if (typeof(string).IsAssignableFrom(propertyType))
			{
				action = delegate(ISimpleProperty property, object token, object entity)
				{
					// A null token stays null for strings, whereas the locale and converter
					// branches turn null into an empty string first.
					string value = (token != null) ? token.ToString() : null;
					property.SetValue(entity, value);
				};
			}
			else if (typeof(ILocaleValue).IsAssignableFrom(propertyType))
			{
				if (action2 == null)
				{
					action2 = new Action<ISimpleProperty, object, object>(delegate(ISimpleProperty property, object token, object entity)
					{
						string text = (token != null) ? token.ToString() : string.Empty;
						// An existing locale value is updated in place; only when the property is
						// still null is one built through the converter and assigned.
						ILocaleValue localeValue = (ILocaleValue)property.GetValue(entity);
						if (localeValue == null)
						{
							localeValue = (ILocaleValue)this.ConvertFromString(property, entity, text);
							property.SetValue(entity, localeValue);
						}
						// Only the entry for the binder's current culture is overwritten, so other
						// cultures already on the value survive.
						localeValue[this._binder.Culture.LCID] = text;
					});
				}
				action = action2;
			}
			else if (typeof(bool).IsAssignableFrom(propertyType))
			{
				action = delegate(ISimpleProperty property, object token, object entity)
				{
					// A direct unboxing cast, so the token must already be a boxed bool; a string
					// such as "true" throws InvalidCastException, which DoSimplePropertyAction
					// reports.
					property.SetValue(entity, (bool)token);
				};
			}
			else if (typeof(int).IsAssignableFrom(propertyType))
			{
				action = delegate(ISimpleProperty property, object token, object entity)
				{
					// Convert.ToInt32 accepts boxed longs and numeric strings, e.g. token 42L
					// gives 42; a value outside the int range throws OverflowException, also
					// reported by the caller.
					property.SetValue(entity, Convert.ToInt32(token));
				};
			}
			else if (typeof(long).IsAssignableFrom(propertyType))
			{
				action = delegate(ISimpleProperty property, object token, object entity)
				{
					property.SetValue(entity, Convert.ToInt64(token));
				};
			}
			else if (typeof(byte[]).IsAssignableFrom(propertyType))
			{
				action = delegate(ISimpleProperty property, object token, object entity)
				{
					property.SetValue(entity, (byte[])token);
				};
			}
			else
			{
				if (action3 == null)
				{
					// Every other type goes through the property's TypeConverter using the
					// binder's culture.
					action3 = delegate(ISimpleProperty property, object token, object entity)
					{
						string text = (token != null) ? token.ToString() : string.Empty;
						object value = this.ConvertFromString(property, entity, text);
						property.SetValue(entity, value);
					};
				}
				action = action3;
			}
			// Requires the exact LocaleValue type; in this mode the binder is not consulted, and a
			// token that is not a JSONArray is ignored without error.
			if (this._isLocaleValueFull && propertyType == typeof(LocaleValue))
			{
				action = delegate(ISimpleProperty property, object value, object entity)
				{
					JSONArray jsonArray = value as JSONArray;
					if (jsonArray != null)
					{
						LocaleValue localeValue = (LocaleValue)property.GetValue(entity);
						if (localeValue == null)
						{
							localeValue = new LocaleValue();
							property.SetValue(entity, localeValue);
						}
						foreach (JSONObject jSONObject in jsonArray)
						{
							// An element with Key 3 and Value "abc" sets entry 3 to "abc";
							// Convert.ToInt32 accepts the key as a number or a numeric string.
							localeValue[Convert.ToInt32(jSONObject["Key"])] = (string)jSONObject["Value"];
						}
					}
				};
			}
			else
			{
				// The binder receives the default setter and returns the one actually cached.
				action = this._binder.BindJSONReadAction(propertyType, action);
			}
			if (action == null)
			{
				throw new ArgumentNullException("BindReadDataAction");
			}
			return action;
		}
		/// <summary>
		/// The context starts without an instance because ConvertFromString sets one before each
		/// use.
		/// </summary>
		internal DcJsonSerializerReaderImplement(DcxmlBinder binder, bool isLocaleValueFull)
		{
			if (binder == null)
			{
				throw new ArgumentNullException("binder");
			}

			this._binder=binder;
			this._supportInitializeObjects = new Stack<ISupportInitialize>();
			this._context = new DcxmlTypeDescriptorContext(null);
			this._setValueActionsCache = new Dictionary<Type, Action<ISimpleProperty, object, object>>();
			this._isLocaleValueFull = isLocaleValueFull;
		}
		/// <summary>
		/// Returns the entity that was filled, which is the passed one or a new instance; with a
		/// NoClass type and no passed entity it returns null and reads no properties.
		/// </summary>
		public object ReadElement(JSONObject token, IDataEntityType dt, object entity)
		{
			string fromAttributes = DcJsonSerializerReaderImplement.GetAttributeValue(token, "Name", null);
			if (entity == null)
			{
				if (fromAttributes != null)
				{
					// The "Name" attribute comes from the "_Type_" block; without it the caller's
					// dt is used unchanged.
					dt = this.BindToType(token, fromAttributes, dt);
				}
				if (dt.Flag != DataEntityTypeFlag.NoClass)
				{
					entity = this._binder.CreateInstance(dt);
				}
			}
			else
			{
				// For an existing entity the type is re-bound only when the binder knows the
				// entity's type, and a different bound type replaces the entity with a fresh
				// instance.
				IDataEntityType dataEntityType = this.GetDataEntityType(entity);
				if (dataEntityType != null)
				{
					dt = this.BindToType(token, fromAttributes, dt);
					if (!object.Equals(dt, dataEntityType) && dt.Flag != DataEntityTypeFlag.NoClass)
					{
						entity = this._binder.CreateInstance(dt);
					}
				}
			}
			// Pushing before the children are read makes the parent's BeginInit precede theirs, so
			// EndInitialize ends children first.
			this.Push(entity);
			if (dt.Flag != DataEntityTypeFlag.NoClass)
			{
				// Removes the metadata entry so it is not reported as an unknown property; this
				// changes the caller's JSON object, so its attributes cannot be read again
				// afterwards.
				token.Remove("_Type_");
				foreach (KeyValuePair<string, object> current in token)
				{
					IDataEntityProperty dataEntityProperty;
					if (dt.Properties.TryGetValue(current.Key, out dataEntityProperty))
					{
						// Each reader returns false only when the property does not implement its
						// interface, so the error fires just for properties of none of the three
						// kinds.
						if (!this.ReadSimpleProperty(current.Value, dataEntityProperty as ISimpleProperty, entity) && !this.ReadComplexProperty(current.Value, dataEntityProperty as IComplexProperty, entity) && !this.ReadCollectionProperty(current.Value, dataEntityProperty as ICollectionProperty, entity))
						{
							this.ThrowXmlException("DCArchitecture_5", string.Format(ResManager.LoadKDString("XML节点中出现的属性{0}，必须是简单属性、复杂或集合属性的一种。", "002016030013993", SubSystemType.SERVICE, new object[0]), dataEntityProperty.Name), new SerializationExceptionData
							{
								CanIgnore = true
							}, null);
						}
					}
					else
					{
						this.ThrowXmlException("DCArchitecture_5", string.Format(ResManager.LoadKDString("XML中出现的节点{0}不正确，在类型{1}上未发现此名称的属性。", "002016030013996", SubSystemType.SERVICE, new object[0]), current.Key, dt.Name), new SerializationExceptionData
						{
							CanIgnore = true
						}, null);
					}
				}
			}
			return entity;
		}
		private void Push(object entity)
		{
			ISupportInitialize supportInitialize = entity as ISupportInitialize;
			if (supportInitialize != null)
			{
				supportInitialize.BeginInit();
				this._supportInitializeObjects.Push(supportInitialize);
			}
		}
		/// <summary>
		/// A JSONObject token may carry its own "action"; with the default action the whole token
		/// is passed on to the setter.
		/// </summary>
		private bool ReadSimpleProperty(object token, ISimpleProperty property, object entity)
		{
			if (property == null)
			{
				return false;
			}
			string action;
			if (token is JSONObject)
			{
				action = DcJsonSerializerReaderImplement.GetValue<string>((JSONObject)token, "action", "setvalue");
			}
			else
			{
				action = "setvalue";
			}
			this.DoSimplePropertyAction(token, action, property, entity);
			return true;
		}
		/// <summary>
		/// Missing keys yield the default; a present value is cast directly, so a value of another
		/// type throws InvalidCastException.
		/// </summary>
		private static T GetValue<T>(JSONObject obj, string propName, T defaultValue)
		{
			object propValue;
			if (obj.TryGetValue(propName, out propValue))
			{
				return (T)propValue;
			}
			return defaultValue;
		}
		private void DoSimplePropertyAction(object token, string action, ISimpleProperty property, object entity)
		{
			switch (action)
			{
				case "setvalue":
					try
					{
						// Failures from building the setter and from running it are both reported
						// with the property name, type and token text.
						Action<ISimpleProperty, object, object> setValueAction = this.GetSetValueAction(property.PropertyType);
						setValueAction(property, token, entity);
					}
					catch (Exception innerException)
					{
						string code = "DCArchitecture_8";
						string message = string.Format(ResManager.LoadKDString("在赋值{0}:{1}的值'{2}'时失败，{3}", "002016030013999", SubSystemType.SERVICE, new object[0]), new object[]
						{
							property.Name,
							property.PropertyType.Name,
							(token != null) ? token.ToString() : "null",
							innerException.Message
						});
						this.ThrowXmlException(code, message, new SerializationExceptionData
						{
							CanIgnore = true
						}, innerException);
					}
					return;
				case "reset":
					property.ResetValue(entity);
					return;
				case "setnull":
					try
					{
						property.SetValue(entity, null);
					}
					catch (Exception innerException2)
					{
						this.ThrowXmlException("DCArchitecture_8", string.Format(ResManager.LoadKDString("在赋值{0}:{1}的值 Null 时失败，{2}", "002016030014002", SubSystemType.SERVICE, new object[0]), property.Name, property.PropertyType.Name, innerException2.Message), new SerializationExceptionData
						{
							CanIgnore = true
						}, innerException2);
					}
					return;
			}
			this.ThrowXmlException("DCArchitecture_8", string.Format(ResManager.LoadKDString("不能识别的属性操作符{0}", "002016030014005", SubSystemType.SERVICE, new object[0]), action), new SerializationExceptionData
			{
				CanIgnore = true
			}, null);
		}
		/// <summary>
		/// The token must be a JSONObject, since the casts throw otherwise; its action comes from
		/// "_Type_" and defaults to "edit".
		/// </summary>
		private bool ReadComplexProperty(object token, IComplexProperty property, object entity)
		{
			if (property == null)
			{
				return false;
			}
			string str = "edit";
			JSONObject value = DcJsonSerializerReaderImplement.GetValue<JSONObject>((JSONObject)token, "_Type_", null);
			if (value != null)
			{
				str = DcJsonSerializerReaderImplement.GetValue<string>(value, "action", str);
			}
			this.DoComplexPropertyAction((JSONObject)token, str, property, entity);
			return true;
		}
		private void DoComplexPropertyAction(JSONObject token, string action, IComplexProperty property, object entity)
		{
			switch (action)
			{
				case "edit":
				{
					// ReadElement edits the current value in place, or returns a new instance when
					// the value was null or its type differs.
					object value = property.GetValue(entity);
					object obj = this.ReadElement(token, property.ComplexPropertyType, value);
					// Only a new instance is written back, and never to a read-only property.
					if (property.IsReadOnly || object.ReferenceEquals(value, obj))
					{
						return;
					}
					property.SetValue(entity, obj);
					return;
				}
				case "setnull":
					property.SetValue(entity, null);
					return;
			}
			this.ThrowXmlException("DCArchitecture_10", string.Format(ResManager.LoadKDString("不能识别的属性操作符{0}", "002016030014005", SubSystemType.SERVICE, new object[0]), action), new SerializationExceptionData
			{
				CanIgnore = true
			}, null);
		}
		/// <summary>
		/// The token is cast to JSONArray and each element to JSONObject; an element without an
		/// action in its "_Type_" block is added.
		/// </summary>
		private bool ReadCollectionProperty(object token, ICollectionProperty property, object entity)
		{
			if (property == null)
			{
				return false;
			}
			foreach (JSONObject item in (JSONArray)token)
			{
				string attributeValue = DcJsonSerializerReaderImplement.GetAttributeValue(item, "action", "add");
				this.DoCollectionPropertyAction(item, attributeValue, property, entity);
			}
			return true;
		}
		private void DoCollectionPropertyAction(JSONObject item, string action, ICollectionProperty property, object entity)
		{
			switch (action)
			{
				case "add":
				{
					// The item is read before the list is fetched; if SafeGetList returns null
					// after a reported error, the new item is dropped.
					object newItem = this.ReadElement(item, property.CollectionItemPropertyType, null);
					IList list = this.SafeGetList(property, entity);
					if (list != null)
					{
						list.Add(newItem);
					}
					return;
				}
				case "edit":
				{
					object current;
					// The oid is read here before ReadElement strips "_Type_"; -1 means not found,
					// while -2 means a failure FindItemByOid has already reported, so only -1 is
					// reported here.
					int num = this.FindItemByOid(item, property, entity, out current);
					if (num >= 0)
					{
						this.ReadElement(item, property.CollectionItemPropertyType, current);
						return;
					}
					if (num == -1)
					{
						this.ThrowXmlException("DCArchitecture_11", ResManager.LoadKDString("试图编辑的节点在现有集合中没有找到。", "002016030014008", SubSystemType.SERVICE, new object[0]), new SerializationExceptionData
						{
							CanIgnore = true
						}, null);
					}
					return;
				}
				case "remove":
				{
					object obj;
					int foundIndex = this.FindItemByOid(item, property, entity, out obj);
					if (foundIndex >= 0)
					{
						IList itemList = this.SafeGetList(property, entity);
						// SafeGetList returns the cached list FindItemByOid just searched, so
						// foundIndex refers to the same list.
						itemList.RemoveAt(foundIndex);
						return;
					}
					if (foundIndex == -1)
					{
						this.ThrowXmlException("DCArchitecture_11", ResManager.LoadKDString("试图删除的节点在现有集合中没有找到。", "002016030014011", SubSystemType.SERVICE, new object[0]), new SerializationExceptionData
						{
							CanIgnore = true
						}, null);
					}
					return;
				}
			}
			this.ThrowXmlException("DCArchitecture_11", string.Format(ResManager.LoadKDString("不能识别的集合操作符{0}", "002016030014014", SubSystemType.SERVICE, new object[0]), action), new SerializationExceptionData
			{
				CanIgnore = true
			}, null);
		}
		/// <summary>
		/// Ends entities in last-in first-out order and leaves the stack empty, so a second call
		/// does nothing.
		/// </summary>
		internal void EndInitialize()
		{
			while (this._supportInitializeObjects.Count > 0)
			{
				ISupportInitialize supportInitialize = this._supportInitializeObjects.Pop();
				supportInitialize.EndInit();
			}
		}
		/// <summary>
		/// Returns the index of the item whose primary key equals the "oid" attribute, -1 when none
		/// matches, or -2 when the oid, key or list is unavailable.
		/// </summary>
		private int FindItemByOid(JSONObject srcItem, ICollectionProperty property, object entity, out object item)
		{
			string attributeValue = DcJsonSerializerReaderImplement.GetAttributeValue(srcItem, "oid", null);
			if (string.IsNullOrEmpty(attributeValue))
			{
				this.ThrowXmlException("DCArchitecture_12", ResManager.LoadKDString("试图处理节点却没有指定oid", "002016030014017", SubSystemType.SERVICE, new object[0]), new SerializationExceptionData
				{
					CanIgnore = true
				}, null);
				item = null;
				return -2;
			}
			ISimpleProperty primaryKey = property.CollectionItemPropertyType.PrimaryKey;
			if (primaryKey == null)
			{
				this.ThrowXmlException("DCArchitecture_12", string.Format(ResManager.LoadKDString("需要处理的集合{0}其元素类型{1}没有定义主键。", "002016030014020", SubSystemType.SERVICE, new object[0]), property.Name, property.CollectionItemPropertyType.Name), new SerializationExceptionData
				{
					CanIgnore = false
				}, null);
				item = null;
				return -2;
			}
			// The oid text is converted with the declared item type's key, e.g. "5" with a long
			// key gives 5L, which matches an item whose key is boxed 5L but not boxed int 5, since
			// object.Equals compares boxed types too.
			object value = this.ConvertFromString(primaryKey, entity, attributeValue);
			IList list = this.SafeGetList(property, entity);
			if (list == null)
			{
				item = null;
				return -2;
			}
			for (int i = 0; i < list.Count; i++)
			{
				item = list[i];
				// Null items are skipped; each item's key is read through its own runtime type.
				if (item != null)
				{
					primaryKey = this._binder.GetDataEntityType(item).PrimaryKey;
					object itemKey = primaryKey.GetValue(item);
					if (object.Equals(itemKey, value))
					{
						return i;
					}
				}
			}
			item = null;
			return -1;
		}
		/// <summary>
		/// A hit on the cached property/entity pair skips GetValue; otherwise a missing list is
		/// created with the property type's parameterless constructor and assigned before use.
		/// </summary>
		private IList SafeGetList(ICollectionProperty property, object entity)
		{
			if (object.ReferenceEquals(this._lastColProperty, property) && object.ReferenceEquals(this._lastColEntity, entity))
			{
				return this._lastList;
			}
			object obj = property.GetValue(entity);
			if (obj == null)
			{
				if (property.IsReadOnly)
				{
					this.ThrowXmlException("DCArchitecture_13", string.Format(ResManager.LoadKDString("集合属性{0}是只读且未初始化值，请初始化的值或提供Set功能。", "002016030014023", SubSystemType.SERVICE, new object[0]), property.Name), new SerializationExceptionData
					{
						CanIgnore = true
					}, null);
				}
				try
				{
					obj = Activator.CreateInstance(property.PropertyType);
					property.SetValue(entity, obj);
				}
				catch (Exception innerException)
				{
					this.ThrowXmlException("DCArchitecture_13", string.Format(ResManager.LoadKDString("自动创建集合属性{0}的值失败，{1}。", "002016030014026", SubSystemType.SERVICE, new object[0]), property.Name, innerException.Message), new SerializationExceptionData
					{
						CanIgnore = true
					}, innerException);
				}
			}
			IList list = obj as IList;
			if (list == null)
			{
				this.ThrowXmlException("DCArchitecture_13", string.Format(ResManager.LoadKDString("集合属性{0}必须支持IList接口", "002016030014029", SubSystemType.SERVICE, new object[0]), property.Name), new SerializationExceptionData
				{
					CanIgnore = true
				}, null);
			}
			// The result is cached even when it is null.
			this._lastColProperty = property;
			this._lastColEntity = entity;
			this._lastList = list;
			return list;
		}
		private IDataEntityType BindToType(JSONObject token, string name, IDataEntityType canUseType)
		{
			// "_Type_" entries are copied as strings and passed to the binder together with the
			// name.
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			object obj;
			if (token.TryGetValue("_Type_", out obj))
			{
				foreach (KeyValuePair<string, object> keyValuePair in (JSONObject)obj)
				{
					dictionary.Add(keyValuePair.Key, keyValuePair.Value.ToString());
				}
			}
			IDataEntityType dataEntityType = this._binder.BindToType(name, dictionary);
			// When the binder finds nothing, the caller's type is still accepted if its bound name
			// equals the requested name, using the binder's IgnoreCase setting.
			if (dataEntityType == null && canUseType != null)
			{
				string name2 = this._binder.BindToName(canUseType);
				bool flag = this._binder.IgnoreCase ? string.Equals(name2, name, StringComparison.OrdinalIgnoreCase) : string.Equals(name2, name, StringComparison.Ordinal);
				if (flag)
				{
					dataEntityType = canUseType;
				}
			}
			if (dataEntityType == null)
			{
				this.ThrowXmlException("DCArchitecture_14", string.Format(ResManager.LoadKDString("未能找到{0}对应的数据类型，请检查是否Xml中拼写错误。", "002016030014032", SubSystemType.SERVICE, new object[0]), name), new SerializationExceptionData
				{
					CanIgnore = false
				}, null);
			}
			return dataEntityType;
		}
		private object ConvertFromString(ISimpleProperty property, object dataEntity, string str)
		{
			this._context.SetInstance(property, dataEntity);
			return property.Converter.ConvertFromString(this._context, this._binder.Culture, str);
		}
		private IDataEntityType GetDataEntityType(object entity)
		{
			return this._binder.GetDataEntityType(entity);
		}
		/// <summary>
		/// Marks the error as raised while reading; whether it throws is up to the binder, and the
		/// callers continue as if it may return.
		/// </summary>
		private void ThrowXmlException(string code, string message, SerializationExceptionData data, Exception innerException = null)
		{
			data.OnReading = true;
			this._binder.ThrowException(new SerializationException(code, message, data, innerException));
		}
		/// <summary>
		/// Attributes are read from the nested "_Type_" object rather than the top-level keys, so
		/// once ReadElement has removed that entry the default comes back.
		/// </summary>
		private static string GetAttributeValue(JSONObject obj, string attName, string defaultValue)
		{
			string result = defaultValue;
			JSONObject value = DcJsonSerializerReaderImplement.GetValue<JSONObject>(obj, "_Type_", null);
			if (value != null)
			{
				result = DcJsonSerializerReaderImplement.GetValue<string>(value, attName, result);
			}
			return result;
		}
	}
}
