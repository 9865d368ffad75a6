// Stand-in for the DevExpress data library, written from this program's callers: the callers import
// these namespaces without naming any of their types; each holds one internal marker so that the
// using directives resolve.
namespace DevExpress.Data { internal static class NamespaceMarker { } }
namespace DevExpress.Data.Filtering { internal static class NamespaceMarker { } }
namespace DevExpress.Data.Utils { internal static class NamespaceMarker { } }
