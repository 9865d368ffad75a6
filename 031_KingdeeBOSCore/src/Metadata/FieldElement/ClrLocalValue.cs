/*
 * Presents a list of per-locale entity items as a LocaleValue, reading each locale's text from a
 * named property of the item whose LocalId matches. Lookups scan the list in order and take the
 * first match. Enumeration yields one pair per item, and Count and Clear act on the list itself.
 * ClrLocalValueItem is the base for those items and raises a change event when its locale id
 * changes.
 */
using Kingdee.BOS.Core.Metadata.Util;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using Kingdee.BOS.Collections.Generic;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
	[Serializable]
	internal sealed class ClrLocalValue<T> : LocaleValue where T : ClrLocalValueItem
	{
		private readonly IList<T> _col;

		private readonly string _propertyName;

		/// <summary>
		/// Keeps the given list itself rather than a copy, so Clear empties the caller's list.
		/// </summary>
		public ClrLocalValue(IList<T> col, string propertyName)
		{
			if (col == null)
			{
				throw new ArgumentNullException("col");
			}

			if (string.IsNullOrEmpty(propertyName))
			{
				throw new ArgumentNullException("propertyName");
			}

			this._col = col;
			this._propertyName = propertyName;
		}

		public override bool TryGetValue(int localeId, out string value)
		{
			T item;
			if (TryGetItemByLocalItem(localeId, out item))
			{
				value = (string)PropertyUtil.GetPropertyValue(item, _propertyName);
				return true;
			}
			value = null;
			return false;
		}

		/// <summary>
		/// Scans the list in order, and the first item with the locale wins. An empty list gives
		/// false with a null item.
		/// </summary>
		private bool TryGetItemByLocalItem(int localeId, out T value)
		{
			foreach (T item in this._col)
			{
				if (item.LocalId == localeId)
				{
					value = item;
					return true;
				}
			}
			value = null;
			return false;
		}

		/// <summary>
		/// 添加键值对, 不建议使用, 因为该集合属性受制于 BD BO 集合属性管理, 这里使用该方法无效, 也不会有任何出错
		/// </summary>
		/// <param name="item">k:LocaleId, v:Locale Value</param>
		public override void Add(KeyValuePair<int, string> item)
		{
			base.Add(item);
		}

		/// <summary>
		/// 给特定语言类型设置值, 不建议使用, 因为该集合属性受制于 BD BO 集合属性管理, 这里使用该方法无效, 也不会有任何出错
		/// </summary>
		protected override void SetByLocaleId(int localeId, string value)
		{
			base.SetByLocaleId(localeId, value);
		}

		/// <summary>
		/// Yields one pair per item in list order, so duplicate locales all appear here, while
		/// TryGetValue sees only the first.
		/// </summary>
		public override IEnumerator<KeyValuePair<int, string>> GetEnumerator()
		{
			foreach (T item in this._col)
			{
				string value = (string)PropertyUtil.GetPropertyValue(item, _propertyName);
				yield return new KeyValuePair<int, string>(item.LocalId, value);
			}
		}

		public override int Count
		{
			get { return _col.Count; }
		}

		/// <summary>
		/// 清空列表
		/// </summary>
		public override void Clear()
		{
			_col.Clear();
		}

	}


	/// <summary>
	/// 多语言属性为集合类型, 描述该集合容器实体类型
	/// </summary>
	[Serializable]
	public abstract class ClrLocalValueItem : ClrDataEntity
	{
		private int _localId;

		/// <summary>
		/// 语言种类, 外键关联语言列表
		/// </summary>
		[SimpleProperty(Alias = "FLOCALEID")]
		[DataMember]
		public int LocalId
		{
			get
			{
				return _localId;
			}
			set
			{
				// An unchanged value returns early, so no change event is raised.
				if (value == _localId)
				{
					return;
				}
				_localId = value;
				OnPropertyChanged(new PropertyChangedEventArgs("LocalId"));
			}
		}
	}


}
