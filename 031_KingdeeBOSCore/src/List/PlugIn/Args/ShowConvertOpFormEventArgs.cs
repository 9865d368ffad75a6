/*
 * Carries a push-down or reference-generation request into OnShowConvertOpForm and back out again.
 * Handlers can read the selected rows and bills, cancel the form, substitute target forms through
 * replace relations, and restrict which target organizations can be chosen. The constructor and
 * both setters keep the bill list non-null by falling back to an empty list. Bills and BillList
 * are two views of the same field. ReplaceRelation pairs a source form id with a target form id,
 * optionally adds link field lists, and starts with an empty source bill type id.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.ConvertElement;

namespace Kingdee.BOS.Core.List.PlugIn.Args
{
    /// <summary>
    /// 弹出下推界面事件参数
    /// </summary>
    public class ShowConvertOpFormEventArgs : EventArgs
    {
        /// <summary>
        /// Backing store for both Bills and BillList, so replacing it through either property is
        /// visible through the other.
        /// </summary>
        private List<ConvertBillElement> _bills;
        
        /// <summary>
        /// 弹出下推界面事件参数
        /// </summary>
        public ShowConvertOpFormEventArgs(FormOperationEnum convertOperation, object bills)
        {
            ConvertOperation = convertOperation;
            // A bills object of any other type, or null, produces an empty list rather than an
            // error. For example, passing an array of ConvertBillElement leaves zero bills,
            // because an array is not a List.
            _bills = bills as List<ConvertBillElement>;
            if (_bills == null)
            {
                _bills = new List<ConvertBillElement>();
            }

            // Both collections start empty so handlers can add to them without checks.
            // ReplaceRelations can still be set to null, which the AddReplaceRelation overloads
            // handle.
            this.ReplaceRelations = new List<ReplaceRelation>();
            this.OptionalTargetOrgIds = new Dictionary<string, List<long>>();
        }

        /// <summary>
        /// 待转换单据
        /// </summary>
        public object Bills
        {
            get { return _bills; }
            set
            {
                // An assigned value that is not a List of ConvertBillElement is dropped without
                // warning, and the bill list becomes empty.
                _bills = value as List<ConvertBillElement>;
                if (_bills == null) _bills = new List<ConvertBillElement>();
            }
        }

        /// <summary>
        /// 待转换单据
        /// </summary>
        public List<ConvertBillElement> BillList
        {
            get { return _bills; }
            set
            {
                _bills = value;
                if (_bills == null) _bills = new List<ConvertBillElement>();
            }
        }

        /// <summary>
        /// 源单关联对象行集合
        /// </summary>
        public ListSelectedRow[] SelectedRows { get; set; }
        /// <summary>
        /// 需要替换的目标单表单标识列表
        /// </summary>
        public List<ReplaceRelation> ReplaceRelations { get; set; }

        /// <summary>
        /// 可选目标单组织，key是目标单标识[FormId]； value是可选目标单组织id列表，如果为空或空集合，则表示支持选择所有组织
        /// </summary>
        public Dictionary<string, List<long>> OptionalTargetOrgIds { get; set; }

        /// <summary>
        /// 设置替换关系
        /// </summary>
        /// <param name="sourceFormId">源单标识</param>
        /// <param name="targetFormId">目标单标识</param>
        public void AddReplaceRelation(string sourceFormId, string targetFormId)
        {
            // Recreates the list if a handler has set ReplaceRelations to null. Duplicates are not
            // checked, so adding the same pair twice stores two entries.
            if (this.ReplaceRelations == null)
            {
                this.ReplaceRelations = new List<ReplaceRelation>();
            }
            this.ReplaceRelations.Add(new ReplaceRelation(sourceFormId, targetFormId));
        }

        /// <summary>
        /// 设置替换关系
        /// </summary>
        /// <param name="sourceFormId">源单标识</param>
        /// <param name="targetFormId">目标单标识</param>
        /// <param name="sourceLinkId">源单关联字段列表</param>
        /// <param name="targetLinkId">目标单关联字段列表</param>
        public void AddReplaceRelation(string sourceFormId, string targetFormId, List<string> sourceLinkId, List<string> targetLinkId)
        {
            if (this.ReplaceRelations == null)
            {
                this.ReplaceRelations = new List<ReplaceRelation>();
            }
            this.ReplaceRelations.Add(new ReplaceRelation(sourceFormId, targetFormId, sourceLinkId, targetLinkId));
        }

        /// <summary>
        /// 添加可选的组织
        /// </summary>
        /// <param name="targetFormId">目标单标识</param>
        /// <param name="orgIds">组织Id列表</param>
        public void AddOptionalOrgIds(string targetFormId, List<long> orgIds)
        {
            // Null, empty or whitespace-only form ids throw a validation exception before the
            // dictionary is touched.
            if (string.IsNullOrWhiteSpace(targetFormId))
            {
                throw new KDExceptionValidate("", "targetFormId", "targetFormId is necessary.");
            }

            List<long> existOrgIds = null;
            // The key is registered even when orgIds is null or empty, which leaves an empty list;
            // the property comment reads an empty list as allowing every organization. Repeated
            // calls append, so ids can repeat: adding [1,2] and then [2] stores [1,2,2].
            if (!this.OptionalTargetOrgIds.TryGetValue(targetFormId, out existOrgIds))
            {
                existOrgIds = new List<long>();
                this.OptionalTargetOrgIds[targetFormId] = existOrgIds;
            }

            if (orgIds != null && orgIds.Count > 0)
            {
                existOrgIds.AddRange(orgIds);
            }
        }

        /// <summary>
        /// 当前转换操作（下推、引用生单）
        /// </summary>
        public FormOperationEnum ConvertOperation { get; set; }

        /// <summary>
        /// 是否取消显示下推界面
        /// </summary>
        public bool Cancel { get; set; }
    }

    /// <summary>
    /// 关联关系
    /// </summary>
    public class ReplaceRelation
    {
        /// <summary>
        /// 源单标识
        /// </summary>
        public string SourceFormId { get; set; }

        /// <summary>
        /// 目标单标识
        /// </summary>
        public string TargetFormId { get; set; }

        /// <summary>
        /// 源单关联字段列表
        /// </summary>
        public List<string> SourceLinkId { get; set; }

        /// <summary>
        /// 目标单关联字段列表
        /// </summary>
        public List<string> TargetLinkId { get; set; }

        /// <summary>
        /// 源单单据类型
        /// </summary>
        public string SourceBillTypeId { get; set; }

        /// <summary>
        /// 关联关系
        /// </summary>
        /// <param name="sourceFormId">源单标识</param>
        /// <param name="targetFormId">目标单标识</param>
        public ReplaceRelation(string sourceFormId, string targetFormId)
        {
            this.SourceFormId = sourceFormId;
            this.TargetFormId = targetFormId;
            // Set to an empty string rather than null. In this overload, both link id lists stay
            // null.
            this.SourceBillTypeId = string.Empty;
        }

        /// <summary>
        /// 关联关系
        /// </summary>
        /// <param name="sourceFormId">源单标识</param>
        /// <param name="targetFormId">目标单标识</param>
        /// <param name="sourceLinkId">源单关联字段列表</param>
        /// <param name="targetLinkId">目标单关联字段列表</param>
        public ReplaceRelation(string sourceFormId, string targetFormId, List<string> sourceLinkId, List<string> targetLinkId)
        {
            this.SourceFormId = sourceFormId;
            this.TargetFormId = targetFormId;
            this.SourceLinkId = sourceLinkId;
            this.TargetLinkId = targetLinkId;
            this.SourceBillTypeId = string.Empty;
        }
    }
}
