/*
 * Prepares and starts page generation for a runtime model. It reads the report's print info and
 * uses the printable area size as the page width and height. These values, the model, the engine
 * listener and the custom page numbering go into an R1PrintGenerateParam, which is passed to the
 * page provider. EngineListener and CustomPageNumParam are read when Generate runs, so they must
 * be set before it. StopPageProvider asks the provider to stop a running engine.
 */
using System.Drawing;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model;
using Kingdee.BOS.NotePrinting.Model;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Browser
{
    class Generater
    {
        private R1PrintPageProvider _pageProvider;
        private RuntimeModel _runtimeModel;

        private IR1PrintEngineListener _engineListener;
        public IR1PrintEngineListener EngineListener
        {
            get { return _engineListener; }
            set { _engineListener = value; }
        }

        public CustomPageNumParam CustomPageNumParam { get; set; }
        

        public Generater(R1PrintPageProvider provider, RuntimeModel model)
        {
            _pageProvider = provider;
            _runtimeModel = model;
        }

        public void Generate() {
            R1PrintInfo printInfo = R1PrintModelHelper.GetPrintInfo(_runtimeModel.ReportModel);
            Size size = printInfo.GetPrintableAreaSize();
            if (printInfo.IsDynamicPaper)
            {
                // On dynamic paper the height passed on is int.MaxValue, which leaves the page
                // height effectively unbounded for the engine.
                size.Height = int.MaxValue;
            }
            R1PrintGenerateParam paramObj = new R1PrintGenerateParam();
            paramObj.PageWidth = size.Width;
            paramObj.PageHeight = size.Height;
            paramObj.RuntimeModel = this._runtimeModel;
            paramObj.EngineListener = this._engineListener;
            paramObj.CustomPageNumParam = this.CustomPageNumParam;
            _pageProvider.Generate(paramObj);
        }
        public void StopPageProvider() {
            _pageProvider.ForceStop();
        }
    }
}
