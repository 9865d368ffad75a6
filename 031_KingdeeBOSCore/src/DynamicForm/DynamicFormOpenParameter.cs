/*
 * Holds the settings used to open a dynamic form: the form and layout ids, page ids, status and
 * display flags, and a case-insensitive bag of custom parameters. SetDynamicFormOpenParams fills
 * these from a JSON parameter object: it copies selected keys into typed properties, stores the
 * whole object, and copies every key into the custom parameters. A separate concurrent dictionary
 * is created lazily and is not serialized.
 */
using Kingdee.BOS.Core.Metadata;
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Const;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.DynamicForm
{
	[Serializable]
	public class DynamicFormOpenParameter
	{

		/// <summary>
		/// Set only by the constructor; FormId exposes it read-only.
		/// </summary>
		private string formId;

		public string FormIdExt { get; set; }

		private Dictionary<string, object> customParams;

		private string layoutID;

		private List<string> f8ChildPageIdList;

		/// <summary>
		/// Not serialized, so after deserialization it is null until GetConcurrentCustomParams
		/// creates a new, empty one.
		/// </summary>
		[NonSerialized]
		private System.Collections.Concurrent.ConcurrentDictionary<string, object> concurrentCustomParams;

		public DynamicFormOpenParameter(string formID, string layoutID)
		{
			// Keys compare case-insensitively, so "PageId" and "pageid" share one entry.
			this.customParams = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
			this.f8ChildPageIdList = new List<string>();
			this.formId = formID;
			this.layoutID = layoutID;
			// New parameters start in ADDNEW status; InitStatus is left at its default.
			this.Status = OperationStatus.ADDNEW;
		}

		public List<string> F8ChildPageIdList
		{
			get
			{
				return f8ChildPageIdList;
			}
			set
			{
				f8ChildPageIdList = value;
			}
		}

		public void SetCustomParameter(string key, object value)
		{
			// Removing first lets a repeated key replace the old value instead of making Add throw
			// on a duplicate key.
			if (customParams.ContainsKey(key))
			{
				customParams.Remove(key);
			}
			customParams.Add(key, value);
		}
		public object GetCustomParameter(string key)
		{
			return GetCustomParameter(key, false);
		}

		/// <summary>
		/// A missing key returns null, the same result as a stored null; when remove is true, the
		/// entry is taken out after it is read.
		/// </summary>
		public object GetCustomParameter(string key, Boolean remove)
		{
			object paramValue = null;
			if (this.customParams.TryGetValue(key, out paramValue))
			{
				if (remove)
				{
					this.customParams.Remove(key);
				}
			}
			return paramValue;
		}

		public Dictionary<string, object> GetCustomParameters()
		{
			// Returns the live dictionary, so changes the caller makes are seen by this object.
			return this.customParams;
		}

		public System.Collections.Concurrent.ConcurrentDictionary<string, object> GetConcurrentCustomParams()
		{
			// Double-checked locking on this instance ensures that concurrent first callers all
			// receive the same dictionary.
			if (this.concurrentCustomParams == null)
			{
				lock (this)
				{
					if (this.concurrentCustomParams == null)
					{
						this.concurrentCustomParams = new System.Collections.Concurrent.ConcurrentDictionary<string, object>(StringComparer.OrdinalIgnoreCase);
					}
				}
			}
			return this.concurrentCustomParams;
		}

		public bool SyncCallBackAction
		{
			get;
			set;
		}

		public string CallBackActionId
		{
			get;
			set;
		}

		public string FormId
		{
			get
			{
				return formId;
			}
		}

		public string ServiceName
		{
			get;
			set;
		}


		/// <summary>
		/// Separate from the layoutID field: the constructor does not set this property, and only
		/// SetDynamicFormOpenParams copies the field into it.
		/// </summary>
		public string LayoutId
		{
			get;
			set;
		}

		public Context Context
		{
			get;
			set;
		}

		public string ParentPageId
		{
			get;
			set;
		}

		public string PageId
		{
			get;
			set;
		}

		public string TraceId
		{
			get;
			set;
		}
		public FormMetadata FormMetaData
		{
			get;
			set;
		}

		public OperationStatus Status
		{
			get;
			set;
		}

		public OperationStatus InitStatus
		{
			get;
			set;
		}

		public string SubSystemId
		{
			get;
			set;
		}

		public string TopClassId
		{
			get;
			set;
		}

		public string ConsoleDetailId
		{
			get;
			set;
		}

		public string ObjectTypeId
		{
			get;
			set;
		}

		public string Caption
		{
			get;
			set;
		}

		public bool IsOutOfTime
		{
			get;
			set;
		}

		public bool NoBusy
		{
			get;
			set;
		}

		public bool NetCtrlDisable
		{
			get;
			set;
		}

		public string NetCtrlConflictDisplayContent
		{
			get;
			set;
		}

		/// <summary>
		/// 多选标记，主要是弹F8,默认为true
		/// </summary>
		public bool MultiSelect
		{
			get;
			set;
		}

		/// <summary>
		/// 是否持久化表单大小
		/// </summary>
		public bool IsSaveFormSize
		{
			get;
			set;
		}

		public int F8ListMinHeight
		{
			get;
			set;
		}

		public int F8ListMinWidth
		{
			get;
			set;
		}


		public virtual void SetDynamicFormOpenParams(JSONObject paramObject, FormMetadata formMetadata)
		{
			String pageId = paramObject.GetString(FormConst.PAGE_ID);
			if (pageId == null)
			{
				// A missing page id is replaced with a new GUID string.
				pageId = Guid.NewGuid().ToString();
			}

			String formIdExt = paramObject.GetString(FormConst.FORM_IdExt);


			this.PageId = pageId;

			this.ParentPageId = paramObject.GetString("parentPageId");
			this.SubSystemId = paramObject.GetString(FormConst.SubSystemId);
			this.TopClassId = paramObject.GetString("TopClassId");
			this.ConsoleDetailId = paramObject.GetString("consoledetailid");
			this.Caption = paramObject.GetString("Caption");
			this.NoBusy = paramObject.GetBool("noBusy");
			this.NetCtrlDisable = paramObject.GetBool("netCtrlDisable");
			SetCustomParameter("customParameter", paramObject.Get("customParameter"));

			// The whole JSON object is stored under formShowParameter; the loop below runs after
			// this, so a JSON key with the same name, in any case, overwrites it.
			SetCustomParameter("formShowParameter", paramObject);
			//如果有外码
			this.FormIdExt = formIdExt;

			foreach (string key in paramObject.Keys)
			{
				SetCustomParameter(key, paramObject[key]);
			}

			this.FormMetaData = formMetadata;
			this.LayoutId = this.layoutID;

			// 多项
			this.MultiSelect = true;
			// When a key is absent, MultiSelect falls back to true and IsSaveFormSize to false,
			// while the F8 minimum sizes keep their previous values, which are 0 by default.
			if (paramObject.ContainsKey("multiSelect"))
			{
				this.MultiSelect = paramObject.GetBool("multiSelect");
			}
			// 是否保留大小
			this.IsSaveFormSize = false;
			if (paramObject.ContainsKey("isSaveFormSize"))
			{
				this.IsSaveFormSize = paramObject.GetBool("isSaveFormSize");
			}
			// 列表最小宽高
			if (paramObject.ContainsKey("metaHeight"))
			{
				this.F8ListMinHeight = paramObject.GetInt("metaHeight");
			}
			if (paramObject.ContainsKey("metaWidth"))
			{
				this.F8ListMinWidth = paramObject.GetInt("metaWidth");
			}
		}

		/// <summary>
		/// 取bool值
		/// </summary>
		/// <param name="paramObject"></param>
		/// <param name="key"></param>
		/// <returns></returns>
		protected bool GetBoolParameter(JSONObject paramObject, string key)
		{
			// Returns false when the key is missing or empty or its text does not parse;
			// bool.TryParse accepts "true" and "false" in any letter case.
			bool value = false;
			var valueString = paramObject.GetString(key);
			if (!string.IsNullOrEmpty(valueString))
				bool.TryParse(valueString, out value);

			return value;
		}

		/// <summary>
		/// 取对象值
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="paramObject"></param>
		/// <param name="paramName"></param>
		/// <param name="typeString"></param>
		/// <returns></returns>
		protected T GetObjectParameter<T>(JSONObject paramObject, string paramName, string typeString)
		{
			// The string value is deserialized into the type named by typeString and then cast to
			// T, which throws if the result is not compatible with T.
			var paramValue = Kingdee.BOS.JSON.KDObjectConverter.DeserializeObject(paramObject.GetString(paramName), Type.GetType(typeString));

			return (T)paramValue;
		}
	}
}
