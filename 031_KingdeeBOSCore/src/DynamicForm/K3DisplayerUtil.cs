using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Core.DynamicForm
{
    /// <summary>
    /// Builds the columns of the message list dialog (K3DisplayerModel).
    /// </summary>
    internal static class K3DisplayerUtil
    {
        /// <summary>
        /// Creates a field and its appearance for one column. The key serves as both element key
        /// and property name of the message data; the caption is taken as the title in the user's
        /// language.
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="key">字段标识，也是数据包属性名</param>
        /// <param name="caption">列标题</param>
        /// <param name="fieldName">字段名</param>
        /// <param name="entity">所属实体；单据头为null</param>
        public static FieldAppearance CreateDisplayerField<TAppearance, TField>(Context ctx, string key, string caption, string fieldName, Entity entity)
            where TAppearance : FieldAppearance, new()
            where TField : Field, new()
        {
            LocaleValue title = new LocaleValue(caption, ctx.UserLocale.LCID);
            TField field = new TField();
            field.Key = key;
            field.PropertyName = key;
            field.FieldName = fieldName;
            field.Name = title;
            field.Entity = entity;
            if (entity != null)
            {
                field.EntityKey = entity.Key;
            }

            TAppearance ap = new TAppearance();
            ap.Key = key;
            ap.Caption = title;
            ap.Field = field;
            return ap;
        }
    }
}
