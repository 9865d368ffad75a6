/*
 * Groups several print jobs under one container with the ID "$common" and presents them as one
 * continuous run of papers. Jobs are kept in insertion order in a list, with a map keyed by job ID
 * that refuses duplicates. When the printer divides pages, each added job is first wrapped in a
 * ReBufferPrintJob. A global paper index is mapped to a job and a job-local index by summing the
 * page counts of earlier jobs, and a job whose count is still -1 takes any index that reaches it.
 * Update, RePagination and PreparePagination pass to every child in list order.
 */
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
using Kingdee.BOS.NotePrinting.Ctrl.Print.Control;
using Kingdee.BOS.NotePrinting.Ctrl.Print.Config;
using System.Collections;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.PrintJob
{
    /// <summary>
    /// 添加多个单据打印的继续打印功能
    /// 缓冲的方式继续，缓存页对象实例
    /// </summary>
    public class MultiBufferPrintJobs : AbstractPrintJob
    {
        public MultiBufferPrintJobs()
        {
            base.SetID("$common");
            jobs = new ArrayList(1);
            jobmap = new Hashtable(1);
        }

        /// <summary>
        /// jobs gives the paging order; jobmap, keyed by GetID(), is only used to reject a second
        /// job with an ID already registered.
        /// </summary>
        private IList jobs;
        private IDictionary jobmap;

        #region IPrintJob 成员

        public override PrintJobConfig getConfig()
        {
            return printAttrMana;
        }
        /// <summary>
        /// 设置分页提供器
        /// </summary>
        /// <param name="virtualModel"></param>
        public override void SetPageProvider(IPageProvider virtualModel)
        {
            // Pages come only from the child jobs, so the container itself takes no page provider.
            throw new System.Exception("This is only a container for IPrintJob.");
        }
        /// <summary>
        /// 添加单据打印对象(IPrintJob)
        /// </summary>
        /// <param name="oneJob"></param>
        public override void AddPrintJob(IPrintJob oneJob)
        {
            if (oneJob != null)
            {
                IPrintJob tempJob = oneJob;
                string id = oneJob.GetID();
                // A job whose ID is already registered is ignored, even if it is a different
                // object.
                if (!jobmap.Contains(id))
                {
                    // With page division on, jobmap and jobs hold the wrapper rather than the job
                    // passed in, and the wrapper splits each child page to the paper bounds.
                    if (printer.isDividePage())
                    {
                        tempJob = new ReBufferPrintJob(oneJob);
                    }
                    jobmap.Add(id, tempJob);
                    jobs.Add(tempJob);
                    initJob(tempJob);
                }
            }
        }

        /// <summary>
        /// Links a child back to this container and hands it the container's printer; AddPrintJob
        /// and changeReFecthPage call it after registering a job.
        /// </summary>
        private void initJob(IPrintJob job)
        {
            job.SetParent(this);
            job.SetPrinter(printer);
        }

        public override void Update()
        {
            for (int i = 0, n = jobs.Count; i < n; i++)
            {
                IPrintJob job = (IPrintJob)jobs[i];
                job.Update();
            }
        }
        /// <summary>
        /// 清除所有的绑定、个性化事情
        /// 调用后,同一份对象还可以进行参数的设置,绑定数据等操作
        /// </summary>
        public override void Clear()
        {
            // RemoveNotify runs on each child before both collections are emptied, which leaves
            // the container ready to take new jobs.
            base.Clear();
            if (jobs != null)
            {
                for (int i = 0, n = jobs.Count; i < n; i++)
                {
                    ((IPrintJob)jobs[i]).RemoveNotify();
                }
                jobs.Clear();
            }
            jobmap.Clear();
        }

        public override Paper GetPaper(int index)
        {
            return CreatePaper(index);
        }

        /// <summary>
        /// Walks the jobs, adding each page count until the running total passes index, then asks
        /// that job for index minus the pages of earlier jobs. Example: counts 3 and 5, index 4:
        /// the total 3 does not pass 4 and the offset becomes 3; the total 8 does, so the second
        /// job builds its paper 1. The paper is then re-indexed to the global 4. A job reporting -1
        /// takes the request at once; if no job is reached, null is returned.
        /// </summary>
        public override Paper CreatePaper(int index)
        {
            Paper paper = null;
            int n = jobs.Count;
            int first_0_index = 0;
            int page_counts = 0;
            // Index 0 goes straight to the first job without reading any page count.
            if (index == 0)
            {
                IPrintJob job = (IPrintJob)jobs[0];
                paper = job.CreatePaper(0);
                if (paper != null) paper.setIndex(index);
                return paper;
            }
            for (int i = 0; i < n; i++)
            {
                IPrintJob job = (IPrintJob)jobs[i];
                int pageCounts = job.GetPageCount();
                if (pageCounts != -1)
                {
                    page_counts += pageCounts;
                    if (index < page_counts)
                    {
                        paper = job.CreatePaper(index - first_0_index);
                        break;
                    }
                }
                else
                {
                    paper = job.CreatePaper(index - first_0_index);
                    break;
                }
                first_0_index += job.GetPageCount();
            }
            if (paper != null) paper.setIndex(index);
            return paper;
        }
        /// <summary>
        /// 获取页面
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public override Page GetPage(int index)
        {
            throw new System.Exception();
        }
        public override IPrintJob GetPrintJob(int index)
        {
            if (index > jobs.Count - 1)
            {
                return null;
            }
            else return (IPrintJob)jobs[index];
        }
        public override int GetTaskCount()
        {
            return jobs.Count;
        }
        /// <summary>
        /// 返回总的页码（包含其管理的每一IPrintJob的页）
        /// </summary>
        /// <returns></returns>
        public override int GetPageCount()
        {
            int pageCount = 0;
            for (int i = 0, n = jobs.Count; i < n; i++)
            {
                IPrintJob job = (IPrintJob)jobs[i];
                int cnt = job.GetPageCount();
                if (cnt == -1)
                {
                    ((AbstractPrintJob)job).BufferPrint();
                    cnt = job.GetPageCount();
                }
                if (cnt != -1)
                {
                    pageCount += cnt;
                }
                else
                {
                    pageCount = -1;
                    break;
                }
            }
            this.pageCount = pageCount;
            return this.pageCount;
        }

        /// <summary>
        /// Returns the total cached by the last GetPageCount without counting again.
        /// </summary>
        public override int GetPageCount2()
        {
            return this.pageCount;
        }

        public override void RePagination()
        {
            for (int i = 0, n = jobs.Count; i < n; i++)
            {
                IPrintJob job = (IPrintJob)jobs[i];
                job.RePagination();
            }
        }

        /// <summary>
        /// 根据内置页数索引 取得 此job,可能是只有当前的某个job来定义该索引
        /// </summary>
        /// <param name="paperIndex"></param>
        public override IPrintJob GetPrintJobByPaperIndex(int paperIndex)
        {
            int n = jobs.Count;
            int maxPage = 0;
            //如果传进来的参数是0，并且索引中第一个打印任务存在时，直接返回这个打印任务，然后用这个返回的打印任务
            //去获取paper
            if (paperIndex == 0 && n > 0)
            {
                return (IPrintJob)jobs[0];
            }

            for (int i = 0; i < n; i++)
            {
                IPrintJob job = (IPrintJob)jobs[i];
                maxPage += job.GetPageCount();
                if (job.GetPageCount() == -1 || paperIndex < maxPage)
                {
                    return job;
                }
            }
            return null;
        }

        public override PrintJobConfig[] GetJobsConfigs()
        {
            int n = jobs.Count;
            PrintJobConfig[] maps = new PrintJobConfig[n];
            for (int i = 0; i < n; i++)
            {
                IPrintJob job = (IPrintJob)jobs[i];
                maps[i] = job.getConfig();
            }
            return maps;
        }

        public override void PreparePagination()
        {
            // Every child refreshes its data before any of them prepares pagination.
            this.Update();
            for (int i = 0, n = jobs.Count; i < n; i++)
            {
                IPrintJob job = (IPrintJob)jobs[i];
                job.PreparePagination();
            }
        }
        /// <summary>
        /// Re-registers the current jobs in the same order, rebuilding jobmap from each job's
        /// present ID and running initJob again. Existing wrappers are kept and no new wrapping
        /// happens. Hashtable.Add throws if two jobs now report the same ID.
        /// </summary>
        public void changeReFecthPage(bool isReFetchPage)
        {
            int n = jobs.Count;
            ArrayList jobCaches = new ArrayList();
            for (int i = 0; i < n; i++)
            {
                IPrintJob job = (IPrintJob)jobs[i];
                jobCaches.Add(job);
            }
            jobs.Clear();
            jobmap.Clear();
            for (int i = 0, max = jobCaches.Count; i < max; i++)
            {
                IPrintJob newJob = (IPrintJob)jobCaches[i];
                jobmap.Add(newJob.GetID(), newJob);
                jobs.Add(newJob);
                initJob(newJob);
            }
        }

        /// <summary>
        /// True when there are no jobs or every job reports empty; stops at the first job that is
        /// not empty.
        /// </summary>
        public override bool IsEmpty()
        {
            int n = jobs.Count;
            bool isempty = true;
            for (int i = 0; i < n; i++)
            {
                IPrintJob job = (IPrintJob)jobs[i];
                if (!job.IsEmpty())
                {
                    return false;
                }
            }
            return isempty;
        }

        public override PaperInfo GetPaperInfo()
        {
            return paperInfo;
        }


        #endregion

        /// <summary>
        /// Test papers come from the first job only.
        /// </summary>
        public override Paper GetTestPaper(bool testType)
        {
            return this.GetPrintJob(0).GetTestPaper(testType);
        }
    }
}
