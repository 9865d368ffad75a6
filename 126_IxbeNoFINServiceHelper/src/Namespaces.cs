// IxbeNo.FIN.ServiceHelper: the sub-namespaces the FIN plug-ins import; their helpers stand in the parent namespace.
namespace IxbeNo.FIN.ServiceHelper.ARAP { internal static class NamespaceMarker { } }
namespace IxbeNo.FIN.ServiceHelper.BillOperation { internal static class NamespaceMarker { } }
namespace IxbeNo.FIN.ServiceHelper.Common { internal static class NamespaceMarker { } }
namespace IxbeNo.FIN.ServiceHelper.Match { internal static class NamespaceMarker { } }
namespace IxbeNo.FIN.ServiceHelper.RptManagement { internal static class NamespaceMarker { } }
