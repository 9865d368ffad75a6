/*
 * Declares culture-aware string helpers for comparison, searching, prefix and suffix tests,
 * sorting, case conversion and formatting. It also declares factories for Hashtable and SortedList
 * with selectable case sensitivity. Most methods come as overload ladders, each step adding one
 * argument such as a CompareOptions flag set, a start index, a count or a caseInsensitive switch.
 * The culture applied and the defaults used by the shorter overloads belong to the implementing
 * class.
 */
using System.Globalization;
using System.Collections;

namespace Kingdee.BOS.Globalization
{
    /// <summary>
    /// 字符串基于语言文化设置的工具接口
    /// </summary>
    public interface IStringCultureUtil
    {
        /// <summary>
        /// The Compare overloads have the same parameter lists as
        /// System.Globalization.CompareInfo.Compare, so each result is an int comparison value of
        /// that shape.
        /// </summary>
        int Compare(string str1, string str2);
        int Compare(string str1, string str2, CompareOptions options);
        /// <summary>
        /// Offsets pick the start of the compared text in each string, which allows comparing tails
        /// without building substrings.
        /// </summary>
        int Compare(string str1, int offset1, string str2, int offset2);
        int Compare(string str1, int offset1, string str2, int offset2, CompareOptions options);
        /// <summary>
        /// Under CompareInfo's meaning of these arguments, offset 2 and length 3 on "abcdef" select
        /// "cde".
        /// </summary>
        int Compare(string str1, int offset1, int length1, string str2, int offset2, int length2);
        int Compare(string str1, int offset1, int length1, string str2, int offset2, int length2, CompareOptions options);

        /// <summary>
        /// 创建并非Case Sensitive的HashTable
        /// </summary>
        /// <returns></returns>
        Hashtable CreateHashtable();
        /// <summary>
        /// caseInsensitive selects whether keys that differ only in letter case are treated as
        /// distinct.
        /// </summary>
        Hashtable CreateHashtable(bool caseInsensitive);
        /// <summary>
        /// copySource supplies the initial entries for the new table.
        /// </summary>
        Hashtable CreateHashtable(IDictionary copySource);
        Hashtable CreateHashtable(int initialCapacity);
        Hashtable CreateHashtable(IDictionary copySource, bool caseInsensitive);
        Hashtable CreateHashtable(int initialCapacity, bool caseInsensitive);
        /// <summary>
        /// If this value is passed on to a Hashtable constructor, loadFactor must lie between 0.1
        /// and 1.0.
        /// </summary>
        Hashtable CreateHashtable(IDictionary copySource, float loadFactor, bool caseInsensitive);
        Hashtable CreateHashtable(int initialCapacity, float loadFactor, bool caseInsensitive);

        /// <summary>
        /// These are SortedList counterparts of the Hashtable factories, without the loadFactor
        /// variants.
        /// </summary>
        SortedList CreateSortedList();
        SortedList CreateSortedList(bool caseInsensitive);
        SortedList CreateSortedList(IDictionary copySource);
        SortedList CreateSortedList(int initialCapacity);
        SortedList CreateSortedList(IDictionary copySource, bool caseInsensitive);
        SortedList CreateSortedList(int initialCapacity, bool caseInsensitive);

        /// <summary>
        /// 格式化字符串
        /// </summary>
        /// <param name="format"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        string Format(string format, params object[] args);

        /// <summary>
        /// The IndexOf overloads have the same twelve parameter lists as CompareInfo.IndexOf,
        /// covering char and string searches with optional startIndex, count and CompareOptions.
        /// </summary>
        int IndexOf(string source, char value);
        int IndexOf(string source, string value);
        int IndexOf(string source, char value, CompareOptions options);
        int IndexOf(string source, char value, int startIndex);
        int IndexOf(string source, string value, CompareOptions options);
        int IndexOf(string source, string value, int startIndex);
        int IndexOf(string source, char value, int startIndex, CompareOptions options);
        int IndexOf(string source, char value, int startIndex, int count);
        int IndexOf(string source, string value, int startIndex, CompareOptions options);
        int IndexOf(string source, string value, int startIndex, int count);
        int IndexOf(string source, char value, int startIndex, int count, CompareOptions options);
        int IndexOf(string source, string value, int startIndex, int count, CompareOptions options);

        /// <summary>
        /// CompareOptions is a flags enum, so options such as IgnoreCase | IgnoreWidth can be
        /// combined in one argument.
        /// </summary>
        bool IsPrefix(string source, string prefix);
        bool IsPrefix(string source, string prefix, CompareOptions options);
        bool IsSuffix(string source, string prefix);
        bool IsSuffix(string source, string prefix, CompareOptions options);

        /// <summary>
        /// The LastIndexOf overloads follow the same twelve signatures as IndexOf, with startIndex
        /// and count framing the backward search.
        /// </summary>
        int LastIndexOf(string source, char value);
        int LastIndexOf(string source, string value);
        int LastIndexOf(string source, char value, CompareOptions options);
        int LastIndexOf(string source, char value, int startIndex);
        int LastIndexOf(string source, string value, CompareOptions options);
        int LastIndexOf(string source, string value, int startIndex);
        int LastIndexOf(string source, char value, int startIndex, CompareOptions options);
        int LastIndexOf(string source, char value, int startIndex, int count);
        int LastIndexOf(string source, string value, int startIndex, CompareOptions options);
        int LastIndexOf(string source, string value, int startIndex, int count);
        int LastIndexOf(string source, char value, int startIndex, int count, CompareOptions options);
        int LastIndexOf(string source, string value, int startIndex, int count, CompareOptions options);

        /// <summary>
        /// 搜索
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        int Search(string[] stringArray, string value);
        /// <summary>
        /// Search and Sort take the same caseInsensitive switch and the same startIndex and length
        /// range parameters.
        /// </summary>
        int Search(string[] stringArray, string value, bool caseInsensitive);

        int Search(string[] stringArray, string value, int startIndex, int length);
        int Search(string[] stringArray, string value, int startIndex, int length, bool caseInsensitive);

        /// <summary>
        /// 排序
        /// </summary>
        /// <returns></returns>
        void Sort(string[] stringArray);
        /// <summary>
        /// Sort has no return value, so any reordering happens in the array passed in.
        /// </summary>
        void Sort(string[] stringArray, bool caseInsensitive);
        void Sort(string[] stringArray, int startIndex, int length);
        void Sort(string[] stringArray, int startIndex, int length, bool caseInsensitive);

        /// <summary>
        /// 转换大小写
        /// </summary>
        /// <returns></returns>
        string ToLower(string source);
        /// <summary>
        /// ToUpper and ToLower take only the source string, so the culture rules come entirely from
        /// the implementation.
        /// </summary>
        string ToUpper(string source);
    }
}
