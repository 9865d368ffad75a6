using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Newtonsoft.Json;
using System;

namespace Kingdee.BOS.Workflow.Models.Mobile
{
    [Serializable]
    public class ToDoListModel : IMobileJsonConvert
    {
        /// <summary>
        /// 总数
        /// </summary>
        public int TotalCount { get; set; }

        /// <summary>
        /// 消息
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 结果码
        /// </summary>
        public int Result { get; set; }

        public List<ToDoData> Data { get; set; }

        /// <summary>
        /// count is stored as given and is not derived from the sliced rows.
        /// </summary>
        public ToDoListModel(int count, string msg, int result, int from, int to, DynamicObjectCollection collection)
        {
            TotalCount = count;
            Message = msg;
            Result = result;
            Data = BuildToDoData(collection, from, to);
        }

        private List<ToDoData> BuildToDoData(DynamicObjectCollection collection, int from, int to)
        {
            List<ToDoData> d = new List<ToDoData>();
            List<DynamicObject> list = null;
            //实现分页
            if (to > from)
            {
                // from and to are 1-based and inclusive, e.g. from 11 and to 20 skip 10 rows and
                // take 10; when to is not greater than from, e.g. 5 and 5, every row is kept.
                list = collection.Skip(from - 1).Take(to - from + 1).ToList();
            }
            else
            {
                list = collection.ToList();
            }
            foreach (var obj in list)
            {
                var item = (ToDoData)obj;
                d.Add(item);
            }
            return d;
        }

        public string ConvertDataToJson(BillMobileDataConfig config)
        {
            return JsonConvert.SerializeObject(this);
        }
    }
    [Serializable]
    public class ToDoData
    {
        public string WorkID { get; set; }

        public int AcctID { get; set; }

        public string AcctName { get; set; }

        public string DocTypeID { get; set; }

        public string DocTypeName { get; set; }

        public string DocID { get; set; }

        public string DocNo { get; set; }

        public string Title { get; set; }

        public string SubmitPerson { get; set; }

        public string SubmitDate { get; set; }

        public string PrevPerson { get; set; }

        public string PrevDate { get; set; }

        /// <summary>
        /// Maps row columns by name. The string casts need a string or null, while DocID and
        /// DocTypeID go through Convert.ToString and accept other types. DocNo is FNUMBER cut at
        /// its last underscore, and a null date column becomes DateTime.MinValue before formatting.
        /// </summary>
        public static implicit operator ToDoData(DynamicObject obj)
        {
            ToDoData toDoData = new ToDoData() {
                WorkID = (string)obj["WorkID"],
                AcctID = Convert.ToInt32(obj["AcctID"]),
                AcctName = (string)obj["AcctName"],
                DocID = Convert.ToString(obj["DocID"]),   //必须容错
                DocNo = GetFieldValueHelper.GetDocNo((string)obj["FNUMBER"]),
                DocTypeID = Convert.ToString(obj["DocTypeID"]),//必须容错
                DocTypeName = (string)obj["DocTypeName"],
                PrevDate = Convert.ToDateTime(obj["PrevDate"]).ToString( "yyyy-MM-dd HH:mm:ss"),//必须自定义格式
                PrevPerson = (string)obj["PrevPerson"],
                SubmitDate = Convert.ToDateTime(obj["SubmitDate"]).ToString("yyyy-MM-dd HH:mm:ss"),//必须自定义格式
                SubmitPerson = (string)obj["SubmitPerson"],
                Title = (string)obj["Title"]
            };
            return toDoData;
        }

    }
}
