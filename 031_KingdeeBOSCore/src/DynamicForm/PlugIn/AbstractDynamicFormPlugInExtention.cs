/*
 * Decides whether two form plug-ins count as the same. Python bill plug-ins are equal when their
 * scriptString fields, read by reflection, match, and a Python plug-in never equals a non-Python
 * one. Other plug-ins match when the ToString text of A contains that of B.
 */
using Kingdee.BOS.Core.Bill.PlugIn;
using System;
using System.Linq;
using System.Reflection;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn
{
    public static class AbstractDynamicFormPlugInExtention
    {
        public static bool IsSamePlugin(this AbstractDynamicFormPlugIn pluginA, AbstractDynamicFormPlugIn pluginB)
        {
            if (pluginA is PythonBillPlugIn || pluginB is PythonBillPlugIn)
            {
                if (pluginA is PythonBillPlugIn && pluginB is PythonBillPlugIn)
                {
                    var field= typeof(PythonBillPlugIn).GetField("scriptString", BindingFlags.NonPublic|BindingFlags.Public| BindingFlags.Instance);
                    var scriptStrA = field.GetValue(pluginA).ToString();
                    var scriptStrB = field.GetValue(pluginB).ToString();
                    return scriptStrA == scriptStrB;
                }
                else
                {
                    return false;
                }                 
            }
            else
            {
                // Containment is one-way, so swapping the arguments can change the result.
                return pluginA.ToString().Contains(pluginB.ToString());
            }
         
        }
    }
}
