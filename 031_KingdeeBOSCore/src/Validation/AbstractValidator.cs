/*
 * Base for validators; subclasses implement Validate. It keeps configuration: the linked
 * validation metadata, the entity key, timing points parsed from a comma string, and flags for
 * head-entity and always validation. It also holds the run-time context and entity set.
 * InitializeConfiguration sets the head-entity flag from the kind of entity the key resolves to.
 * GetEntity and GetField resolve metadata and throw ApplicationException when a lookup fails.
 */
using Kingdee.BOS.Core.Metadata.EntityElement;

namespace Kingdee.BOS.Core.Validation
{
    using Kingdee.BOS.Resource;
    using System;
    using System.Collections.ObjectModel;
    using System.Runtime.CompilerServices;

    public abstract class AbstractValidator
    {
        private Kingdee.BOS.Core.Metadata.FormValidationElement.AbstractValidation _validation;
        private Collection<string> _timingPoints;
        private string _timingPointString = string.Empty;
        private bool _validateHeadEntity;
        private bool _alwaysValidate;

        protected AbstractValidator()
        {
            this._alwaysValidate = false;
        }

        public abstract void Validate(ExtendedDataEntity[] dataEntities, ValidateContext validateContext, Context ctx);

        public virtual Kingdee.BOS.Core.Metadata.FormValidationElement.AbstractValidation Validation
        {
            get
            {
                return this._validation;
            }
            set
            {
                // Linking a validation copies its EntityKey. Assigning null leaves the current
                // EntityKey unchanged.
                this._validation = value;
                if (this._validation != null)
                {
                    this.EntityKey = this._validation.EntityKey;
                }
            }
        }

        public virtual string EntityKey { get; set; }

        public Context Context { get; private set; }

        protected internal Entity GetEntity(string entityKey, Kingdee.BOS.Core.Metadata.BusinessInfo info)
        {
            if (string.IsNullOrEmpty(entityKey))
            {
                // An empty key falls back to the first entry entity's key. When there are no
                // entries the lookup uses an empty string.
                entityKey = (info.Entrys.Count > 0) ? info.Entrys[0].Key : string.Empty;
            }
            var entity = info.GetEntity(entityKey);
            if (entity == null)
            {
                throw new ApplicationException(ResManager.LoadKDString("校验器定义的表不存在。", "002022030011875", SubSystemType.BOS, new object[0]));
            }
            return entity;
        }

        protected internal Kingdee.BOS.Core.Metadata.FieldElement.Field GetField(string entityKey, string fieldKey, Kingdee.BOS.Core.Metadata.BusinessInfo info)
        {
            // The field is found by its key alone; entityKey is used only in the error message.
            // Building that message calls GetEntity, which can throw its own exception first.
            var field = info.GetField(fieldKey);
            if (field == null)
            {
                throw new ApplicationException(string.Format(ResManager.LoadKDString("要校验的字段{0}不存在于表{1}上。", "002022030011878", SubSystemType.BOS, new object[0]), fieldKey, this.GetEntity(entityKey,info).Name));
            }
            return field;
        }

        public Collection<string> TimingPoints
        {
            get
            {
                // Created on first use, so the property never returns null.
                if (this._timingPoints == null)
                {
                    this._timingPoints = new Collection<string>();
                }
                return this._timingPoints;
            }
        }

        public string TimingPointString
        {
            get
            {
                return this._timingPointString;
            }
            set
            {
                // The string replaces the whole collection, so "Save,Submit" gives
                // ["Save","Submit"]. Empty pieces and bare "," tokens are dropped, and a null or
                // empty string clears the list. Changing TimingPoints directly does not update
                // this string.
                this._timingPointString = value;
                if (string.IsNullOrEmpty(this._timingPointString))
                {
                    this.TimingPoints.Clear();
                }
                else
                {
                    var strArray = global::Kingdee.BOS.Util.StringUtils.SplitRegex(this._timingPointString, ",");
                    this.TimingPoints.Clear();
                    for (int num = 0; num < strArray.Length; num++)
                    {
                        if ((!string.IsNullOrEmpty(strArray[num])) && (!global::Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(strArray[num], ",")))
                        {
                            this.TimingPoints.Add(strArray[num]);
                        }
                    }
                }
            }
        }

        public bool ValidateHeadEntity
        {
            get
            {
                return this._validateHeadEntity;
            }
            set
            {
                this._validateHeadEntity = value;
            }
        }

        public bool AlwaysValidate
        {
            get
            {
                return this._alwaysValidate;
            }
            set
            {
                this._alwaysValidate = value;
            }
        }

        protected internal string GetHeadPkValue(global::Kingdee.BOS.Orm.DataEntity.DynamicObject Dy)
        {
            global::Kingdee.BOS.Orm.DataEntity.DynamicObject item = Dy;
            // Walks up the Parent chain to the outermost DynamicObject and returns its Id as a
            // string. For an entry row, that is the Id of its head record.
            if ((item.Parent != null) && (item.Parent is global::Kingdee.BOS.Orm.DataEntity.DynamicObject))
            {
                var parentObject = (global::Kingdee.BOS.Orm.DataEntity.DynamicObject)item.Parent;
                return this.GetHeadPkValue(parentObject);
            }
            return global::Kingdee.BOS.Util.ObjectUtils.GetString(item["Id"]);
        }

        public virtual void InitializeConfiguration(ValidateContext validateContext, Context ctx)
        {
            Entity entity = null;
            try
            {
                // When the entity cannot be resolved, the validator is configured as not targeting
                // the head entity, and no exception escapes.
                entity = this.GetEntity(this.EntityKey, validateContext.BusinessInfo);
            }
            catch
            {
                this._validateHeadEntity = false;
                return;
            }
            // Entry entities are validated per row; any other entity is treated as the head.
            if (entity is EntryEntity)
            {
                this._validateHeadEntity = false;
            }
            else
            {
                this._validateHeadEntity = true;
            }
        }

        public virtual void InitializeConfiguration(ValidateContext validateContext, Context ctx, ExtendedDataEntitySet extendedDataEntitySet)
        {
            // The configuration is set first, and then the entity set and context are stored for
            // later use by Validate.
            this.InitializeConfiguration(validateContext, ctx);
            this.ExtendedDataEntitySet = extendedDataEntitySet;
            this.Context = ctx;
        }

        public virtual void Initialize(ExtendedDataEntity[] dataEntities, ValidateContext validateContext, Context ctx)
        {
            // Only the context is stored here; the data entities are not kept.
            this.Context = ctx;
        }

        public ExtendedDataEntity[] DataEntities { get; set; }

        public ExtendedDataEntitySet ExtendedDataEntitySet { get; private set; }

    }
}
