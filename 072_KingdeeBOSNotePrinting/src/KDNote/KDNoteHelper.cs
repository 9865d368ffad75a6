/*
 * Loads R1 print templates from XML strings or streams into RuntimeModel or ReportModel objects.
 * Each loader parses the XML with external resolution disabled. It then builds a ReportModel
 * through an R1PrintXmlReader whose transform chain comes from the print configuration nodes,
 * wraps it in a RuntimeModel and hooks in the data provider. A parse failure is logged and becomes
 * a null result rather than an exception. The cached variants pass a StaticResource to the reader;
 * the plain ones do not.
 */
using Kingdee.BOS.NotePrinting.Resources;
using Kingdee.BOS.NotePrinting.Framework.Object;
using Kingdee.BOS.NotePrinting.ReportOne;
using Kingdee.BOS.NotePrinting.ReportOne.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Config;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;
using System.Collections;
using System;
using System.IO;
using System.Xml;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.NotePrinting.KDNote
{
    public class KDNoteHelper
    {
        /// <summary>
        /// Does no work and returns true for any argument.
        /// </summary>
        [Obsolete("废弃")]
        public static bool ExportPDF(object dataProvider)
        {
            return true;
        }

        /// <summary>
        /// 加载R1模板模型数据，xmlString是模板配置的字符串，内部调用其它依赖资源加载
        /// </summary>
        public static RuntimeModel LoadR1ModelWithResCache(string xmlString, AbstractPrintDataProvider dataProvider, StaticResource resCache)
        {
            // The cache is wrapped in a NotePrintOption so this path reuses LoadR1ModelWithOption.
            NotePrintOption option = new NotePrintOption()
            {
                StaticResource = resCache
            };
            return LoadR1ModelWithOption(xmlString, dataProvider, option);
        }

        /// <summary>
        /// 加载R1模板模型数据，xmlString是模板配置的字符串，内部调用其它依赖资源加载
        /// </summary>
        public static RuntimeModel LoadR1ModelWithOption(string xmlString, AbstractPrintDataProvider dataProvider, NotePrintOption option)
        {
            XmlElement xmlElement = GetXmlElement(xmlString);
            if (xmlElement == null) return null;

            // A null option gives a null cache, so the reader is built without a static resource
            // cache.
            StaticResource resCache = option?.StaticResource;
            RuntimeModel rtModel = new RuntimeModel(BuildNoteReportModelWithCache(xmlElement, resCache), option);
            // Without a provider, the RuntimeModel is returned with none hooked.
            if (dataProvider != null)
            {
                rtModel.HookDataProvider(dataProvider);
            }
            return rtModel;
        }

        /// <summary>
        /// 加载R1模板模型数据，xmlString是模板配置的字符串，内部调用其它依赖资源加载
        /// </summary>
        public static RuntimeModel LoadR1Model(string xmlString, object dataProvider, object rtDsInfoCreator)
        {
            XmlElement xmlElement = GetXmlElement(xmlString);
            if (xmlElement == null) return null;

            RuntimeModel rtModel = new RuntimeModel(BuildNoteReportModel(xmlElement));
            // dataProvider is typed object; anything that is not an AbstractPrintDataProvider,
            // including null, is ignored and the model gets no provider.
            if (dataProvider is AbstractPrintDataProvider)
            {
                rtModel.HookDataProvider(dataProvider as AbstractPrintDataProvider);
            }
            return rtModel;
        }

        /// <summary>
        /// 加载R1模板模型数据，inputStream是模板配置的数据流，内部调用其它依赖资源加载
        /// </summary>
        public static RuntimeModel LoadR1Model(Stream inputStream, object dataProvider, object rtDsInfoCreator)
        {
            XmlElement xmlElement = GetXmlElement(inputStream);
            if (xmlElement == null) return null;

            RuntimeModel rtModel = new RuntimeModel(BuildNoteReportModel(xmlElement));
            if (dataProvider is AbstractPrintDataProvider)
            {
                rtModel.HookDataProvider(dataProvider as AbstractPrintDataProvider);
            }
            return rtModel;
        }

        /// <summary>
        /// create XmlElement use string
        /// </summary>
        private static XmlElement GetXmlElement(string xmlString)
        {
            XmlElement ele = null;
            try
            {
                XmlDocument document = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the template are not
                // fetched while loading.
                document.XmlResolver = null;
                // Malformed or empty XML throws here; the catch logs it and returns null, which
                // every loader passes on as a null model.
                document.LoadXml(xmlString);
                ele = document.DocumentElement;
            }
            catch (Exception ex)
            {
                Logger.Error(ResManager.LoadKDString("套打:", "002425030027237", SubSystemType.SVC), ResManager.LoadKDString("解析R1-Print模板失败。", "002425030027238", SubSystemType.SVC), ex);
                return null;
            }
            return ele;
        }

        /// <summary>
        /// create XmlElement use Stream
        /// </summary>
        private static XmlElement GetXmlElement(Stream inputStream)
        {
            XmlElement ele = null;
            try
            {
                XmlDocument document = new XmlDocument();
                document.XmlResolver = null;
                // Same parsing and failure handling as the string overload, reading from the
                // stream's current position.
                document.Load(inputStream);
                ele = document.DocumentElement;
            }
            catch (Exception ex)
            {
                Logger.Error(ResManager.LoadKDString("套打:", "002425030027237", SubSystemType.SVC), ResManager.LoadKDString("解析R1-Print模板失败。", "002425030027238", SubSystemType.SVC), ex);
                return null;
            }
            return ele;
        }

        /// <summary>
        /// 套打模板解析
        /// </summary>
        private static ReportModel BuildNoteReportModel(XmlElement xmlElement)
        {
            IR1XmlReader reader = new ReportOne.Print.Designer.Model.IO.R1PrintXmlReader();
            return BuildModel(xmlElement, reader);
        }

        /// <summary>
        /// 套打模板解析（带静态资源的缓存处理）
        /// </summary>
        private static ReportModel BuildNoteReportModelWithCache(XmlElement xmlElement, StaticResource resCache)
        {
            // The only difference from BuildNoteReportModel is that the reader receives the static
            // resource cache.
            IR1XmlReader reader = new ReportOne.Print.Designer.Model.IO.R1PrintXmlReader(resCache);
            return BuildModel(xmlElement, reader);
        }

        /// <summary>
        /// 设计器模板处理
        /// </summary>
        public static ReportModel BuildReportModel(string xmlString)
        {
            // Builds only the ReportModel, with no RuntimeModel, option or data provider;
            // unparsable XML yields null.
            XmlElement xmlElement = GetXmlElement(xmlString);
            if (xmlElement == null) return null;

            return BuildNoteReportModel(xmlElement);
        }

        private static ReportModel BuildModel(XmlElement xmlElement, IR1XmlReader reader)
        {
            // The configured transform chain is rebuilt on every call and set on the reader before
            // FromXml reads the element with a NoteDataXmlTrans.
            ArrayList transChainMap = ToolboxLoader.createXmlTransChain(R1PrintConfigReader.getNodes());
            reader.SetXmlTransChain(transChainMap);

            return reader.FromXml(xmlElement, new NoteDataXmlTrans());
        }
    }
}
