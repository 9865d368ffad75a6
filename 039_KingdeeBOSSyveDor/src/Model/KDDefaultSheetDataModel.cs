/*
 * Wraps a DefaultSheetDataModel so that it can be stored and restored as XML. The constructors
 * take an existing model, a byte blob or an XML string, and call LoadFormulas(false) once data has
 * been taken in. Writing places the model under a DataModel root element, in GetBlob and in
 * GetXml, and reading takes it back from that same element, so blobs and strings share one layout.
 * Formula, value and function calls pass straight through to the wrapped model.
 */
using System;
using FarPoint.Win.Spread.Model;
using Kingdee.BOS.SyveDor.OuterFunc;
using System.Xml;
using System.IO;
using Kingdee.BOS.MeldaRo.Util;

namespace Kingdee.BOS.SyveDor.Model
{
    /// <summary>
    /// 对spread的DefaultSheetDataModel的包装类，解决DefaultSheetDataModel数据序列化问题
    /// </summary>
    [Serializable]
    public class KDDefaultSheetDataModel
    {
        /// <summary>
        /// Null only when the ISheetDataModel constructor received null; RowCount, ColumnCount and
        /// the pass-through methods then throw NullReferenceException.
        /// </summary>
        private DefaultSheetDataModel _dataModel;

        /// <summary>
        /// DataBlob does not return this field: it serializes the current model on each read, so
        /// edits made after assignment are included.
        /// </summary>
        private byte[] _dataBlob;
       
        public DefaultSheetDataModel DataModel
        {
            get
            {
                return _dataModel;
            }
            set
            {
                _dataModel = value;
                // The model is serialized as soon as it is assigned, so assigning null fails
                // inside GetBlob.
                _dataBlob = GetBlob();
            }
        }

        public int RowCount
        {
            get { return this._dataModel.RowCount; }
        }

        public int ColumnCount
        {
            get { return this._dataModel.ColumnCount; }
        }

        public byte[] DataBlob
        {
            get
            {
                return GetBlob();
            }
        }

        public KDDefaultSheetDataModel(ISheetDataModel dataModel)
        {
            if (dataModel != null)
            {
                // The cast accepts only a DefaultSheetDataModel; any other ISheetDataModel
                // implementation throws InvalidCastException.
                _dataModel = (DefaultSheetDataModel)dataModel;
                _dataModel.LoadFormulas(false);
            }
        }

        public KDDefaultSheetDataModel(byte[] data)
        {
            _dataModel = new DefaultSheetDataModel();
            //初始化时候没有的话不需要反序列化.直接生成_dataModel.new DefaultSheetDataModel();即可
            if (data != null)
            {
                _dataBlob = data;
                GetDataModel(data);
                _dataModel.LoadFormulas(false);//需要在数丁Blob转DataModel的时候才能对数据模型中原始计算公式加载正常(之前是在Designer组件的Load函数中调用的,现在移到此函数中加载回)。db优化引发的bug
            }
        }
        
        /// <summary>
        /// 设计时通过property可以查看设置scheme的datamodel数据内容时
        /// 调用此函数反序列化datablob数据转换成datamodel对象
        /// 设置scheme的datamodel时调用wrapper包装和getblob函数将datamodel序列化设值给datablob属性
        /// </summary>
        /// <param name="dataModelXml"></param>
        public KDDefaultSheetDataModel(string dataModelXml)
        {
            _dataModel = new DefaultSheetDataModel();
            XmlDocument doc = XmlUtil.LoadXmlSafely(dataModelXml);
            // The XML must have DataModel as its document element, the same name that GetBlob and
            // GetXml write.
            XmlNode node = doc.SelectSingleNode("DataModel");
            using (XmlNodeReader xmlReader = new XmlNodeReader(node))
            {
                // The first Read positions the reader on the DataModel element itself, so
                // Deserialize starts from that element.
                xmlReader.Read();
                _dataModel.Deserialize(xmlReader);
                _dataModel.LoadFormulas(false);
            }
        }

        public string GetFormula(int row, int column)
        {
            return this._dataModel.GetFormula(row, column);
        }

        public void SetFormula(int row, int column, string formula)
        {
            this._dataModel.SetFormula(row, column, formula);
        }

        public object GetValue(int row, int column)
        {
            return this._dataModel.GetValue(row, column);
        }

        public object[,] GetArray(int row, int column, int rowCount, int columnCount)
        {
            return this._dataModel.GetArray(row, column, rowCount, columnCount);
        }

        public void SetValue(int row, int column, object value)
        {
            this._dataModel.SetValue(row, column, value);
        }

        /// <summary>
        /// 添加自定义函数.
        /// </summary>
        /// <param name="funcInfo"></param>
        public void AddCustomFunction(KDBaseFunctionInfo funcInfo)
        {
            DataModel.AddCustomFunction(funcInfo);
        }

        /// <summary>
        /// 清除支持的函数
        /// </summary>
        public void ClearCustomFunctions()
        {
            DataModel.ClearCustomFunctions();
        }

        /// <summary>
        /// 移除指定名称的自定义函数
        /// </summary>
        /// <param name="name"></param>
        public void RemoveCustomFunction(string name)
        {
            DataModel.RemoveCustomFunction(name);
        }

        /// <summary>
        /// 数据模型首次初始化后的方法，通过此方法触发计算加载计算公式，建立公式间依赖关系
        /// </summary>
        /// <param name="recalculate"></param>
        public void LoadFormulas(bool recalculate)
        {
            DataModel.LoadFormulas(recalculate);
        }

        /// <summary>
        /// 重新计算全部公式
        /// </summary>
        /// <returns></returns>
        public bool RecalculateAll() 
        {
            // Returns true on every call that completes; the result does not come from the wrapped
            // call.
            DataModel.RecalculateAll();
            return true;
        }

        /// <summary>
        /// 将序列化为Blob的数据反序列化为DataModel
        /// 形成的数据随后调用LoadFormulas函数触发公式解析计算
        /// </summary>
        /// <param name="value"></param>
        private void GetDataModel(byte[] value)
        {
            using (MemoryStream ms = new MemoryStream(value))
            {
                XmlDocument doc = XmlUtil.LoadXmlSafely(ms);
                // Expects the same DataModel root that GetBlob writes, so a blob read back here
                // matches what DataBlob produced.
                XmlNode node = doc.SelectSingleNode("DataModel");
                using (XmlNodeReader xmlReader = new XmlNodeReader(node))
                {
                    xmlReader.Read();
                    _dataModel.Deserialize(xmlReader);
                }
            }
        }   

        /// <summary>
        /// DataModel序列化
        /// </summary>
        /// <returns></returns>
        private byte[] GetBlob()
        {
            byte[] content;
            using (MemoryStream ms = new MemoryStream())
            {
                // Writes UTF-8 with two-space indentation. The buffer is copied with ToArray after
                // flushing but while the writer is still open, so the bytes already hold the full
                // document.
                using (XmlTextWriter xmlTextWriter = new XmlTextWriter(ms, System.Text.Encoding.UTF8))
                {
                    xmlTextWriter.Formatting = Formatting.Indented;
                    xmlTextWriter.Indentation = 2;
                    //生成包文件
                    xmlTextWriter.WriteStartDocument();
                    xmlTextWriter.WriteStartElement("DataModel");
                    //将Sheet数据写入包文件
                    DataModel.Serialize(xmlTextWriter, false);
                    //完成包文件xml句子
                    xmlTextWriter.WriteEndElement();
                    //文件结尾
                    xmlTextWriter.WriteEndDocument();
                    xmlTextWriter.Flush();
                    ms.Flush();
                    content = ms.ToArray();
                    return content;
                }
            }
        }
      
        /// <summary>
        /// 获取DataModel序列化后的xml
        /// </summary>
        /// <returns></returns>
        public string GetXml()
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (XmlTextWriter xmlTextWriter = new XmlTextWriter(ms, System.Text.Encoding.UTF8))
                {
                    xmlTextWriter.Formatting = Formatting.Indented;
                    xmlTextWriter.Indentation = 2;
                    //生成包文件
                    xmlTextWriter.WriteStartDocument();
                    xmlTextWriter.WriteStartElement("DataModel");
                    //将Sheet数据写入包文件
                    DataModel.Serialize(xmlTextWriter, false);
                    //完成包文件xml句子
                    xmlTextWriter.WriteEndElement();
                    //文件结尾
                    xmlTextWriter.WriteEndDocument();
                    xmlTextWriter.Flush();
                    ms.Flush();
                    // Rewinds the stream so the document just written can be loaded again through
                    // XmlUtil.LoadXmlSafely and returned as a string.
                    ms.Position = 0;
                    XmlDocument doc = XmlUtil.LoadXmlSafely(ms);
                    return doc.InnerXml;
                }
            }
        }
    }
}
