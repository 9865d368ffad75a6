/*
 * Routes comparison, searching, sorting, casing, formatting and keyed-collection construction
 * through a single CultureInfo, in two helpers with the same members. InvariantCultureStringUtil
 * fixes that culture to CultureInfo.InvariantCulture. CurrentCultureStringUtil reads
 * CultureManager.CurrentCulture each time a member runs; otherwise the bodies match. Every
 * operation reaches the culture through the private CurrentCulture property, either directly,
 * through CurrentCompare (its CompareInfo), or through a comparer built from it by one of the
 * private comparer factories. Overloads without a caseInsensitive flag choose the case-insensitive
 * comparer, so the matching Sort and Search overloads agree on ordering.
 */
using System;
using System.Collections;
using System.Globalization;

namespace Kingdee.BOS.Globalization
{
	/// <summary>
	/// Because CurrentCulture here always returns the invariant culture, ordering, casing and
	/// formatting results do not change with any process or user culture setting.
	/// </summary>
	internal class InvariantCultureStringUtil : IStringCultureUtil
	{
		#region Public Method
		/// <summary>
		/// Culture-aware but case-sensitive, since no CompareOptions are passed. Unlike the
		/// collection and sort defaults below, "abc" and "ABC" do not compare as 0 here. Returns a
		/// negative, zero or positive value.
		/// </summary>
		public int Compare(string str1, string str2)
		{
			return this.CurrentCompare.Compare(str1, str2);
		}

		/// <summary>
		/// Ordering comparer for SortedList, Sort and Search. CaseInsensitiveComparer compares
		/// strings ignoring case under the culture's rules, so "Apple" and "APPLE" give 0; Comparer
		/// compares culture-sensitively with case kept. A new comparer is built on every call and
		/// holds the culture read at that moment.
		/// </summary>
		private IComparer CreateComparer(bool caseInsensitive)
		{
			if(caseInsensitive)
			{
				return new CaseInsensitiveComparer(this.CurrentCulture);
			}
			else
			{
				return new Comparer(this.CurrentCulture);
			}
		}

		/// <summary>
		/// Same as CreateEditComparer(true). StringComparer supplies both equality and a matching
		/// hash code, so keys differing only in case hash alike and are treated as one key.
		/// </summary>
		private IEqualityComparer CreateInsensitiveEditComparer()
		{
			return StringComparer.Create(this.CurrentCulture, true);
		}

		/// <summary>
		/// Equality counterpart of CreateComparer, used by the Hashtable factories; the flag maps
		/// straight to StringComparer.Create's ignoreCase argument.
		/// </summary>
		private IEqualityComparer CreateEditComparer(bool caseInsensitive)
		{
			if(caseInsensitive)
			{
				return StringComparer.Create(this.CurrentCulture, true);
			}
			else
			{
				return StringComparer.Create(this.CurrentCulture, false);
			}
		}

		/// <summary>
		/// Overloads without the flag default to case-insensitive keys. After table["Name"] = 1,
		/// table["NAME"] reads 1, and Add("NAME", 2) throws ArgumentException because the key
		/// already exists.
		/// </summary>
		public Hashtable CreateHashtable()
		{
			return new Hashtable(this.CreateInsensitiveEditComparer());
		}

		public Hashtable CreateHashtable(bool caseInsensitive)
		{
			return new Hashtable(this.CreateEditComparer(caseInsensitive));
		}

		/// <summary>
		/// Entries are copied into a new table, so later changes to copySource are not seen. The
		/// copy adds each entry in turn, so a source holding both "id" and "ID" makes this
		/// case-insensitive overload throw ArgumentException for the duplicate key.
		/// </summary>
		public Hashtable CreateHashtable(IDictionary copySource)
		{
			return new Hashtable(copySource, this.CreateInsensitiveEditComparer());
		}

		/// <summary>
		/// initialCapacity is only a sizing hint; a negative value throws
		/// ArgumentOutOfRangeException from the Hashtable constructor.
		/// </summary>
		public Hashtable CreateHashtable(int initialCapacity)
		{
			return new Hashtable(initialCapacity, CreateInsensitiveEditComparer());
		}

		public Hashtable CreateHashtable(IDictionary copySource, bool caseInsensitive)
		{
			return new Hashtable(copySource, this.CreateEditComparer(caseInsensitive));
		}

		public Hashtable CreateHashtable(int initialCapacity, bool caseInsensitive)
		{
			return new Hashtable(initialCapacity, CreateEditComparer(caseInsensitive));
		}

		/// <summary>
		/// loadFactor must lie between 0.1 and 1.0 inclusive, or the Hashtable constructor throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public Hashtable CreateHashtable(IDictionary copySource, float loadFactor, bool caseInsensitive)
		{
			return new Hashtable(copySource, loadFactor, this.CreateEditComparer(caseInsensitive));
		}

		public Hashtable CreateHashtable(int initialCapacity, float loadFactor, bool caseInsensitive)
		{
			return new Hashtable(initialCapacity, loadFactor, this.CreateEditComparer(caseInsensitive));
		}

		/// <summary>
		/// Same as CreateComparer(true); backs every SortedList, Search and Sort overload that has
		/// no caseInsensitive flag.
		/// </summary>
		private IComparer CreateInsensitiveComparer()
		{
			return new CaseInsensitiveComparer(this.CurrentCulture);
		}

		/// <summary>
		/// SortedList keeps keys ordered by this comparer, so with the default "b" and "B" count as
		/// the same key and the keys stay in alphabetical order ignoring case.
		/// </summary>
		public SortedList CreateSortedList()
		{
			return new SortedList(this.CreateInsensitiveComparer());
		}

		public SortedList CreateSortedList(bool caseInsensitive)
		{
			return new SortedList(this.CreateComparer(caseInsensitive));
		}

		/// <summary>
		/// The source keys are re-sorted with the case-insensitive comparer, whatever order or
		/// comparer copySource itself used.
		/// </summary>
		public SortedList CreateSortedList(IDictionary copySource)
		{
			return new SortedList(copySource, this.CreateInsensitiveComparer());
		}

		/// <summary>
		/// SortedList takes the comparer first and the capacity second, the reverse of the
		/// Hashtable overloads above.
		/// </summary>
		public SortedList CreateSortedList(int initialCapacity)
		{
			return new SortedList(CreateInsensitiveComparer(), initialCapacity);
		}

		public SortedList CreateSortedList(IDictionary copySource, bool caseInsensitive)
		{
			return new SortedList(copySource, this.CreateComparer(caseInsensitive));
		}

		public SortedList CreateSortedList(int initialCapacity, bool caseInsensitive)
		{
			return new SortedList(this.CreateComparer(caseInsensitive), initialCapacity);
		}

		/// <summary>
		/// Numbers and dates in args are rendered with the culture's conventions. Under the
		/// invariant culture, Format("{0:N1}", 1234.5) gives "1,234.5" regardless of machine
		/// settings.
		/// </summary>
		public string Format(string format, params object[] args)
		{
			return string.Format(this.CurrentCulture, format, args);
		}

		/// <summary>
		/// CompareInfo.IndexOf with no options does a culture-sensitive, case-sensitive search and
		/// returns -1 when value is absent.
		/// </summary>
		public int IndexOf(string source, char value)
		{
			return this.CurrentCompare.IndexOf(source, value);
		}

		public bool IsPrefix(string source, string prefix)
		{
			return this.CurrentCompare.IsPrefix(source, prefix);
		}

		/// <summary>
		/// The parameter named prefix is the ending being tested: IsSuffix("report.txt", ".txt") is
		/// true.
		/// </summary>
		public bool IsSuffix(string source, string prefix)
		{
			return this.CurrentCompare.IsSuffix(source, prefix);
		}

		public int LastIndexOf(string source, char value)
		{
			return this.CurrentCompare.LastIndexOf(source, value);
		}

		/// <summary>
		/// Binary search is only correct if stringArray was sorted with the same comparer, which
		/// the matching Sort overload provides. A miss returns the bitwise complement of the
		/// insertion point: searching ["a", "c"] for "b" returns ~1, that is -2.
		/// </summary>
		public int Search(string[] stringArray, string value)
		{
			return Array.BinarySearch(stringArray, value, this.CreateInsensitiveComparer());
		}

		public int Search(string[] stringArray, string value, bool caseInsensitive)
		{
			return Array.BinarySearch(stringArray, value, this.CreateComparer(caseInsensitive));
		}

		/// <summary>
		/// startIndex and length bound the searched range. The range must lie inside the array, or
		/// Array.BinarySearch throws.
		/// </summary>
		public int Search(string[] stringArray, string value, int startIndex, int length)
		{
			return Array.BinarySearch(stringArray, startIndex, length, value, this.CreateInsensitiveComparer());
		}

		public int Search(string[] stringArray, string value, int startIndex, int length, bool caseInsensitive)
		{
			return Array.BinarySearch(stringArray, startIndex, length, value, this.CreateComparer(caseInsensitive));
		}

		/// <summary>
		/// Sorts in place with the case-insensitive comparer. Array.Sort is not stable, so strings
		/// equal under this comparer, such as "x" and "X", may end up in either order.
		/// </summary>
		public void Sort(string[] stringArray)
		{
			Array.Sort(stringArray, this.CreateInsensitiveComparer());
		}

		public void Sort(string[] stringArray, bool caseInsensitive)
		{
			Array.Sort(stringArray, this.CreateComparer(caseInsensitive));
		}

		/// <summary>
		/// Only the length elements from startIndex are reordered; the rest of the array is left as
		/// it was.
		/// </summary>
		public void Sort(string[] stringArray, int startIndex, int length)
		{
			Array.Sort(stringArray, startIndex, length, this.CreateInsensitiveComparer());
		}

		public void Sort(string[] stringArray, int startIndex, int length, bool caseInsensitive)
		{
			Array.Sort(stringArray, startIndex, length, this.CreateComparer(caseInsensitive));
		}

		/// <summary>
		/// Casing follows the culture's rules. A null source throws NullReferenceException because
		/// the call is made on the string instance.
		/// </summary>
		public string ToLower(string source)
		{
			return source.ToLower(this.CurrentCulture);
		}

		public string ToUpper(string source)
		{
			return source.ToUpper(this.CurrentCulture);
		}
		#endregion

		#region IStringCultureUtil ≥…‘±
		/// <summary>
		/// The members below are explicit interface implementations, reachable only through an
		/// IStringCultureUtil reference. Each passes its arguments unchanged to the matching
		/// CompareInfo overload.
		/// </summary>
		int IStringCultureUtil.Compare(string str1, string str2, CompareOptions options)
		{
			return this.CurrentCompare.Compare(str1, str2, options);
		}

		/// <summary>
		/// Compares str1 from offset1 to its end with str2 from offset2 to its end; an offset past
		/// the string's length throws ArgumentOutOfRangeException.
		/// </summary>
		int IStringCultureUtil.Compare(string str1, int offset1, string str2, int offset2)
		{
			return this.CurrentCompare.Compare(str1, offset1, str2, offset2);
		}

		int IStringCultureUtil.Compare(string str1, int offset1, string str2, int offset2, CompareOptions options)
		{
			return this.CurrentCompare.Compare(str1, offset1, str2, offset2, options);
		}

		/// <summary>
		/// The length forms compare exactly length1 and length2 characters, so Compare("xabc", 1,
		/// 3, "abc", 0, 3) returns 0.
		/// </summary>
		int IStringCultureUtil.Compare(string str1, int offset1, int length1, string str2, int offset2, int length2)
		{
			return this.CurrentCompare.Compare(str1, offset1, length1, str2, offset2, length2);
		}

		int IStringCultureUtil.Compare(string str1, int offset1, int length1, string str2, int offset2, int length2, CompareOptions options)
		{
			return this.CurrentCompare.Compare(str1, offset1, length1, str2, offset2, length2, options);
		}

		int IStringCultureUtil.IndexOf(string source, string value)
		{
			return this.CurrentCompare.IndexOf(source, value);
		}

		/// <summary>
		/// Passing CompareOptions.IgnoreCase here gives the case-insensitive matching that the
		/// public two-argument IndexOf does not.
		/// </summary>
		int IStringCultureUtil.IndexOf(string source, char value, CompareOptions options)
		{
			return this.CurrentCompare.IndexOf(source, value, options);
		}

		int IStringCultureUtil.IndexOf(string source, char value, int startIndex)
		{
			return this.CurrentCompare.IndexOf(source, value, startIndex);
		}

		int IStringCultureUtil.IndexOf(string source, string value, CompareOptions options)
		{
			return this.CurrentCompare.IndexOf(source, value, options);
		}

		int IStringCultureUtil.IndexOf(string source, string value, int startIndex)
		{
			return this.CurrentCompare.IndexOf(source, value, startIndex);
		}

		int IStringCultureUtil.IndexOf(string source, char value, int startIndex, CompareOptions options)
		{
			return this.CurrentCompare.IndexOf(source, value, startIndex, options);
		}

		/// <summary>
		/// count limits the scan to count characters starting at startIndex. startIndex + count
		/// beyond the string length throws ArgumentOutOfRangeException.
		/// </summary>
		int IStringCultureUtil.IndexOf(string source, char value, int startIndex, int count)
		{
			return this.CurrentCompare.IndexOf(source, value, startIndex, count);
		}

		int IStringCultureUtil.IndexOf(string source, string value, int startIndex, CompareOptions options)
		{
			return this.CurrentCompare.IndexOf(source, value, startIndex, options);
		}

		int IStringCultureUtil.IndexOf(string source, string value, int startIndex, int count)
		{
			return this.CurrentCompare.IndexOf(source, value, startIndex, count);
		}

		int IStringCultureUtil.IndexOf(string source, char value, int startIndex, int count, CompareOptions options)
		{
			return this.CurrentCompare.IndexOf(source, value, startIndex, count, options);
		}

		int IStringCultureUtil.IndexOf(string source, string value, int startIndex, int count, CompareOptions options)
		{
			return this.CurrentCompare.IndexOf(source, value, startIndex, count, options);
		}

		bool IStringCultureUtil.IsPrefix(string source, string prefix, CompareOptions options)
		{
			return this.CurrentCompare.IsPrefix(source, prefix, options);
		}

		bool IStringCultureUtil.IsSuffix(string source, string prefix, CompareOptions options)
		{
			return this.CurrentCompare.IsSuffix(source, prefix, options);
		}

		int IStringCultureUtil.LastIndexOf(string source, string value)
		{
			return this.CurrentCompare.LastIndexOf(source, value);
		}

		int IStringCultureUtil.LastIndexOf(string source, char value, CompareOptions options)
		{
			return this.CurrentCompare.LastIndexOf(source, value, options);
		}

		/// <summary>
		/// For LastIndexOf, startIndex is where the backward search begins, so the scan runs from
		/// startIndex toward 0, or over count characters ending at startIndex in the count forms.
		/// </summary>
		int IStringCultureUtil.LastIndexOf(string source, char value, int startIndex)
		{
			return this.CurrentCompare.LastIndexOf(source, value, startIndex);
		}

		int IStringCultureUtil.LastIndexOf(string source, string value, CompareOptions options)
		{
			return this.CurrentCompare.LastIndexOf(source, value, options);
		}

		int IStringCultureUtil.LastIndexOf(string source, string value, int startIndex)
		{
			return this.CurrentCompare.LastIndexOf(source, value, startIndex);
		}

		int IStringCultureUtil.LastIndexOf(string source, char value, int startIndex, CompareOptions options)
		{
			return this.CurrentCompare.LastIndexOf(source, value, startIndex, options);
		}

		int IStringCultureUtil.LastIndexOf(string source, char value, int startIndex, int count)
		{
			return this.CurrentCompare.LastIndexOf(source, value, startIndex, count);
		}

		int IStringCultureUtil.LastIndexOf(string source, string value, int startIndex, CompareOptions options)
		{
			return this.CurrentCompare.LastIndexOf(source, value, startIndex, options);
		}

		int IStringCultureUtil.LastIndexOf(string source, string value, int startIndex, int count)
		{
			return this.CurrentCompare.LastIndexOf(source, value, startIndex, count);
		}

		int IStringCultureUtil.LastIndexOf(string source, char value, int startIndex, int count, CompareOptions options)
		{
			return this.CurrentCompare.LastIndexOf(source, value, startIndex, count, options);
		}

		int IStringCultureUtil.LastIndexOf(string source, string value, int startIndex, int count, CompareOptions options)
		{
			return this.CurrentCompare.LastIndexOf(source, value, startIndex, count, options);
		}
		#endregion

		#region Private Method
		/// <summary>
		/// Re-read on every use rather than stored, so each call works with CurrentCulture as it is
		/// at that moment.
		/// </summary>
		private CompareInfo CurrentCompare
		{
			get { return this.CurrentCulture.CompareInfo; }
		}

		/// <summary>
		/// The single point that fixes this class's culture; all formatting, casing, comparison and
		/// collection factories go through it.
		/// </summary>
		private CultureInfo CurrentCulture
		{
			get { return CultureInfo.InvariantCulture; }
		}
		#endregion
	}

	/// <summary>
	/// Offers the same operations as InvariantCultureStringUtil, but each follows whatever culture
	/// CultureManager.CurrentCulture returns at the time of the call. Ordering, casing and number
	/// formatting can therefore change when that culture changes.
	/// </summary>
	internal class CurrentCultureStringUtil : IStringCultureUtil
	{
		#region Public Method
		public int Compare(string str1, string str2)
		{
			return this.CurrentCompare.Compare(str1, str2);
		}

		/// <summary>
		/// The culture is read when the comparer is built. A SortedList created here keeps ordering
		/// by that culture even if CultureManager.CurrentCulture later changes, and keys already
		/// stored keep their old order.
		/// </summary>
		private IComparer CreateComparer(bool caseInsensitive)
		{
			if(caseInsensitive)
			{
				return new CaseInsensitiveComparer(this.CurrentCulture);
			}
			else
			{
				return new Comparer(this.CurrentCulture);
			}
		}

		/// <summary>
		/// Hashtables likewise keep the equality comparer, and so the culture, that was current
		/// when they were created.
		/// </summary>
		private IEqualityComparer CreateInsensitiveEditComparer()
		{
			return StringComparer.Create(this.CurrentCulture, true);
		}

		private IEqualityComparer CreateEditComparer(bool caseInsensitive)
		{
			if(caseInsensitive)
			{
				return StringComparer.Create(this.CurrentCulture, true);
			}
			else
			{
				return StringComparer.Create(this.CurrentCulture, false);
			}
		}

		public Hashtable CreateHashtable()
		{
			return new Hashtable(this.CreateInsensitiveEditComparer());
		}

		public Hashtable CreateHashtable(bool caseInsensitive)
		{
			return new Hashtable(this.CreateEditComparer(caseInsensitive));
		}

		public Hashtable CreateHashtable(IDictionary copySource)
		{
			return new Hashtable(copySource, this.CreateInsensitiveEditComparer());
		}

		public Hashtable CreateHashtable(int initialCapacity)
		{
			return new Hashtable(initialCapacity, CreateInsensitiveEditComparer());
		}

		public Hashtable CreateHashtable(IDictionary copySource, bool caseInsensitive)
		{
			return new Hashtable(copySource, this.CreateEditComparer(caseInsensitive));
		}

		public Hashtable CreateHashtable(int initialCapacity, bool caseInsensitive)
		{
			return new Hashtable(initialCapacity, CreateEditComparer(caseInsensitive));
		}

		public Hashtable CreateHashtable(IDictionary copySource, float loadFactor, bool caseInsensitive)
		{
			return new Hashtable(copySource, loadFactor, this.CreateEditComparer(caseInsensitive));
		}

		public Hashtable CreateHashtable(int initialCapacity, float loadFactor, bool caseInsensitive)
		{
			return new Hashtable(initialCapacity, loadFactor, this.CreateEditComparer(caseInsensitive));
		}

		private IComparer CreateInsensitiveComparer()
		{
			return new CaseInsensitiveComparer(this.CurrentCulture);
		}

		public SortedList CreateSortedList()
		{
			return new SortedList(this.CreateInsensitiveComparer());
		}

		public SortedList CreateSortedList(bool caseInsensitive)
		{
			return new SortedList(this.CreateComparer(caseInsensitive));
		}

		public SortedList CreateSortedList(IDictionary copySource)
		{
			return new SortedList(copySource, this.CreateInsensitiveComparer());
		}

		public SortedList CreateSortedList(int initialCapacity)
		{
			return new SortedList(CreateInsensitiveComparer(), initialCapacity);
		}

		public SortedList CreateSortedList(IDictionary copySource, bool caseInsensitive)
		{
			return new SortedList(copySource, this.CreateComparer(caseInsensitive));
		}

		public SortedList CreateSortedList(int initialCapacity, bool caseInsensitive)
		{
			return new SortedList(this.CreateComparer(caseInsensitive), initialCapacity);
		}

		/// <summary>
		/// Output follows the culture: under a culture with a comma decimal separator, such as
		/// German, "{0:N1}" of 1234.5 yields "1.234,5" rather than "1,234.5".
		/// </summary>
		public string Format(string format, params object[] args)
		{
			return string.Format(this.CurrentCulture, format, args);
		}

		public int IndexOf(string source, char value)
		{
			return this.CurrentCompare.IndexOf(source, value);
		}

		public bool IsPrefix(string source, string prefix)
		{
			return this.CurrentCompare.IsPrefix(source, prefix);
		}

		public bool IsSuffix(string source, string prefix)
		{
			return this.CurrentCompare.IsSuffix(source, prefix);
		}

		public int LastIndexOf(string source, char value)
		{
			return this.CurrentCompare.LastIndexOf(source, value);
		}

		/// <summary>
		/// Sort and Search each read the culture anew. If it changes between sorting an array and
		/// searching it, the two comparers can disagree and the binary search may miss elements
		/// that are present.
		/// </summary>
		public int Search(string[] stringArray, string value)
		{
			return Array.BinarySearch(stringArray, value, this.CreateInsensitiveComparer());
		}

		public int Search(string[] stringArray, string value, bool caseInsensitive)
		{
			return Array.BinarySearch(stringArray, value, this.CreateComparer(caseInsensitive));
		}

		public int Search(string[] stringArray, string value, int startIndex, int length)
		{
			return Array.BinarySearch(stringArray, startIndex, length, value, this.CreateInsensitiveComparer());
		}

		public int Search(string[] stringArray, string value, int startIndex, int length, bool caseInsensitive)
		{
			return Array.BinarySearch(stringArray, startIndex, length, value, this.CreateComparer(caseInsensitive));
		}

		public void Sort(string[] stringArray)
		{
			Array.Sort(stringArray, this.CreateInsensitiveComparer());
		}

		public void Sort(string[] stringArray, bool caseInsensitive)
		{
			Array.Sort(stringArray, this.CreateComparer(caseInsensitive));
		}

		public void Sort(string[] stringArray, int startIndex, int length)
		{
			Array.Sort(stringArray, startIndex, length, this.CreateInsensitiveComparer());
		}

		public void Sort(string[] stringArray, int startIndex, int length, bool caseInsensitive)
		{
			Array.Sort(stringArray, startIndex, length, this.CreateComparer(caseInsensitive));
		}

		public string ToLower(string source)
		{
			return source.ToLower(this.CurrentCulture);
		}

		public string ToUpper(string source)
		{
			return source.ToUpper(this.CurrentCulture);
		}
		#endregion

		#region IStringCultureUtil ≥…‘±
		/// <summary>
		/// These explicit implementations forward unchanged to the CompareInfo of the culture
		/// current at the call.
		/// </summary>
		int IStringCultureUtil.Compare(string str1, string str2, CompareOptions options)
		{
			return this.CurrentCompare.Compare(str1, str2, options);
		}

		int IStringCultureUtil.Compare(string str1, int offset1, string str2, int offset2)
		{
			return this.CurrentCompare.Compare(str1, offset1, str2, offset2);
		}

		int IStringCultureUtil.Compare(string str1, int offset1, string str2, int offset2, CompareOptions options)
		{
			return this.CurrentCompare.Compare(str1, offset1, str2, offset2, options);
		}

		int IStringCultureUtil.Compare(string str1, int offset1, int length1, string str2, int offset2, int length2)
		{
			return this.CurrentCompare.Compare(str1, offset1, length1, str2, offset2, length2);
		}

		int IStringCultureUtil.Compare(string str1, int offset1, int length1, string str2, int offset2, int length2, CompareOptions options)
		{
			return this.CurrentCompare.Compare(str1, offset1, length1, str2, offset2, length2, options);
		}

		int IStringCultureUtil.IndexOf(string source, string value)
		{
			return this.CurrentCompare.IndexOf(source, value);
		}

		int IStringCultureUtil.IndexOf(string source, char value, CompareOptions options)
		{
			return this.CurrentCompare.IndexOf(source, value, options);
		}

		int IStringCultureUtil.IndexOf(string source, char value, int startIndex)
		{
			return this.CurrentCompare.IndexOf(source, value, startIndex);
		}

		int IStringCultureUtil.IndexOf(string source, string value, CompareOptions options)
		{
			return this.CurrentCompare.IndexOf(source, value, options);
		}

		int IStringCultureUtil.IndexOf(string source, string value, int startIndex)
		{
			return this.CurrentCompare.IndexOf(source, value, startIndex);
		}

		int IStringCultureUtil.IndexOf(string source, char value, int startIndex, CompareOptions options)
		{
			return this.CurrentCompare.IndexOf(source, value, startIndex, options);
		}

		int IStringCultureUtil.IndexOf(string source, char value, int startIndex, int count)
		{
			return this.CurrentCompare.IndexOf(source, value, startIndex, count);
		}

		int IStringCultureUtil.IndexOf(string source, string value, int startIndex, CompareOptions options)
		{
			return this.CurrentCompare.IndexOf(source, value, startIndex, options);
		}

		int IStringCultureUtil.IndexOf(string source, string value, int startIndex, int count)
		{
			return this.CurrentCompare.IndexOf(source, value, startIndex, count);
		}

		int IStringCultureUtil.IndexOf(string source, char value, int startIndex, int count, CompareOptions options)
		{
			return this.CurrentCompare.IndexOf(source, value, startIndex, count, options);
		}

		int IStringCultureUtil.IndexOf(string source, string value, int startIndex, int count, CompareOptions options)
		{
			return this.CurrentCompare.IndexOf(source, value, startIndex, count, options);
		}

		bool IStringCultureUtil.IsPrefix(string source, string prefix, CompareOptions options)
		{
			return this.CurrentCompare.IsPrefix(source, prefix, options);
		}

		bool IStringCultureUtil.IsSuffix(string source, string prefix, CompareOptions options)
		{
			return this.CurrentCompare.IsSuffix(source, prefix, options);
		}

		int IStringCultureUtil.LastIndexOf(string source, string value)
		{
			return this.CurrentCompare.LastIndexOf(source, value);
		}

		int IStringCultureUtil.LastIndexOf(string source, char value, CompareOptions options)
		{
			return this.CurrentCompare.LastIndexOf(source, value, options);
		}

		int IStringCultureUtil.LastIndexOf(string source, char value, int startIndex)
		{
			return this.CurrentCompare.LastIndexOf(source, value, startIndex);
		}

		int IStringCultureUtil.LastIndexOf(string source, string value, CompareOptions options)
		{
			return this.CurrentCompare.LastIndexOf(source, value, options);
		}

		int IStringCultureUtil.LastIndexOf(string source, string value, int startIndex)
		{
			return this.CurrentCompare.LastIndexOf(source, value, startIndex);
		}

		int IStringCultureUtil.LastIndexOf(string source, char value, int startIndex, CompareOptions options)
		{
			return this.CurrentCompare.LastIndexOf(source, value, startIndex, options);
		}

		int IStringCultureUtil.LastIndexOf(string source, char value, int startIndex, int count)
		{
			return this.CurrentCompare.LastIndexOf(source, value, startIndex, count);
		}

		int IStringCultureUtil.LastIndexOf(string source, string value, int startIndex, CompareOptions options)
		{
			return this.CurrentCompare.LastIndexOf(source, value, startIndex, options);
		}

		int IStringCultureUtil.LastIndexOf(string source, string value, int startIndex, int count)
		{
			return this.CurrentCompare.LastIndexOf(source, value, startIndex, count);
		}

		int IStringCultureUtil.LastIndexOf(string source, char value, int startIndex, int count, CompareOptions options)
		{
			return this.CurrentCompare.LastIndexOf(source, value, startIndex, count, options);
		}

		int IStringCultureUtil.LastIndexOf(string source, string value, int startIndex, int count, CompareOptions options)
		{
			return this.CurrentCompare.LastIndexOf(source, value, startIndex, count, options);
		}
		#endregion

		#region Private Method
		/// <summary>
		/// Fetched on each access and never stored, so every method sees the culture current when
		/// it runs.
		/// </summary>
		private CompareInfo CurrentCompare
		{
			get { return this.CurrentCulture.CompareInfo; }
		}

		/// <summary>
		/// This is the only difference from InvariantCultureStringUtil: the culture comes from
		/// CultureManager.CurrentCulture on each read instead of being fixed.
		/// </summary>
		private CultureInfo CurrentCulture
		{
			get { return CultureManager.CurrentCulture; }
		}
		#endregion
	}
}
