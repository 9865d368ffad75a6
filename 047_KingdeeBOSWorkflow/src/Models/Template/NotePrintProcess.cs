/*
 * Describes a note-printing process by id, localized name, status text and its list of
 * NotePrintActivity entries, which stays null until assigned.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Workflow.Models.Template
{

    [Serializable]
    public class NotePrintProcess
    {
        public string Id { get; set; }


        public Kingdee.BOS.LocaleValue Name { get; set; }


        public string Status { get; set; }

        public List<NotePrintActivity> Activities { get; set; }

        public void AddActivity(NotePrintActivity activity)
        {
        }
    }
}
