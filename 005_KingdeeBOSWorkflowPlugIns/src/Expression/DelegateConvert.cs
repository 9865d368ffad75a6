/*
 * Json.NET converter that writes every delegate-typed value as JSON null and yields null when
 * reading, so delegate members are never serialized as objects.
 */
using Kingdee.BOS.Orm;
using Newtonsoft.Json;
using System;
using System.Transactions;

using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;

using Kingdee.BOS.Core.Metadata.Util;

namespace Kingdee.BOS.Workflow.PlugIns.Expression
{
    /// <summary>
    /// 空值转换
    /// </summary>
    public class DelegateConvert : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            // True for any concrete delegate type such as Func<int, string>, and for
            // MulticastDelegate, but false for Delegate itself, because IsSubclassOf excludes the
            // type itself.
            if (objectType.IsSubclassOf(typeof(Delegate)))
            {
                return true;
            }
            return false;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Ignores value entirely, so the delegate's target and method are never written.
            writer.WriteNull();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return null;
        }
    }
}
