/*
 * Describes a file upload control and renders its settings into client JSON. Most integer options
 * are written as stored, so the client decides what they mean. The server path comes from
 * PathUtils for the upload service path constant, and a few keys appear only in certain cases.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
	[Serializable]
	public class FileUpdateAppearance : ControlAppearance
	{
		public FileUpdateAppearance()
			: this("")
		{
		}

		public FileUpdateAppearance(string key)
			: base(key)
		{
			// Both flags start false, matching their DefaultValue attributes; the integer options
			// keep their zero default.
			EnableUploadButton = false;
			OriginalImageOption = false;
		}

		[SimpleProperty]
		public string Filter { get; set; }

		[SimpleProperty]
		public int MaxSize { get; set; }

		[SimpleProperty]
		public int CanMulSelect { get; set; }

		[SimpleProperty]
		public int CanUpload { get; set; }

		[SimpleProperty]
		public int UploadType { get; set; }

		[SimpleProperty]
		public int CanAutoUpload { get; set; }

		[SimpleProperty]
		public int FileStyle { get; set; }

		[SimpleProperty]
		public string FileFolder { get; set; }

		[DefaultValue(false)]
		[SimpleProperty]
		public bool OriginalImageOption { get; set; }

		[SimpleProperty]
		[DefaultValue(false)]
		public bool EnableUploadButton { get; set; }

		[SimpleProperty]
		public int MustUpload { get; set; }

		[SimpleProperty]
		[DefaultValue(false)]
		public bool FileNameWrap { get; set; }

		public override JSONObject CreateControl()
		{
			JSONObject jSONObject = base.CreateControl();
			jSONObject.Put("xtype", "kdfileupload");
			jSONObject.Put("name", Caption.ToString());
			jSONObject.Put("filter", Filter);
			jSONObject.Put("maxsize", MaxSize);
			jSONObject.Put("canmulselect", CanMulSelect);
			jSONObject.Put("canupload", CanUpload);
			jSONObject.Put("serverpath", PathUtils.GetServerPath(KeyConst.FILEUPLOADSERVICES_PATH));
			jSONObject.Put("ctrltype", 1);
			if (!string.IsNullOrEmpty(FileFolder))
			{
				jSONObject.Put("filefolder", FileFolder);
			}
			// mustinput is sent only for a non-zero MustUpload, and fileNameWrap only when
			// FileStyle is 1, so other styles never receive the wrap setting.
			if (MustUpload != 0)
			{
				jSONObject.Put("mustinput", MustUpload);
			}
			if (FileStyle == 1)
			{
				jSONObject.Put("fileNameWrap", FileNameWrap);
			}
			jSONObject.Put("uploadtype", UploadType);
			jSONObject.Put("canAutoUpload", CanAutoUpload);
			jSONObject.Put("fileStyle", FileStyle);
			jSONObject.Put("enableUploadButton", EnableUploadButton);
			jSONObject.Put("originalImageOption", OriginalImageOption);
			// Download and online view are always switched off in this control's JSON, whatever
			// the other settings are.
			jSONObject.Put("iscandownland", false);
			jSONObject.Put("iscanonlineview", false);
			return jSONObject;
		}
	}
}
