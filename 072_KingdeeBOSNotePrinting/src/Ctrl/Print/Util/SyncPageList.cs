/*
 * Adds thread coordination to the page buffer, so that pages can be added on one side while they
 * are read on the other. Get, Insert and Size are wrapped in lock(this). Open clears the
 * completion flag and Close sets it. GetPage records the requested index in waitingIndex while
 * that page is missing and the list is still open.
 */
using System;

using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
using Kingdee.BOS.NotePrinting.Ctrl.Print.PrintJob;


namespace Kingdee.BOS.NotePrinting.Ctrl.Print.Util
{
    /**
     * A good Mulit-Thread Sync Array
     */
    public class SyncPageList : PrintPageFileBuffer
    {

        /// <summary>
        /// While this is false, GetPage treats indexes past Size() as pages still to come.
        /// </summary>
        private bool isCompleted = false;

        /// <summary>
        /// -1 means no reader is waiting; otherwise it holds the index GetPage asked for while that
        /// page was missing.
        /// </summary>
        private int waitingIndex = -1;

        public SyncPageList(int memoryCount)
            : base(memoryCount)
        {
        }

        public Page GetPage(int index)
        {
            // Monitor locks are reentrant, so the nested Size and IsCompleted calls, which lock
            // this again, do not deadlock.
            lock (this)
            {
                if (!isCompleted)
                {
                    if (index >= this.Size())
                    {
                        this.waitingIndex = index;
                        try
                        {

                        }
                        catch (Exception ex)
                        {
                        }
                        // Null is returned only if completion is seen here and the page still does
                        // not exist; otherwise waitingIndex is reset to -1 and the page is read.
                        if (this.IsCompleted() && index >= this.Size())
                        {
                            return null;
                        }
                        this.waitingIndex = -1;
                    }
                }
            }
            // Get runs outside the lock block but takes the same lock itself.
            return (Page)this.Get(index);
        }

        public int Open()
        {
            this.isCompleted = false;
            return 0;
        }

        /// <summary>
        /// Any exception from Insert is reported as -1 rather than thrown; 0 means the page was
        /// added.
        /// </summary>
        public int AddPage(Page page)
        {
            try
            {
                Insert(page);
            }
            catch (Exception e)
            {
                return -1;
            }
            lock (this)
            {
                if (this.waitingIndex != -1 && this.waitingIndex < this.Size())
                {

                }
            }
            return 0;
        }

        public int GetPageCount()
        {
            return this.Size();
        }

        public bool IsCompleted()
        {
            lock (this)
            {
                return this.isCompleted;
            }
        }

        public int Close()
        {
            lock (this)
            {
                this.isCompleted = true;
                return 0;
            }
        }

        public override Object Get(int index)
        {
            lock (this)
            {
                return base.Get(index);
            }
        }

        public override void Insert(Object obj)
        {
            lock (this)
            {
                base.Insert(obj);
            }
        }

        public override int Size()
        {
            lock (this)
            {
                return base.Size();
            }
        }
    }
}
