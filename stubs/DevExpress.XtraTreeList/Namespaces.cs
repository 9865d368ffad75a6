// Stand-in for the DevExpress tree list library, written from this program's callers: the callers
// import these namespaces without naming any of their types; each holds one internal marker so that
// the using directives resolve.
namespace DevExpress.XtraTreeList.StyleFormatConditions { internal static class NamespaceMarker { } }
namespace DevExpress.XtraTreeList.ViewInfo { internal static class NamespaceMarker { } }
