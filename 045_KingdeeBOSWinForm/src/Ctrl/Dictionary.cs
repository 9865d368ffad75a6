/*
 * A Hashtable that ignores the case of its keys. Every key is turned into a string with ToString()
 * and then ToUpper() before it is stored, looked up or removed, so "abc", "Abc" and "ABC" all map
 * to the same "ABC" entry. Because of this, a null key throws everywhere except in Remove. Whole
 * tables can be written to and read from a file with BinaryFormatter. Clone makes a deep copy by
 * serializing the table and reading it back.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Kingdee.BOS.WinForm.Ctrl
{
    /// <summary>
    /// 键不区分大小写的哈希表
    /// </summary>
    [Serializable]
    public class Dictionary : Hashtable, ISerializable, ICloneable
    {
        public Dictionary()
        {
        }

        /// <summary>
        /// Binary deserialization needs this constructor; it hands the stored entries straight back
        /// to Hashtable.
        /// </summary>
        public Dictionary(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Calls base.Contains with the upper-cased key directly, so it skips the override below.
        /// For example, after Add("abc", 1), LookUp("ABC") returns true.
        /// </summary>
        public bool LookUp(object key)
        {
            return base.Contains(key.ToString().ToUpper());
        }

        /// <summary>
        /// If the key is missing, rtnvalue is set to null and the method returns false, so callers
        /// should use the return value to tell a missing key apart from a stored null.
        /// </summary>
        public bool LookUp(object key, ref object rtnvalue)
        {
            object value = null;
            bool found = LookUp(key);
            if (found)
            {
                value = GetValue(key);
            }
            rtnvalue = value;
            return found;
        }

        public object GetValue(object key)
        {
            return base[key.ToString().ToUpper()];
        }

        /// <summary>
        /// Returns defaultValue only when the upper-cased key is absent; a key that is present but
        /// holds null still returns null.
        /// </summary>
        public object GetValue(object key, object defaultValue)
        {
            if (base.Contains(key.ToString().ToUpper()))
            {
                return base[key.ToString().ToUpper()];
            }
            return defaultValue;
        }

        /// <summary>
        /// The FileStream is opened before the try block, so a bad path throws instead of returning
        /// false. Only serialization failures return false.
        /// </summary>
        public bool Save(string File)
        {
            FileStream stream = new FileStream(File, FileMode.Create);
            try
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(stream, this);
                stream.Close();
                return true;
            }
            catch
            {
                stream.Close();
                return false;
            }
        }

        /// <summary>
        /// A missing file throws from the FileStream constructor. A file that cannot be read as a
        /// Dictionary returns null.
        /// </summary>
        public static Dictionary Load(string File)
        {
            FileStream stream = new FileStream(File, FileMode.Open);
            try
            {
                BinaryFormatter formatter = new BinaryFormatter();
                Dictionary result = (Dictionary)formatter.Deserialize(stream);
                stream.Close();
                return result;
            }
            catch
            {
                stream.Close();
                return null;
            }
        }

        /// <summary>
        /// Setting a value overwrites the entry whose key matches ignoring case, so this["a"] = 1
        /// followed by this["A"] = 2 leaves one "A" entry holding 2.
        /// </summary>
        public override object this[object key]
        {
            get
            {
                return base[key.ToString().ToUpper()];
            }
            set
            {
                base[key.ToString().ToUpper()] = value;
            }
        }

        /// <summary>
        /// Hashtable.Add throws ArgumentException when two keys differ only by case, for example
        /// Add("a") followed by Add("A").
        /// </summary>
        public override void Add(object key, object value)
        {
            base.Add(key.ToString().ToUpper(), value);
        }

        /// <summary>
        /// A null key is ignored here rather than throwing.
        /// </summary>
        public override void Remove(object key)
        {
            if (key != null)
            {
                base.Remove(key.ToString().ToUpper());
            }
        }

        public override bool Contains(object key)
        {
            return base.Contains(key.ToString().ToUpper());
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// This hides Hashtable.Clone rather than overriding it, so a call through a Hashtable or
        /// ICloneable reference still gets the base shallow copy. Every stored value must be
        /// serializable for the round trip to work.
        /// </summary>
        public new Dictionary Clone()
        {
            IFormatter formatter = null;
            using (MemoryStream stream = new MemoryStream())
            {
                formatter = new BinaryFormatter();
                formatter.Serialize(stream, this);
                stream.Position = 0L;
                Dictionary result = formatter.Deserialize(stream) as Dictionary;
                stream.Close();
                return result;
            }
        }
    }
}
