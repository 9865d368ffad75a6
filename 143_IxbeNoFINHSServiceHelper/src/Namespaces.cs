// IxbeNo.FIN.HS.ServiceHelper: namespace of the HS service helpers (the plug-ins import it).
namespace IxbeNo.FIN.HS.ServiceHelper { internal static class NamespaceMarker { } }
