/*
 * Serves as the base for validation rule metadata. It holds the settings that a rule carries:
 * type, level, precondition, expression, target entity, display target and extension text.
 * CreateValidator resolves the subclass's ValidatorClass name into a validator instance and links
 * that instance back to this rule, so that the rule's settings are available when it runs.
 */
using Kingdee.BOS.Apm;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace Kingdee.BOS.Core.Metadata.FormValidationElement
{
	/// <summary>
	/// 校验规则抽象类
	/// </summary>
	[Serializable]
	[JsonWithInstClassName]
	[DataEntityType]
	public abstract class AbstractValidation : ISupportPreCondition
	{
		/// <summary>
		/// 构造
		/// </summary>
		public AbstractValidation()
		{
			// New rules start enabled with empty ExtCtrl, which matches the DefaultValue
			// attributes declared on those properties.
			this.IsUsed = true;
			this.ExtCtrl = string.Empty;
		}

		private string _id;

		/// <summary>
		/// 插件ID
		/// </summary>
		[SimpleProperty(true)]
		public virtual string Id
		{
			get
			{
				// An empty id is replaced by a new GUID on first read, and later reads return the
				// same value; setting it to null or empty makes the next read generate a fresh
				// GUID.
				_id = string.IsNullOrEmpty(_id) ? Guid.NewGuid().ToString() : _id;
				return _id;
			}
			set
			{
				_id = value;
			}
		}

		/// <summary>
		/// 插件类型：1.数据校验,2.动态表单,9.自定义
		/// </summary>
		[SimpleProperty]
		public virtual int TypeId { get; set; }

		/// <summary>
		/// 描述
		/// </summary>
		[SimpleProperty]
		public LocaleValue Description { get; set; }
		/// <summary>
		/// 判断是否需要序列化Description属性。会被API方法反射调用
		/// </summary>
		/// <returns>是否需要序列化</returns>
		private bool ShouldSerializeDescription()
		{
			// ListUtils.IsEmpty decides emptiness, and an empty description counts as not worth
			// serializing.
			if (ListUtils.IsEmpty(this.Description))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// 级别
		/// </summary>
		[SimpleProperty]
		public int LevelId { get; set; }

		/// <summary>
		/// 前置期条件
		/// </summary>
		[SimpleProperty]
		public string PreCondition { get; set; }

		/// <summary>
		/// 条件描述
		/// </summary>
		[SimpleProperty]
		public LocaleValue PreConditionDesc { get; set; }

		/// <summary>
		/// 判断是否需要序列化PreConditionDesc属性。会被API方法反射调用
		/// </summary>
		/// <returns>是否需要序列化</returns>
		private bool ShouldSerializePreConditionDesc()
		{
			if (ListUtils.IsEmpty(this.PreConditionDesc))
			{
				return false;
			}
			return true;
		}


		/// <summary>
		/// 默认PreConditionDesc属性的值，会被API方法调用
		/// </summary>
		/// <returns></returns>
		private LocaleValue GetDefaultValuePreConditionDesc()
		{
			// The default is empty text tagged with the current culture's LCID.
			return new LocaleValue(string.Empty, CultureInfo.CurrentCulture.LCID);
		}

		/// <summary>
		/// 校验表达式
		/// </summary>
		[SimpleProperty]
		public virtual string Express { get; set; }

		private List<string> expressRefFieldsExt;

		/// <summary>
		/// 表达式里面使用但没有在插件参数里面声明的字段Key列表
		/// </summary>
		public List<string> ExpressRefFieldsExt
		{
			get
			{
				return this.expressRefFieldsExt;
			}
			set
			{
				this.expressRefFieldsExt = value;
			}
		}

		private List<string> expressRefFields;

		/// <summary>
		/// 表达式里面使用的字段Key列表
		/// </summary>
		public List<string> ExpressRefFields
		{
			get
			{
				return this.expressRefFields;
			}
			set
			{
				this.expressRefFields = value;
			}
		}


		/// <summary>
		/// 是否启用
		/// </summary>
		[SimpleProperty]
		[DefaultValue(true)]
		public bool IsUsed { get; set; }

		/// <summary>
		/// 选择实体标识符
		/// </summary>
		[SimpleProperty]
		[DefaultValue(null)]
		public virtual string EntityKey { get; set; }

		private LocaleValue _displayToFieldKey;

		/// <summary>
		/// 显示到字段
		/// </summary>
		public virtual LocaleValue DisplayToFieldKey
		{
			get
			{
				return _displayToFieldKey;
			}
			set
			{
				this._displayToFieldKey = value;
			}
		}

		/// <summary>
		/// 显示方式
		/// </summary>
		[SimpleProperty]
		public int? Mode { get; set; }

		/// <summary>
		/// 实 例 化 验 证 插 件
		/// </summary>
		/// <returns>验证插件</returns>
		public AbstractValidator CreateValidator()
		{
			// The subclass's type name is resolved, or registered, through TypesContainer before
			// an instance is created.
			Type type = TypesContainer.GetOrRegister(ValidatorClass);
			AbstractValidator validator;
			// With APM on, a monitoring proxy is tried first; any exception while building it
			// falls back to a plain instance, so proxying never stops a validator from being
			// created.
			if (ApmConfig.IsOpenApm())
			{
				try
				{
					validator = ApmProxyHelper.CreateProxy<AbstractValidator>(type);
				}
				catch
				{
					validator = (AbstractValidator)Activator.CreateInstance(type);
				}
			}
			else
			{
				validator = (AbstractValidator)Activator.CreateInstance(type);
			}
			// The back-reference lets the validator read this rule's expression, precondition and
			// other settings.
			validator.Validation = this;
			return validator;
		}

		/// <summary>
		/// 扩展信息  以前许多特殊操作需要在元数据中隐藏一些特殊字段，做元数据的“ExtCtrl”，这个会导致元数据在升级时的覆盖安装暴露了这个特性。
		///               后期把这些隐藏字段统一使用该字段保存，该字段是文本类型，该字段里可保存约定好的json格式的文本。
		/// </summary>
		[SimpleProperty(ExtendUnDeser = true)]
		[DefaultValue("")]
		public string ExtCtrl { get; set; }

		/// <summary>
		/// Each concrete rule gives an assembly-qualified type name that CreateValidator
		/// instantiates.
		/// </summary>
		public abstract string ValidatorClass { get; }
	}
}
