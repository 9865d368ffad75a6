/*
 * Holds special data handlers, keyed by the string that each handler's own GetType method returns.
 * The table is built on first use and holds one entry: the approval handler under "approve".
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.NotePrinting.ReportOne.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property.Check;
using Kingdee.BOS.NotePrinting.ReportOne.Print;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Config;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Data;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.NotePrinting.KDNote.Impl.R1Note.SpecialData
{
    /// <summary>
    /// 套打单据数据集成处理
    /// </summary>
    public class NoteSpecialDatas
    {
        private static Hashtable map;
        private static Hashtable GetMap()
        {
            if (map == null)
            {
                map = new Hashtable();
                SpecicalData_Approve approve = new SpecicalData_Approve();
                // approve is typed as SpecicalData_Approve, so this calls its own string GetType
                // rather than object.GetType, and the key is "approve".
                map.Add(approve.GetType(), approve);
            }
            return map;
        }

        public static INoteSpecialData GetSpecialData(string type)
        {
            // An unknown type finds no entry and returns null, which the factory treats as no
            // special handling.
            return (INoteSpecialData)GetMap()[type];
        }

        public static INoteSpecialData[] GetAllSpecialDatas()
        {
            INoteSpecialData[] result = new INoteSpecialData[GetMap().Values.Count];
            GetMap().Values.CopyTo(result, 0);
            return result;
        }
    }
}
