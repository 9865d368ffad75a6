/*
 * Turns JSON objects from the file service into typed result objects, with one static method per
 * result class. Each method reads fixed key names and copies them into the matching properties;
 * the methods hold no state and do not call one another. Two styles are used: the typed JSONObject
 * getters, and ObjectUtils conversions on json.Get, which pass explicit defaults for numbers.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.FileServer.Core.Object;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Kingdee.BOS.FileServer.Core.Utils
{
    public class ResultConverter
    {
        public static FileServiceResult ConvertJSON2FileServiceResult(JSONObject json)
        {
            // Only Message and Success are read; any other keys in the response are ignored.
            return new FileServiceResult
            {
                Message = json.GetString("Message"),
                Success = json.GetBool("Success")
            };
        }

        public static FileUploadResult ConvertJSON2Result(JSONObject json)
        {
            // FileSize is read only when the key holds a non-blank value and otherwise becomes 0,
            // so an upload reply without a size still converts.
            return new FileUploadResult
            {
                Success = json.GetBool("Success"),
                FileId = json.GetString("FileId"),
                Message = json.GetString("Message"),
                FileName = json.GetString("FileName"),
                Url = json.GetString("Url"),
                FileSize =ObjectUtils.IsNullOrEmptyOrWhiteSpace(json.Get("FileSize"))?0L: json.GetLong("FileSize")
            };
        }

        public static DeleteResult ConvertJSON2DeleteResult(JSONObject json)
        {
            DeleteResult deleteResult = new DeleteResult();
            deleteResult.Message = json.GetString("Message");
            deleteResult.Success = json.GetBool("Success");
            return deleteResult;
        }

        public static FileDownloadResult ConvertJSON2FileDownloadResult(JSONObject json)
        {
            FileDownloadResult fileDownloadResult = new FileDownloadResult();
            fileDownloadResult.Message = ObjectUtils.Object2String(json.Get("Message"));
            // Success is false when the key is absent; a present value goes through its string
            // form into Convert.ToBoolean, which accepts "True" or "False" in any case and throws
            // on other text.
            fileDownloadResult.Success = json.Get("Success") != null && Convert.ToBoolean(ObjectUtils.Object2String(json.Get("Success")));
            // IsLast defaults to true when absent, so a reply without it is treated as the final
            // part of the download.
            fileDownloadResult.IsLast = json.Get("IsLast") == null || Convert.ToBoolean(ObjectUtils.Object2String(json.Get("IsLast")));
            // StartIndex, FileSize and FileRealSize pass 0 as the default to Object2Int64.
            fileDownloadResult.StartIndex = ObjectUtils.Object2Int64(json.Get("StartIndex"), 0L);
            fileDownloadResult.FilePart = ObjectUtils.Object2String(json.Get("FilePart"));
            fileDownloadResult.FileName = ObjectUtils.Object2String(json.Get("FileName"));
            fileDownloadResult.FileSize = ObjectUtils.Object2Int64(json.Get("FileSize"), 0L);
            fileDownloadResult.FileRealSize = ObjectUtils.Object2Int64(json.Get("FileRealSize"), 0L);
            return fileDownloadResult;
        }

        public static CheckFileServiceResult ConvertJSON2CheckFileServiceResult(JSONObject json)
        {
            CheckFileServiceResult checkFileServiceResult = new CheckFileServiceResult();
            checkFileServiceResult.Success = json.GetBool("Success");
            checkFileServiceResult.Message = json.GetString("Message");
            // The item array is optional; when the key is absent or holds something other than a
            // JSONArray, the as-cast yields null.
            JSONArray jsonarray = json.Get("ItemsCheckResult") as JSONArray;
            if (!ListUtils.IsEmpty(jsonarray))
            {
                foreach (object item in jsonarray)
                {
                    JSONObject obj = item as JSONObject;
                    CheckFileServiceResult.ItemCheckResult itemresult = new CheckFileServiceResult.ItemCheckResult();
                    itemresult.SuccessStatus = obj.GetBool("SuccessStatus");
                    itemresult.Name = obj.GetString("Name");
                    itemresult.Message = obj.GetString("Message");
                    // The number is cast unchecked to the MessageType enum, so a value with no
                    // named member is kept as-is.
                    long msgtype = obj.GetLong("MessageType");
                    itemresult.MessageType = (MessageType)msgtype;
                    // Items are appended to the list already held by the result object, in array
                    // order.
                    checkFileServiceResult.ItemsCheckResult.Add(itemresult);
                }
            }
            return checkFileServiceResult;
        }

        public static FileUploadOnlyResult ConvertJSON2FileUploadOnlyResult(JSONObject json)
        {
            return new FileUploadOnlyResult
            {
                Success = json.GetBool("Success"),
                Message = json.GetString("Message"),
                FileId = json.GetString("FileId"),
                FileServerDirId = json.GetString("FileServerDirId"),
                Location = json.GetString("Location"),
                RelativePath = json.GetString("RelativePath")
            };
        }

        public static QueryMapInfoResult ConvertJSON2QueryMapInfoResult(JSONObject json)
        {
            QueryMapInfoResult queryMapInfoResult = new QueryMapInfoResult();
            queryMapInfoResult.Success = json.GetBool("Success");
            queryMapInfoResult.Message = json.GetString("Message");
            queryMapInfoResult.IsFinished = json.GetBool("IsFinished");
            queryMapInfoResult.Total = json.GetInt("Total");
            queryMapInfoResult.Current = json.GetInt("Current");
            queryMapInfoResult.SuccessCount = json.GetInt("SuccessCount");
            queryMapInfoResult.ErrorCount = json.GetInt("ErrorCount");
            // Each WriteLogList entry is converted with ObjectUtils.GetString and appended in
            // order; an absent or empty array leaves the list untouched.
            JSONArray list = json.Get("WriteLogList") as JSONArray;
            if (list != null && list.Count > 0)
            {
                queryMapInfoResult.WriteLogList.AddRange(from a in list
                                                         select ObjectUtils.GetString(a));
            }
            return queryMapInfoResult;
        }

        public static FileGenerateResult ConvertJSON2FileGenerateResult(JSONObject json)
        {
            FileGenerateResult fileGenerateResult = new FileGenerateResult();
            fileGenerateResult.Message = ObjectUtils.Object2String(json.Get("Message"));
            // Success follows the same rule as in the download conversion: an absent key means
            // false.
            fileGenerateResult.Success = json.Get("Success") != null && Convert.ToBoolean(ObjectUtils.Object2String(json.Get("Success")));
            fileGenerateResult.FileId = ObjectUtils.Object2String(json.Get("FileId"));
            fileGenerateResult.SwfLocation = ObjectUtils.Object2String(json.Get("SwfLocation"));
            // SwfCount passes 0 as the default to Object2Int.
            fileGenerateResult.SwfCount = ObjectUtils.Object2Int(json.Get("SwfCount"), 0);
            fileGenerateResult.PreviewFilePath = ObjectUtils.Object2String(json.Get("PreviewFilePath")); 
            fileGenerateResult.ThumbnailId = ObjectUtils.Object2String(json.Get("ThumbnailId"));
            return fileGenerateResult;
        }
    }
}
