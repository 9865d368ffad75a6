/*
 * Stores one text per language as (locale id, text) pairs and converts between that set, plain
 * strings, ints and two delimited text forms. The indexer reads through TryGetValue and writes
 * through SetByLocaleId, which replaces an existing pair or appends a new one. The conversions to
 * string and int read the current culture's LCID and fall back to the 2052 pair when that id has
 * no entry. ToListString writes a backslash form, while ParseFromString reads a slash form and
 * merges it into the instance. LocaleValueConverter routes TypeDescriptor conversions through
 * these members, updating a property's existing value in place when one is reachable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS
{
    /// <summary>
    /// 对属性相值的封装，用于定义不同语言的属性值
    /// 要说明的是，这个值将依赖于Context中的语言设置进行相应的操作
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{ToListString()}")]
    [TypeConverter(typeof(LocaleValueConverter))]
    public class LocaleValue : IList<KeyValuePair<int, string>>, IComparable, ICloneable, ILocaleValue
    {
        #region fields
        /// <summary>
        /// Created lazily, so null means no pairs. Pairs stay in first-write order, and keys are
        /// unique as long as writes go through SetByLocaleId.
        /// </summary>
        private List<KeyValuePair<int, string>> items;
        /// <summary>
        /// 初始化对象时的 数值 容量
        /// </summary>
        private int langCapacity = 3;
        #endregion

        /// <summary>
        /// 是否存在空值
        /// </summary>
        /// <returns></returns>
        public virtual bool HasEmptyValue()
        {
            // No pairs at all counts as an empty value.
            if (items == null || items.Count == 0)
                return true;
            // Any null or whitespace-only text makes the result true, even if other languages are
            // filled.
            return items.Any(item => string.IsNullOrWhiteSpace(item.Value));
        }

        /// <summary>
        /// 上下文中的各语言是否存在空值
        /// </summary>
        /// <returns></returns>
        public virtual bool HasEmptyValue(Context ctx)
        {
            // 上下文为空时，不再校验
            if (ctx == null || ctx.SysLanguageIds == null || ctx.SysLanguageIds.Count == 0)
                return true;
            // With no pairs, every language in the context counts as missing.
            if (items == null || items.Count == 0)
                return true;
            // 检验上下文语言中各种语言是否已填写值，如果存在任一语言因为未填写而需要校验输入，则返回True
            foreach (int sysLanguageId in ctx.SysLanguageIds)
            {
                // A context language with no pair at all needs input.
                if (items.All(o => o.Key != sysLanguageId))
                    return true;
                // First takes the earliest pair with this key, so only that pair is checked.
                KeyValuePair<int, string> keyValue = items.First(o => o.Key == sysLanguageId);
                if (string.IsNullOrWhiteSpace(keyValue.Value))
                    return true;
            }
            // Reached only when every context language has a non-blank text.
            return false;
        }

        #region constructors
        /// <summary>
        /// 构造函数
        /// </summary>
        public LocaleValue()
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="value"></param>
        /// <param name="localeId"></param>
        public LocaleValue(string value, int localeId)
        {
            // Goes through SetByLocaleId, so a later write to the same id replaces this pair.
            this[localeId] = value;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="value"></param>
        public LocaleValue(string value)
        {
            int defaultLcid = 2052;
            // The text is stored under the current culture's LCID, for example 1033 when the
            // thread culture is en-US.
            defaultLcid = System.Globalization.CultureInfo.CurrentCulture.LCID;
            this[defaultLcid] = value;
        }
        #endregion

        #region 获得 ，隐式转换 ，显示转换
        /// <summary>
        /// 重载索引，用于获取 LocaleValue[LocaleId] 中的属性相应的值。
        /// </summary>
        public string this[int localeId]
        {
            // A missing id yields "", while a pair stored with a null text yields null.
            get
            {
                string ret = "";
                if (!TryGetValue(localeId, out ret))
                {
                    return "";
                }
                return ret;
            }
            set
            {
                SetByLocaleId(localeId, value);
            }
        }

        /// <summary>
        /// 通过语言Id设置
        /// </summary>
        /// <param name="localeId"></param>
        /// <param name="value"></param>
        protected virtual void SetByLocaleId(int localeId, string value)
        {
            if (items == null)
            {
                // Sized for langCapacity (3) languages before the list has to grow.
                items = new List<KeyValuePair<int, string>>(langCapacity);
            }
            int i;
            // The scan and the replace-or-append run under a lock on the instance, so two writers
            // to the same id do not both append.
            lock (this)
            {
                for (i = 0; i < items.Count; i++)
                {
                    if (items[i].Key == localeId)
                    {
                        // KeyValuePair cannot be changed in place, so a new pair replaces the old
                        // one at the same position.
                        items[i] = new KeyValuePair<int, string>(localeId, value);
                        return;
                    }
                }
                // A new id is appended, which keeps first-write order.
                items.Add(new KeyValuePair<int, string>(localeId, value));
            }
        }

        /// <summary>
        /// Removes only the first pair with the given id, under the same lock as SetByLocaleId.
        /// </summary>
        private void RemoveByLocaleId(int localeId)
        {
            if (items != null)
            {
                lock (this)
                {
                    int idx = -1;
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (items[i].Key == localeId)
                        {
                            idx = i;
                            break;
                        }
                    }
                    if (idx >= 0)
                    {
                        items.RemoveAt(idx);
                    }
                }
            }
        }

        /// <summary>
        /// get 传入languaId，判断items中是否包含，有返回true
        /// </summary>
        /// <param name="localeId"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public virtual bool TryGetValue(int localeId, out string value)
        {
            // No list yet means nothing is stored; value is set to null and the result is false.
            if (items == null)
            {
                value = null;
                return false;
            }
            // Linear search that returns the first pair with the id, even when its text is null.
            for (int index = 0; index < items.Count; index++)
            {
                KeyValuePair<int, string> item = items[index];
                if (item.Key == localeId)
                {
                    value = items[index].Value;
                    return true;
                }
            }
            value = null;
            return false;
        }

        /// <summary>
        /// 按"\语言ID\值"格式，返回多语言全字符串
        /// </summary>
        /// <returns></returns>
        public string ToListString()
        {
            // Each pair becomes backslash, id, backslash, text with backslashes doubled;
            // {2052:"a\b"} gives "\2052\a\\b".
            StringBuilder result = new StringBuilder();
            string split = "\\";
            foreach(KeyValuePair<int, string> item in this)
            {
                result.Append(split);
                result.Append(item.Key.ToString());
                result.Append(split);
                result.Append(item.Value.Replace(split, split + split));
            }
            return result.ToString();
        }
        /// <summary>
        /// 获取当前区域相关的属性相应的值。
        /// </summary>
        /// <returns>当前区域的值</returns>
        public override string ToString()
        {
            // Same result as the implicit string conversion: the current culture's text, or the
            // 2052 text when that is missing.
            return (string)this;
        }

        /// <summary>
        /// 获取属性相值的字符串形式。
        /// </summary>
        public string ToString(CultureInfo culture)
        {
            // Exact lookup with no 2052 fallback: asking for 1033 when only 2052 is stored gives
            // "".
            if (culture == null)
                culture = CultureInfo.CurrentCulture;
            return this[culture.LCID];
        }

        /// <summary>
        /// 隐式转换成string
        /// </summary>
        /// <param name="localeValue"></param>
        /// <returns>属性相值的字符串形式</returns>
        public static implicit operator string(LocaleValue localeValue)
        {
            // A null instance converts to "" rather than throwing.
            if (localeValue == null)
            {
                return "";
            }
            return localeValue.GetString(CultureInfo.CurrentCulture.LCID);
        }

        /// <summary>
        /// 方法 GetString 用来获取指定语种的 值 否则为语种2052的值。
        /// </summary>
        /// <param name="localeId">语种</param>
        /// <returns>指定语种的值,否则为语种2052的值。</returns>
        public string GetString(int localeId)
        {
            string resultValue = "";
            // Falls back only when the id has no pair; a pair with a null text returns null
            // without any fallback.
            if (!TryGetValue(localeId, out resultValue))
            {
                // The indexer gives "" when 2052 is missing too.
                resultValue = this[2052];
            }
            return resultValue;
        }

        /// <summary>
        /// 返回当前区域语种的 Int 。
        /// </summary>
        /// <param name="localeValue"></param>
        /// <returns></returns>
        public static implicit operator int(LocaleValue localeValue)
        {
            // A null instance converts to 0.
            if (localeValue == null)
            {
                return 0;
            }
            return localeValue.GetInt(CultureInfo.CurrentCulture.LCID);
        }

        /// <summary>
        /// 方法 GetInt 用来获取指定语种的 int 值 , 否则为语种2052的值。
        /// </summary>
        /// <param name="localeId">语种</param>
        /// <returns>否则为语种2052的int值。</returns>
        public int GetInt(int localeId)
        {
            string resultValue = "0";
            // The "0" default is overwritten by the out value; a missing id falls back to the 2052
            // text.
            if (!TryGetValue(localeId, out resultValue))
            {
                resultValue = this[2052];
            }
            //Int.Parse只认半角，不认全角
            int intValue = 0;
            // A failed parse leaves 0, so "12" gives 12 while "abc", "" or null give 0.
            int.TryParse(resultValue, out intValue);
            return intValue;
        }

        /// <summary>
        /// 合并LocaleValue，将localeValue的内容与本身的内容进行合并，集合所有的（语言，值）二元组
        /// </summary>
        /// <param name="localeValue">被合并的LocaleValue</param>
        /// <param name="sp">分隔符</param>
        /// <param name="bAfter">true:追加/false:前插</param>
        public void Merger(LocaleValue localeValue, string sp = "", bool bAfter = true)
        {
            // Builds the union of both instances' ids so that ids found on either side get merged.
            HashSet<int> hashValue = new HashSet<int>();
            foreach (var tempKey in this) hashValue.Add(tempKey.Key);
            // A null argument returns here, before any pair is changed.
            if (localeValue == null) return;
            foreach(var tempKey in localeValue)
            {
                if (!hashValue.Contains(tempKey.Key)) hashValue.Add(tempKey.Key);
            }
            foreach (int localeId in hashValue)
            {
                // The separator is reset for each id because an empty side clears it below.
                string sptemp = sp;
                string thisValue = this[localeId];
                string localeValueStr = localeValue[localeId];
                string newValue = "";
                // The separator is dropped when either side is empty; with "A", "B" and "-" the
                // result is "A-B", or "B-A" when bAfter is false, and just "A" when the other side
                // is empty.
                if (thisValue == null || thisValue.Length == 0) { sptemp = ""; thisValue = ""; }
                if (localeValueStr == null || localeValueStr.Length == 0) { sptemp = ""; localeValueStr = ""; }
                if (bAfter) newValue = thisValue + sptemp + localeValueStr;
                else newValue = localeValueStr + sptemp + thisValue;
                // Every id in the union is written, so ids found only in the argument are added to
                // this instance.
                this[localeId] = newValue;
            }
        }
        /// <summary>
        /// 合并前后缀，将当前语言下值与传入的字符串进行合并。
        /// </summary>
        /// <param name="sValue">要合并传入的字符串</param>
        /// <param name="sp">分隔符</param>
        /// <param name="bAfter">true:追加/false:前插</param>
        public void Merger(string sValue, string sp = "", bool bAfter = true)
        {
            // A null text stored for the current culture is treated as "".
            string oldValue = this[CultureInfo.CurrentCulture.LCID] == null ? "" : this[CultureInfo.CurrentCulture.LCID];
            // As in the other overload, the separator is used only when both parts are non-empty:
            // "Name", "(1)" and " " give "Name (1)".
            if (oldValue.Length == 0 || sValue.Length == 0) sp = "";
            if (bAfter) oldValue = oldValue + sp + sValue;
            else oldValue = sValue + sp + oldValue;
            // Only the current culture's pair is written; other languages are untouched.
            this[CultureInfo.CurrentCulture.LCID] = oldValue;
        }
        #endregion

        #region 迭代

        /// <summary>
        /// 获取循环字典集合的迭代器
        /// </summary>
        /// <returns></returns>
        public virtual IEnumerator<KeyValuePair<int, string>> GetEnumerator()
        {
            // Creates an empty list so enumeration never sees null; changing pairs during a
            // foreach makes the List enumerator throw.
            if (items == null)
            {
                items = new List<KeyValuePair<int, string>>();
            }
            return items.GetEnumerator();
        }

        /// <summary>
        /// 返回循环集合的迭代器
        /// </summary>
        /// <returns></returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
        #endregion

        #region Object.Equals / HashCode
        /// <summary>
        /// 重载 LocaleValue.Equals
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Each side's pairs are checked against the other side's indexer, which gives "" for a
            // missing id, so {2052:"a",1033:""} equals {2052:"a"}.
            if (obj is LocaleValue)
            {
                LocaleValue lv = (LocaleValue)obj;
                foreach (KeyValuePair<int, string> kv in this)
                {
                    // The indexer returns null only for a pair stored with a null text, so null
                    // matches only null.
                    if (kv.Value == null && lv[kv.Key] != null)
                    {
                        return false;
                    }
                    if (kv.Value != null && !kv.Value.Equals(lv[kv.Key]))
                    {
                        return false;
                    }
                }
                foreach (KeyValuePair<int, string> kv in lv)
                {
                    if (kv.Value == null && this[kv.Key] != null)
                    {
                        return false;
                    }
                    if (kv.Value != null && !kv.Value.Equals(this[kv.Key]))
                    {
                        return false;
                    }
                }
                // Also compares the lengths of the two current-culture texts, which include the
                // 2052 fallback.
                if(lv.ToString().Length !=this.ToString().Length)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            // XOR does not depend on order, so the same pairs in a different order give the same
            // hash.
            int result = int.MinValue;
            foreach (KeyValuePair<int, string> kv in this)
            {
                result = result ^ kv.Key ^ (kv.Value == null ? 0 : kv.Value.GetHashCode());
            }
            return result;
        }
        #endregion
        #region ParseFromString 方法
        /// <summary>
        /// 将指定的字符串解析，并设置到该值中
        /// </summary>
        /// <param name="source">字符串</param>
        /// <param name="culture">对应的本地化信息</param>
        public void ParseFromString(string source, CultureInfo culture)
        {
            // Null or empty input leaves the existing pairs unchanged.
            if (string.IsNullOrEmpty(source))
            {
                return;
            }
            if (culture == null)
            {
                culture = CultureInfo.CurrentCulture;
            }
            // currentId -1 means no id has been read. state 0 reads text, 1 has just seen a slash,
            // 2 reads an id.
            int currentId = -1;
            int state = 0;
            List<char> currentChars = new List<char>();
            // Parsing writes into this instance, so parsed ids overwrite matching pairs and other
            // pairs are kept.
            LocaleValue result = this;
            foreach (char c in source)
            {
                if (c == '/')
                {
                    switch (state)
                    {
                        // A first slash may open an id or start an escaped slash.
                        case 0:
                            state = 1;
                            break;
                        case 1:
                            // Two slashes in a row stand for one literal slash in the text, so
                            // "a//b" gives "a/b".
                            currentChars.Add('/');
                            state = 0;
                            break;
                        case 2:
                            // The closing slash of an id; "/2052/abc" sets currentId 2052 and then
                            // reads "abc" as its text.
                            if (currentChars.Count > 0)
                            {
                                //处理ID
                                string strId = new string(currentChars.ToArray());
                                int id;
                                // A non-numeric id leaves currentId at -1, so "/x/abc" stores
                                // "abc" under the culture's LCID.
                                if (int.TryParse(strId, out id))
                                {
                                    currentId = id;
                                }
                            }
                            currentChars = new List<char>();
                            state = 0;
                            break;
                    }
                    continue;
                }
                switch (state)
                {
                    case 1:
                        // A slash followed by another character closes the previous text before a
                        // new id starts.
                        EndParse(culture, currentId, currentChars, result);
                        currentChars = new List<char>();
                        currentChars.Add(c);
                        currentId = -1;
                        state = 2;
                        break;
                    default:
                        currentChars.Add(c);
                        break;
                }
            }
            // Stores the last text; input without slashes such as "abc" goes to culture.LCID, and
            // "/2052" alone stores "2052" there because no closing slash set the id.
            EndParse(culture, currentId, currentChars, result);
        }

        /// <summary>
        /// With no id, only a non-empty text is stored under the culture's LCID; with an id, even
        /// "" is stored, so "/2052/" sets 2052 to "".
        /// </summary>
        private static void EndParse(CultureInfo culture, int currentId, List<char> currentChars, LocaleValue result)
        {
            string currentValue = new string(currentChars.ToArray());
            if (currentId < 0)
            {
                if (currentChars.Count > 0)
                {
                    result[culture.LCID] = currentValue;
                }
            }
            else
            {
                result[currentId] = currentValue;
            }
        }

        /// <summary>
        /// 将一个特殊格式的字符串为MultilingualString，字符串格式超考LocaleValue.ToString()
        /// </summary>
        /// <param name="source"></param>
        /// <param name="culture">指定文化</param>
        /// <returns></returns>
        public static LocaleValue Parse(string source, CultureInfo culture = null)
        {
            if (string.IsNullOrEmpty(source))
            {
                // Empty input gives an instance with no pairs.
                return new LocaleValue();
            }
            LocaleValue mlValue = new LocaleValue();
            mlValue.ParseFromString(source, culture);
            return mlValue;
        }
        #endregion

        #region IList<KeyValuePair<int,string>> 成员

        /// <summary>
        /// Index-based access and pair searches throw NotSupportedException; pairs are reached only
        /// through the locale-id indexer or enumeration.
        /// </summary>
        public int IndexOf(KeyValuePair<int, string> item)
        {
            throw new NotSupportedException();
        }

        public void Insert(int index, KeyValuePair<int, string> item)
        {
            throw new NotSupportedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        KeyValuePair<int, string> IList<KeyValuePair<int, string>>.this[int index]
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }
        #endregion

        #region ICollection<KeyValuePair<int,string>> 成员

        /// <summary>
        /// Appends without looking for an existing pair with the same key, unlike SetByLocaleId;
        /// Clone uses this to copy pairs as they are.
        /// </summary>
        public virtual void Add(KeyValuePair<int, string> item)
        {
            if (items == null)
            {
                items = new List<KeyValuePair<int, string>>(langCapacity);
            }
            items.Add(item);
        }

        /// <summary>
        /// Empties the list but keeps the list object.
        /// </summary>
        public virtual void Clear()
        {
            if (items != null)
            {
                items.Clear();
            }
        }

        public bool Contains(KeyValuePair<int, string> item)
        {
            throw new NotSupportedException();
        }

        public void CopyTo(KeyValuePair<int, string>[] array, int arrayIndex)
        {
            // A HashSet drops identical pairs, and its enumeration order need not match the stored
            // order.
            HashSet<KeyValuePair<int, string>> hashValue = new HashSet<KeyValuePair<int, string>>();
            foreach (var tempKey in this) hashValue.Add(tempKey);
            // A null array or negative index returns without copying; copying stops silently at
            // the end of the array.
            if (array == null || arrayIndex < 0) return;
            int index = arrayIndex;
            foreach (var tempKey in hashValue)
            {
                if (index >= array.Length) break;
                array[index++] = tempKey;
            }
        }

        /// <summary>
        /// Counts pairs, including those whose text is null or blank.
        /// </summary>
        public virtual int Count
        {
            get
            {
                if (items == null)
                {
                    return 0;
                }
                return items.Count;
            }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(KeyValuePair<int, string> item)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IComparable 成员

        /// <summary>
        /// 比较函数
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int CompareTo(object obj)
        {
            // Culture-sensitive comparison of the current-culture texts; obj may be of any type
            // because only its ToString is used.
            return this.ToString().CompareTo(obj.ToString());
        }

        #endregion

        #region ICloneable 成员
        /// <summary>
        /// 克隆函数
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // The copy gets its own list, and strings cannot change, so later writes to either
            // instance do not affect the other.
            LocaleValue newValue = new LocaleValue();
            foreach (KeyValuePair<int, string> temp in this)
            {
                newValue.Add(new KeyValuePair<int, string>(temp.Key, temp.Value));
            }

            return newValue;
        }
        #endregion

    }

    /// <summary>
    /// 用于转换关系属性的TypeConvert类
    /// </summary>
    internal sealed class LocaleValueConverter : TypeConverter
    {
        /// <summary>
        /// 从什么类型
        /// </summary>
        /// <param name="context"></param>
        /// <param name="sourceType"></param>
        /// <returns></returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // int is reported as convertible, but ConvertFrom handles only null and strings and
            // passes an int on to the base converter.
            if (sourceType == typeof(String))
            {
                return true;
            }
            else if (sourceType == typeof(int))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// 是从哪种类型转换过来
        /// </summary>
        /// <param name="context"></param>
        /// <param name="culture"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value == null)
            {
                // A null value gives an instance with no pairs.
                return new LocaleValue();
            }
            string stringValue = value as string;
            if (stringValue != null)
            {
                if (context != null)
                {
                    if (context.PropertyDescriptor != null)
                    {
                        if (context.Instance != null)
                        {
                            // When the text is for a property of an existing object, that
                            // property's LocaleValue is updated in place and returned, keeping its
                            // other languages.
                            LocaleValue mlv = context.PropertyDescriptor.GetValue(context.Instance) as LocaleValue;
                            if (mlv != null)
                            {
                                // Without a culture, the text replaces only the current-culture
                                // pair and slashes are kept literally; with a culture, it is
                                // parsed and merged.
                                if(culture==null)
                                {
                                    mlv[CultureInfo.CurrentCulture.LCID]= stringValue;
                                }
                                else
                                {
                                    mlv.ParseFromString(stringValue, culture);
                                }
                                return mlv;
                            }
                        }
                    }
                }

                // No reachable existing value, so a new instance is parsed from the text.
                return LocaleValue.Parse(stringValue, culture);
            }
            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// 转换成什么目标类型
        /// </summary>
        /// <param name="context"></param>
        /// <param name="destinationType"></param>
        /// <returns></returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(String))//string
            {
                return true;
            }
            else if (destinationType == typeof(int))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// 转换成什么格式
        /// </summary>
        /// <param name="context"></param>
        /// <param name="culture"></param>
        /// <param name="value"></param>
        /// <param name="destinationType"></param>
        /// <returns></returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType != null && value is LocaleValue)
            {
                LocaleValue value2 = (LocaleValue)value;
                if (destinationType == typeof(String))
                {
                    // ToString(culture) does an exact lookup with no 2052 fallback; a null culture
                    // means the current culture.
                    return value2.ToString(culture);
                }
                if (destinationType == typeof(int))
                {
                    // int.Parse throws FormatException on an empty or non-numeric text, unlike
                    // GetInt, which gives 0.
                    return int.Parse(value2.ToString(culture));
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
