/*
 * Field that links a record to a data group. It names the physical group table, requires its
 * lookup object to be one fixed lookup id, and supplies the query table, the form-group
 * description and the selection form opened for lookups. Full-path support adds the parent-path
 * property to the referenced keys. Metadata checks add a warning when the lookup object is a
 * different one and an error when TableName is blank.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.FieldElement {
    [Serializable]
    public class GroupField : BaseDataField {

        /// <summary>
        /// The lookup object id that CheckLookupObject requires, compared ignoring case.
        /// </summary>
        private const string GrpLookUpId = "c492662a-4664-4d59-a057-c11b70f93aae";

        /// <summary>
        /// Both constructors set the group lookup type; the parameterless one does not go through
        /// the keyed constructor.
        /// </summary>
        public GroupField() {
            LookUpType = LookUpObject.LookUpType_Group;
        }

        public GroupField(string key)
            : base(key) {
            LookUpType = LookUpObject.LookUpType_Group;
        }

        /// <summary>
        /// 数据物理表名
        /// </summary>
        [SimpleProperty]
        public string TableName { get; set; }

        /// <summary>
        /// 是否需要通过groupId过滤
        /// </summary>
        [SimpleProperty]
        [DefaultValue(false)]
        public bool IsFilterGroupId { get; set; }
        /// <summary>
        /// 群组表单Id
        /// </summary>
        public string GroupFormId { get; set; }
        /// <summary>
        /// 是否启用全路径
        /// </summary>
        public bool FullPathEnable { get; set; }
        /// <summary>
        /// 全路径名称分隔符
        /// </summary>
        public string FullPathNameSplit { get; set; }

        /// <summary>
        /// Starts from the base list and appends FFullParentPath only when FullPathEnable is set.
        /// </summary>
        public override List<string> GetRefPropertyKeys() {
            List<string> refkeys = base.GetRefPropertyKeys();
            if (FullPathEnable) {
                refkeys.Add("FFullParentPath");
            }

            return refkeys;
        }

        /// <summary>
        /// Passes straight through to AllowEditGroup, so reads and writes share that one value.
        /// </summary>
        public int AllowEidt { get { 
            return AllowEditGroup; 
        }
            set { 
            AllowEditGroup = value; 
        } }

        /// <summary>
        /// 排序方式
        /// </summary>
        [DefaultValue((int)GroupFieldSortType.None)]
        [SimpleProperty]
        public int SortType { get; set; }
        /// <summary>
        /// 显示方式
        /// </summary>
        [DefaultValue((int)GroupFieldDisplayType.Default)]
        [SimpleProperty]
        public int DisplayType { get; set; }

        /// <summary>
        /// 是否隐藏
        /// </summary>
        [SimpleProperty]
        [DefaultValue(false)]
        public bool IsHidden { get; set; }
        /// <summary>
        /// Stored in SortType as its int value; None, the declared default, is 0.
        /// </summary>
        public enum GroupFieldSortType {
            None = 0,
            Id = 1,
            Number = 2,
            Name = 3
        }

        /// <summary>
        /// Stored in DisplayType as an int; Default is 0.
        /// </summary>
        public enum GroupFieldDisplayType {
            Default = 0,
            Name = 1,
            Number = 2
        }

        public enum BaseFieldDisplayType {
            Default = 0,
            Name = 1,
            Number = 2
        }

        /// <summary>
        /// Describes this field as a form group, copying its id, key, table name and name and
        /// pointing back at the field itself.
        /// </summary>
        public override FormGroup GetFormGroup() {
            return new FormGroup {
                Id = this.Id, GroupFieldKey = this.Key, GroupTableName = this.TableName, Name = this.Name,
                AllowEidt = AllowEidt, GroupField = this
            };
        }

        /// <summary>
        /// Throws a localized exception when there is no lookup object. Otherwise it opens the
        /// group selection form, passing the lookup object's id and table name as simple parameters
        /// and this field as a complex one.
        /// </summary>
        public override DynamicFormShowParameter GetLookUpListParameter(IDynamicFormModel model, DynamicObject activeRow) {
            DynamicFormShowParameter pageRequest = null;
            string requestErrorMsg = ResManager.LoadKDString("没有正确配置引用的基础资料，无法进行检索！请到BOS设计器中配置。", "002022030011770", SubSystemType.BOS);
            if (this.LookUpObject == null) {
                throw new Exception(requestErrorMsg);
            }
            pageRequest = new DynamicFormShowParameter();
            pageRequest.FormId = "BOS_FormGroup_Select";
            pageRequest.CustomParams["_GroupId"] = this.LookUpObject.Id;
            pageRequest.CustomParams["_GroupTable"] = this.LookUpObject.TableName;

            pageRequest.CustomComplexParams["_groupField"] = this;
            return pageRequest;
        }

        /// <summary>
        /// Returns a new result with nothing added and does not call the base implementation.
        /// </summary>
        public override PropertyCheckResult PropertyChangingCheck(AbstractBusinessMetadata info, Designer.PropertyChangingEventArgs e) {
            var result = new PropertyCheckResult();

            return result;
        }

        /// <summary>
        /// Keeps everything the base builds and replaces only the table.
        /// </summary>
        public override QueryBuilderParemeter BuildQueryParemeter(IDynamicFormModel model, DynamicObject activeRow) {
            var queryParemeter = base.BuildQueryParemeter(model, activeRow);
            // Queries read this field's group table, given by TableName.
            queryParemeter.TableName = this.TableName;
            return queryParemeter;
        }

        /// <summary>
        /// Runs the base checks first, then adds the table-name check to the same result.
        /// </summary>
        public override PropertyCheckResult Check(AbstractBusinessMetadata metadata, int currentLocaleId, List<ElementProperty> propertys, ISV isv) {
            var result = base.Check(metadata, currentLocaleId, propertys, isv);
            CheckTableName(metadata, propertys, result);
            return result;
        }

        /// <summary>
        /// Skips the check when LookUpObjectID is not among the given property definitions. Any
        /// other lookup id adds a warning that names the field and the property.
        /// </summary>
        protected override void CheckLookupObject(AbstractBusinessMetadata metadata, List<ElementProperty> propertys, PropertyCheckResult checkResult) {
            const string propertyId = "LookUpObjectID";
            ElementProperty lookUpObjectIdProperty = null;
            if (!this.TryGetPropertyDefine(propertys, propertyId, out lookUpObjectIdProperty)) {
                return;
            }
            if (!StringUtils.EqualsIgnoreCase(GrpLookUpId, this.LookUpObjectID)) {
                string message = string.Format(ResManager.LoadKDString("{0}，必须指向到数据分组", "002022030022826", SubSystemType.BOS), lookUpObjectIdProperty.Name.ToString());
                checkResult.Add(message, metadata.Id, metadata.Name.ToString(), this.Key,
                    this.Name.ToString(), propertyId, lookUpObjectIdProperty.Name.ToString(),
                    PropertyCheckResultRow.CheckResultType.Warning);
            }
        }

        /// <summary>
        /// Skips when TableName is not a defined property. The message is prepared first; when the
        /// owning entity has a table name, it suggests that name plus _GROUP, so T_X gives
        /// T_X_GROUP. An error is added only when TableName is blank.
        /// </summary>
        private void CheckTableName(AbstractBusinessMetadata metadata, List<ElementProperty> propertys, PropertyCheckResult checkResult) {
            const string propertyId = "TableName";
            ElementProperty tableNameProperty = null;
            if (!this.TryGetPropertyDefine(propertys, propertyId, out tableNameProperty)) {
                return;
            }
            string message = string.Format(ResManager.LoadKDString("未设置{0}，将无法存取分组", "002022030022827", SubSystemType.BOS), tableNameProperty.Name.ToString());
            if (this.Entity != null && !string.IsNullOrWhiteSpace(this.Entity.TableName)) {
                message = string.Format(ResManager.LoadKDString("未设置{0}，将无法存取分组；建议填写为{1}_GROUP", "002022030025687", SubSystemType.BOS), tableNameProperty.Name.ToString(), this.Entity.TableName);
            }
            if (string.IsNullOrWhiteSpace(this.TableName)) {
                checkResult.Add(message, metadata.Id, metadata.Name.ToString(), this.Key,
                    this.Name.ToString(), propertyId, tableNameProperty.Name.ToString(),
                    PropertyCheckResultRow.CheckResultType.Error);
            }
        }
    }
}
