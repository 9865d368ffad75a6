/*
 * Three conversion policy elements, for filtering, group-by merging and plug-ins, each a
 * serializable data entity derived from ConvertPolicyElement. Each overrides ConvertPolicyTypeName
 * with a fixed "TypeFullName,AssemblyName" string naming its handler class. Each also overrides
 * OrderNo with a fixed number: filter 5, group-by 4, plug-in 6. Every class has three constructors
 * mirroring the base: parameterless, by key, or from a ConvertRuleElement. The data they carry is
 * plain settable properties, and the filter element adds view properties that convert between
 * plain strings and LocaleValue.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Kingdee.BOS.Core.Metadata.ConvertElement
{
    /// <summary>
    /// 单据转换类-单据转换类+想要转换为目标单据类;
    /// 只能作为转换规则的显式转换策略。
    /// 该类定义了在当前转换规则下的数据过滤规则。
    /// </summary>

    #region  ConvertFilterPolicyElement 过滤策略

    [Serializable, DataEntityType]
    public class ConvertFilterPolicyElement : ConvertPolicyElement
    {
        /// <summary>
        /// 构造ConvertFilterPolicyElement对象。
        /// </summary>
        public ConvertFilterPolicyElement()
        {
            // Every constructor creates an empty TargetOrgBDFilterList, so the list is non-null
            // unless a caller assigns null.
            this.TargetOrgBDFilterList = new List<TargetOrgBDFilterElement>();
        }

        /// <summary>
        /// The key and rule constructors pass their argument to ConvertPolicyElement, then create
        /// the same empty list as the parameterless one.
        /// </summary>
        public ConvertFilterPolicyElement(string key) : base(key)
        {
            this.TargetOrgBDFilterList = new List<TargetOrgBDFilterElement>();
        }

        public ConvertFilterPolicyElement(ConvertRuleElement rule) : base(rule)
        {
            this.TargetOrgBDFilterList = new List<TargetOrgBDFilterElement>();
        }

        /// <summary>
        /// 过滤规则告警信息
        /// </summary>
        [SimpleProperty]
        public LocaleValue AlertMessage { get; set; }

        /// <summary>
        /// 过滤规则告警信息
        /// </summary>
        public string AlertMessageView
        {
            get
            {
                // The value is converted through LocaleValue's explicit string conversion, with no
                // null check first.
                return (string)this.AlertMessage;
            }
            set
            {
                // Null, empty and whitespace-only input all store an empty LocaleValue, so "  "
                // becomes "". Any other text is stored as given, without trimming.
                if (string.IsNullOrWhiteSpace(value))
                {
                    this.AlertMessage = new LocaleValue("");
                    return;
                }
                this.AlertMessage = new LocaleValue(value);
            }
        }

        /// <summary>
        /// 过滤规则的Json设置
        /// </summary>
        [SimpleProperty]
        public string JsonSetting { get; set; }

        /// <summary>
        /// 告警规则自定义过滤SQL
        /// </summary>
        [SimpleProperty]
        public string CustFilter { get; set; }

        /// <summary>
        /// 告警规则自定义过滤SQL描述
        /// </summary>
        [SimpleProperty]
        public LocaleValue CustFilterDesc { get; set; }

        /// <summary>
        /// 告警规则自定义过滤SQL描述文本
        /// </summary>
        public string CustFilterDescView
        {
            get
            {
                // A missing description reads as "" rather than null, so a view bound here gets an
                // empty string when no description is set.
                if ((object)this.CustFilterDesc == null)
                {
                    return "";
                }
                return ((object)this.CustFilterDesc).ToString();
            }
            set
            {
                // Same rule as AlertMessageView: blank input stores an empty LocaleValue.
                if (string.IsNullOrWhiteSpace(value))
                {
                    this.CustFilterDesc = new LocaleValue("");
                    return;
                }
                this.CustFilterDesc = new LocaleValue(value);
            }
        }

        /// <summary>
        /// 目标单基础资料范围过滤列表
        /// </summary>
        [CollectionProperty]
        public List<TargetOrgBDFilterElement> TargetOrgBDFilterList { get; set; }

        /// <summary>
        /// 策略处理的全限定类名。
        /// </summary>
        public override string ConvertPolicyTypeName

        {
            get
            {
                // The handler is named by an assembly-qualified "Type,Assembly" string, so
                // renaming that class is not caught at compile time.
                return "Kingdee.BOS.App.Core.Convertible.ConvertFilterPolicy,Kingdee.BOS.App.Core";
            }
        }


        /// <summary>
        /// 执行层级顺序号
        /// </summary>
        public override int OrderNo
        {
            get { return 5; }
        }
    }
    #endregion

    #region ConvertGroupByPolicyElement 合并策略

    /// <summary>
    /// 单据转换类-单据转换类+想要转换为目标单据类;
    /// 只能作为转换规则的隐式转换策略（即只能应用于源单分录与目标单分录之间）。
    /// 该类定义了在当前转换规则下隐式数据分组，分组汇总映射等规则。
    /// </summary>
    [Serializable, DataEntityType]
    public class ConvertGroupByPolicyElement : ConvertPolicyElement
    {
        /// <summary>
        /// 构造ConvertGroupByPolicyElement对象。
        /// </summary>
        public ConvertGroupByPolicyElement()
        {

        }

        /// <param name="key">转换规则标识</param>
        public ConvertGroupByPolicyElement(string key) : base(key)
        {
        }

        /// <param name="rule">转换规则Element</param>
        public ConvertGroupByPolicyElement(ConvertRuleElement rule) : base(rule)
        {
        }

        ///	<summary>
        ///	合并规则模式
        /// </summary>
        [SimpleProperty]
        public GroupByMode GroupByMode { get; set; }

        ///	<summary>
        ///	源单转目标单时，合并分录时关联的字段。
        /// </summary>
        [SimpleProperty]
        public string GroupByField { get; set; }

        ///	<summary>
        ///	源单转目标单时，合并分录时关联的第二字段。
        /// </summary>
        [SimpleProperty]
        public string GroupByField2 { get; set; }

        ///	<summary>
        ///	源单转目标单时，合并分录时关联的第三字段。
        /// </summary>
        [SimpleProperty]
        public string GroupByField3 { get; set; }

        ///	<summary>
        ///	源单转目标单时，合并分录时关联的公式。
        /// </summary>
        [SimpleProperty]
        public string GroupByFormula { get; set; }

        /// <summary>
        /// 策略处理的全限定类名。
        /// </summary>
        public override string ConvertPolicyTypeName
        {
            get
            {
                // The mode, the three field keys and the formula above are plain settable values,
                // and this class does no validation on them.
                return "Kingdee.BOS.App.Core.Convertible.ConvertGroupByPolicy,Kingdee.BOS.App.Core";
            }
        }

        /// <summary>
        /// 执行层级顺序号
        /// </summary>
        public override int OrderNo
        {
            get { return 4; }
        }

    }

    #endregion

    #region ConvertPlugInPolicyElement 单据转换插件
    /// <summary>
    /// 单据转换类-单据转换类+想要转换为目标单据类;
    /// 该类定义了在当前转换规则下执行的转换插件。
    /// </summary>
    [Serializable, DataEntityType]
    public class ConvertPlugInPolicyElement : ConvertPolicyElement
    {
        /// <summary>
        /// 构造ConvertPlugInPolicyElement对象。
        /// </summary>
        public ConvertPlugInPolicyElement()
        {

        }

        /// <param name="key">转换规则标识</param>
        public ConvertPlugInPolicyElement(string key) : base(key)
        {
        }

        /// <param name="rule">转换规则Element</param>
        public ConvertPlugInPolicyElement(ConvertRuleElement rule) : base(rule)
        {
        }

        /// <summary>
        /// 策略处理的全限定类名。
        /// </summary>
        public override string ConvertPolicyTypeName
        {
            get
            {
                return "Kingdee.BOS.App.Core.Convertible.ConvertPlugInPolicy,Kingdee.BOS.App.Core";
            }
        }

        /// <summary>
        /// 执行层级顺序号
        /// </summary>
        public override int OrderNo
        {
            // Plug-in policies carry the highest OrderNo of the elements shown: 6.
            get { return 6; }
        }

        /// <summary>
        /// 满足单据字段转换配置，执行插件
        /// </summary>
        [CollectionProperty]
        public List<Kingdee.BOS.Core.Metadata.FormElement.PlugIn> Plugs
        {
            // Plugs is an auto-property with no initializer, so it is null until assigned; code
            // adding plug-ins must create the list first.
            get;
            set;
        }
    }
    #endregion
}
