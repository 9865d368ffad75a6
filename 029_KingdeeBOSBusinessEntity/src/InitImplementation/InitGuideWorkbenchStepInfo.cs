/*
 * Describes how one step of a guide workbench is displayed. The step is tied to its workbench by
 * InitGuideWorkbenchID and placed by Index, and it carries a title, a description, course links,
 * study-time text and a button with separate initial and end captions.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.InitImplementation
{
    public class InitGuideWorkbenchStepInfo
    {
        public int InitGuideWorkbenchID { get; set; }
        public int Index { get; set; }
        public string StepName { get; set; }
        public string StepTitle { get; set; }
        public string StepTitleURL { get; set; }
        public bool TitleClickEnable { get; set; }
        public int TitleFontSize { get; set; }

        public string Description { get; set; }
        public int DescriptionMaxWidthPercent { get; set; }

        /// <summary>
        /// Holds the links listed under this step, and each InitGuideWorkbenchLink carries its own
        /// StepID. The list is null until it is assigned.
        /// </summary>
        public List<InitGuideWorkbenchLink> CourseLinks { get; set; }

        public string StudyTime { get; set; }

        public int StudyTimeMaxWidthPercent { get; set; }
        public string StudyTimeColor { get; set; }
        public bool StudyTimeClickEnable { get; set; }
        public string ButtonInitText { get; set; }
        public string ButtonEndText { get; set; }

        public string ButtonColor { get; set; }
        public int ButtonWidth { get; set; }
        public bool ButtonTextIsAnimate { get; set; }
        public bool IsFinishedStep { get; set; }
    }
}
