/*
 * Defines plain data holders for light-app warning messages and their settings, with no behavior
 * beyond constructors and one computed property. A WarnAppMessage holds MessageGroups, and each
 * group holds a MessageGroupTitle, display field settings and WarnAppMessageDetial entries. Each
 * entry's Head and Rows are MessageValueCollection lists of MessageValue cells. SummaryMessage
 * carries a summary with MemssageContentLine lines, and WarnLightAppSetting gathers variable
 * fields from its summary fields and its WarnLightAppDetialSetting. Some constructors pre-create
 * collections so callers can add items directly, while other list properties start null.
 */
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Warn.LlightApp
{
    /// <summary>
    /// One key, text and value line of a summary's content, as listed in
    /// SummaryMessage.ContentLines.
    /// </summary>
    public class MemssageContentLine
    {
        public MemssageContentLine()
        {

        }
        public string Key { get; set; }
        public string Text { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// 消息分组
    /// </summary>
    public class MessageGroup
    {
        /// <summary>
        /// The group title and both lists are created here, so callers can add details and title
        /// fields without null checks; the title's own Titles, TitleLevle2 and ExendInfo still
        /// start null.
        /// </summary>
        public MessageGroup()
        {
            GroupTitle = new MessageGroupTitle();
            MessageDetialCollection = new List<WarnAppMessageDetial>();
            MessageTitleFields = new List<MessageTitleField>();
        }
        /// <summary>
        /// 分组ID。
        /// </summary>
        public long GroupId { get; set; }
        /// <summary>
        /// 分组字段名。
        /// </summary>
        public string GroupFieldName { get; set; }
        /// <summary>
        /// 分组字段值。
        /// </summary>
        public string GroupValue { get; set; }
        /// <summary>
        ///分组显示名称。
        /// </summary>
        public string GroupDisplay { get; set; }
        /// <summary>
        /// 分组汇总值。
        /// </summary>
        public string SummaryValue { get; set; }
        /// <summary>
        /// 分组汇总名称。
        /// </summary>
        public string GroupSummaryName { get; set; }
        /// <summary>
        /// 分组对应的表Id。一般是单据Id。
        /// </summary>
        public string GroupFormId { get; set; }
        /// <summary>
        /// 分组显示的标题。第二页起使用。
        /// </summary>
        public MessageGroupTitle GroupTitle { get; set; }
        /// <summary>
        /// 详细显示字段设置。
        /// </summary>
        public List<MessageTitleField> MessageTitleFields { get; set; }
        /// <summary>
        /// 列数。
        /// </summary>
        public int ColumnCount { get; set; }
        /// <summary>
        /// 消息明细。
        /// </summary>
        public List<WarnAppMessageDetial> MessageDetialCollection { get; set; }
    }

    /// <summary>
    /// Caption, display text and value triple, also used as the base of MessageGroupExtendInfo and
    /// as its item type.
    /// </summary>
    public class TextItem
    {
        /// <summary>
        /// 标题
        /// </summary>
        public string Caption { get; set; }
        /// <summary>
        /// 显示文本
        /// </summary>
        public string Text { get; set; }
        /// <summary>                   
        /// 对应的值
        /// </summary>
        public string Value { get; set; }

    }

    /// <summary>
    /// Items is not initialized, so it is null until a caller assigns a list.
    /// </summary>
    public class MessageGroupExtendInfo : TextItem
    {
        /// <summary>
        /// 显示类型
        /// </summary>
        public int DisplayModel { get; set; }
        /// <summary>
        /// 显示项。
        /// </summary>
        public List<TextItem> Items { get; set; }
    }
    /// <summary>
    /// 消息明细列设置
    /// </summary>
    public class MessageGroupTitle
    {
        /// <summary>
        /// 列标题
        /// </summary>
        public MessageValueCollection Titles { get; set; }
        //预留，一般第二行不用。
        public MessageValueCollection TitleLevle2 { get; set; }
        /// <summary>
        /// 扩展信息
        /// </summary>
        public MessageGroupExtendInfo ExendInfo { get; set; }


    }
    /// <summary>
    /// Caption and font strings for three columns, held as separate properties rather than a list.
    /// </summary>
    public class MessageGroupTitleInfo
    {
        public string FisrtColCaptiaon { get; set; }
        public string FisrtColFont { get; set; }
        public string SecondColCaptiaon { get; set; }
        public string SecondColFont { get; set; }
        public string ThirdColCaptiaon { get; set; }
        public string ThirdColFont { get; set; }

    }

    /// <summary>
    /// 消息显示字段
    /// </summary>
    public class MessageTitleField
    {
        public string Name { get; set; }
        /// <summary>
        /// Field identifier paired with the display Name above; the property keeps the spelling
        /// Filed.
        /// </summary>
        public string Filed { get; set; }
    }
    /// <summary>
    /// 消息值对象
    /// </summary>
    public class MessageValue
    {
        /// <summary>
        /// 显示值
        /// </summary>
        public string Value { get; set; }
        /// <summary>
        /// 颜色
        /// </summary>
        public string Color { get; set; }
        /// <summary>
        /// 样式
        /// </summary>
        public string Style { get; set; }

        /// <summary>
        /// Integer attached to a cell alongside its display value, color and style.
        /// </summary>
        public int Number { get; set; }
        /// <summary>
        /// 显示名称
        /// </summary>
        public string Name { get; set; }
    }

    /// <summary>
    /// Named list type so that one header or one row of cells can be passed and stored as a single
    /// object, as in WarnAppMessageDetial.Head and Rows.
    /// </summary>
    public class MessageValueCollection : List<MessageValue>
    {

    }

    public class SummaryMessage
    {
        /// <summary>
        /// Integer id of the light-app setting this summary belongs to.
        /// </summary>
        public int SettingAppId { get; set; }
        /// <summary>
        /// tk摘要ID
        /// </summary>
        public long SummryMessageId { get; set; }
        /// <summary>
        /// 读取状态。
        /// </summary>
        public int Status { get; set; }
        /// <summary>
        /// 预警方案ID
        /// </summary>
        public string WarnSolutionId { get; set; }
        /// <summary>
        /// 时间。
        /// </summary>
        public DateTime DateTime { get; set; }
        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// 内容
        /// </summary>
        public string Content { get; set; }
        /// <summary>
        /// Font color string for displaying the summary.
        /// </summary>
        public string FontColor { get; set; }
        /// <summary>
        /// 预警等级
        /// </summary>
        public int WarnLevle { get; set; }
        /// <summary>
        /// 摘要明细。
        /// </summary>
        public List<MemssageContentLine> ContentLines { get; set; }
    }

    /// <summary>
    /// Named list of summaries with no members of its own.
    /// </summary>
    public class SummaryMessageCollection : List<SummaryMessage>
    {

    }

    /// <summary>
    /// List of per-user display settings, each pairing a title and enabled flag with a light-app
    /// setting id.
    /// </summary>
    public class UserDisplayMsgSettingCollection : List<DisplayAppMessageSetting>
    {
        public UserDisplayMsgSettingCollection()
        {

        }

        /// <summary>
        /// Copies the given sequence into the new list through the List constructor.
        /// </summary>
        public UserDisplayMsgSettingCollection(IEnumerable<DisplayAppMessageSetting> collection) : base(collection)
        {

        }
    }

    /// <summary>
    /// 轻应用预警消息
    /// </summary>
    public class WarnAppMessage
    {
        /// <summary>
        /// 消息分组
        /// </summary>
        public List<MessageGroup> MessageGroup { get; set; }
        /// <summary>
        /// 显示模式
        /// </summary>
        public int DispalyModel { get; set; }
        /// <summary>
        /// 消息Id
        /// </summary>
        public long MessageId { get; set; }
        /// <summary>
        /// 消息方案Id
        /// </summary>
        public int SettingId { get; set; }
    }
    /// <summary>
    /// 消息明细
    /// </summary>
    public class WarnAppMessageDetial
    {
        /// <summary>
        /// Head and Rows are created empty, so a detail can be filled cell by cell and row by row
        /// right after construction.
        /// </summary>
        public WarnAppMessageDetial()
        {
            Rows = new List<MessageValueCollection>();
            Head = new MessageValueCollection();
        }
        /// <summary>
        /// 消息明细Id。
        /// </summary>
        public long MessageId { get; set; }
        /// <summary>
        /// 消息状态。
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// 消息标题行。值对象列表。
        /// </summary>
        public MessageValueCollection Head { get; set; }
        /// <summary>
        /// 消息行。值对象列表。
        /// </summary>
        public List<MessageValueCollection> Rows { get; set; }


    }

    /// <summary>
    /// Per-field style entry of a light-app setting: field id and name, number display mode, field
    /// type and color.
    /// </summary>
    public class WarnAppSetDetialStyle
    {

        /// <summary>
        /// 消息模式详细设置。
        /// </summary>
        public int DetialEntryId { get; set; }
        /// <summary>
        /// 对应Id
        /// </summary>
        public int LappsetId { get; set; }
        public int FieldId { get; set; }
        public string Filed { get; set; }
        public int NumberDisplay { get; set; }
        public int FieldType { get; set; }
        public string Color { get; set; }

    }

    /// <summary>
    /// Light-app setting record linked to a warning solution, with create and modify times.
    /// </summary>
    public class WarnAppSetting
    {
        public int Id { get; set; }
        public string WarnSolutionId { get; set; }
        public DateTime CreateTime { get; set; }
        public DateTime ModifyTime { get; set; }
    }

    /// <summary>
    /// Detail record of a light-app setting with its group field, sum field, color and create time.
    /// </summary>
    public class WarnAppSettingDetial
    {
        public int DetialId { get; set; }
        public int LappsetId { get; set; }
        public string GroupField { get; set; }
        public string SumFiled { get; set; }
        public string Color { get; set; }
        public DateTime CreateTime { get; set; }
    }

    /// <summary>
    /// Field entry of a light-app setting, with a localized Name created by the constructor so it
    /// is never null after construction.
    /// </summary>
    public class WarnAppSettingField
    {
        public int Id { get; set; }
        public int LappsetId { get; set; }
        public string Field { get; set; }
        /// <summary>
        /// 0表示表体，1表示表头
        /// </summary>
        public int Butype { get; set; }
        /// <summary>
        /// Field key string, held apart from the Field path above.
        /// </summary>
        public string key { get; set; }
        public LocaleValue Name { get; set; }
        /// <summary>
        /// 0无轻应用类型列，1单据，2列表
        /// </summary>
        public int Apptype { get; set; }

        public WarnAppSettingField()
        {
            this.Name = new LocaleValue();
        }
    }

    /// <summary>
    /// Detail layout of a light-app setting: the group field, the summary field, the display fields
    /// and the title color, each field kept both as a name string and as a variable field object.
    /// </summary>
    public class WarnLightAppDetialSetting
    {
        public int Id { get; set; }
        public string WarnSoluctionId { get; set; }
        public string GroupFieldName { get; set; }
        /// <summary>
        /// 分组字段
        /// </summary>
        public WarnNameVariableField GroupField { get; set; }
        /// <summary>
        /// 汇总字段名称。
        /// </summary>
        public string SummaryFieldName { get; set; }
        /// <summary>
        /// 汇总字段
        /// </summary>
        public WarnNameVariableField SummaryField { get; set; }
        /// <summary>
        /// 显示字段列表。
        /// </summary>                                    
        public List<LightAppDisplayField> DisplayFields { get; set; }
        /// <summary>
        /// 显示区色彩。
        /// </summary>
        public string TitleColor { get; set; }
    }



    /// <summary>
    /// Light-app message setting for one warning solution, holding the title and content templates
    /// and the variable fields they use.
    /// </summary>
    public class WarnLightAppSetting
    {
        /// <summary>
        /// 方案ID
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// 预警方案Id。
        /// </summary>
        public string WarnSoluctionId { get; set; }
        /// <summary>
        /// 标题格式。
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Content format string, held apart from the Content property below.
        /// </summary>
        public string ContentFormat { get; set; }
        /// <summary>
        /// 内容格式。
        /// </summary>
        public string Content { get; set; }
        /// <summary>
        /// 摘要字段。
        /// </summary>
        public List<WarnNameVariableField> SummaryFields { get; set; }

        /// <summary>
        /// Group, summary and display field layout for the detail view; may be null, which
        /// AllSummaryVariableFields allows for.
        /// </summary>
        public WarnLightAppDetialSetting WarnLightAppDetialSetting { get; set; }

        /// <summary>
        /// Settable list of variable fields, separate from the computed AllSummaryVariableFields
        /// below.
        /// </summary>
        public List<WarnNameVariableField> AllVariableFields { get; set; }


        /// <summary>
        /// Builds a new list on every read, so adding to the result does not change this setting.
        /// The order is the summary fields, then the detail display fields, then the group field
        /// and then the summary field, and duplicates are kept. DisplayFields holds
        /// LightAppDisplayField items, which AddRange can only accept here because that type
        /// derives from WarnNameVariableField.
        /// </summary>
        public List<WarnNameVariableField> AllSummaryVariableFields
        {
            get
            {
                List<WarnNameVariableField> allVariable = new List<WarnNameVariableField>();
                if (this.SummaryFields != null)
                    allVariable.AddRange(this.SummaryFields);

                // Null detail settings or null parts of them are skipped, so a setting with
                // nothing configured yields an empty list rather than null.
                if (this.WarnLightAppDetialSetting != null)
                {
                    if (this.WarnLightAppDetialSetting.DisplayFields != null)
                        allVariable.AddRange(this.WarnLightAppDetialSetting.DisplayFields);
                    if (this.WarnLightAppDetialSetting.GroupField != null)
                        allVariable.Add(this.WarnLightAppDetialSetting.GroupField);
                    if (this.WarnLightAppDetialSetting.SummaryField != null)
                        allVariable.Add(this.WarnLightAppDetialSetting.SummaryField);
                }
                return allVariable;
            }
        }

        /// <summary>
        /// Localized title and content templates, kept beside the plain Title and Content strings.
        /// </summary>
        public LocaleValue TitleLocaleValue { get; set; }

        public LocaleValue ContentLocaleValue { get; set; }
    }
}
