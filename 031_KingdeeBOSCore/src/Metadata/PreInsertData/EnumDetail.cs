/*
 * Maps enum items between objects and DynamicObject rows. EnumDetail holds an item's id, value,
 * order and invalid flag. EnumDetail_L reads one locale's caption and the key of its
 * MultiLanguageText row. EnumDetail.SetValue also records, in HasLocaleValue, whether any locale
 * of the caption has text.
 */
using System;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata.FieldElement;
namespace Kingdee.BOS.Core.Metadata.PreInsertData
{
    /// <summary>
    /// 枚举数据
    /// </summary>
    [Serializable]
    public class EnumDetail: AbstractPreInsertData
    {
        /// <summary>
        /// An empty value means no id has been assigned yet.
        /// </summary>
        private string _DetailId;

        public EnumDetail()
        {
            _DetailId = "";
            HasLocaleValue = false;
        }
        [SimpleProperty]
        public string DetailId
        {
            get {
                // On the first read while the id is empty, the getter fills it from GetGuidId and
                // keeps that value, so later reads return the same id.
                if (StringUtils.IsEmpty(_DetailId))
                {
                    _DetailId = GetGuidId();
                }
                return _DetailId; 
            }
            set { _DetailId = value; }
        }
        [SimpleProperty]
        public string Value { get; set; }

        [SimpleProperty]
        public int Seq { get; set; }

        [SimpleProperty]
        public bool Invalid { get; set; }

        public override DynamicObject BuildDynamicObject(DynamicObjectType dynamicObjectType)
        {
            // Creates the object directly instead of calling base.BuildDynamicObject. Reading
            // DetailId here assigns a new id if none was set.
            DynamicObject objs = new DynamicObject(dynamicObjectType);
            objs["EnumId"] = this.DetailId;
            objs["Value"] = this.Value;
            objs["Seq"] = this.Seq;
            objs["Invalid"] = (this.Invalid);

            return objs;
        }

        public override void SetValue(DynamicObject dynamicObject)
        {
            var captionValue = dynamicObject["Caption"];
            // With a null caption the method returns at once, so Value, Seq, DetailId and Invalid
            // keep their earlier values.
            if (captionValue == null) return;
            var captionDict = (LocaleValue)captionValue;
            // Stops at the first non-empty caption text; if every text is empty, HasLocaleValue
            // keeps its previous value.
            foreach (var item in captionDict)
            {
                if (!StringUtils.IsEmpty(item.Value))
                {
                    HasLocaleValue = true; break;
                }
            }

            this.Value = dynamicObject["Value"].ToString();
            this.Seq = Convert.ToInt32(dynamicObject["Seq"]);
            // An empty "EnumId" leaves the id empty, so the next read of DetailId assigns a new
            // one.
            this.DetailId = dynamicObject["EnumId"].ToString();
            this.Invalid = Convert.ToBoolean(dynamicObject["Invalid"]);
        }

        public bool HasLocaleValue { get; set; }
    }

    [Serializable]
    public class EnumDetail_L : AbstractPreInsertData_L
    {
        /// <summary>
        /// Does not call base.SetValue and reads the id from "EnumId", as EnumDetail does.
        /// </summary>
        public override void SetValue(DynamicObject dynamicObject)
        {
            this.Id = dynamicObject["EnumId"].ToString();
            // Name is empty if the caption has no text for this locale; the collection below is
            // also used without a null check.
            this.Name = ((LocaleValue)dynamicObject["Caption"])[this.LocaleId]?.ToString() ?? string.Empty;
            LocalDynamicObjectCollection localDynamicObjectCollection = dynamicObject["MultiLanguageText"] as LocalDynamicObjectCollection;
            DynamicObject currentRow = localDynamicObjectCollection.GetOrCreateItemByLocaleId(this.LocaleId);
            // PkId changes only when the row exists and carries a non-null PkId; otherwise it
            // keeps its earlier value.
            if (currentRow != null && currentRow["PkId"] != null)
            {
                this.PkId = currentRow["PkId"].ToString();
            }
        }
    }
}
