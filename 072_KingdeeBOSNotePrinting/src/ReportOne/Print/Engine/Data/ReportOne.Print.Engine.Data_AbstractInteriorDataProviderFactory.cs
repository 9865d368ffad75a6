/*
 * Contract for factories that pick a data provider for a print data source, optionally reusing a
 * delegate, and that supply its special or general data processor.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Print.Data;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Data
{
    /// <summary>
    /// 内部数据提供者工厂基类
    /// </summary>
    public abstract class AbstractInteriorDataProviderFactory
    {
        public abstract AbstractPrintDataProvider GetUsableDataProvider(SystemR1PrintDataSource ds, AbstractPrintDataProvider delegateObj);

        public abstract AbstractDataProcessor GetSpecialDataProcessor(SystemR1PrintDataSource ds);

        public abstract AbstractDataProcessor GetDataProcessor(SystemR1PrintDataSource ds);
    }
}
