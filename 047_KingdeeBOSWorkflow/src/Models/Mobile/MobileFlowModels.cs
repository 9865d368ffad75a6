/*
 * Turns ORM rows into flat user and running-process records and pages them, so a list model can be
 * serialized to JSON for mobile callers. Each list model's constructor stores the caller's count,
 * message and result code as given, then slices the incoming rows by a 1-based from/to range. Each
 * selected row is converted through the record type's implicit operator, and the resulting list is
 * kept in Data. ConvertDataToJson serializes the whole model with Json.NET. TotalCount is never
 * derived from Data, so it can differ from the number of rows returned.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Workflow.Models.Mobile
{
    public class UserListModel : IMobileJsonConvert
    {
        public int TotalCount { get; set; }

        public string Message { get; set; }

        public int Result { get; set; }

        public List<UserData> Data { get; set; }

        public UserListModel(int count, string msg, int result, int from, int to, DynamicObject[] collection)
        {
            TotalCount = count;
            Message = msg;
            Result = result;
            // Data is filled once here. Rows added to the source collection later do not appear in
            // it.
            Data = BuildUserData(collection, from, to);
        }

        /// <summary>
        /// from is treated as 1-based. When to &gt; from, the first from - 1 entries are skipped
        /// and up to to - from + 1 entries follow. For example, from=11 and to=20 skips 10 and takes up to 10.
        /// Otherwise the whole collection is returned. A null collection throws from LINQ.
        /// </summary>
        private List<UserData> BuildUserData(DynamicObject[] collection, int from, int to)
        {
            List<UserData> list = new List<UserData>();
            List<DynamicObject> userList = null;
            if (to > from)
            {
                userList = collection.Skip(from - 1).Take(to - from + 1).ToList();
            }
            else
            {
                userList = collection.ToList();
            }


            foreach (DynamicObject user in userList)
            {
                // The implicit operator on UserData performs the conversion, copying Id, Name and
                // UserAccount.
                UserData dataModel = user;
                list.Add(dataModel);
            }

            return list;

        }

        /// <summary>
        /// The config argument is not read. The JSON holds every public property, including the
        /// nested Data list.
        /// </summary>
        public string ConvertDataToJson(BillMobileDataConfig config = null)
        {
            return JsonConvert.SerializeObject(this);
        }
    }



    [Serializable]
    public class UserData
    {
        public string UserId { get; set; }

        public string UserName { get; set; }

        public string UserAccount { get; set; }

        public static implicit operator UserData(DynamicObject obj)
        {
            // Id is read with ToString, so a null Id throws NullReferenceException. Name and
            // UserAccount go through Convert.ToString, which turns null into an empty string.
            var userData = new UserData()
            {
                UserId = obj["Id"].ToString(),
                UserName = Convert.ToString(obj["Name"]),
                UserAccount = Convert.ToString(obj["UserAccount"])
            };

            return userData;

        }
    }


    public class RunningListModel : IMobileJsonConvert
    {
        public int TotalCount { get; set; }

        public string Message { get; set; }

        public int Result { get; set; }

        public List<RunningData> Data { get; set; }

        public RunningListModel(int count, string msg, int result, int from, int to, DynamicObjectCollection collection)
        {
            TotalCount = count;
            Message = msg;
            Result = result;
            // As with users, the page is fixed when the model is built.
            Data = BuildRunningData(collection, from, to);
        }

        private List<RunningData> BuildRunningData(DynamicObjectCollection collection, int from, int to)
        {
            List<RunningData> list = new List<RunningData>();
            List<DynamicObject> runningList = null;
            // When from equals to, the whole collection comes back rather than one row. For
            // example, from=5 and to=5 returns all rows. With from=1 and to=20, nothing is skipped
            // and up to 20 rows are taken.
            if (to > from)
            {
                runningList = collection.Skip(from - 1).Take(to - from + 1).ToList();
            }
            else
            {
                runningList = collection.ToList();
            }

            foreach (DynamicObject user in runningList)
            {
                RunningData d = user;
                list.Add(d);
            }

            return list;

        }

        public string ConvertDataToJson(BillMobileDataConfig config = null)
        {
            return JsonConvert.SerializeObject(this);
        }
    }



    [Serializable]
    public class RunningData
    {
        public string ProcInstId { get; set; }

        public string FormName { get; set; }

        public string BillNo { get; set; }

        public string NodeName { get; set; }

        public string Persons { get; set; }

        public static implicit operator RunningData(DynamicObject obj)
        {
            // ProcInstId and FNUMBER are cast directly, so the stored values must be strings or
            // null, or the cast throws. BillNo is whatever GetDocNo returns for FNUMBER.
            var userData = new RunningData()
            {
                ProcInstId = (string)obj["ProcInstId"],
                FormName = Convert.ToString(obj["FormName"]),
                BillNo = GetFieldValueHelper.GetDocNo((string)obj["FNUMBER"]),
                NodeName = Convert.ToString(obj["NodeName"]),
                Persons = Convert.ToString(obj["Persons"])
            };

            return userData;

        }
    }

}
