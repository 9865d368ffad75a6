/*
 * Collects the settings for importing or exporting form data. These are the source DataSet, the
 * form (given either as BusinessInfo or as a form id), the build type, draft, append, failure and
 * parallel options, and a bag of custom parameters keyed without regard to case.
 */
using Kingdee.BOS.Core.Metadata;
using System;
using System.Collections.Generic;
using System.Data;

namespace Kingdee.BOS.Core.InputOutput
{
	[Serializable]
	public class InputOutputParameter
	{
		private int paralleledCount = 5;

		private readonly Dictionary<string, object> customParams = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

		public DataSet Source
		{
			get;
			set;
		}

		public BusinessInfo Info
		{
			get;
			set;
		}

		public BuildType BuildType
		{
			get;
			set;
		}

		public bool SaveDraft
		{
			get;
			set;
		}

		public bool CanAppend
		{
			get;
			set;
		}

		public bool IsCoverEntry
		{
			get;
			set;
		}

		public bool IsSaveFailed
		{
			get;
			set;
		}

		public bool IsSkipFailedData
		{
			get;
			set;
		}

		public string FormId
		{
			get;
			set;
		}

		public bool IsImportGroup
		{
			get;
			set;
		}

		public bool IsParalleled
		{
			get;
			set;
		}

		public int ParalleledCount
		{
			get
			{
				return paralleledCount;
			}
			set
			{
				// Zero or negative counts fall back to the default of 5: setting -3 stores 5,
				// setting 8 stores 8.
				if (value <= 0)
				{
					paralleledCount = 5;
				}
				else
				{
					paralleledCount = value;
				}
			}
		}

		public bool UsePkInFileWhenAdd
		{
			get;
			set;
		}

		public InputOutputParameter()
		{
		}

		public InputOutputParameter(BusinessInfo info, BuildType buildType, bool saveDraft)
		{
			Info = info;
			BuildType = buildType;
			SaveDraft = saveDraft;
		}

		public InputOutputParameter(string formId, BuildType buildType, bool saveDraft)
		{
			FormId = formId;
			BuildType = buildType;
			SaveDraft = saveDraft;
		}

		/// <summary>
		/// Returns the live dictionary, so changes made through it are seen by GetCustomParameter
		/// and SetCustomParameter.
		/// </summary>
		public Dictionary<string, object> GetCustomParameters()
		{
			return customParams;
		}

		/// <summary>
		/// A missing key returns null. With remove set, a found entry is read and then deleted, so
		/// a second call returns null. "Key" and "KEY" name the same entry.
		/// </summary>
		public object GetCustomParameter(string key, bool remove = false)
		{
			if (customParams.TryGetValue(key, out object value) && remove)
			{
				customParams.Remove(key);
			}
			return value;
		}

		public void SetCustomParameter(string key, object value)
		{
			customParams[key] = value;
		}
	}
}
