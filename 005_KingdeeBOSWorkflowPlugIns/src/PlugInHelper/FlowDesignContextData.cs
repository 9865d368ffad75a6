/*
 * Builds the lists of context variables that the workflow designer offers for one workflow
 * element. These cover system variables, process and node variables, process info, bill fields and
 * participant fields. Each row is a JSONArray of group caption, key, display name, category text
 * and ParticipantType, and participant rows carry a sixth element with the referenced form id. The
 * constructor fills _designDynamicTextData, _participantFields, _basePropertyFieldContext and
 * _variableInfos from the element and from the bound form's metadata. The public properties then
 * filter or regroup those stores and cache the result on first read, so rows added afterwards
 * through AddDynamicTextData or the public TryAdd/Add methods reach only lists not yet built.
 * GetDesignContextItemParticipantType maps a key back to its participant type from the same
 * stores.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Models.Design;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Kingdee.BOS.Workflow.PlugIns.PlugInHelper
{
    /// <summary>
    /// An instance is tied to one Context and one workflow element, and every list it returns is
    /// computed from those two and kept for the life of the instance.
    /// </summary>
    public class FlowDesignContextData
    {
        /// <summary>
        /// wfElement must not be null, because every builder reads it. Construction already loads
        /// form metadata: once for the bound form when FormId is set, plus once for each head
        /// base-data field whose referenced form is expanded into properties.
        /// </summary>
        public FlowDesignContextData(Context context, BaseExtend wfElement )
        {
            _context = context;
            _wfElement = wfElement;

            // The helper must exist before InitDynamicTextData runs, because the participant-field
            // steps call its GetParticipantType and IsUseBaseProperty.
            _variableMemberHelper = new DictionaryConst(context);
            
            //初始化动态文本数据
            InitDynamicTextData();
        }
        //动态文本参数
        public JSONArray ApprovalActivityDynamicTextData
        {
            get
            {
                // This list is rebuilt on every read rather than cached, so rows appended through
                // AddDynamicTextData appear here at once.
                var dynamicTextData = new JSONArray();
                foreach (JSONArray item in _designDynamicTextData)
                {
                    // Rows whose key (element 1) is one of these five are dropped. string.Equals
                    // against an object is exact and case-sensitive, and a key that is not a
                    // string never matches, so such a row is kept.
                    if (( !"FormId".Equals(item[1])) && (!"KeyValue".Equals(item[1])) && (!"TargetFormId".Equals(item[1])) && (!"TargetKeyValue".Equals(item[1])) && (!"WF.OriginatorOrg".Equals(item[1])))
                    {
                        dynamicTextData.Add(item);
                    }
                }
                return dynamicTextData;
            }
        }

        //设计器的当前所有可用的上下文变量集合
        public JSONArray DesignContextData
        {
            get
            {
                // The empty array is assigned before SetContextProcInfo runs, because that method
                // writes into _designContextData directly. After this first read, later additions
                // to _designDynamicTextData or _basePropertyFieldContext do not show up in this
                // cached list.
                if (this._designContextData == null)
                {
                    this._designContextData = new JSONArray();
                    this.SetContextProcInfo();
                }
                return this._designContextData;
            }
        }

        //可作为参与人引用的上下文变量集合
        public JSONArray FilteredDesignContextDataForRef
        {
            get
            {
                // The list is built once from two passes: DesignContextData first, then
                // _participantFields, whose rows are not part of DesignContextData, so nothing is
                // counted twice. Rows with fewer than five elements are skipped, which includes
                // the four-element bill-field rows. Rows with a null type are skipped too. A bill
                // field can therefore appear here only through its participant-field row.
                if (this._filteredDesignContextDataForRef == null)
                {
                    this._filteredDesignContextDataForRef = new JSONArray();
                    foreach (JSONArray jarray in this.DesignContextData)
                    {
                        if (jarray.Count >= 5 && jarray[4] != null)
                        {
                            // Convert.ToInt32 accepts a boxed enum or a number in element 4, as
                            // long as the stored value is IConvertible.
                            ParticipantType participantType = (ParticipantType)Convert.ToInt32(jarray[4]);
                            if (FlowDesignContextData.IsForRef(jarray, participantType))
                            {
                                this._filteredDesignContextDataForRef.Add(jarray);
                            }
                        }
                    }
                    foreach (JSONArray jarray in this._participantFields)
                    {
                        if (jarray.Count >= 5 && jarray[4] != null)
                        {
                            ParticipantType participantType = (ParticipantType)Convert.ToInt32(jarray[4]);
                            if (IsForRef(jarray, participantType))
                            {
                                this._filteredDesignContextDataForRef.Add(jarray);
                            }
                        }
                    }
                }
                return this._filteredDesignContextDataForRef;
            }
        }

        //设计器的当前所有可用的基础上下文变量集合-后执行
        public JSONArray FilteredDesignContextDataForRefPost
        {
            get
            {
                // This uses the same two-pass scan as FilteredDesignContextDataForRef but keeps
                // only the types IsForRefPost allows. It has its own cache, so the two lists are
                // built independently.
                if (this._filteredDesignContextDataForRefPost == null)
                {
                    this._filteredDesignContextDataForRefPost = new JSONArray();
                    foreach (JSONArray jarray in this.DesignContextData)
                    {
                        if (jarray.Count >= 5 && jarray[4] != null)
                        {
                            ParticipantType participantType = (ParticipantType)Convert.ToInt32(jarray[4]);
                            if (IsForRefPost(jarray, participantType))
                            {
                                this._filteredDesignContextDataForRefPost.Add(jarray);
                            }
                        }
                    }
                    foreach (JSONArray jarray in this._participantFields)
                    {
                        if (jarray.Count >= 5 && jarray[4] != null)
                        {
                            ParticipantType participantType = (ParticipantType)Convert.ToInt32(jarray[4]);
                            if (IsForRefPost(jarray, participantType))
                            {
                                this._filteredDesignContextDataForRefPost.Add(jarray);
                            }
                        }
                    }
                }
                return this._filteredDesignContextDataForRefPost;
            }
        }
        
        //设计器里的条件判断表达式的语法编辑器变量提示项
        public JSONArray ConditionContextData
        {
            get
            {
                // Reading this list also builds and caches DesignContextData, which is its only
                // source.
                if (this._conditionContextData == null)
                {
                    this._conditionContextData = new JSONArray();
                    this.SetConditionContextData();
                }
                return this._conditionContextData;
            }
        }

        /// <summary>
        /// Rows of type 动态文本参数, 组织架构, 活动节点变量 and 流程实例 are rejected. A 域账户 row is rejected only when
        /// its category (element 3) is ProcInfo. Example: a ProcInfo row of type 域账户 returns false,
        /// while a ParticipantFields row of the same type returns true.
        /// </summary>
        private static bool IsForRef(JSONArray item, ParticipantType participantType)
        {
            if (participantType == ParticipantType.动态文本参数)
                return false;
            if (participantType == ParticipantType.组织架构)
                return false;
            if (participantType == ParticipantType.活动节点变量)
                return false;
            if (StringUtils.EqualsIgnoreCase(item[3].ToString(), "ProcInfo") && participantType == ParticipantType.域账户)
                return false;
            if (participantType == ParticipantType.流程实例)
                return false;
            return true;
        }

        /// <summary>
        /// This is an allow-list on the type alone: only 提交人, 审批人 and CC人员 pass, and the row is not
        /// inspected.
        /// </summary>
        private bool IsForRefPost(JSONArray item, ParticipantType participantType)
        {
            if (participantType == ParticipantType.提交人)
                return true;
            if (participantType == ParticipantType.审批人)
                return true;
            if (participantType == ParticipantType.CC人员)
                return true;
            return false;
        }

        //设计态表达式所有的变量集合
        public JSONArray FilteredDesignContextDataForVar
        {
            get
            {
                // This uses the same two-pass scan and caching as the reference list, with
                // IsForVar as the filter.
                if (this._filteredDesignContextDataForVar == null)
                {
                    this._filteredDesignContextDataForVar = new JSONArray();
                    foreach (JSONArray jarray in this.DesignContextData)
                    {
                        if (jarray.Count >= 5 && jarray[4] != null)
                        {
                            ParticipantType participantType = (ParticipantType)Convert.ToInt32(jarray[4]);
                            if (IsForVar(jarray, participantType))
                            {
                                this._filteredDesignContextDataForVar.Add(jarray);
                            }
                        }
                    }
                    foreach (JSONArray jarray in this._participantFields)
                    {
                        if (jarray.Count >= 5 && jarray[4] != null)
                        {
                            ParticipantType participantType = (ParticipantType)Convert.ToInt32(jarray[4]);
                            if (IsForVar(jarray, participantType))
                            {
                                this._filteredDesignContextDataForVar.Add(jarray);
                            }
                        }
                    }
                }
                return this._filteredDesignContextDataForVar;
            }
        }

        /// <summary>
        /// This differs from IsForRef in three ways. 活动节点变量 and 流程实例 rows are kept, CC人员 is always
        /// dropped, and the ProcInfo exception applies to 审批人 instead of 域账户.
        /// </summary>
        private static bool IsForVar(JSONArray item, ParticipantType participantType)
        {
            //动态文本参数不作为公式参数
            if (participantType == ParticipantType.动态文本参数)
                return false;
            if (participantType == ParticipantType.组织架构)
                return false;
            if (StringUtils.EqualsIgnoreCase(item[3].ToString(), "ProcInfo") && participantType == ParticipantType.审批人 )
                return false;
            if (participantType == ParticipantType.CC人员)
                return false;
            return true;
        }



        public JSONArray DesignContextHeadDataForUser
        {
            get
            {
                // Unlike DesignContextDataForUser, this reads only _participantFields.
                // Process-info users are therefore left out, and only bill fields that resolve to
                // 域账户 appear.
                if (this._designContextHeadDataForUser == null)
                {
                    this._designContextHeadDataForUser = this.GetDesignContextHeadData(ParticipantType.域账户);
                }
                return this._designContextHeadDataForUser;
            }
        }
        public JSONArray DesignContextDataForUser
        {
            get
            {
                // Rows are kept when their type equals 域账户 exactly, taken from DesignContextData
                // and then from the participant fields.
                if (this._designContextDataForUser == null)
                {
                    this._designContextDataForUser = this.GetDesignContextData(ParticipantType.域账户);
                }
                return this._designContextDataForUser;
            }
        }
        public JSONArray DesignContextDataForDepartment
        {
            get
            {
                // The rows must be exactly of type 组织架构. IsForRef and IsForVar both exclude this
                // type, so this list is the only place such rows are offered.
                if (this._designContextDataForDepartment == null)
                {
                    this._designContextDataForDepartment = this.GetDesignContextData(ParticipantType.组织架构);
                }
                return this._designContextDataForDepartment;
            }
        }
        //消息生成字段变量列表数据源
        public JSONArray DesignContextDataForMessageVar
        {
            get
            {
                // Text and base-property fields of every entity are listed for message field
                // pickers, with category MessageFields and no participant type. The list is cached
                // by null check.
                if (_designContextDataForMessageVar == null)
                {
                    _designContextDataForMessageVar = new JSONArray();

                    // Null is returned when the element has no bound form or its metadata does not
                    // load as FormMetadata.
                    if (string.IsNullOrEmpty(_wfElement.FormId))
                    {
                        return null;
                    }

                    var formMetadata = MetaDataServiceHelper.Load(_context, _wfElement.FormId, true) as FormMetadata;
                    if (formMetadata == null)
                    {
                        return null;
                    }

                    foreach (var entity in formMetadata.BusinessInfo.Entrys)
                    {
                        foreach (var field in entity.Fields)
                        {
                            // This compares exact runtime types rather than using is, so a field
                            // whose class derives from TextField or BasePropertyField is excluded.
                            if (field.GetType() != typeof(TextField) && field.GetType() != typeof(BasePropertyField))
                            {
                                continue;
                            }

                            var entityFieldData = new JSONArray();
                            // Head and sub-head fields keep the bare key and name. Entry fields
                            // are prefixed with the entity key and name, so field FQty in entry
                            // FEntity gets key FEntity.FQty. A field in any other entity type
                            // produces no row, because its array is built but never added.
                            if (field.Entity.EntityType == EntityType.MainEntity)
                            {
                                // A HeadEntity gets the head caption, and any other main entity,
                                // such as a sub-head, gets the sub-head caption.
                                var propertyValue = field.Entity is HeadEntity ? ResManager.LoadKDString("单据头字段", "002406030017551", SubSystemType.WORKFLOW) : ResManager.LoadKDString("子单据头字段", "002406030017554", SubSystemType.WORKFLOW);
                                entityFieldData.Add(propertyValue);
                                entityFieldData.Add(field.Key);
                                entityFieldData.Add(field.Name.ToString());
                                entityFieldData.Add("MessageFields");
                                _designContextDataForMessageVar.Add(entityFieldData);
                            }
                            else if (field.Entity.EntityType == EntityType.EntryEntity)
                            {
                                string propertyValue = (string)field.Entity.Name;
                                entityFieldData.Add(propertyValue);
                                entityFieldData.Add(field.Entity.Key + "." + field.Key);
                                entityFieldData.Add((string)field.Entity.Name + "." + field.Name.ToString());
                                entityFieldData.Add("MessageFields");
                                _designContextDataForMessageVar.Add(entityFieldData);
                            }
                        }
                    }
                }
                return _designContextDataForMessageVar;
            }
        }

        public JSONArray DesignContextDataForOrganization
        {
            get
            {
                if (this._designContextDataForOrganization == null)
                {
                    // Rows are kept when their type equals 多组织 exactly, from DesignContextData
                    // plus participant fields, and cached after the first read.
                    this._designContextDataForOrganization = this.GetDesignContextData(ParticipantType.多组织);
                }
                return this._designContextDataForOrganization;
            }
        }
        public JSONArray DesignContextDataForTime
        {
            get
            {
                // 如果已加载过，则直接返回缓存数据
                if (_designContextDataForTime.Count != 0)
                {
                    return _designContextDataForTime;
                }

                if (string.IsNullOrEmpty(_wfElement.FormId))
                {
                    return null;
                }

                var formMetadata = MetaDataServiceHelper.Load(_context, _wfElement.FormId, true) as FormMetadata;
                if (formMetadata == null)
                {
                    return null;
                }

                string headName = ResManager.LoadKDString("单据头字段", "002406030017551", SubSystemType.WORKFLOW);
                string subHeadName = ResManager.LoadKDString("子单据头字段", "002406030017554", SubSystemType.WORKFLOW);
                bool isStandardVer = _context.IsStandardEdition();

                foreach (var entity in formMetadata.BusinessInfo.Entrys)
                {
                    if (entity.EntityType != EntityType.MainEntity) continue; // 只取单据头

                    bool isSubHead = entity is SubHeadEntity;
                    string entityName = isSubHead ? subHeadName : headName;

                    foreach (var field in entity.Fields)
                    {
                        // InvalidField runs first, dropping standard-edition org fields, proxy,
                        // image and unstored fields and base-data fields without a lookup. After
                        // that only field type code 61 passes, and base-property fields are
                        // dropped even though InvalidField accepts them.
                        if (InvalidField(field, isStandardVer)) continue;
                        if (field.FieldType != 61) continue;
                        if (field is BasePropertyField) continue;

                        var fieldInfo = new JSONArray();
                        fieldInfo.Add(entityName);
                        // The key is PropertyName rather than Key, unlike the user and message
                        // lists. A sub-head field's caption is prefixed with its entity name, for
                        // example "<sub-head name>.<field name>".
                        fieldInfo.Add(field.PropertyName);
                        fieldInfo.Add(isSubHead ? $"{field.Entity.Name}.{field.Name}" : field.Name.ToString());
                        fieldInfo.Add("BillHead");

                        _designContextDataForTime.Add(fieldInfo);
                    }
                }

                return _designContextDataForTime;
            }
        }

        public JSONArray DesignContextDataForText
        {
            get
            {
                // 如果已加载过，则直接返回缓存数据
                if (_designContextDataForText.Count != 0)
                {
                    return _designContextDataForText;
                }

                if (string.IsNullOrEmpty(_wfElement.FormId))
                {
                    return null;
                }

                var formMetadata = MetaDataServiceHelper.Load(_context, _wfElement.FormId, true) as FormMetadata;
                if (formMetadata == null)
                {
                    return null;
                }

                string headName = ResManager.LoadKDString("单据头字段", "002406030017551", SubSystemType.WORKFLOW);
                string subHeadName = ResManager.LoadKDString("子单据头字段", "002406030017554", SubSystemType.WORKFLOW);
                bool isStandardVer = _context.IsStandardEdition();

                foreach (var entity in formMetadata.BusinessInfo.Entrys)
                {
                    if (entity.EntityType != EntityType.MainEntity) continue; // 只取单据头

                    bool isSubHead = entity is SubHeadEntity;
                    string entityName = isSubHead ? subHeadName : headName;

                    foreach (var field in entity.Fields)
                    {
                        if (InvalidField(field, isStandardVer)) continue;
                        if (field.FieldType != 231) continue;
                        if (field is BasePropertyField) continue;
                        if (field is ItemClassTypeField) continue;

                        var fieldInfo = new JSONArray();
                        fieldInfo.Add(entityName);
                        fieldInfo.Add(field.PropertyName);
                        fieldInfo.Add(isSubHead ? $"{field.Entity.Name}.{field.Name}" : field.Name.ToString());
                        fieldInfo.Add("BillHead");

                        _designContextDataForText.Add(fieldInfo);
                    }
                }

                return _designContextDataForText;
            }
        }
        public JSONArray DesignContextDataForWriteUser
        {
            get
            {
                //大于0表示已加载
                if (_designContextDataForWriteUser.Count > 0)
                {
                    return _designContextDataForWriteUser;
                }

                if (string.IsNullOrEmpty(_wfElement.FormId))
                {
                    return null;
                }

                var formMetadata = MetaDataServiceHelper.Load(_context, _wfElement.FormId, true) as FormMetadata;
                if (formMetadata == null)
                {
                    return null;
                }
                string headCaption = ResManager.LoadKDString("单据头字段", "002406030017551", SubSystemType.WORKFLOW);
                string subHeadCaption = ResManager.LoadKDString("子单据头字段", "002406030017554", SubSystemType.WORKFLOW);

                foreach (var entity in formMetadata.BusinessInfo.Entrys)
                {
                    //只生成单据头的字段
                    if (entity.EntityType != EntityType.MainEntity) continue;

                    var isSubHead = entity is SubHeadEntity;
                    var parentName = isSubHead ? subHeadCaption : headCaption;

                    foreach (var field in entity.Fields)
                    {
                        //非基础资料字段
                        if (!(field is BaseDataField selBaseDataField)) continue;

                        //排除多选基础资料和多类别基础资料
                        if (field is MulBaseDataField || field is ItemClassField) continue;
                        // This list does not call InvalidField, so unstored fields (empty
                        // FieldName) and fields with no lookup object are filtered here directly;
                        // either would fail the lookup tests below.
                        if (string.IsNullOrEmpty(selBaseDataField.FieldName)) continue;

                        if (selBaseDataField.LookUpObject == null) continue;
                        // 如果不是用户基础资料,则不放到那里面去
                        var b1 = StringUtils.EqualsIgnoreCase(selBaseDataField.LookUpObject.FormId, "SEC_User");
                        var b2 = StringUtils.EqualsIgnoreCase(selBaseDataField.LookUpObject.TableName, "T_SEC_user");
                        if (!b1 && !b2) continue;

                        var fieldInfo = new JSONArray();
                        fieldInfo.Add(parentName);
                        // The key is field.Key, not PropertyName as in the time and text lists.
                        // Sub-head captions get the entity prefix, as there.
                        fieldInfo.Add(field.Key);
                        fieldInfo.Add(isSubHead ? $"{field.Entity.Name}.{field.Name}" : field.Name.ToString());
                        fieldInfo.Add("BillHead");

                        _designContextDataForWriteUser.Add(fieldInfo);
                    }
                }

                return _designContextDataForWriteUser;
            }
        }
        //富文本变量列表数据源
        public JSONArray DesignContextDataForAllText
        {
            get
            {
                // This selects like DesignContextDataForMessageVar but only exact TextField
                // instances. Keys are never entity-prefixed, even for entry fields, while every
                // caption is "<entity name>.<field name>". It is cached by null check.
                if (_designContextDataForAllText == null)
                {
                    _designContextDataForAllText = new JSONArray();

                    if (string.IsNullOrEmpty(_wfElement.FormId))
                    {
                        return null;
                    }

                    var formMetadata = MetaDataServiceHelper.Load(_context, _wfElement.FormId, true) as FormMetadata;
                    if (formMetadata == null)
                    {
                        return null;
                    }

                    foreach (var entity in formMetadata.BusinessInfo.Entrys)
                    {
                        foreach (var field in entity.Fields)
                        {
                            if (field.GetType() != typeof(TextField))
                            {
                                continue;
                            }

                            var entityFieldData = new JSONArray();
                            if (field.Entity.EntityType == EntityType.MainEntity)
                            {
                                var propertyValue = field.Entity is HeadEntity ? ResManager.LoadKDString("单据头字段", "002406030017551", SubSystemType.WORKFLOW) : ResManager.LoadKDString("子单据头字段", "002406030017554", SubSystemType.WORKFLOW);
                                entityFieldData.Add(propertyValue);
                                entityFieldData.Add(field.Key);
                                entityFieldData.Add((string)field.Entity.Name + "." + field.Name.ToString());
                                entityFieldData.Add("MessageFields");
                                _designContextDataForAllText.Add(entityFieldData);
                            }
                            else if (field.Entity.EntityType == EntityType.EntryEntity)
                            {
                                string propertyValue = (string)field.Entity.Name;
                                entityFieldData.Add(propertyValue);
                                entityFieldData.Add(field.Key);
                                entityFieldData.Add((string)field.Entity.Name + "." + field.Name.ToString());
                                entityFieldData.Add("MessageFields");
                                _designContextDataForAllText.Add(entityFieldData);
                            }
                        }
                    }
                }
                return _designContextDataForAllText;
            }
        }

        //富文本变量带单据名称列表数据源
        public JSONArray AllTextDataWithHead
        {
            get
            {
                // The selection is the same as DesignContextDataForAllText, but every key is
                // entity-qualified. Head fields use field.EntityKey and entry fields use
                // field.Entity.Key, giving keys such as FBillHead.FNote and FEntity.FRemark.
                if (_allTextDataWithHead == null)
                {
                    _allTextDataWithHead = new JSONArray();

                    if (string.IsNullOrEmpty(_wfElement.FormId))
                    {
                        return null;
                    }

                    var formMetadata = MetaDataServiceHelper.Load(_context, _wfElement.FormId, true) as FormMetadata;
                    if (formMetadata == null)
                    {
                        return null;
                    }

                    foreach (var entity in formMetadata.BusinessInfo.Entrys)
                    {
                        foreach (var field in entity.Fields)
                        {
                            if (field.GetType() != typeof(TextField))
                            {
                                continue;
                            }

                            var entityFieldData = new JSONArray();
                            if (field.Entity.EntityType == EntityType.MainEntity)
                            {
                                var propertyValue = field.Entity is HeadEntity ? ResManager.LoadKDString("单据头字段", "002406030017551", SubSystemType.WORKFLOW) : ResManager.LoadKDString("子单据头字段", "002406030017554", SubSystemType.WORKFLOW);
                                entityFieldData.Add(propertyValue);
                                entityFieldData.Add(field.EntityKey + "." + field.Key);
                                entityFieldData.Add((string)field.Entity.Name + "." + field.Name.ToString());
                                entityFieldData.Add("MessageFields");
                                _allTextDataWithHead.Add(entityFieldData);
                            }
                            else if (field.Entity.EntityType == EntityType.EntryEntity)
                            {
                                string propertyValue = (string)field.Entity.Name;
                                entityFieldData.Add(propertyValue);
                                entityFieldData.Add(field.Entity.Key + "." + field.Key);
                                entityFieldData.Add((string)field.Entity.Name + "." + field.Name.ToString());
                                entityFieldData.Add("MessageFields");
                                _allTextDataWithHead.Add(entityFieldData);
                            }
                        }
                    }
                }
                return _allTextDataWithHead;
            }
        }
        /// <summary>
        /// 获取设计数据
        /// </summary>
        /// <param name="targetType"></param>
        /// <returns></returns>
        private JSONArray GetDesignContextData(ParticipantType targetType)
        {
            // Rows whose type equals targetType exactly are collected from DesignContextData first
            // and then from _participantFields, keeping that order. Calling this builds
            // DesignContextData if it has not been read yet.
            var designContextData = new JSONArray();
            foreach (JSONArray jarray in this.DesignContextData)
            {
                if (jarray.Count >= 5 && jarray[4] != null)
                {
                    ParticipantType participantType = (ParticipantType)Convert.ToInt32(jarray[4]);
                    if (participantType == targetType)
                    {
                        designContextData.Add(jarray);
                    }
                }
            }
            
            foreach (JSONArray jarray in this._participantFields)
            {
                if (jarray.Count >= 5 && jarray[4] != null)
                {
                    ParticipantType participantType = (ParticipantType)Convert.ToInt32(jarray[4]);
                    if (participantType == targetType)
                    {
                        designContextData.Add(jarray);
                    }
                }
            }
            return designContextData;
        }
        private JSONArray GetDesignContextHeadData(ParticipantType targetType)
        {
            // The match is the same exact one, but only over _participantFields, so process info,
            // dynamic text and base-property rows are left out.
            var designContextData = new JSONArray();
            foreach (JSONArray jarray in this._participantFields)
            {
                if (jarray.Count >= 5 && jarray[4] != null)
                {
                    ParticipantType participantType = (ParticipantType)Convert.ToInt32(jarray[4]);
                    if (participantType == targetType)
                    {
                        designContextData.Add(jarray);
                    }
                }
            }
            return designContextData;
        }
        public JSONArray GetDesignContextData(string formId)
        {
            // This is public and uncached, so each call scans the current _participantFields and
            // sees rows added after construction. Only rows with a sixth element can match, and
            // the form id comparison ignores case.
            JSONArray designContextData = new JSONArray();
            foreach (JSONArray jarray in this._participantFields)
            {
                if (jarray.Count >= 6)
                {
                    if (StringUtils.EqualsIgnoreCase(formId, Convert.ToString(jarray[5])))
                    {
                        designContextData.Add(jarray);
                    }
                }
            }
            return designContextData;
        }

        /// <summary>
        /// The element supplies system and process variables, activity variables, common and
        /// context process info and the bound FormId that every builder reads.
        /// </summary>
        private Kingdee.BOS.Workflow.Elements.BaseExtend _wfElement;
        private Context _context;

        private DictionaryConst _variableMemberHelper;
        /// <summary>
        /// This flag is set once AddDynamicTextData runs. Until then
        /// GetDesignContextItemParticipantType skips its scan of dynamic text rows.
        /// </summary>
        private bool _isAdddesignDynamicTextData;

        /// <summary>
        /// Maps a field key or property key to its participant type and referenced form, ignoring
        /// case. A later write to the same key replaces the earlier entry, and SetBillfields clears
        /// the table before refilling it.
        /// </summary>
        private Dictionary<string, VariableParticipantInfo> _variableInfos = new Dictionary<string, VariableParticipantInfo>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Holds key, value and type triples for expanded base-data properties and contact entries.
        /// SetContextProcInfo turns them into BillHead rows of DesignContextData.
        /// </summary>
        private List<ProcessContextKeyValuePair> _basePropertyFieldContext = new List<ProcessContextKeyValuePair>();

        /// <summary>
        /// Rows usable in dynamic text. They form the first part of DesignContextData and are the
        /// source of ApprovalActivityDynamicTextData.
        /// </summary>
        private JSONArray _designDynamicTextData;
        /// <summary>
        /// Six-element rows for base-data fields that can name participants, with element 5 holding
        /// the referenced form id. They are kept out of DesignContextData but merged into the
        /// filtered and typed lists.
        /// </summary>
        private JSONArray _participantFields;

        private JSONArray _designContextData;

        private JSONArray _filteredDesignContextDataForRef;
        private JSONArray _filteredDesignContextDataForRefPost;

        private JSONArray _conditionContextData;

        private JSONArray _filteredDesignContextDataForVar;
        private JSONArray _designContextHeadDataForUser;
        private JSONArray _designContextDataForUser;
        private JSONArray _designContextDataForDepartment;
        private JSONArray _designContextDataForMessageVar;
        private JSONArray _designContextDataForOrganization;
        private JSONArray _designContextDataForAllText;
        private JSONArray _allTextDataWithHead;
        /// <summary>
        /// These three start as empty arrays because their getters test Count, not null, to detect
        /// an earlier load.
        /// </summary>
        private JSONArray _designContextDataForTime = new JSONArray();
        private JSONArray _designContextDataForText = new JSONArray();
        private JSONArray _designContextDataForWriteUser = new JSONArray();
        /// <summary>
        /// Caller rows are appended after the built-in ones. To appear in DesignContextData they
        /// must be added before that property is first read. GetDesignContextItemParticipantType
        /// finds them only if they have exactly five elements and element 4 renders as an integer.
        /// </summary>
        public void AddDynamicTextData(JSONArray arr)
        {
            if (_designDynamicTextData != null)
            {
                _isAdddesignDynamicTextData = true;
                _designDynamicTextData.AddRange(arr);
            }
        }


        /// <summary>
        /// The order of these calls is the order rows appear in every derived list. SetBillfields
        /// must run here because it also fills _participantFields, _basePropertyFieldContext and
        /// _variableInfos, which the lazy lists and the type lookup read later.
        /// </summary>
        private void InitDynamicTextData()
        {
            _designDynamicTextData = new JSONArray();
            _participantFields = new JSONArray();


            SetSystemVariables();
            SetProcVariables();
            SetActivityVariables();
            SetCommonProcInfo();
            SetBillfields();
            SetFunction();
        }

        private void SetFunction()
        {
        }

        private void SetSystemVariables()
        {
            // Each system variable becomes a SystemVariables row carrying the element's own
            // participant type. IsConditionContext accepts every such row whatever that type is.
            foreach (ProcessContextKeyValuePair processContext in this._wfElement.SystemVariables)
            {
                JSONArray itemDesignContextData = new JSONArray();
                itemDesignContextData.Add(ResManager.LoadKDString("系统变量", "002406030017401", SubSystemType.WORKFLOW));
                itemDesignContextData.Add(processContext.Key);
                itemDesignContextData.Add(processContext.Value);
                itemDesignContextData.Add("SystemVariables");
                itemDesignContextData.Add(processContext.ParticipantType);
                _designDynamicTextData.Add(itemDesignContextData);
            }
        }
        private void SetProcVariables()
        {
            // Process variables are typed 动态文本参数, so IsForRef and IsForVar drop them.
            // IsConditionContext drops them too unless the variable name contains ActionResult.
            foreach (VariableView variableField in this._wfElement.ProcVariables)
            {
                JSONArray itemDesignContextData = new JSONArray();
                itemDesignContextData.Add(ResManager.LoadKDString("流程变量", "002406030017347", SubSystemType.WORKFLOW));
                itemDesignContextData.Add(variableField.VarName);
                string displayName = (string)variableField.DisplayName;
                // A blank or whitespace display name falls back to the variable name: variable
                // Amount with no display name is shown as Amount.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(displayName))
                {
                    displayName = variableField.VarName;
                }
                itemDesignContextData.Add(displayName);
                itemDesignContextData.Add("Variable");
                itemDesignContextData.Add(ParticipantType.动态文本参数);
                _designDynamicTextData.Add(itemDesignContextData);
            }
        }
        private void SetActivityVariables()
        {
            // Node variables have the same row shape and name fallback as process variables, under
            // the node-variable caption.
            foreach (VariableView activityVariable in this._wfElement.ActivityVariables)
            {
                JSONArray itemDesignContextData = new JSONArray();
                itemDesignContextData.Add(ResManager.LoadKDString("节点变量", "002406030017545", SubSystemType.WORKFLOW));
                itemDesignContextData.Add(activityVariable.VarName);
                string displayName = (string)activityVariable.DisplayName;
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(displayName))
                {
                    displayName = activityVariable.VarName;
                }
                itemDesignContextData.Add(displayName);
                itemDesignContextData.Add("Variable");
                itemDesignContextData.Add(ParticipantType.动态文本参数);
                _designDynamicTextData.Add(itemDesignContextData);
            }
        }
        private void SetCommonProcInfo()
        {
            foreach (ProcessContextKeyValuePair processContext in this._wfElement.CommonProcInfo)
            {
                // WF.AssignResultName is kept out of the rows. GetDesignContextItemParticipantType
                // still resolves it, because that lookup reads CommonProcInfo directly.
                if (StringUtils.EqualsIgnoreCase(processContext.Key, "WF.AssignResultName"))
                {
                    continue;
                }
                JSONArray itemDesignContextData = new JSONArray();
                itemDesignContextData.Add(ResManager.LoadKDString("流程信息", "002406030017407", SubSystemType.WORKFLOW));
                itemDesignContextData.Add(processContext.Key);
                itemDesignContextData.Add(processContext.Value);
                itemDesignContextData.Add("ProcInfo");
                itemDesignContextData.Add(processContext.ParticipantType);
                _designDynamicTextData.Add(itemDesignContextData);
            }

            //待办处理页面链接
            JSONArray approvalUrlItem = new JSONArray();
            // The approval link row is added even when CommonProcInfo is empty. As 动态文本参数 it is
            // kept out of the reference, variable and condition lists.
            approvalUrlItem.Add(ResManager.LoadKDString("流程信息", "002406030017407", SubSystemType.WORKFLOW));
            approvalUrlItem.Add("WF.ApprovalUrl");
            approvalUrlItem.Add(ResManager.LoadKDString("任务处理链接", "014007000007544"));
            approvalUrlItem.Add("ProcInfo");
            approvalUrlItem.Add(ParticipantType.动态文本参数);
            _designDynamicTextData.Add(approvalUrlItem);

            //新增多语言链接
            var localeIds = _context.UseLanguages;
            // One link row is added per language in use, keyed with the locale id in parentheses.
            // For LocaleId 1033 the key is WF.MulLangApprovalUrl(1033), and the caption ends in
            // "(English (United States))" from CultureInfo.NativeName. new CultureInfo throws for
            // a locale id the runtime does not recognise.
            localeIds.ToList().ForEach(langInfo =>
            {
                JSONArray item = new JSONArray();
                item.Add(ResManager.LoadKDString("流程信息", "002406030017407", SubSystemType.WORKFLOW));
                item.Add("WF.MulLangApprovalUrl" + "(" + langInfo.LocaleId + ")");
                item.Add(ResManager.LoadKDString("任务处理链接", "014007000007544") + "(" + new CultureInfo(langInfo.LocaleId).NativeName + ")");
                item.Add("ProcInfo");
                item.Add(ParticipantType.动态文本参数);
                _designDynamicTextData.Add(item);
            });

        }
        /// <summary>
        /// Only the DesignContextData getter calls this, and it appends three sources in order.
        /// First come the dynamic-text rows, then the element's ContextProcInfo as ProcInfo rows,
        /// then _basePropertyFieldContext as BillHead rows with a participant type. ContextProcInfo
        /// rows are not in _designDynamicTextData, so they never reach
        /// ApprovalActivityDynamicTextData.
        /// </summary>
        private void SetContextProcInfo()
        {
            foreach (object item in this._designDynamicTextData)
            {
                this._designContextData.Add(item);
            }
            foreach (ProcessContextKeyValuePair processContext in this._wfElement.ContextProcInfo)
            {
                JSONArray jarray = new JSONArray();
                jarray.Add(ResManager.LoadKDString("流程信息", "002406030017407", SubSystemType.WORKFLOW));
                jarray.Add(processContext.Key);
                jarray.Add(processContext.Value);
                jarray.Add("ProcInfo");
                jarray.Add(processContext.ParticipantType);
                _designContextData.Add(jarray);
            }
            foreach (ProcessContextKeyValuePair processContext in this._basePropertyFieldContext)
            {
                JSONArray jarray = new JSONArray();
                jarray.Add(ResManager.LoadKDString("基础资料属性", "002406030017548", SubSystemType.WORKFLOW));
                jarray.Add(processContext.Key);
                jarray.Add(processContext.Value);
                jarray.Add("BillHead");
                jarray.Add(processContext.ParticipantType);
                _designContextData.Add(jarray);
            }
        }
        private void SetConditionContextData()
        {
            // Matching rows keep the order they have in DesignContextData.
            var items = this.DesignContextData.Where(t => IsConditionContext(t)).ToList();
            foreach(var item in items)
            {
                this._conditionContextData.Add(item);
            }
        }

        /// <summary>
        /// Three tests run in order. Any key containing ActionResult passes. Next, the
        /// SystemVariables and BillHead categories pass, which admits the four-element bill-field
        /// rows. Otherwise a fifth element is required and its type must not be 流程实例, CC人员 or
        /// 动态文本参数. Example: a ProcInfo row of type 提交人 passes, while the WF.ApprovalUrl row does
        /// not.
        /// </summary>
        private static bool IsConditionContext(object item)
        {
            var jarray = (JSONArray)item;
            if(jarray[1].ToString().Contains("ActionResult"))
            {
                return true;
            }
            else
            {
                var contextType = Convert.ToString(jarray[3]);
                if (StringUtils.EqualsIgnoreCase(contextType, "SystemVariables")
                    || StringUtils.EqualsIgnoreCase(contextType, "BillHead"))
                {
                    return true;
                }
                else
                {
                    // Casting object to ParticipantType is an unboxing conversion, so it succeeds
                    // only when element 4 holds a boxed ParticipantType, unlike the
                    // Convert.ToInt32 used by the other filters.
                    if ((jarray.Count > 4) && ((ParticipantType)jarray[4] != ParticipantType.流程实例) && ((ParticipantType)jarray[4] != ParticipantType.CC人员) && ((ParticipantType)jarray[4] != ParticipantType.动态文本参数))
                        return true;
                }
            }
            return false;
        }
        private void SetBillfields()
        {
            // With no form id, or metadata that does not load as FormMetadata, no bill or
            // participant rows are added and _variableInfos is not cleared.
            if (string.IsNullOrEmpty(_wfElement.FormId))
                return;
            FormMetadata formMetadata = MetaDataServiceHelper.Load(this._context, this._wfElement.FormId, true) as FormMetadata;
            if (formMetadata == null)
                return;

            this._variableInfos.Clear();
            // The edition is read once and passed to InvalidField, which drops org fields in the
            // standard edition.
            bool isStandardVer = this._context.IsStandardEdition();
            foreach (Entity item in formMetadata.BusinessInfo.Entrys)
            {
                foreach (Field billField in item.Fields)
                {
                    if (!InvalidField(billField, isStandardVer))
                    {
                        // Every valid field of every entity goes through both steps: the
                        // dynamic-text row first, then the participant row with any property
                        // expansion.
                        AddFieldToDynamicText(billField);

                        TryAddFieldToParticipant(billField);

                    }
                }
            }
        }

        private void AddFieldToDynamicText(Field fieldItem)
        {
            // Multi-select assistant fields get no dynamic-text row here.
            if (fieldItem is MulAssistantField)
                return;
            string str = "";
            JSONArray jarray = new JSONArray();

            // These rows have only four elements and no participant type. The filtered lists
            // therefore skip them, while IsConditionContext admits them through the BillHead
            // category. Head and sub-head fields keep the bare key; entry fields become
            // EntityKey.FieldKey, for example FEntity.FQty with caption "<entry name>.<field
            // name>".
            if (fieldItem.Entity.EntityType == EntityType.MainEntity)
            {
                str = fieldItem.Entity is HeadEntity ? ResManager.LoadKDString("单据头字段", "002406030017551", SubSystemType.WORKFLOW) : ResManager.LoadKDString("子单据头字段", "002406030017554", SubSystemType.WORKFLOW);
                jarray.Add(str);
                jarray.Add(fieldItem.Key);
                string caption = fieldItem.Name.ToString();
                jarray.Add(caption);
                jarray.Add("BillHead");
                _designDynamicTextData.Add(jarray);
                return;
            }
            str = (string)fieldItem.Entity.Name;
            jarray.Add(str);
            jarray.Add(fieldItem.Entity.Key + "." + fieldItem.Key);
            string caption2 = (string)fieldItem.Entity.Name + "." + fieldItem.Name.ToString();
            jarray.Add(caption2);
            jarray.Add("BillHead");
            _designDynamicTextData.Add(jarray);
        }

        private void TryAddBasePropertyFieldToParticipant(BasePropertyField fieldItem)
        {
            // Only base-property fields whose source is a base-data field qualify, and the
            // referenced form id comes from that source's lookup object.
            BaseDataField sourceField = fieldItem.SourceField as BaseDataField;
            if (sourceField == null)
                return;

            string formid = sourceField.LookUpObject != null ? sourceField.LookUpObject.FormId : "";
            string propertyKey = fieldItem.Key;
            string text = string.Format("{0}.{1}", fieldItem.Entity.Name.ToString(), fieldItem.Name.ToString());
            string propertyFieldsCaption = ResManager.LoadKDString("参与人字段", "002406030025486", SubSystemType.WORKFLOW);
            ParticipantType participantType = this._variableMemberHelper.GetParticipantType(this._context, formid);
            // No row is added when the referenced form maps to 动态文本参数 or 基础资料属性. Otherwise the row
            // and the _variableInfos entry both use the property field's own key.
            if (participantType == ParticipantType.动态文本参数 || participantType == ParticipantType.基础资料属性)
                return;
            JSONArray arr = new JSONArray();
            arr.Add(propertyFieldsCaption);
            arr.Add(propertyKey);
            arr.Add(text);
            arr.Add("ParticipantFields");
            arr.Add(participantType);
            arr.Add(formid);
            VariableParticipantInfo info =new VariableParticipantInfo(propertyKey, formid, participantType); 
            _participantFields.Add(arr);
            this._variableInfos[propertyKey] = info;
        }


        private void TryAddFieldToParticipant(Field fieldItem)
        {
            // Base-property fields go to their own handler, and fields that are not base data are
            // ignored.
            if (fieldItem is BasePropertyField)
            {
                this.TryAddBasePropertyFieldToParticipant(fieldItem as BasePropertyField);
                return;
            }
            BaseDataField baseDataField = fieldItem as BaseDataField;
            if (baseDataField == null)
                return;
            // In entry entities, multi-select assistant fields are skipped. So is multi-select
            // base data that does not reference SEC_USER (compared ignoring case).
            if (fieldItem.Entity is EntryEntity && baseDataField is MulAssistantField)
                return;
            string formid = baseDataField.LookUpObject != null ? baseDataField.LookUpObject.FormId : "";

            if (fieldItem.Entity is EntryEntity && baseDataField is MulBaseDataField && !StringUtils.EqualsIgnoreCase(formid, "SEC_USER"))
                return;

            string selBaseDataFieldKey = baseDataField.Key;
            string text = string.Format("{0}.{1}", baseDataField.Entity.Name.ToString(), baseDataField.Name.ToString());
            string participantFieldsCaption = ResManager.LoadKDString("参与人字段", "002406030025486", SubSystemType.WORKFLOW);
            ParticipantType participantType = this._variableMemberHelper.GetParticipantType(this._context, formid);
            // Unlike TryAddFieldToParticipantVar, this path adds the row whatever its participant
            // type and leaves it to the filters to drop unwanted types.
            JSONArray arr = new JSONArray();
            arr.Add(participantFieldsCaption);
            arr.Add(selBaseDataFieldKey);
            arr.Add(text);
            arr.Add("ParticipantFields");
            arr.Add(participantType);
            arr.Add(formid);
            VariableParticipantInfo info = new VariableParticipantInfo(selBaseDataFieldKey, formid, participantType);
            // Only head fields whose referenced form allows property expansion get their
            // properties expanded. When the form also has a contact type, a contact entry is added
            // under the same key. Element 4 of the row keeps the first type, while _variableInfos
            // gets the contact type, so GetDesignContextItemParticipantType reports the contact
            // type for that key.
            if (baseDataField.Entity.EntityType == EntityType.MainEntity && this._variableMemberHelper.IsUseBaseProperty(formid))
            {
                this.AddBasePropertyField(baseDataField);
                ParticipantType contactByFormId = DictionaryConst.GetContactByFormId(formid);
                if (contactByFormId != ParticipantType.动态文本参数)
                {
                    ProcessContextKeyValuePair processContext = new ProcessContextKeyValuePair();
                    processContext.Key = baseDataField.Key;
                    // The caption uses the field name in the current user's locale, followed by
                    // the localized contact suffix.
                    processContext.Value = baseDataField.Name[this._context.UserLocale.LCID] + ResManager.LoadKDString(".联系人", "002406030024312", SubSystemType.WORKFLOW);
                    contactByFormId = DictionaryConst.GetContactByFormId(formid);
                    processContext.ParticipantType = contactByFormId;
                    this._basePropertyFieldContext.Add(processContext);
                    info.ParticipantType = contactByFormId;
                }
            }
            _participantFields.Add(arr);
            this._variableInfos[selBaseDataFieldKey] = info;
        }

        private void AddBasePropertyField(BaseDataField billField)
        {
            // Item-class fields are not expanded.
            if (billField is ItemClassField)
                return;
            // The referenced form's metadata is loaded on each call, so every expanded field costs
            // one metadata load.
            FormMetadata formMetadata = (MetaDataServiceHelper.Load(this._context, billField.LookUpObject.FormId, true) as FormMetadata);
            var fieldItemList = formMetadata.BusinessInfo.GetFieldList().Where(t => t is BaseDataField && t.Entity.EntityType == EntityType.MainEntity).ToList();
            foreach (Field refField in fieldItemList)
            {
                if ((((BaseDataField)refField).LookUpObject != null))
                {
                    // Each head base-data property of the referenced form is typed by its own
                    // lookup form. Properties typed 动态文本参数 or listed by IsExcludeProperty are
                    // skipped.
                    string lookUpFormId = ((BaseDataField)refField).LookUpObject.FormId;
                    ParticipantType participantType = this._variableMemberHelper.GetParticipantType(this._context, lookUpFormId);
                    if (participantType != ParticipantType.动态文本参数)
                    {
                        if (!DictionaryConst.IsExcludeProperty(refField.Key))
                        {
                            // Keys combine the two field keys. Example: field FSupplierId whose
                            // form has head field FCreatorId typed 域账户 yields key
                            // FSupplierId.FCreatorId, with value "<field name>.<property name>" in
                            // the user's locale.
                            string key = billField.Key + "." + refField.Key;
                            string value = billField.Name[this._context.UserLocale.LCID] + "." + refField.Name[this._context.UserLocale.LCID];
                            ProcessContextKeyValuePair proFieldCtx = new ProcessContextKeyValuePair();
                            proFieldCtx.Key = key;
                            proFieldCtx.Value = value;
                            proFieldCtx.ParticipantType = participantType;
                            this._basePropertyFieldContext.Add(proFieldCtx);
                            //这部分是在变量的去全部基础资料变量中的属性
                            this._variableInfos[key] = new VariableParticipantInfo(key, lookUpFormId, participantType);
                        }
                    }
                }
            }
        }

        private static bool InvalidField(Field fieldItem, bool isStandardVer)
        {
            // Order matters. The standard-edition org check runs before the BasePropertyField
            // exemption, and that exemption runs before the FieldName test, so a base-property
            // field with no FieldName is still valid.
            if (isStandardVer && fieldItem is OrgField)
            {
                return true;
            }
            if (fieldItem is BasePropertyField)
                return false;
            // Proxy fields, image fields, unstored fields (empty FieldName) and base-data fields
            // with no lookup object are invalid.
            if (fieldItem is ProxyField || fieldItem is ImageField || (string.IsNullOrEmpty(fieldItem.FieldName)))
                return true;
            if (fieldItem is BaseDataField && ((fieldItem as BaseDataField).LookUpObject == null))
                return true;
            return false;
        }

        public ParticipantType GetDesignContextItemParticipantType(string contextKey)
        {
            // This overload discards the referenced form id.
            string refBDFormId = string.Empty;
            return this.GetDesignContextItemParticipantType(contextKey, out refBDFormId);
        }

        public ParticipantType GetDesignContextItemParticipantType(string contextKey, out string refBDFormId)
        {
            // The lookup runs in a fixed order. CommonProcInfo and ContextProcInfo come first,
            // matched by exact case-sensitive key; then _variableInfos, which ignores case and is
            // the only source that sets refBDFormId. Example: a key present in both CommonProcInfo
            // and _variableInfos returns the CommonProcInfo type with an empty refBDFormId.
            refBDFormId = string.Empty;
            var item = this._wfElement.CommonProcInfo.FirstOrDefault((ProcessContextKeyValuePair n) => n.Key == contextKey);
            if (item != null)
            {
                return item.ParticipantType;
            }
            var contextItem = this._wfElement.ContextProcInfo.FirstOrDefault((ProcessContextKeyValuePair n) => n.Key == contextKey);
            if (contextItem != null)
            {
                return contextItem.ParticipantType;
            }

            VariableParticipantInfo variableParticipantInfo = null;
            if (this._variableInfos.TryGetValue(contextKey, out variableParticipantInfo))
            {
                refBDFormId = variableParticipantInfo.RefBDFormId;
                return variableParticipantInfo.ParticipantType;
            }

            // Dynamic text rows are searched only after AddDynamicTextData has run. The first
            // five-element row with the exact key whose element 4 text parses as an integer
            // supplies the type.
            if (this._isAdddesignDynamicTextData)
            {
                var itype = 0;
                var dynamicTextItem = this._designDynamicTextData.OfType<JSONArray>().FirstOrDefault(x => x.Count == 5 && x[1].ToString() == contextKey && int.TryParse(x[4].ToString(), out itype));
                if (dynamicTextItem != null)
                {
                    return (ParticipantType)itype;
                }
            }
            // Any key not found in these sources is treated as 动态文本参数.
            return ParticipantType.动态文本参数;
        }



        public void TryAddFieldToParticipantVar(Kingdee.BOS.Core.Metadata.FieldElement.Field fieldItem)
        {
            // Adds one field after construction. The dynamic-text row is always added first, even
            // for base-property fields, which then stop. Rows added here reach only lists that are
            // read for the first time afterwards.
            AddFieldToDynamicText(fieldItem);
            if (fieldItem is Kingdee.BOS.Core.Metadata.FieldElement.BasePropertyField)
                return;
            Kingdee.BOS.Core.Metadata.FieldElement.BaseDataField baseDataField = fieldItem as Kingdee.BOS.Core.Metadata.FieldElement.BaseDataField;
            if (baseDataField == null)
                return;
            if (fieldItem.Entity is Kingdee.BOS.Core.Metadata.EntityElement.EntryEntity && baseDataField is Kingdee.BOS.Core.Metadata.FieldElement.MulAssistantField)
                return;
            string formid = baseDataField.LookUpObject != null ? baseDataField.LookUpObject.FormId : "";
            if (fieldItem.Entity is Kingdee.BOS.Core.Metadata.EntityElement.EntryEntity && baseDataField is MulBaseDataField && !StringUtils.EqualsIgnoreCase(formid, "SEC_USER"))
                return;
            string fieldKey = baseDataField.Key;
            string text = string.Format("{0}.{1}", baseDataField.Entity.Name.ToString(), baseDataField.Name.ToString());
            string fieldsCaption = Kingdee.BOS.Resource.ResManager.LoadKDString("参与人字段", "002406030025486", Kingdee.BOS.Resource.SubSystemType.WORKFLOW);
            // participantType starts as the helper's type for the referenced form, and element 4
            // of jarray keeps this first value even if the contact branch below replaces it.
            ParticipantType participantType = this._variableMemberHelper.GetParticipantType(this._context, formid);
            Kingdee.BOS.JSON.JSONArray jarray = new Kingdee.BOS.JSON.JSONArray();
            jarray.Add(fieldsCaption);
            jarray.Add(fieldKey);
            jarray.Add(text);
            jarray.Add("ParticipantFields");
            jarray.Add(participantType);
            jarray.Add(formid);
            VariableParticipantInfo info = new VariableParticipantInfo(fieldKey, formid, participantType);
            if (baseDataField.Entity.EntityType == Kingdee.BOS.Core.Metadata.EntityElement.EntityType.MainEntity && this._variableMemberHelper.IsUseBaseProperty(formid))
            {
                // The expansion here also skips properties typed 多组织 (see
                // AddBasePropertyFieldNotOrg). No contact entry is made for forms whose contact
                // type is 动态文本参数 or 多组织.
                this.AddBasePropertyFieldNotOrg(baseDataField);
                ParticipantType contactByFormId = DictionaryConst.GetContactByFormId(formid);
                switch (contactByFormId)
                {
                    case ParticipantType.动态文本参数:
                        break;
                    case ParticipantType.多组织:
                        break;
                    default:
                        {
                            ProcessContextKeyValuePair processContext = new ProcessContextKeyValuePair();
                            //如果是供应商，特殊处理
                            if (StringUtils.EqualsIgnoreCase(formid, "BD_Supplier") && StringUtils.EqualsIgnoreCase(baseDataField.Key, "FSupplierId"))
                            {
                                //联系人这个要分开取，不然取公共联系人
                                processContext.Key = baseDataField.Key + ".FSupplierContact";
                                processContext.Value = baseDataField.Name[this._context.UserLocale.LCID] + ResManager.LoadKDString(".联系人", "002406030024312", SubSystemType.WORKFLOW);
                                processContext.ParticipantType = ParticipantType.SupplierContact;
                                this._basePropertyFieldContext.Add(processContext);

                                // A second entry keyed by the bare field key is also typed
                                // SupplierContact. Together with the .FSupplierContact entry, both
                                // become BillHead rows of DesignContextData.
                                ProcessContextKeyValuePair processContextUser = new ProcessContextKeyValuePair();
                                processContextUser.Key = baseDataField.Key;
                                processContextUser.Value = baseDataField.Name[this._context.UserLocale.LCID] + ResManager.LoadKDString(".供应商用户", "002406030044394", SubSystemType.WORKFLOW);
                                processContextUser.ParticipantType = ParticipantType.SupplierContact;
                                this._basePropertyFieldContext.Add(processContextUser);

                                // Replacing the type here changes both info and the switch below,
                                // so the supplier row joins _participantFields even if the helper
                                // had typed the form 动态文本参数.
                                participantType = ParticipantType.SupplierContact;
                            }
                            else
                            {
                                processContext.Key = baseDataField.Key;
                                processContext.Value = baseDataField.Name[this._context.UserLocale.LCID] + ResManager.LoadKDString(".联系人", "002406030024312", SubSystemType.WORKFLOW);
                                participantType = DictionaryConst.GetContactByFormId(formid);
                                processContext.ParticipantType = participantType;
                                this._basePropertyFieldContext.Add(processContext);
                            }
                            info.ParticipantType = participantType;
                            break;
                        }
                }
            }

            // 组织类型字段和动态文本参数字段不需要加到变量集合中去
            switch (participantType)
            {
                case ParticipantType.动态文本参数:
                    break;
                case ParticipantType.多组织:
                    break;
                default:
                    // The switch reads the possibly replaced type, so a field whose contact type
                    // took over is added even when element 4 still holds 动态文本参数 or 多组织.
                    this._participantFields.Add(jarray);
                    break;
            }
            // The entry is recorded even when the row was not added, so the type lookup still
            // knows this field.
            this._variableInfos[fieldKey] = info;
        }
        private void AddBasePropertyFieldNotOrg(Kingdee.BOS.Core.Metadata.FieldElement.BaseDataField billField)
        {
            // The expansion matches AddBasePropertyField with two differences. It returns early
            // for element type 7 or a missing lookup object rather than for ItemClassField, and it
            // skips 多组织 properties as well as 动态文本参数 ones.
            if (billField.ElementType == 7 || billField.LookUpObject == null)
                return;
            // The referenced form's metadata is loaded once per call, as in AddBasePropertyField.
            Kingdee.BOS.Core.Metadata.FormMetadata formMetadata = (MetaDataServiceHelper.Load(this._context, billField.LookUpObject.FormId, true) as Kingdee.BOS.Core.Metadata.FormMetadata);
            var fieldItemList = formMetadata.BusinessInfo.GetFieldList().Where(t => t is Kingdee.BOS.Core.Metadata.FieldElement.BaseDataField && t.Entity.EntityType == Kingdee.BOS.Core.Metadata.EntityElement.EntityType.MainEntity).ToList();
            foreach (Kingdee.BOS.Core.Metadata.FieldElement.Field billField2 in fieldItemList)
            {
                if (((Kingdee.BOS.Core.Metadata.FieldElement.BaseDataField)(object)billField2).LookUpObject != null)
                {
                    string fieldFormId = ((Kingdee.BOS.Core.Metadata.FieldElement.BaseDataField)(object)billField2).LookUpObject.FormId;
                    ParticipantType participantType = this._variableMemberHelper.GetParticipantType(this._context, fieldFormId);

                    switch (participantType)
                    {
                        case ParticipantType.动态文本参数:
                            // Inside a switch, continue moves on to the next property of the
                            // foreach rather than leaving the switch.
                            continue;
                        case ParticipantType.多组织:
                            continue;
                        default:
                            if (!DictionaryConst.IsExcludeProperty(billField2.Key))
                            {
                                // Keys and values are built the same way as in
                                // AddBasePropertyField, for example FSupplierId.FCreatorId.
                                string key = billField.Key + "." + billField2.Key;
                                string value = billField.Name[this._context.UserLocale.LCID] + "." + billField2.Name[this._context.UserLocale.LCID];
                                ProcessContextKeyValuePair proFieldCtx = new ProcessContextKeyValuePair();
                                proFieldCtx.Key = key;
                                proFieldCtx.Value = value;
                                proFieldCtx.ParticipantType = participantType;
                                this._basePropertyFieldContext.Add(proFieldCtx);
                                //这部分是在变量的去全部基础资料变量中的属性
                                this._variableInfos[key] = new VariableParticipantInfo(key, fieldFormId, participantType);
                            }
                            break;
                    }
                }
            }
        }


        public void AddFieldToParticipantVarForWarn(Kingdee.BOS.Core.Metadata.FieldElement.Field fieldItem)
        {
            // This variant always uses entity-qualified keys. The participant row, the
            // _variableInfos entry and the dynamic-text row all use EntityKey.FieldKey, even for
            // head fields, for example FBillHead.FApproverId. It adds no property expansion.
            AddFieldToDynamicTextForWarn(fieldItem);
            if (fieldItem is Kingdee.BOS.Core.Metadata.FieldElement.BasePropertyField)
                return;
            Kingdee.BOS.Core.Metadata.FieldElement.BaseDataField baseDataField = fieldItem as Kingdee.BOS.Core.Metadata.FieldElement.BaseDataField;
            if (baseDataField == null)
                return;
            if (fieldItem.Entity is Kingdee.BOS.Core.Metadata.EntityElement.EntryEntity && baseDataField is Kingdee.BOS.Core.Metadata.FieldElement.MulAssistantField)
                return;
            string formid = baseDataField.LookUpObject != null ? baseDataField.LookUpObject.FormId : "";
            if (fieldItem.Entity is Kingdee.BOS.Core.Metadata.EntityElement.EntryEntity && baseDataField is Kingdee.BOS.Core.Metadata.FieldElement.MulBaseDataField && !StringUtils.EqualsIgnoreCase(formid, "SEC_USER"))
                return;
            // Entity-qualified even for head fields, unlike TryAddFieldToParticipantVar.
            string fullFieldKey = fieldItem.Entity.Key + "." + fieldItem.Key;
            string text = string.Format("{0}.{1}", baseDataField.Entity.Name.ToString(), baseDataField.Name.ToString());
            string entryFieldsCaption = Kingdee.BOS.Resource.ResManager.LoadKDString("参与人字段", "002406030025486", Kingdee.BOS.Resource.SubSystemType.WORKFLOW);
            ParticipantType participantType = this._variableMemberHelper.GetParticipantType(this._context, formid);
            Kingdee.BOS.JSON.JSONArray jarray = new Kingdee.BOS.JSON.JSONArray();
            jarray.Add(entryFieldsCaption);
            jarray.Add(fullFieldKey);
            jarray.Add(text);
            jarray.Add("ParticipantFields");
            jarray.Add(participantType);
            jarray.Add(formid);
            VariableParticipantInfo info = new VariableParticipantInfo(fullFieldKey, formid, participantType);
            if (baseDataField.Entity.EntityType == Kingdee.BOS.Core.Metadata.EntityElement.EntityType.MainEntity && this._variableMemberHelper.IsUseBaseProperty(formid))
            {
                // Contact entries are made only for forms whose contact type is not 动态文本参数,
                // CustomerContact or SupplierContact. The entry is keyed by the bare field key,
                // while the row uses the qualified key.
                ParticipantType contactByFormId = DictionaryConst.GetContactByFormId(formid);
                switch (contactByFormId)
                {
                    case ParticipantType.动态文本参数:
                        break;
                    case ParticipantType.CustomerContact:
                        break;
                    default:
                        {
                            // SupplierContact is excluded by this inner test, so the default
                            // branch adds entries only for the remaining contact types.
                            if (contactByFormId != ParticipantType.SupplierContact)
                            {
                                ProcessContextKeyValuePair processContext = new ProcessContextKeyValuePair();
                                processContext.Key = baseDataField.Key;
                                processContext.Value = baseDataField.Name[this._context.UserLocale.LCID] + ResManager.LoadKDString(".联系人", "002406030024312", SubSystemType.WORKFLOW);
                                participantType = DictionaryConst.GetContactByFormId(formid);
                                processContext.ParticipantType = participantType;
                                this._basePropertyFieldContext.Add(processContext);
                                info.ParticipantType = participantType;
                            }
                            break;
                        }
                }
            }

            // 组织类型字段和动态文本参数字段不需要加到变量集合中去
            switch (participantType)
            {
                case ParticipantType.动态文本参数:
                    break;
                case ParticipantType.多组织:
                    break;
                default:
                    // The row is added unless the final type is 动态文本参数 or 多组织, the same rule as
                    // TryAddFieldToParticipantVar.
                    this._participantFields.Add(jarray);
                    break;
            }
            // The entry is stored under the entity-qualified key, so
            // GetDesignContextItemParticipantType finds it only when asked with that key.
            this._variableInfos[fullFieldKey] = info;
        }
        private void AddFieldToDynamicTextForWarn(Kingdee.BOS.Core.Metadata.FieldElement.Field fieldItem)
        {
            // Multi-select base data is skipped here as well as multi-select assistant fields.
            if (fieldItem is Kingdee.BOS.Core.Metadata.FieldElement.MulAssistantField || fieldItem is Kingdee.BOS.Core.Metadata.FieldElement.MulBaseDataField)
                return;
            string str = "";
            Kingdee.BOS.JSON.JSONArray jarray = new Kingdee.BOS.JSON.JSONArray();

            if (fieldItem.Entity.EntityType == Kingdee.BOS.Core.Metadata.EntityElement.EntityType.MainEntity)
            {
                str = fieldItem.Entity is Kingdee.BOS.Core.Metadata.EntityElement.HeadEntity ? Kingdee.BOS.Resource.ResManager.LoadKDString("单据头字段", "002406030017551", Kingdee.BOS.Resource.SubSystemType.WORKFLOW) : Kingdee.BOS.Resource.ResManager.LoadKDString("子单据头字段", "002406030017554", Kingdee.BOS.Resource.SubSystemType.WORKFLOW);
                jarray.Add(str);
                // Head keys are entity-qualified here, unlike AddFieldToDynamicText, while the
                // caption stays the bare field name.
                jarray.Add(fieldItem.Entity.Key + "." + fieldItem.Key);
                string caption = fieldItem.Name.ToString();
                jarray.Add(caption);
                jarray.Add("BillHead");
                _designDynamicTextData.Add(jarray);
                return;
            }
            str = (string)fieldItem.Entity.Name;
            jarray.Add(str);
            jarray.Add(fieldItem.Entity.Key + "." + fieldItem.Key);
            string caption2 = (string)fieldItem.Entity.Name + "." + fieldItem.Name.ToString();
            jarray.Add(caption2);
            // Entry rows use category Entity rather than BillHead. With only four elements,
            // IsConditionContext rejects them, and so do the filtered lists.
            jarray.Add("Entity");
            _designDynamicTextData.Add(jarray);
        }
    }
}
