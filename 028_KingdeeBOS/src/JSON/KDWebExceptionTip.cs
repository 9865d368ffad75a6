/*
 * Supplies fixed English message templates for JSON serialization and deserialization errors. Each
 * one is an internal static read-only property that returns a literal string. Placeholders such as
 * {0} are filled with type names through composite formatting.
 */
namespace Kingdee.BOS.JSON
{
    internal class KDWebExceptionTip
    {
        internal static string JSON_DictionaryTypeNotSupported
        {
            get
            {
                // Names the dictionary type in {0}; the text states that only string or object
                // keys are accepted.
                return "Type '{0}' is not supported for serialization/deserialization of a dictionary, keys must be strings or objects.";
            }
        }
        internal static string JSON_NoConstructor
        {
            get
            {
                return "No parameterless constructor defined for type of '{0}'.";
            }
        }
        internal static string JSON_DeserializerTypeMismatch
        {
            get
            {
                return "Cannot deserialize object graph into type of '{0}'.";
            }
        }
        internal static string JSON_ValueTypeCannotBeNull
        {
            get
            {
                // Has no placeholder, so it can be used without formatting.
                return "Cannot convert null to a value type.";
            }
        }
        internal static string JSON_CannotConvertObjectToType
        {
            get
            {
                // Takes two arguments: {0} is the source type and {1} is the target type.
                return "Cannot convert object of type '{0}' to type '{1}'";
            }
        }
        internal static string JSON_CannotCreateListType
        {
            get
            {
                return "Cannot create instance of {0}.";
            }
        }
        internal static string JSON_ArrayTypeNotSupported
        {
            get
            {
                return "Type '{0}' is not supported for deserialization of an array.";
            }
        }
    }
}
