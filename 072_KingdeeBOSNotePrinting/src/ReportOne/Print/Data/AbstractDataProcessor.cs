/*
 * Base for a step that takes a fetched row collection together with its data source and returns a
 * processed collection.
 */
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Data
{
    public abstract class AbstractDataProcessor
    {
        public abstract Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection process(Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection rowSet, R1PrintDataSource ds);
    }
}
