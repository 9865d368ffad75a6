/*
 * An amount field whose stored value is marked for encryption: it always reports itself encrypted
 * and returns its configurable EncryptionType as the encryption kind. Formatting and precision
 * handling come from AmountField.
 */
using System;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
	/// <summary>
	/// 金额加密字段
	/// </summary>
	[Serializable]
	public class AmountDBEncryptField : AmountField
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		public AmountDBEncryptField()
			: this("")
		{
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="key"></param>
		public AmountDBEncryptField(string key)
			: base(key)
		{
			// These match the DefaultValue attributes on the overrides below and replace the
			// ElementType 21 that the AmountField constructor set just before.
			ElementType = 23;
			this.FieldType = 231;
		}

		/// <summary>
		/// 重写加密标识
		/// </summary>
		/// <returns></returns>
		public override bool GetFieldEncrty()
		{
				return true;
		}

		/// <summary>
		/// 字段数据类型
		/// </summary>
		/// <returns></returns>
		[Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute()]
		[System.ComponentModel.DefaultValue(231)]
		public override int FieldType { get => base.FieldType; set => base.FieldType = value; }

		/// <summary>
		/// 加密类型
		/// </summary>
		[Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute()]
		[System.ComponentModel.DefaultValue(0)]
		public int EncryptionType { get; set; }

		/// <summary>
		/// 元素类型
		/// </summary>
		[Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute()]
		[System.ComponentModel.DefaultValue(23)]
		public override int ElementType { get => base.ElementType; set => base.ElementType = value; }


		/// <summary>
		/// 编辑时，文本框超过字符类型定义时，允许最大编辑上限。该属性仅对“金额（加密存储）”字符类型生效。默认值200
		/// </summary>
		[Kingdee.BOS.Orm.DataEntity.SimpleProperty]
		[System.ComponentModel.DefaultValue(200)]
		public virtual int Editlen { get; set; } = 200;

		public override int GetFieldEncryptionType()
		{
			// Returns 0 unless EncryptionType has been set.
			return EncryptionType;
		}
	}
}
