using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Workflow;
using Kingdee.BOS.Workflow.Configuration;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Hosting;
using Xunit;

namespace Enterprise.Tests
{
    public class P074_WorkflowTests
    {
        /// <summary>A process drawn the way the designer builds it: a start node, one approval node and the line between them.</summary>
        private static Process Define(out Activity start, out NativeActivity approve)
        {
            Process process = new Process();
            start = new StartActivity { ActivityId = 1, DisplayName = new LocaleValue("开始", 2052) };
            process.Activities.Add(start);
            process.EndInit();
            approve = process.InsertActivity("审批", 2052);
            process.InsertLine(start, approve);
            return process;
        }

        private static string[] Validate(Process process)
        {
            ValidationStream stream = new ValidationStream(true);
            process.Validate(stream);
            return stream.Errors.Select(e => e.Message).ToArray();
        }

        [Fact]
        public void ADesignedProcessPassesValidation()
        {
            Activity start;
            NativeActivity approve;
            Process process = Define(out start, out approve);

            Assert.Same(start, process.StartActivity);
            Assert.Equal(2, approve.ActivityId);
            Line line = process.Lines.Single();
            Assert.Equal(1, line.SourceId);
            Assert.Equal(2, line.TargetId);
            Assert.Empty(Validate(process));
        }

        [Fact]
        public void BrokenDefinitionsAreReported()
        {
            Activity start;
            NativeActivity approve;
            Process process = Define(out start, out approve);

            // A second node of the same name gets the next id and a numbered name, but nothing leads into it.
            NativeActivity orphan = process.InsertActivity("审批", 2052);
            Assert.Equal(3, orphan.ActivityId);
            Assert.Equal("审批(1)", orphan.DisplayName[2052]);
            string[] errors = Validate(process);
            Assert.Equal(new[] { "所有节点都必须有连入线" }, errors);

            // Joining the orphan up, with one line from it into a node that is not in the process.
            process.Lines.Add(new Line { LineId = 7, SourceId = 2, TargetId = 3 });
            process.Lines.Add(new Line { LineId = 8, SourceId = 3, TargetId = 99 });
            errors = Validate(process);
            Assert.Contains("有无效的连接线", errors);
            Assert.DoesNotContain("所有节点都必须有连入线", errors);

            // Two lines between the same two nodes are refused when drawn.
            Assert.Throws<ValidateException>(() => process.InsertLine(start, approve));
        }

        [Fact]
        public void WrappersOfEqualListsFindEachOtherAsKeys()
        {
            var values = new Dictionary<MixObjectWrapper, string> { { new MixObjectWrapper(new List<int> { 1, 2 }), "a" } };
            Assert.True(values.ContainsKey(new MixObjectWrapper(new List<int> { 1, 2 })));
            Assert.Equal(0, new MixObjectWrapper(null).GetHashCode());
        }

        [Fact]
        public void TheLoaderReadsTheGivenConfigFile()
        {
            string path = Path.Combine(Path.GetTempPath(), "p074-" + Guid.NewGuid().ToString("N") + ".config");
            File.WriteAllText(path, "<configuration><configSections><section name=\"workflow\" type=\"" + typeof(WorkflowConfigSection).AssemblyQualifiedName + "\" /></configSections>"
                + "<workflow><services><service name=\"s\" impl=\"No.Such.Service, NoSuchAssembly\" /></services></workflow></configuration>");
            try
            {
                // The section is found in that file, and a service type that does not resolve stops the load by name.
                var e = Assert.Throws<InitializeException>(() => WorkflowLoader.Initialize(path));
                Assert.Equal("Fail to load type of service impl: No.Such.Service, NoSuchAssembly", e.Message);
            }
            finally { File.Delete(path); }
        }
    }
}
