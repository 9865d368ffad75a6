/*
 * Serializable site description whose bindings list drives sorting: sites compare by their first
 * binding's port, else by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.MC.ServiceFacade.BrariRia
{
    [Serializable]
    public class SiteInfor : IComparable<SiteInfor>
    {
        public SiteInfor()
        {
            BindingInfors = new List<BindingInfor>();
        }

        public string Name { get; set; }
        public string PhysicalPath { get; set; }

        public VDType Type { get; set; }
        public List<BindingInfor> BindingInfors { get; set; }

        public int CompareTo(SiteInfor other)
        {
            // Ports are compared only when both lists are non-empty, e.g. 80 versus 8080 gives a
            // negative result; otherwise Names are compared culture-sensitively.
            return BindingInfors.Count>0&&other.BindingInfors.Count>0?BindingInfors.First().Port.CompareTo(other.BindingInfors.First().Port):Name.CompareTo(other.Name);
        }
    }
}
