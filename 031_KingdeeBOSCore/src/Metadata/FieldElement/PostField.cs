/*
 * Defines a base-data field whose lookup opens a post list. AddListParameter opens the list in
 * lookup mode and takes its filter from the controller. When the list isolates by organisation, it
 * narrows the list to the organisation read from the field named by PostOrg. BuildController loads
 * that controller by type name and falls back to AbstractBasedataController when the type is
 * missing or cannot be created. GetElementPropertyValue reads another field on the active row and
 * turns a base-data value into its Id. Metadata checking warns when LookUpObjectID differs from
 * the fixed HRPostLookUpId.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.BasedataController;
using Kingdee.BOS.Core.BasedataController.Args;
using Kingdee.BOS.Core.DependencyRules;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// Kingdee.BOS.Core.Metadata.FieldElement.PostField
    /// 岗位类型字段
    /// </summary>
    /// <remarks>岗位类型字段</remarks>
    [Serializable]
    public class PostField : BaseDataField
    {
        /// <summary>
        /// HR岗位F7的ID
        /// </summary>
        private const string HRPostLookUpId = "4fe12e61-0fe9-42b1-9b00-c9fc3f202b0b";

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public PostField() : this("") { }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="key">字段标识</param>
        public PostField(string key) : base(key)
        {
            // Matches the DefaultValue attribute on ElementType.
            ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_POSTFIELD;
        }

        /// <summary>
        /// 岗位类型元素
        /// </summary>
        [SimplePropertyAttribute]
        [DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_POSTFIELD)]
        public override int ElementType
        {
            get
            {
                return base.ElementType;
            }
            set
            {
                base.ElementType = value;
            }
        }

        ///<summary>岗位所属组织的字段标识</summary>
        [SimplePropertyAttribute]
        public String PostOrg
        {
            // Field key read by AddListParameter through GetElementPropertyValue; a non-empty
            // result becomes para.UseOrgId.
            get;
            set;
        }

        ///<summary>任职人员的字段标识</summary>
        [SimplePropertyAttribute]
        public String PostStaff
        {
            get;
            set;
        }

        /// <summary>
        /// F7时添加过滤条件
        /// </summary>
        /// <param name="model">业务模型</param>
        /// <param name="activeRow">当前选中行</param>
        /// <param name="para">参数对象</param>
        /// <param name="controlKey">控件Key，用于用户自己设置权限</param>
        protected override void AddListParameter(IDynamicFormModel model, DynamicObject activeRow, ListShowParameter para, LookUpObject lookUpObject, string controlKey = "")
        {
            // 启用查询锁定为“查询”模式，因为list上有过滤与控制基础资料显示范围关系太大,打开F7要和F6含义一致
            para.IsLookUp = true;
            // 隔离基础资料的方式
            if (para.IsIsolationOrg)
            {
                // 获取按某些属性条件隔离的组织信息
                object porgObj = GetElementPropertyValue(model, activeRow, PostOrg);
                // 使用组织设置为按某字段隔离组织的组织ID
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(porgObj))
                    para.UseOrgId = ObjectUtils.Object2Int64(porgObj);
            }
            // 构造过滤条件
            para.ListFilterParameter.Filter = Controller.BuildCoreFilter(new BuildCoreFilterArgs(model, this, activeRow, controlKey));

            // 用于判断高级F7界面打开时是否是有缓存的查询方案 entryEntityId上下文查询方案缓存 bug：290308
            para.FormId = lookUpObject.FormId;

            // 设置界面大小
            para.Height = 600;
            // The dialog size is fixed at 600 high and 800 wide. A fixed permission item id is
            // attached whatever controlKey is passed.
            para.Width = 800;
            para.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
        }

        /// <summary>
        /// 构建联动控制器
        /// </summary>
        protected override IBasedataController BuildController()
        {

            IBasedataController controller = null;
            try
            {
                // The controller type is resolved at runtime by its assembly-qualified name. A
                // null type, a failed creation or a failed cast all end in
                // AbstractBasedataController, so this method always returns a controller.
                Type controllerType = TypesContainer.GetOrRegister("IxbeNo.BD.BaseDataController.PostController,IxbeNo.BD.BaseDataController");

                if (controllerType != null)
                {
                    controller = (IBasedataController)System.Activator.CreateInstance(controllerType);
                }
                else
                {
                    controller = new AbstractBasedataController();
                }
            }
            catch
            {
                controller = new AbstractBasedataController();
            }

            return controller;
        }

        /// <summary>
        /// 获取元素对应的属性值
        /// </summary>
        /// <param name="model">动态表单模型</param>
        /// <param name="activeRow">动态对象行</param>
        /// <param name="fieldKey">字段标识</param>
        /// <returns></returns>
        public Object GetElementPropertyValue(IDynamicFormModel model, DynamicObject activeRow, string fieldKey)
        {
            // Returns null when fieldKey, model or the field metadata is missing, or when the
            // value is null or of any type other than BaseFieldDynamicRow. Returns 0 when no row
            // can be resolved, or when the base-data row has no active object. Otherwise it
            // returns that object's "Id".
            object result = null;
            // 字段标识，模型信息，字段信息任一为空 均返回
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldKey) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(model) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(model.BusinessInfo.GetField(fieldKey)))
                return result;
            BOSDynamicRow row = GetDynamicRow(model, activeRow);
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(row))
                return 0;
            Object tempObject = row.GetFieldValue(fieldKey);
            if (tempObject == null)
                return result;
            //值为本对象，返回本对象的ID
            if (tempObject is BaseFieldDynamicRow)
            {
                DynamicObject dyObj = ((BaseFieldDynamicRow)tempObject).ActiveObject;
                if (dyObj != null)
                    result = dyObj["Id"];
                else
                    result = 0;
            }

            return result;
        }

        /// <summary>
        /// 检查字段属性
        /// </summary>
        public override PropertyCheckResult Check(AbstractBusinessMetadata metadata, int currentLocaleId, List<ElementProperty> propertys, ISV isv)
        {
            // Passes the check through to the base class unchanged.
            PropertyCheckResult checkResult = base.Check(metadata, currentLocaleId, propertys, isv);
            return checkResult;
        }

        /// <summary>
        /// 检查LookupObject是否合法
        /// </summary>
        protected override void CheckLookupObject(AbstractBusinessMetadata metadata, List<ElementProperty> propertys, PropertyCheckResult checkResult)
        {
            string elementStrId = "LookUpObjectID";
            ElementProperty ep = null;
            // The rule runs only when the property list defines LookUpObjectID.
            if (!TryGetPropertyDefine(propertys, elementStrId, out ep))
            {
                return;
            }

            // The id comparison ignores case, and any other lookup object produces a row of type
            // Warning rather than an error.
            if (!StringUtils.EqualsIgnoreCase(PostField.HRPostLookUpId, LookUpObjectID))
            {
                string error = string.Format(ResManager.LoadKDString("{0}，必须指向到岗位信息", "00215199030032274", SubSystemType.BOS, new object[0]), ep.Name);
                checkResult.Add(error, metadata.Id, metadata.Name.ToString(), this.Key, this.Name.ToString(), elementStrId, ep.Name.ToString(), PropertyCheckResultRow.CheckResultType.Warning);
            }
            return;
        }
    }
}
