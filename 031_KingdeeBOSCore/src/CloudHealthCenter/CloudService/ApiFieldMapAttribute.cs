/*
 * Custom attribute that carries one string, Name, which the constructor sets and which stays
 * writable afterwards.
 */
using System;

namespace Kingdee.BOS.Core.CloudHealthCenter.CloudService
{
    public class ApiFieldMapAttribute : Attribute
    {
        public string Name { get; set; }

        public ApiFieldMapAttribute(string name)
        {
            Name = name;
        }
    }
}
