/*
 * Runs the model's BeforeSave step and then the normal print writer, which sorts and serializes
 * the model.
 */
using System.Xml;
using Kingdee.BOS.NotePrinting.ReportOne.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model.IO
{
   public class R1PrintXmlWriterForSave:R1PrintXmlWriter
   {
       public override XmlElement toXml(ReportModel model, IDataXmlTrans dataXmlTrans)
       {
           model.BeforeSave();
           return base.toXml(model, dataXmlTrans);
       }
    }
}
