/*
 * Checks that the InterestStatist report plug-in can be created from its assembly-qualified name,
 * and that PreOpenForm throws KDExceptionLicense when the form is opened with a bare Context.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Xunit;

namespace Enterprise.Tests
{
    public class P012_FinScReportPlugInTests
    {
        [Fact]
        public void TheReportPlugInIsCreatedByClassNameAndRefusesToOpenWithoutTheFeatureLicence()
        {
            var plugIn = TypesContainer.CreateInstance<AbstractDynamicFormPlugIn>("IxbeNo.FIN.SC.Report.PlugIn.InterestStatist, IxbeNo.FIN.SC.Report.PlugIn");
            Assert.NotNull(plugIn);
            Assert.Throws<KDExceptionLicense>(() => plugIn.PreOpenForm(new PreOpenFormEventArgs(new Context(), null)));
        }
    }
}
