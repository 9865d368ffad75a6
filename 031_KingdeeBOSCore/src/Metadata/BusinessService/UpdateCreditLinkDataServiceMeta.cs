/*
 * Holds the settings of the service that updates credit-document source links: ActionId fixed at
 * 72, an UpdateType, and four field keys for entry ID, push flag, credit price and source bill
 * type. Equals checks these keys against another instance and reports which ones differ. FieldList
 * with GetFieldKeyFromSetting maps a logical key to a field key.
 */
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Kingdee.BOS.Core.Metadata.BusinessService
{
	/// <summary>
	/// 更新信用单源单链接关系业务服务描述信息
	/// </summary>
	[Serializable]
	public class UpdateCreditLinkDataServiceMeta : FormBusinessService
	{
		/// <summary>
		/// Chains with a null base service, so ActionId is set to 72 on this path as well.
		/// </summary>
		public UpdateCreditLinkDataServiceMeta()
			: this(null)
		{
		}

		public UpdateCreditLinkDataServiceMeta(FormBusinessService baseService)
			: base(baseService)
		{
			// Only ActionId gets a value here. UpdateType and the four keys start null, because
			// their DefaultValue attributes assign nothing.
			base.ActionId = 72;
		}

		#region 公开属性

		/// <summary>
		/// 业务操作ID
		/// </summary>
		[System.ComponentModel.DefaultValue(72)]
		[SimpleProperty]
		public override long ActionId
		{
			get { return base.ActionId; }
			set { base.ActionId = value; }
		}

		/// <summary>
		/// 更新类型；1-更新整单；2-更新指定行
		/// </summary>
		[System.ComponentModel.DefaultValue("1")]
		[SimpleProperty]
		public virtual string UpdateType { get; set; }

		/// <summary>
		/// 信用单分录ID字段key
		/// </summary>
		[System.ComponentModel.DefaultValue("FEntryIdKey")]
		[SimpleProperty]
		public virtual string EntryIdKey { get; set; }

		/// <summary>
		/// 是否下推字段key
		/// </summary>
		[System.ComponentModel.DefaultValue("FIsPushKey")]
		[SimpleProperty]
		public virtual string IsPushKey { get; set; }

		/// <summary>
		/// 信用单价字段key
		/// </summary>
		[System.ComponentModel.DefaultValue("FCreditPriceKey")]
		[SimpleProperty]
		public virtual string CreditPriceKey { get; set; }

		/// <summary>
		/// 源单类型字段key
		/// </summary>
		[System.ComponentModel.DefaultValue("FSourceBillTypeKey")]
		[SimpleProperty]
		public virtual string SourceBillTypeKey { get; set; }
		#endregion

		#region Key/value处理
		/// <summary>
		/// 主键与字段映射
		/// </summary>
		public List<KeyValue> FieldList { get; set; }
		/// <summary>
		/// 获取默认的主键值
		/// </summary>
		/// <param name="key"></param>
		/// <param name="keyValues"></param>
		/// <returns></returns>
		private string GetFieldKeyFromSetting(string key, List<KeyValue> keyValues)
		{
			var keyValue = keyValues.FirstOrDefault(item => StringUtils.EqualsIgnoreCase(item.Key, key));
			if (keyValue == null)
			{
				return string.Empty;
			}
			// Unlike the lookup in the auto-unlock service, this one upper-cases the value, so an
			// entry holding FIsPush returns FISPUSH; a null value throws here.
			return keyValue.Value.ToUpperInvariant();
		}
		#endregion
		/// <summary>
		/// 用于判断表单扩展的更新信用单源单链接关系服务子属性是否和内置的一致
		/// </summary>
		/// <param name="compareObj"></param>
		/// <param name="errorSb"></param>
		/// <returns></returns>
		public bool Equals(UpdateCreditLinkDataServiceMeta compareObj, StringBuilder errorSb)
		{
			// All four keys are compared even after a mismatch, so errorSb collects one label per
			// differing key, and UpdateType is not compared. Keys on both objects must be non-null
			// because Trim is called on them. The comparison is case-sensitive, so ' FEntryId'
			// equals 'FEntryId' but 'fentryid' does not.
			bool isSuccess = true;
			if (this.EntryIdKey.Trim() != compareObj.EntryIdKey.Trim())
			{
				isSuccess = false;
				errorSb.Append(ResManager.LoadKDString("【分录ID】", "002024030011665", SubSystemType.BOSWEB));
			}
			if (this.IsPushKey.Trim() != compareObj.IsPushKey.Trim())
			{
				isSuccess = false;
				errorSb.Append(ResManager.LoadKDString("【是否下推】", "002024030011668", SubSystemType.BOSWEB));
			}
			if (this.CreditPriceKey.Trim() != compareObj.CreditPriceKey.Trim())
			{
				isSuccess = false;
				errorSb.Append(ResManager.LoadKDString("【信用单价】", "002024030011671", SubSystemType.BOSWEB));
			}
			if (this.SourceBillTypeKey.Trim() != compareObj.SourceBillTypeKey.Trim())
			{
				isSuccess = false;
				errorSb.Append(ResManager.LoadKDString("【源单类型】", "002024030011674", SubSystemType.BOSWEB));
			}
			return isSuccess;
		}	
	}
}
