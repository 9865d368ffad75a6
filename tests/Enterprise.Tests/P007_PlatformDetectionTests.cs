/*
 * Drives the platform-detection contracts the way a task runner would. Run wraps each parameter
 * string in a task item whose project item carries a FolderDetector, initializes that plug-in
 * against the task, and calls Detect only when ValidateParameters passes. The first test reads
 * back each item's state and message to see how passing, failing and blank parameters are
 * reported. The second registers a task plug-in with DectionTaskPlugInProxy and checks that
 * BeforeCreateTask lets it cancel one project's task and not another's.
 */
using System.Collections.Generic;
using System.IO;
using Kingdee.BOS.PlatformDetection.Contracts;
using Kingdee.BOS.PlatformDetection.Core;
using Kingdee.BOS.PlatformDetection.Model;
using Xunit;

namespace Enterprise.Tests
{
    public class P007_PlatformDetectionTests
    {
        /// <summary>A detector: each ';'-separated folder of its parameter must exist.</summary>
        private class FolderDetector : AbstractDectionItemPlugIn
        {
            public override bool ValidateParameters()
            {
                return this.ParameterIsNotEmpty();
            }

            public override void Detect()
            {
                // Each run starts a fresh details list with one detail per ';'-separated folder,
                // Normal if the folder exists and Error otherwise, carrying the folder path as its
                // message.
                this.TaskItem.TaskDetails = new List<IDectionTaskDetail>();
                foreach (string folder in this.Parameters.Split(';'))
                {
                    this.TaskItem.TaskDetails.Add(new AbstractDectionTaskDetail
                    {
                        TaskItemID = this.TaskItem.TaskItemID,
                        ResultType = Directory.Exists(folder) ? DectionResultType.Normal : DectionResultType.Error,
                        ResultMsg = folder
                    });
                }
                // SetTaskItemMsg builds the item's message from the details just added, so it must
                // follow the loop; the first test expects a pass message when all are Normal and a
                // count of the Error details otherwise.
                this.SetTaskItemMsg();
                this.TaskItem.ItemState = DectionTaskItemState.Completed;
            }

            public override void Repair()
            {
            }
        }

        private class CancelTaskPlugIn : AbstractDectionTaskPlugIn
        {
            public override void BeforeCreateTask(BeforeCreateTaskEventArgs e)
            {
                e.Cancel = e.ProjectModel.DectionProjectId == "blocked";
            }
        }

        /// <summary>Runs every task item through the contracts, as a task runner does.</summary>
        private static IDectionTaskModel Run(params string[] parameters)
        {
            AbstractDectionTask task = new AbstractDectionTask { TaskItems = new List<IDectionTaskItem>() };
            for (int i = 0; i < parameters.Length; i++)
            {
                task.TaskItems.Add(new AbstractDectionTaskItem
                {
                    TaskItemID = "ITEM" + i,
                    ItemSeq = i,
                    ProjectItemModel = new AbstractDectionProjectItem { ItemParam = parameters[i], ItemPlugIns = new FolderDetector() }
                });
            }
            foreach (IDectionTaskItem item in task.TaskItems)
            {
                IDectionItemPlugIn plugIn = item.ProjectItemModel.ItemPlugIns;
                // Initialize comes before ValidateParameters and Detect, which read this.TaskItem
                // and this.Parameters.
                plugIn.Initialize(null, task, item.TaskItemID.ToLowerInvariant());
                if (plugIn.ValidateParameters())
                {
                    plugIn.Detect();
                }
            }
            return task;
        }

        [Fact]
        public void DetectorsReportPassMissingFoldersAndBlankParameters()
        {
            string here = Directory.GetCurrentDirectory();
            string missing = Path.Combine(here, "no-such-folder");
            // Three items are built: an existing folder; two missing folders followed by the
            // existing one again; and a single space.
            IDectionTaskModel task = Run(here, missing + ";" + missing + "2;" + here, " ");

            Assert.Equal(DectionTaskItemState.Completed, task.TaskItems[0].ItemState);
            Assert.Equal("检测通过", task.TaskItems[0].ItemMsg);
            Assert.Equal(DectionTaskItemState.Completed, task.TaskItems[1].ItemState);
            // Item 1 gets three details, two of them Error, and its message counts 2, so only the
            // failing details are counted.
            Assert.Equal("共检测出2条结果。", task.TaskItems[1].ItemMsg);
            // The blank item never reaches Detect, so its Error state and message come from
            // ParameterIsNotEmpty failing on a parameter made only of white space.
            Assert.Equal(DectionTaskItemState.Error, task.TaskItems[2].ItemState);
            Assert.Equal("必须填写参数", task.TaskItems[2].ItemMsg);
        }

        [Fact]
        public void TaskPlugInProxyLetsAPlugInCancelTheTask()
        {
            DectionTaskPlugInProxy proxy = new DectionTaskPlugInProxy();
            proxy.RegisterPlugIn(new CancelTaskPlugIn());
            BeforeCreateTaskEventArgs blocked = new BeforeCreateTaskEventArgs { ProjectModel = new AbstractDectionProject { DectionProjectId = "blocked" } };
            BeforeCreateTaskEventArgs open = new BeforeCreateTaskEventArgs { ProjectModel = new AbstractDectionProject { DectionProjectId = "daily" } };
            proxy.FireBeforeCreateTask(blocked);
            proxy.FireBeforeCreateTask(open);
            // The same registered plug-in sees both events and cancels only the project whose id
            // is "blocked".
            Assert.True(blocked.Cancel);
            Assert.False(open.Cancel);
        }
    }
}
