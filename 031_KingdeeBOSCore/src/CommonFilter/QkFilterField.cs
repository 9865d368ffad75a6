/*
 * Quick-filter field that either generates its own key or copies key, entity, column name,
 * property name and caption from a given field appearance. Setting LinkFieldAppearance builds a
 * fresh quick-filter appearance through MetadataUtil. It then pushes this field's key, entity,
 * property name, column name and caption onto that appearance, so those values should be set
 * before the link is assigned.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Util;
using System;

namespace Kingdee.BOS.Core.CommonFilter
{
    [Serializable]
    public class QkFilterField : FilterField
    {
        FieldAppearance _linkFieldAppearance;
        public QkFilterField()
        {
            // The key is "F" followed by the first six characters of a new GUID, for example
            // "F3f2a9c". PropertyName then copies the key, and the entity defaults to the bill
            // header.
            Key = string.Format("F" + Guid.NewGuid().ToString().Substring(0, 6));
            EntityKey = "FBillHead";
            if (string.IsNullOrWhiteSpace(Key))
            {
                Key = "F" + Guid.NewGuid().ToString().Substring(0, 6);
            }
            this.PropertyName = this.Key;
        }


        /// <summary>
        /// Throws ArgumentNullException for a null appearance. Otherwise the key, entity key and
        /// caption come from the appearance, and so do the property and column names when it has a
        /// field.
        /// </summary>
        public QkFilterField(FieldAppearance qkFieldAp)
        {
            if (qkFieldAp == null)
            {
                throw new ArgumentNullException("qkFieldAp");
            }
            this.QkFieldAppearance = qkFieldAp;
            this.Key = this.QkFieldAppearance.Key;
            this.EntityKey = this.QkFieldAppearance.EntityKey;
            if (this.QkFieldAppearance.Field != null)
            {
                this.PropertyName = this.QkFieldAppearance.Field.PropertyName;
            }

            if (QkFieldAppearance != null)
            {
                if (QkFieldAppearance.Field != null)
                {
                    PropertyName = QkFieldAppearance.Field.PropertyName;
                    FieldName = QkFieldAppearance.Field.FieldName;
                }
                Key = QkFieldAppearance.Key;
                EntityKey = QkFieldAppearance.EntityKey;
                Caption = QkFieldAppearance.Caption;
            }
        }

        public string PropertyName { get; set; }

        public FieldAppearance LinkFieldAppearance
        {
            get
            {
                return _linkFieldAppearance;
            }
            set
            {
                _linkFieldAppearance = value;
                CreateAppearance();
            }
        }

        public FieldAppearance QkFieldAppearance { get; private set; }

        /// <summary>
        /// Replaces QkFieldAppearance every time the link changes. It throws when the link is null,
        /// so assigning null to LinkFieldAppearance stores the null first and then throws.
        /// </summary>
        protected virtual void CreateAppearance()
        {
            if (this.LinkFieldAppearance == null)
            {
                throw new ArgumentNullException("LinkFieldAppearance");
            }
            QkFieldAppearance = MetadataUtil.CreateQkFieldAppearance(this.LinkFieldAppearance);
            if (QkFieldAppearance != null)
            {
                if (QkFieldAppearance.Field != null)
                {
                    QkFieldAppearance.Field.Key = Key;
                    QkFieldAppearance.Field.EntityKey = this.EntityKey;
                    QkFieldAppearance.Field.PropertyName = this.PropertyName;
                    QkFieldAppearance.Field.FieldName = this.FieldName;
                }
                QkFieldAppearance.Key = Key;
                QkFieldAppearance.EntityKey = EntityKey;
                QkFieldAppearance.Caption = Caption;
                QkFieldAppearance.Field.MustInput = 0;//不是必录项
            }
        }


    }
}
