/*
 * Extension and static helpers shared by the workflow code. NamingSequencer picks a name or
 * sequence number not yet used in a collection. SerializationHelper round-trips objects through
 * BinaryFormatter, either as Base64 text or as a byte array; data written by one serialize method
 * must be read by its paired deserialize method. TypeHelper casts loosely typed values, tests
 * LocaleValue text and copies workflow elements through WorkflowSerializer. None of the helpers
 * keep state between calls.
 */
namespace Kingdee.BOS.Workflow
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization.Formatters.Binary;

    internal static class NamingSequencer
    {
        /// <summary>
        /// Returns expectedName if no item's key equals it (ordinal, case-sensitive); otherwise it
        /// appends a counter in parentheses until the name is free. Suffixes accumulate: with
        /// existing names A and A(1), asking for A tries A(1) and then returns A(1)(2). Each
        /// attempt rescans source.
        /// </summary>
        public static string NextNaming<TSource>(this IEnumerable<TSource> source, Func<TSource, string> keySelector, string expectedName) where TSource: class
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            if (keySelector == null)
            {
                throw new ArgumentNullException("keySelector");
            }
            // Null, empty or whitespace names are returned unchanged, without checking the
            // collection.
            if (string.IsNullOrWhiteSpace(expectedName))
            {
                return expectedName;
            }
            for (int i = 1; source.FirstOrDefault<TSource>(item => keySelector(item) == expectedName) != null; i++)
            {
                expectedName = expectedName + string.Format("({0})", i);
            }
            return expectedName;
        }

        /// <summary>
        /// Returns the first integer from defaultDeq upward that no item's key uses; with keys 1, 2
        /// and 4 and a default of 1 it returns 3. Gaps below defaultDeq are never reused.
        /// </summary>
        public static int NextSequence<TSource>(this IEnumerable<TSource> source, Func<TSource, int> keySelector, int defaultDeq) where TSource: class
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            if (keySelector == null)
            {
                throw new ArgumentNullException("keySelector");
            }
            int deq = defaultDeq;
            while (source.FirstOrDefault<TSource>(item => keySelector(item) == deq) != null)
            {
                deq++;
            }
            return deq;
        }
    }

    public static class SerializationHelper
    {
        /// <summary>
        /// Serializes obj with BinaryFormatter and returns the bytes as Base64 text; obj's type
        /// must be serializable or Serialize throws.
        /// </summary>
        public static string SerializeToBase64(object obj)
        {
            string str;
            BinaryFormatter formatter = new BinaryFormatter();
            using (MemoryStream stream = new MemoryStream())
            {
                formatter.Serialize(stream, obj);
                str = Convert.ToBase64String(stream.ToArray());
            }
            return str;
        }

        /// <summary>
        /// Reverses SerializeToBase64. Invalid Base64 throws FormatException, and the cast throws
        /// InvalidCastException if the stored object is not a T.
        /// </summary>
        public static T DeserializeFromBase64<T>(string base64Code)
        {
            object deserialized;
            BinaryFormatter formatter = new BinaryFormatter();
            using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(base64Code)))
            {
                deserialized = formatter.Deserialize(stream);
            }
            return (T) deserialized;
        }

        public static byte[] SerializeObject(object obj)
        {
            byte[] buffer;
            using (MemoryStream stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, obj);
                // Rewinds after writing, so the whole stream is read back into a buffer sized to
                // its length.
                stream.Position = 0L;
                byte[] buffer2 = new byte[stream.Length];
                stream.Read(buffer2, 0, buffer2.Length);
                buffer = buffer2;
            }
            return buffer;
        }

        /// <summary>
        /// Reverses SerializeObject; the cast throws InvalidCastException when the payload is not a
        /// T.
        /// </summary>
        public static T DeserializeObject<T>(byte[] bytes)
        {
            using (MemoryStream stream = new MemoryStream(bytes))
            {
                stream.Position = 0L;
                BinaryFormatter formatter = new BinaryFormatter();
                return (T) formatter.Deserialize(stream);
            }
        }

        /// <summary>
        /// Wraps assignId in a named element inside an HTML comment, so it travels within HTML
        /// content without being displayed.
        /// </summary>
        public static string GetAssignHtmlTag(string assignId)
        {
            return string.Format("<!--<KingdeeWfAssignId>{0}</KingdeeWfAssignId>-->", assignId);
        }
    }

    public static class TypeHelper
    {
        /// <summary>
        /// Casts source to T, with one special case: a List&lt;object&gt; is copied element by
        /// element into a new List&lt;X&gt;, where X is T's generic argument. For example, T =
        /// List&lt;string&gt; with source List&lt;object&gt; {"a", "b"} gives a List&lt;string&gt;
        /// holding the same two items. In that case T must have exactly one generic argument and
        /// accept a List&lt;X&gt;, and each element must be an X, or Add throws.
        /// </summary>
        public static T Convert<T>(object source)
        {
            if (source is List<object>)
            {
                Type genericTypeDefinition = typeof(List<>);
                Type[] typeArguments = typeof(T).GetGenericArguments();
                genericTypeDefinition = genericTypeDefinition.MakeGenericType(typeArguments);
                System.Collections.IList list = Activator.CreateInstance(genericTypeDefinition) as System.Collections.IList;
                foreach (object element in source as List<object>)
                {
                    list.Add(element);
                }
                return (T) list;
            }
            // Null becomes default(T): null for reference types, zero or false for value types.
            if (source == null)
            {
                return default(T);
            }
            if (source is T)
            {
                return (T) source;
            }
            // A direct cast, where boxed value types unbox only to their exact type; an int source
            // with T = long therefore throws InvalidCastException.
            return (T) source;
        }

        /// <summary>
        /// True for null, for a LocaleValue with no entries, and when every entry's text is null,
        /// empty or whitespace.
        /// </summary>
        public static bool IsEmpty(this LocaleValue value)
        {
            return ((value != null) ? value.All<KeyValuePair<int, string>>(item => string.IsNullOrWhiteSpace(item.Value)) : true);
        }

        /// <summary>
        /// True when any locale in source has exactly the same text (ordinal, case-sensitive) under
        /// the same LCID in target; text under different locales is never compared.
        /// </summary>
        public static bool CheckDuplicate(this LocaleValue source, LocaleValue target)
        {
            foreach (KeyValuePair<int, string> pair in source)
            {
                if (target[pair.Key] == pair.Value)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Produces a new element by writing source to a string with WorkflowSerializer and reading
        /// it back; the as cast yields null if the result is not a T.
        /// </summary>
        public static T Clone<T>(this T source) where T: WorkflowElement
        {
            WorkflowSerializer serializer = new WorkflowSerializer();
            return (serializer.DeserializeFromString(serializer.SerializeToString(source, null), null) as T);
        }
    }
}
