/*
 * Resolves data providers and processors for R1 print data sources. The two special-data methods
 * look up the handler that NoteSpecialDatas registers under the source's SpecialType and delegate
 * to it, returning null for an unregistered type. GetDataProcessor instead builds a processor by
 * reflection from the source's ProcessClassName.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Print.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Data;
using System;

namespace Kingdee.BOS.NotePrinting.KDNote.Impl.R1Note.SpecialData
{
    /// <summary>
    /// 套打工厂类
    /// </summary>
    public class NoteInteriorDataProviderFactory : AbstractInteriorDataProviderFactory
    {
        public override AbstractPrintDataProvider GetUsableDataProvider(SystemR1PrintDataSource ds, AbstractPrintDataProvider delegateObj)
        {
            INoteSpecialData idata = NoteSpecialDatas.GetSpecialData(ds.SpecialType);
            if (idata != null)
            {
                return idata.GetUsableDataProvider(ds, delegateObj);
            }
            return null;
        }

        public override AbstractDataProcessor GetSpecialDataProcessor(SystemR1PrintDataSource ds)
        {
            INoteSpecialData idata = NoteSpecialDatas.GetSpecialData(ds.SpecialType);
            if (idata != null)
            {
                return idata.GetDataProcessor();
            }
            return null;
        }

        public override AbstractDataProcessor GetDataProcessor(SystemR1PrintDataSource ds)
        {
            // Every failure yields null: a missing class name, a name Type.GetType cannot resolve
            // (it returns null, and CreateInstance(null) then throws), a type without a public
            // parameterless constructor, or a type not derived from AbstractDataProcessor.
            string className = ds.ProcessClassName;
            if (className == null)
            {
                return null;
            }
            Type tp = null;
            try
            {
                tp = Type.GetType(className);
            }
            catch (Exception ex)
            {
                return null;
            }
            object tmp;
            try
            {
                tmp = Activator.CreateInstance(tp);
            }
            catch (Exception ex)
            {
                return null;
            }
            if (tmp is AbstractDataProcessor)
            {
                return tmp as AbstractDataProcessor;
            }
            return null;
        }
    }
}
