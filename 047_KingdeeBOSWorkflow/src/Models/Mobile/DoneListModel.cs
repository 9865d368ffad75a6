/*
 * Builds a page of done workflow tasks for the mobile client from query rows, and serializes it
 * with Json.NET. The constructor takes the total count, status and a 1-based inclusive row range.
 * BuildDoneData cuts that range out of the collection. Each selected row then goes through the
 * implicit conversion into DoneData, which formats the dates as text.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Workflow.Models.Mobile;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Workflow.Models.Mobile
{
    /// <summary>
    /// TotalCount is stored as the caller passes it and is not derived from the collection, so it
    /// can exceed the number of rows in Data.
    /// </summary>
    public class DoneListModel:IMobileJsonConvert
    {
        /// <summary>
        /// 获取单据的总数
        /// </summary>
        public int TotalCount { get; set; }
        /// <summary>
        /// 结果
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 返回结果
        /// </summary>
        public int Result { get; set; }

        /// <summary>
        /// 返回数据
        /// </summary>
        public List<DoneData> Data { get; set; }

        /// <summary>
        /// from and to are 1-based row positions, both inclusive; see BuildDoneData for the case
        /// where to does not exceed from.
        /// </summary>
        public DoneListModel(int count, string msg, int result, int from, int to, DynamicObjectCollection collection)
        {
            this.TotalCount = count;
            this.Message = msg;
            this.Result = result;
            this.Data = BuildDoneData(collection, from, to);
        }

        /// <summary>
        /// Returns the rows in collection order, each converted through the implicit DoneData
        /// operator.
        /// </summary>
        private List<DoneData> BuildDoneData(DynamicObjectCollection collection, int from, int to)
        {
            List<DoneData> doneData = new List<DoneData>();
            List<DynamicObject> list = null;
            // Page slicing: from=11 and to=20 skips 10 rows and takes 10. from=0 gives a negative
            // skip, which LINQ treats as zero. A range past the end returns fewer rows or none.
            if (to > from)
            {
                 list = collection.Skip(from - 1).Take(to - from + 1).ToList();
            }
            else
            {
                // When to is less than or equal to from, for example both 0, paging is off and
                // every row is returned.
                list = collection.ToList();
            }
            foreach (DynamicObject obj in list)
            {
                // The implicit conversion is used here, so a missing column or a wrongly typed
                // value fails at this point.
                DoneData data = obj;
                doneData.Add(data);
            }
            return doneData;
        }

        /// <summary>
        /// 转换为json字符串
        /// </summary>
        public string ConvertDataToJson(BillMobileDataConfig config)
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    /// <summary>
    /// A flattened done-task row whose dates are preformatted strings.
    /// </summary>
    [Serializable()]
    public class DoneData
    {
        /// <summary>
        /// 流程ID
        /// </summary>
        public string WorkID { get; set; }
        /// <summary>
        /// 账套ID
        /// </summary>
        public int AcctID { get; set; }

        /// <summary>
        /// 账套名称
        /// </summary>
        public string AcctName { get; set; }

        /// <summary>
        /// 单据类型ID
        /// </summary>
        public string DocTypeID { get; set; }

        /// <summary>
        /// 单据类型名称
        /// </summary>
        public string DocTypeName { get; set; }

        /// <summary>
        /// 单据内码
        /// </summary>
        public string DocID { get; set; }

        /// <summary>
        /// 单据ID
        /// </summary>
        public string DocNo { get; set; }

        /// <summary>
        /// 单据标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 提交人
        /// </summary>
        public string SubmitPerson { get; set; }

        /// <summary>
        /// 提交时间
        /// </summary>
        public string SubmitDate { get; set; }

        /// <summary>
        /// 上一步处理人
        /// </summary>
        public string PrevPerson { get; set; }

        /// <summary>
        /// 上一步处理时间
        /// </summary>
        public string PrevDate { get; set; }

        /// <summary>
        /// Direct string casts need string or null values, and anything else throws.
        /// Convert.ToInt32 turns null into 0, and Convert.ToDateTime turns null into
        /// DateTime.MinValue, giving "0001-01-01 00:00:00". DocNo is taken from the FNUMBER column
        /// through GetFieldValueHelper.
        /// </summary>
        public static implicit operator DoneData(DynamicObject obj)
        {
            DoneData data = new DoneData()
            {
                WorkID = (string)obj["WorkID"],
                AcctID = Convert.ToInt32(obj["AcctID"]),
                AcctName = (string)obj["AcctName"],
                DocID = Convert.ToString(obj["DocID"]),
                DocNo = GetFieldValueHelper.GetDocNo((string)obj["FNUMBER"]),
                DocTypeID = Convert.ToString(obj["DocTypeID"]),
                DocTypeName = (string)obj["DocTypeName"],
                PrevDate = Convert.ToDateTime(obj["PrevDate"]).ToString("yyyy-MM-dd HH:mm:ss"),
                PrevPerson = (string)obj["PrevPerson"],
                SubmitDate = Convert.ToDateTime(obj["SubmitDate"]).ToString("yyyy-MM-dd HH:mm:ss"),
                SubmitPerson = (string)obj["SubmitPerson"],
                Title = (string)obj["Title"]
            };
            return data;
        }

    }
   }
