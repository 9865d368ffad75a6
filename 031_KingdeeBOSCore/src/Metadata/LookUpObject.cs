using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.PreInsertData;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// 字典对象
    /// </summary>
    [Serializable]
    public class LookUpObject : AbstractPreInsertData
    {
        ///<summary>
        /// 基础资料组对象
        /// </summary>
        public const int LookUpType_Group = 1;

        /// <summary>
        /// 单据对象
        /// </summary>
        public const int LookUpType_Bill = 500;

        /// <summary>
        /// 基础资料对象
        /// </summary>
        public const int LookUpType_Base = 400;

        /// <summary>
        /// 核算项目对象(职员、部门、客户等)
        /// </summary>
        public const int LookUpType_Assistant = 401;

        /// <summary>
        /// 物料对象(物料)
        /// </summary>
        public const int LookUpType_ItemClass = 402;

        /// <summary>
        /// 辅助资料对象
        /// </summary>
        public const int LookUpType_FlexValue = 403;

        /// <summary>
        /// 单据对象 (SDK V2.0)
        /// </summary>
        public const int LookUpType_Flex = 800;

        /// <summary>
        /// 字典对象展示名称
        /// </summary>
        private string _name;

        /// <summary>
        /// CTOR
        /// </summary>
        public LookUpObject()
        {
            // Defaults to a long primary key with non-localised names; string fields start as ""
            // to match their DefaultValue attributes.
            PkFieldType = EnumPkFieldType.LONG;
            NameFieldIsLocale = 0;
            TableName = "";
            PkFieldName = "";
            NumberFieldName = "";
            NameFieldName = "";
            MasterIdFieldName = "";
            OrgFieldName = "";
            ControllerClass = "";
        }

        /// <summary>
        /// 字典表单ID值
        /// </summary>
        [SimpleProperty]
        public string FormId { get; set; }

        /// <summary>
        /// 字典对象展示名称
        /// </summary>
        public string Name
        {
            // Caption, when set, takes priority over the assigned name.
            get
            {
                if (Caption == null)
                {
                    // With no Caption, the value stored through the setter is returned, which may
                    // be null.
                    return this._name;
                }
                return this.Caption.ToString();
            }
            set
            {
                this._name = value;
            }
        }

        /// <summary>
        /// 字典名称显示文本
        /// </summary>
        public LocaleValue Caption { get; set; }

        /// <summary>
        /// 字典主表名称
        /// </summary>
        [DefaultValue("")]
        [SimpleProperty]
        public string TableName { get; set; }

        /// <summary>
        /// 主表主键, 多主键用逗号分割
        /// </summary>
        [DefaultValue("")]
        [SimpleProperty]
        public string PkFieldName { get; set; }

        /// <summary>
        /// 字典主表编码字段，基础资料没有编码，取主键
        /// </summary>
        [DefaultValue("")]
        [SimpleProperty]
        public string NumberFieldName { get; set; }

        /// <summary>
        /// 编码字段显示文本
        /// </summary>
        public LocaleValue NumberFieldCaption { get; set; }

        /// <summary>
        /// 字典主表名字字段
        /// </summary>
        [DefaultValue("")]
        [SimpleProperty]
        public string NameFieldName { get; set; }

        /// <summary>
        /// 字典主表名字字段多语言属性(1-多语言，0-非多语言)
        /// </summary>
        [DefaultValue(0)]
        [SimpleProperty]
        public int NameFieldIsLocale { get; set; }

        /// <summary>
        /// 基础资料缓存范围
        /// </summary>
        public Enu_BaseDataStrategyType StrategyType { get; set; }

        /// <summary>
        /// 指向主数据的ID
        /// </summary>
        [DefaultValue("")]
        [SimpleProperty]
        public string MasterIdFieldName { get; set; }

        /// <summary>
        /// 输出方式
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Shows the display name, so the result follows Caption when it is set.
            return this.Name;
        }

        /// <summary>
        /// 使用组织字段名
        /// </summary>
        [SimpleProperty]
        [DefaultValue("")]
        public string OrgFieldName { get; set; }

        /// <summary>
        /// 主表主键类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue(EnumPkFieldType.LONG)]
        public EnumPkFieldType PkFieldType { get; set; }

        /// <summary>
        /// 控件实现类名
        /// </summary>
        [SimpleProperty]
        [DefaultValue("")]
        public string ControllerClass { get; set; }

        /// <summary>
        /// 权限控制方式 0-人员维度 1-组织维度
        /// </summary>
        public int PermissionControl { get; set; }

        /// <summary>
        /// 表单版本、用于检查webapi的缓存是否过期
        /// </summary>
        public string Version { get; set; }
    }

    /// <summary>
    /// 字典对象
    /// </summary>
    [Serializable]
	public class LookUpObjectEx : LookUpObject
	{
        public LookUpObjectEx() : base() { }

		/// <summary>
		/// 子系统Id
		/// </summary>
		public string SubSysId { get; set; }

		/// <summary>
		/// 子系统名称
		/// </summary>
		public string SubSysName { get; set; }
	}

    /// <summary>
    /// 字典过滤条件
    /// </summary>
    [Serializable]
    public class LookUpObjectFilter
    {
        public LookUpObjectFilter() { }

        /// <summary>
        /// 是否包含核算项目
        /// </summary>
        public bool IsAssistData { get; set; }

        /// <summary>
        /// 过滤条件
        /// </summary>
        public string Filter { get; set; }

        /// <summary>
        /// 基础资料类型
        /// </summary>
        public int BaseDataType { get; set; }
    }
}
