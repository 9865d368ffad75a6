/*
 * Writes a line-chart description to a UTF-8 file as one JSON object with three arrays: info
 * (title, chart type and category axis name), series (one entry per description.Series item) and
 * dataSource (one entry per usable description.Points item). The JSON is built by hand in a
 * StringBuilder, then encoded and written in a single call, replacing any file already at that
 * path. The category axis name is written into info and is also the key looked up in every point.
 */
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity.BusinessFlow;
using System;
using System.Linq;
using System.Text;

namespace IxbeNo.Core.MFG.Chart
{
    public static class ChartTool
    {
        /// <summary>
        /// filePath is created when absent, along with any missing parent folders, so callers need
        /// not prepare the directory.
        /// </summary>
        public static void GeneratePointLineFile(Context ctx, string filePath, string fileName, PointLineDescription description)
        {
            if (!System.IO.Directory.Exists(filePath))
            {
                System.IO.Directory.CreateDirectory(filePath);
            }
            string filePathName = System.IO.Path.Combine(filePath, fileName);
            if (System.IO.File.Exists(filePathName))
            {
                System.IO.File.Delete(filePathName);
            }
            // CreateNew throws when the file already exists, which is why any existing file is
            // deleted first; FileShare.Read lets other readers open it during the write.
            using (System.IO.FileStream fs = new System.IO.FileStream(filePathName, System.IO.FileMode.CreateNew, System.IO.FileAccess.Write, System.IO.FileShare.Read))
            {
                System.IO.BinaryWriter sw = new System.IO.BinaryWriter(fs);
                System.Text.StringBuilder filecontents = new StringBuilder();

                filecontents.AppendLine("{");

                //点线图信息info
                filecontents.AppendFormat(" \"info\":[{{\"title\": \"{0}\",\"type\":\"line\",\"categoryAxis\": \"{1}\"}}]", description.Title, description.CategoryAxis);
                filecontents.Append(",");

                //点线图类别series
                filecontents.AppendLine(" \"series\":[");
                // Commas go only between series entries: with three series, entries 0 and 1 get a
                // trailing comma and entry 2 does not.
                for (int j = 0; j < description.Series.Count; j++)
                {
                    filecontents.AppendFormat("{{\"field\": \"{0}\",\"name\": \"{1}\",\"color\":\"{2}\",\"markers\": {{\"visible\": false}}}}",description.Series[j].Filed,description.Series[j].Name,description.Series[j].Color);
                    if (j < description.Series.Count - 1)
                    {
                        filecontents.Append(",");
                    }

                }
                filecontents.AppendLine("]");
                filecontents.Append(",");

                //点线图数据dataSource
                filecontents.AppendLine("\"dataSource\":[");
                bool pointWritten = false;
                for (int i = 0; i < description.Points.Count; i++)
                {
                    object categoryValue = null;
                    // A point whose dictionary lacks the category key is skipped entirely, so the
                    // index i cannot decide the separator; pointWritten does instead.
                    if(description.Points[i].TryGetValue(description.CategoryAxis,out categoryValue))
                    {
                        if (pointWritten)
                        {
                            filecontents.Append(",");
                        }
                        filecontents.AppendLine("{");
                        //写分类轴值
                        filecontents.AppendFormat(" \"{0}\": \"{1}\"", description.CategoryAxis, categoryValue);
                        for (int j = 0; j < description.Series.Count; j++)
                        {
                            //写类型点值
                            object value = null;
                            // A missing series value drops that key together with its comma.
                            if (description.Points[i].TryGetValue(description.Series[j].Filed, out value))
                            {
                                filecontents.Append(",");
                                // Series values are written unquoted through their string form, so
                                // a value of 12 gives "qty": 12, while the category value above is
                                // always quoted.
                                filecontents.AppendFormat(" \"{0}\": {1}", description.Series[j].Filed, value);
                            }
                        }

                        filecontents.AppendLine("}");
                        // Later written points are preceded by a comma once one point has been written.
                        pointWritten = true;
                    }
                }
                filecontents.AppendLine("]");
                filecontents.AppendLine("}");


                //将JSON数据字符串转化为字节数组 
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(string.Join(System.Environment.NewLine, new string[] { filecontents.ToString() }));
                
                //写文件内容
                sw.Write(bytes);
                // The bytes are written with no length prefix or byte-order mark, so the file
                // holds only the JSON text; closing the writer flushes it to the file.
                sw.Close();
                fs.Close();
            }
        }
    }
}
