/*
 * Bundles everything deployed for one business object: its module, subsystem and object-type
 * surrogates, its form metadata, and lists of print templates, layouts, network-control objects,
 * code rules and permission items. Every list property creates its backing list on first read, so
 * callers can add to it without checking for null. PermissionObject and the single-valued
 * surrogates are plain properties that stay null until assigned. ToString gives the object type's
 * name for display.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Deploy
{
    /// <summary>
    /// 部署元数据对象信息
    /// </summary>
    [Serializable]
    public class DeployMetaObjInfo
    {
        /// <summary>
        /// Backing fields for the lazily created lists. They stay null until the matching getter or
        /// setter runs, so a serialized instance may carry null for any list that was never
        /// touched.
        /// </summary>
        private List<BillMultiViewSurrogate> _billMultiViews;
        private List<NetworkCtrlObjectSurrogate> _networkCtrlObjects;
        private List<NetworkCtrlMutexObjectSurrogate> _networkCtrlMutexObjects;
        private List<BillCodeRuleSurrogate> _billCodeRules;
        private List<PermissionItem> _permissionItems;
        /// <summary>
        /// Print templates are held as full metadata objects, unlike the layouts and code rules,
        /// which are held as surrogates.
        /// </summary>
        private List<AbstractBusinessMetadata> _notePrintTemplates;

        /// <summary>
        /// 模块
        /// </summary>
        public TopClassSurrogate TopClassSurrogate { get; set; }

        /// <summary>
        /// 子系统
        /// </summary>
        public SubSystemSurrogate SubSystemSurrogate { get; set; }

        /// <summary>
        /// 业务对象
        /// </summary>
        public ObjectTypeSurrogate ObjectTypeSurrogate { get; set; }

        /// <summary>
        /// 元数据
        /// </summary>
        public AbstractBusinessMetadata FormMetadata { get; set; }
        
        /// <summary>
        /// 引用表单
        /// </summary>
        public string LookupClassID { get; set; }

        /// <summary>
        /// 打印模板
        /// </summary>
        public List<AbstractBusinessMetadata> NotePrintTemplates
        {
            // Creates the list on first read and returns the same instance afterwards, so items
            // added through the returned list stay in this object.
            get
            {
                if (this._notePrintTemplates == null)
                {
                    this._notePrintTemplates = new List<AbstractBusinessMetadata>();
                }
                return this._notePrintTemplates;
            }
            // Assigning null is allowed; the next read replaces it with a new empty list, so the
            // getter never returns null.
            set
            {
                this._notePrintTemplates = value;
            }
        }

        /// <summary>
        /// 单据布局
        /// </summary>

        public List<BillMultiViewSurrogate> BillMultiViews
        {
            get
            {
                if (this._billMultiViews == null)
                {
                    this._billMultiViews = new List<BillMultiViewSurrogate>();
                }
                return this._billMultiViews;
            }
            set
            {
                this._billMultiViews = value;
            }
        }

        /// <summary>
        /// 网控对象
        /// </summary>
        public List<NetworkCtrlObjectSurrogate> NetworkCtrlObjects
        {
            get
            {
                if (this._networkCtrlObjects == null)
                {
                    this._networkCtrlObjects = new List<NetworkCtrlObjectSurrogate>();
                }
                return this._networkCtrlObjects;
            }
            set
            {
                this._networkCtrlObjects = value;
            }
        }

        /// <summary>
        /// 网控互斥对象
        /// </summary>
        public List<NetworkCtrlMutexObjectSurrogate> NetworkCtrlMutexObjects
        {
            get
            {
                if (this._networkCtrlMutexObjects == null)
                {
                    this._networkCtrlMutexObjects = new List<NetworkCtrlMutexObjectSurrogate>();
                }
                return this._networkCtrlMutexObjects;
            }
            set
            {
                this._networkCtrlMutexObjects = value;
            }
        }

        /// <summary>
        /// 编码规则
        /// </summary>
        public List<BillCodeRuleSurrogate> BillCodeRules
        {
            get
            {
                if (this._billCodeRules == null)
                {
                    this._billCodeRules = new List<BillCodeRuleSurrogate>();
                }
                return this._billCodeRules;
            }
            set
            {
                this._billCodeRules = value;
            }
        }

        /// <summary>
        /// 权限对象
        /// </summary>
        public PermissionObject PermissionObject { get; set; }
        /// <summary>
        /// 权限项目
        /// </summary>
        public List<PermissionItem> PermissionItems
        {
            get
            {
                if (this._permissionItems == null)
                {
                    this._permissionItems = new List<PermissionItem>();
                }
                return this._permissionItems;
            }
            set
            {
                this._permissionItems = value;
            }
        }
        /// <summary>
        /// Returns the object type name's own text form, or null when either the object type or its
        /// name is missing, so callers that format it must allow for null.
        /// </summary>
        public override String ToString()
        {
            if (this.ObjectTypeSurrogate != null && this.ObjectTypeSurrogate.Name != null)
            {
                return this.ObjectTypeSurrogate.Name.ToString();
            }
            return null;
        }
    }
}
