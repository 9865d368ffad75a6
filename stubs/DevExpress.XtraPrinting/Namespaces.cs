// Stand-in for the DevExpress printing library, written from this program's callers: the callers
// import these namespaces without naming any of their types; each holds one internal marker so that
// the using directives resolve.
namespace DevExpress.XtraPrinting.BarCode { internal static class NamespaceMarker { } }
namespace DevExpress.XtraPrinting.Design { internal static class NamespaceMarker { } }
namespace DevExpress.XtraPrintingLinks { internal static class NamespaceMarker { } }
