# Base script of the Python plug-ins (PlugIn.GetBaseCode): it runs in every plug-in scope before the
# plug-in's own script, so the platform's assemblies and namespaces can be imported there.
import clr
clr.AddReference("System")
clr.AddReference("Kingdee.BOS")
clr.AddReference("Kingdee.BOS.DataEntity")
clr.AddReference("Kingdee.BOS.Core")
