/*
 * Turns print widgets into painters by dispatching each widget's WidgetType to a converter. Init
 * loads an embedded XML mapping into an ObjFactory, and GetTranslater creates one converter per
 * type key and caches it. Translate hands the widget to that shared converter and then calls
 * Exporting. Through SetExporter, converters can read the static resources, track info and
 * PrintCacheManager held in the NotePrintOption.
 */
using Kingdee.BOS.NotePrinting.Framework.PrintImpl;
using Kingdee.BOS.NotePrinting.ReportOne.Form.Engine.X.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Exporter.Impl;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;
using System;
using System.Collections;
using System.Reflection;
using System.IO;
using Kingdee.BOS.NotePrinting.Config;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
using Kingdee.BOS.NotePrinting.Framework.Object;
using Kingdee.BOS.NotePrinting.Resources;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Exporter
{
    /// <summary>
    /// </summary>
    /// <remarks>打印引擎</remarks>
    public class R1PrintW2VExporter
    {
        /// <summary>
        /// 序列工厂
        /// </summary>
        /// <remarks></remarks>
        private ObjFactory _objFactory;

        /// <summary>
        /// 静态资源、运行时轨迹信息
        /// </summary>
        private readonly NotePrintOption notePrintOption;

        /// <summary>
        /// These accessors return null when no option exists, which happens only with the obsolete
        /// parameterless constructor.
        /// </summary>
        internal StaticResource StaticRes
        {
            get
            {
                if (notePrintOption == null) return null;
                return notePrintOption.StaticResource;
            }
        }

        internal Core.NotePrint.RuntimeTrackInfo TrackInfo
        {
            get
            {
                if (notePrintOption == null) return null;
                return notePrintOption.TrackInfo;
            }
        }

        internal PrintCacheManager PrintCacheManager
        {
            get
            {
                if (notePrintOption == null) return null;
                return notePrintOption.PrintCacheManager;
            }
        }

        /// <summary>
        /// 转换器缓存池
        /// </summary>
        /// <remarks></remarks>
        private Hashtable _cacheFactory = new Hashtable();

        /// <summary>
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        [Obsolete("废弃，引入静态资源缓存")]
        public R1PrintW2VExporter()
        {
            Init();
        }

        /// <summary>
        /// </summary>
        /// <param name="resCache"></param>
        /// <remarks></remarks>
        public R1PrintW2VExporter(StaticResource resCache)
        {
            // Wraps a bare resource cache in an option, leaving track info and PrintCacheManager
            // null.
            notePrintOption = new NotePrintOption() { StaticResource = resCache };
            Init();
        }
        
        internal R1PrintW2VExporter(NotePrintOption option)
        {
            notePrintOption = option;
            Init();
        }

        /// <summary>
        /// </summary>
        /// <remarks></remarks>
        private void Init()
        {
            // A missing embedded resource stops construction with an exception, but errors while
            // parsing it are swallowed, leaving a factory with whatever types were loaded.
            Stream xmlStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(NotePrintConfig.WidgetObject2ViewConfig);
            if (xmlStream == null)
                throw new Exception(string.Format("NotePrintError: W2V config xml not fount:{0}", NotePrintConfig.WidgetObject2ViewConfig));

            _objFactory = new ObjFactory();
            try
            {
                _objFactory.loadTypesConfig(xmlStream);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Converters are cached per key and reused for every widget of that type, so their node
        /// and exporter are overwritten on each call; translations on one exporter must not
        /// interleave.
        /// </summary>
        private AR1PNode_W2V GetTranslater(string key)
        {
            object obj = _cacheFactory[key];
            if (obj == null)
            {
                obj = _objFactory.newObject(key);
                _cacheFactory.Add(key, obj);
            }
            AR1PNode_W2V exporter = obj as AR1PNode_W2V;
            if (exporter != null)
            {
                exporter.SetExporter(this);
            }
            return exporter;
        }

        internal T GetTranslater<T>(string key) where T: AR1PNode_W2V
        {
            // The direct cast throws InvalidCastException when the converter registered under the
            // key is of another type.
            return (T)GetTranslater(key);
        }

        private AR1PNode_W2V GetTranslater(IPrintWidget node)
        {
            return GetTranslater(node.WidgetType);
        }

        /// <summary>
        /// 转换PrintWidget为Painter
        /// </summary>
        /// <param name="widget"></param>
        /// <returns></returns>
        public IPainter Translate(IPrintWidget widget)
        {
            var exporter = GetTranslater(widget);
            // SetNode must come before Exporting, since one converter instance serves every widget
            // of this type.
            exporter.SetNode(widget);
            return exporter.Exporting();
        }
    }
}
