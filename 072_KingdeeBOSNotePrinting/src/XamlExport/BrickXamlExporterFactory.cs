/*
 * Maps brick types to exporter types and creates a new exporter instance for a given brick. The
 * lookup starts at the brick's exact type and walks up its base classes until it finds a
 * registered type. A subclass with no registration of its own therefore uses the exporter of its
 * nearest registered ancestor. The static constructor fills the table once, and
 * IsBrickExportsAsImage uses the same lookup to test for the image exporter.
 */
using System;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Export.Pdf;
using DevExpress.XtraPrinting.Design;
using Kingdee.BOS.NotePrinting.XamlExport.BrickExporters;
using DevExpress.XtraPrinting.BarCode;
using System.Collections.Concurrent;
using Kingdee.BOS.Util;


namespace Kingdee.BOS.NotePrinting.XamlExport
{
    internal static class BrickXamlExporterFactory
    {

        #region Private fields
        /// <summary>
        /// Key is a brick type, value an exporter type; exporters are built with
        /// Activator.CreateInstance, so they need a public parameterless constructor.
        /// </summary>
        private static ConcurrentDictionary<Type, Type> exportersHashTable;
 
        #endregion
        #region Constructor

        static BrickXamlExporterFactory()
        {
            exportersHashTable = new ConcurrentDictionary<Type, Type>();
            RegisterExporters();
        }

        #endregion
        #region Public methods
        public static BrickXamlExporterBase CreateExporter(BrickBase brick)
        {

            // Null means neither the brick's type nor any of its base types is registered.
            BrickXamlExporterBase exporter = CreateExporterCore(brick.GetType());
            if (exporter == null)
            {
                return null;
            }
            return exporter;
        }

        /// <summary>
        /// Tries the exact type first. If it is not registered, or the created object is not a
        /// BrickXamlExporterBase, it recurses on the base type. It stops with null once BaseType is
        /// null, at Object. Example: an unregistered subclass of TextBrick misses, so TextBrick is
        /// tried next and yields TextBrickXamlExporter.
        /// </summary>
        private static BrickXamlExporterBase CreateExporterCore(Type brickType, int deep = 1)
        {
            Type exporterType;
            BrickXamlExporterBase res;
            if (exportersHashTable.TryGetValue(brickType, out exporterType))
            {
                res = Activator.CreateInstance(exporterType) as BrickXamlExporterBase;
                if (res != null)
                {
                    return res;
                }
            }

            if (brickType.BaseType == null)
            {
                return null;
            }

            // The depth counter and a limit of 100 are handed to RecursionLimitUtils.Run, which
            // wraps the recursive call on the base type.
            int currDepth = deep;

            return RecursionLimitUtils.Run(ref currDepth, 100, () =>
            {
                return CreateExporterCore(brickType.BaseType, currDepth);
            }, "BrickXamlExporterFactory.CreateExporterCore");
        }


        /// <summary>
        /// Builds a throwaway exporter and is true when it is a BrickImageXamlExporter or derives
        /// from it, as with a VisualBrick subclass that has no closer registration.
        /// </summary>
        public static bool IsBrickExportsAsImage(BrickBase brick)
        {
            return (CreateExporterCore(brick.GetType(), 1) is BrickImageXamlExporter);
        }
        /// <summary>
        /// Indexer assignment, so registering the same brick type again replaces the earlier
        /// exporter type.
        /// </summary>
        private static void RegisterExporter(Type brickType, Type exporterType)
        {
            exportersHashTable[brickType] = exporterType;
        }
        #endregion

        #region Default registrations
        //新增自定义brick导出器的时候，需要在这里添加注册一下brick
        private static void RegisterExporters()
        {
            RegisterExporter(typeof(TextBrick), typeof(TextBrickXamlExporter));

            RegisterExporter(typeof(BrickContainer), typeof(ContainerBrickXamlExporter));
            RegisterExporter(typeof(CompositeBrick), typeof(ContainerBrickXamlExporter));

            RegisterExporter(typeof(PanelBrick), typeof(PanelBrickXamlExporter));
            RegisterExporter(typeof(Page), typeof(PageXamlExporter));
            RegisterExporter(typeof(LineBrick), typeof(LineBrickXamlExporter));
            RegisterExporter(typeof(CheckBoxBrick), typeof(CheckBoxBrickXamlExporter));
            RegisterExporter(typeof(PageInfoTextBrick), typeof(PageInfoTextBrickXamlExporter));
            // VisualBrick is the base of the other visual bricks, so this entry catches any visual
            // brick with no closer match and exports it as an image.
            RegisterExporter(typeof(VisualBrick), typeof(XamlExport.BrickExporters.BrickImageXamlExporter));
        }
        #endregion
    }
}
