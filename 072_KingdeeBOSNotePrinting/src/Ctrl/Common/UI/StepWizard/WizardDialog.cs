/*
 * Runs a modal multi-step wizard whose steps live in an ordered, growable list, swapping each
 * step's content into one panel as the user moves. Navigation first asks the current step through
 * outThisStep, which can veto the move, defer to the list order, or name a new step that replaces
 * every later step in the list. Each step is initialised once with the shared StepsManager, then
 * told on every entry where it came from and in which direction. setStepsList must be called
 * before show. Finishing or cancelling destroys each step still in the list before closing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.Ctrl.Common.UI.StepWizard
{
    public class WizardDialog : Form
    {
        private string titleStr;

        /// <summary>
        /// When true, showTitle rewrites the caption with the step position on every step change.
        /// </summary>
        private bool isShowCount;

        /// <summary>
        /// Held by reference, so branching later truncates and extends the very list passed to
        /// setStepsList.
        /// </summary>
        private IList<IWizardStep> steps;

        /// <summary>
        /// Public, and written by StepsManager.setNextStep as well as by the navigation methods
        /// here.
        /// </summary>
        public IWizardStep currentStep;

        private StepsManager stepsManager;

        /// <summary>
        /// Keys are steps whose initStep has already run. Steps dropped from the list are removed
        /// here too, so a step added back later is initialised again.
        /// </summary>
        private Hashtable mapIsStepInited;

        /// <summary>
        /// Set by quit; true only after a successful finish.
        /// </summary>
        private bool _isFinished = false;

        public WizardDialog()
        {
            InitializeComponent();
            stepsManager = new StepsManager(this);
        }

        public bool isFinished()
        {
            return _isFinished;
        }

        /// <summary>
        /// Without a steps list, currentStep is null and intoStep does nothing, so the dialog opens
        /// with an empty panel.
        /// </summary>
        public void show()
        {
            intoStep(currentStep, null, false);
            StartPosition = FormStartPosition.CenterParent;
            ShowDialog();
        }

        public void showAsSingle()
        {
            isSingle = true;
            show();
        }

        /// <summary>
        /// The Hashtable indexer returns null for an unknown key, which marks a step as not yet
        /// initialised. Button defaults are applied before intoThisStep so the step can override
        /// them through its StepsManager. prev is null on first display, and isOppose is true when
        /// arriving through the previous button.
        /// </summary>
        public void intoStep(IWizardStep step, IWizardStep prev, bool isOppose)
        {
            if (step == null)
                return;

            if (getMapIsStepInited()[step] == null)
            {
                step.initStep(stepsManager);
                getMapIsStepInited().Add(step, true);
            }

            panContent.Controls.Clear();
            panContent.Controls.Add(step.getContent());

            showTitle(step);

            getNextStepButton().Enabled = defaultNectStepEnabled();
            getPrevStepButton().Enabled = defaultPrevStepEnabled();
            step.intoThisStep(prev, isOppose);
        }

        /// <summary>
        /// outThisStep(false) decides the move: returning the current step vetoes it, null means
        /// follow the list, and any other step starts a new branch. A finish request stops right
        /// after the veto check and reports success without changing steps. Returns false if the
        /// move is vetoed or the list lookup throws.
        /// </summary>
        private bool doNextStep(bool isFromFinish)
        {
            IWizardStep next = currentStep.outThisStep(false);
            if (next == currentStep)
            {
                return false;
            }
            else if (isFromFinish)
            {
                return true;
            }

            if (next == null)
            {
                try
                {
                    next = getNextStepInList(currentStep);
                }
                catch (WizardDialogException)
                {
                    return false;
                }
            }
            else
            {
                // Drops every step after the current one before appending next, so the list always
                // ends with the branch just taken.
                addNewStepIntoList(currentStep, next);
            }
            
            IWizardStep prev = currentStep;
            currentStep = next;
            intoStep(currentStep, prev, false);
            return true;
        }

        /// <summary>
        /// outThisStep(true) returning the current step vetoes going back. Any other result is
        /// ignored, and the step before the current one in the list is used.
        /// </summary>
        private void doPreviousStep()
        {
            IWizardStep prev = currentStep.outThisStep(true);
            if (currentStep == prev)
            {
            }
            else
            {
                try
                {
                    prev = getPrevStepInList(currentStep);
                }
                catch (WizardDialogException)
                {
                    return;
                }
                IWizardStep prev2 = currentStep;
                currentStep = prev;
                intoStep(currentStep, prev2, true);
            }
        }

        /// <summary>
        /// Builds the title, an underscore, and a localized "step n of m" phrase. Here n is the
        /// step's list index plus one and m is the current list length, so the second of three
        /// steps shows 2 and 3. Branching changes the list, so m can differ from one step to the
        /// next.
        /// </summary>
        private void showTitle(IWizardStep step)
        {
            if (isShowCount)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(titleStr);
                sb.Append("_");
                sb.Append(getMLS("titlePrompt1", ResManager.LoadKDString("第", "002024030012172", SubSystemType.BOS)));
                sb.Append((this.getStepsList().IndexOf(step) + 1).ToString());
                sb.Append(getMLS("titlePrompt2", ResManager.LoadKDString("步，共", "002024030006196", SubSystemType.BOS)));
                sb.Append(getStepsList().Count);
                sb.Append(getMLS("titlePrompt3", ResManager.LoadKDString("步", "002024030012175", SubSystemType.BOS)));
                this.Text = sb.ToString();
            }
        }

        public void setTitle(string titleStr, bool isShowCount)
        {
            this.titleStr = titleStr;
            this.isShowCount = isShowCount;
            this.Text = titleStr;
        }

        private Hashtable getMapIsStepInited()
        {
            if (mapIsStepInited == null)
            {
                mapIsStepInited = new Hashtable();
            }
            return mapIsStepInited;
        }

        /// <summary>
        /// The list must hold at least one step, because ElementAt(0) throws on an empty list; the
        /// first element becomes the current step.
        /// </summary>
        public void setStepsList(IList<IWizardStep> steps)
        {
            this.steps = steps;
            currentStep = steps.ElementAt(0);
        }

        public IList<IWizardStep> getStepsList()
        {
            if (steps == null)
            {
                steps = new List<IWizardStep>();
            }
            return steps;
        }
  
        public IWizardStep getCurrentStep()
        {
            return currentStep;
        }

        /// <summary>
        /// Returns null when the step is absent (IndexOf gives -1) or is the last element;
        /// otherwise returns the element at the next index.
        /// </summary>
        public IWizardStep getNextStepInList(IWizardStep step)
        {
            int idx = getStepsList().IndexOf(step);
            if (idx == -1 || idx == getStepsList().Count - 1)
                return null;

            Object obj = getStepsList()[(idx + 1)];
            if (obj != null)
            {
                if (getStepsList()[(idx + 1)] is IWizardStep)
                    return getStepsList()[(idx + 1)];
                typeErr();
            }
            return null;
        }

        /// <summary>
        /// idx &lt;= 0 covers both a missing step and the first step, so either yields null.
        /// </summary>
        public IWizardStep getPrevStepInList(IWizardStep step)
        {
            int idx = getStepsList().IndexOf(step);
            if (idx <= 0)
                return null;
            Object obj = getStepsList()[(idx - 1)];
            if (obj != null)
            {
                if (obj is IWizardStep)
                    return (IWizardStep)obj;
                typeErr();
            }
            return null;
        }

        /// <summary>
        /// Removes from the end down to just after step, which keeps indices valid while removing.
        /// For [A, B, C, D] with step B, it removes D then C, and appending N gives [A, B, N]. A
        /// step not in the list gives idx -1, which empties the list before N is appended.
        /// </summary>
        public void addNewStepIntoList(IWizardStep step, IWizardStep newNextStep)
        {
            int idx = getStepsList().IndexOf(step);
            for (int i = getStepsList().Count - 1; i > idx; --i)
            {
                IWizardStep temp = getStepsList()[i];
                getStepsList().RemoveAt(i);
                getMapIsStepInited().Remove(temp);
            }
            getStepsList().Add(newNextStep);
        }

        private void typeErr()
        {
            throw new WizardDialogException("Element in Steps list is not IWizardStep");
        }

        public Button getPrevStepButton()
        {
            return btnPrev;
        }

        public Button getNextStepButton()
        {
            return btnNext;
        }

        public Button getFinishButton()
        {
            return btnFinish;
        }

        /// <summary>
        /// True only when the current step has a predecessor in the list that reports itself
        /// returnable; a lookup error counts as having no predecessor.
        /// </summary>
        public bool defaultPrevStepEnabled()
        {
            IWizardStep prev = null;
            try
            {
                prev = getPrevStepInList(getCurrentStep());
            }
            catch
            {
            }
            if (prev == null || !prev.isReturnable())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks only that the list holds a step after the current one.
        /// </summary>
        public bool defaultNectStepEnabled()
        {
            IWizardStep next = null;
            try
            {
                next = getNextStepInList(getCurrentStep());
            }
            catch
            {
            }
            if (next == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Always true. intoStep does not touch the finish button, so it keeps whatever state a
        /// step last gave it.
        /// </summary>
        public bool defaultFinishEnabled()
        {
            return true;
        }

        /// <summary>
        /// 获取多语文
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static String getMLS(String key, String defaultValue)
        {
            // The key is ignored and the already localized default is returned unchanged.
            return defaultValue;
        }

        #region Dialog Run Manage
        private bool isSingle = false;

        /// <summary>
        /// Calls destroy with the same flag on each step in the current list, in list order, then
        /// closes the form.
        /// </summary>
        private void quit(bool _isFinished)
        {
            this._isFinished = _isFinished;
            foreach (IWizardStep step in getStepsList())
            {
                step.destroy(_isFinished);
            }
            if (isSingle)
            {
            }
            else
            {
            }
            Close();
        }
        #endregion

        #region View and Event Class
        public class WizardDialogException : Exception
        {
            public WizardDialogException(string message)
                : base(message)
            {
            }
        }

        /// <summary>
        /// Cancel skips the step's veto check and marks the wizard as not finished.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            quit(false);
        }

        private void btnPrev_Click(object sender, EventArgs e)
        {
            doPreviousStep();
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            doNextStep(false);
        }

        /// <summary>
        /// Finish first lets the current step veto through doNextStep. The dialog closes as
        /// finished only when the step does not return itself.
        /// </summary>
        private void btnFinish_Click(object sender, EventArgs e)
        {
            if (doNextStep(true))
            {
                quit(true);
            }
        }
        #endregion

        #region UI Declaration

        /// <summary>
        /// Holds one control at a time: the content of the current step, replaced by intoStep.
        /// </summary>
        private Panel panContent;

        private Button btnCancel;

        private Button btnPrev;

        private Button btnNext;

        private Button btnFinish;

        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panContent = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnPrev = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.btnFinish = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // panContent
            // 
            this.panContent.Location = new System.Drawing.Point(12, 12);
            this.panContent.Name = "panContent";
            this.panContent.Size = new System.Drawing.Size(550, 383);
            this.panContent.TabIndex = 0;
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(242, 414);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = ResManager.LoadKDString("取消", "002024030012178", SubSystemType.BOS);
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnPrev
            // 
            this.btnPrev.Location = new System.Drawing.Point(324, 414);
            this.btnPrev.Name = "btnPrev";
            this.btnPrev.Size = new System.Drawing.Size(75, 23);
            this.btnPrev.TabIndex = 2;
            this.btnPrev.Text = ResManager.LoadKDString("上一步", "002024030012181", SubSystemType.BOS);
            this.btnPrev.UseVisualStyleBackColor = true;
            this.btnPrev.Click += new System.EventHandler(this.btnPrev_Click);
            // 
            // btnNext
            // 
            this.btnNext.Location = new System.Drawing.Point(406, 414);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(75, 23);
            this.btnNext.TabIndex = 3;
            this.btnNext.Text = ResManager.LoadKDString("下一步", "002024030012184", SubSystemType.BOS);
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // btnFinish
            // 
            this.btnFinish.Location = new System.Drawing.Point(488, 414);
            this.btnFinish.Name = "btnFinish";
            this.btnFinish.Size = new System.Drawing.Size(75, 23);
            this.btnFinish.TabIndex = 4;
            this.btnFinish.Text = ResManager.LoadKDString("完成", "002024030012187", SubSystemType.BOS);
            this.btnFinish.UseVisualStyleBackColor = true;
            this.btnFinish.Click += new System.EventHandler(this.btnFinish_Click);
            // 
            // WizardDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(575, 460);
            this.Controls.Add(this.btnFinish);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.btnPrev);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.panContent);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WizardDialog";
            this.Text = ResManager.LoadKDString("数据表格向导", "002024030012190", SubSystemType.BOS);
            this.ResumeLayout(false);
        }
        #endregion

        #endregion
    }
}
