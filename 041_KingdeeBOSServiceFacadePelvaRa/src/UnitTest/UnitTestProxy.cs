/*
 * Calls unit-test operations on the service. TestObjectAction comes in two forms: one hands the
 * TestObjectResult to a callback, the other returns it. TestIDEAction exists only in the callback
 * form.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.UnitTest;
using Kingdee.BOS.ServiceFacade;
using Kingdee.BOS.ServiceFacade.PelvaRaFx;
using System;

namespace Kingdee.BOS.ServiceFacade.PelvaRa.UnitTest
{
	public class UnitTestProxy : BaseServiceProxy
	{
		protected override string ServiceName
		{
			get
			{
				return "Kingdee.BOS.ServiceFacade.ServicesStub.UnitTest.UnitTestService";
			}
		}

		public void TestObjectAction(string para, Action<TestObjectResult> callBack)
		{
			// The callback is passed ahead of the argument array; the result is delivered through
			// callBack instead of being returned.
			base.ExecuteService<TestObjectResult>("TestObjectAction", callBack, new object[]
			{
				para
			});
		}

		public TestObjectResult TestObjectAction(string para)
		{
			return base.ExecuteService<TestObjectResult>("TestObjectAction", new object[]
			{
				para
			});
		}

		public void TestIDEAction(string para, Action<TestObjectResult> callBack)
		{
			base.ExecuteService<TestObjectResult>("TestIDEAction", callBack, new object[]
			{
				para
			});
		}
	}
}
