/*
 * Decides whether a form field may take part in data-change monitoring by running a series of
 * exclusion checks, and answers true only if all of them pass. A field is rejected when it is
 * null, a proxy field, has a blank field name, is marked encrypted, or has one of a fixed set of
 * types. That set covers pictures, large text, database-encrypted values, image files,
 * attachments, radio groups and multi-select data.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Util;
using System;
using System.Linq;

namespace Kingdee.BOS.Core.Util
{
    /// <summary>
    /// 数据监控模块工具类
    /// </summary>
    public static class DataMonitorUtils
    {
        /// <summary>
        /// 判断一个字段是否可以参与实体字段数据变化监控
        /// </summary>
        public static bool IsCanMonitorField(Field field) 
        {
            if (field == null)
            {
                return false;
            }
            //代理字段
            if (field is ProxyField)
            {
                // Proxy fields are rejected with an 'is' test, so their subclasses are rejected
                // too.
                return false;
            }
            //字段名为空
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(field.FieldName))
            {
                return false;
            }
            //加密的字段
            if (field.FieldEncrty) 
            {
                return false;
            }
            //黑名单字段类型
            if (IsDenyField(field))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 是否黑名单字段
        /// </summary>
        private static bool IsDenyField(Field field) 
        {
            Type[] denyTypes = new Type[] { 
                typeof(PictureField), 
                typeof(LargeRichTextField), 
                typeof(LargeTextField),
                typeof(AmountDBEncryptField),
                typeof(TextDBEncryptField),
                typeof(ImageFileServerField),
                typeof(ImageField),
                typeof(AttachmentField),
                typeof(AttachmentsField),
                typeof(RadioGroupField),
                typeof(MulBaseDataField),
                typeof(MulAssistantField)
            };
            // Matches the exact runtime type only, so a subclass of a listed type is not denied.
            // The array is rebuilt on every call.
            if (denyTypes.Contains(field.GetType())) 
            {
                return true;
            }
            return false;
        }

    }
}
