// Stand-in for the DevExpress utility library, written from this program's callers: the callers
// import these namespaces without naming any of their types; each holds one internal marker so that
// the using directives resolve.
namespace DevExpress.Utils.Paint { internal static class NamespaceMarker { } }
namespace DevExpress.Utils.Extensions { internal static class NamespaceMarker { } }
namespace DevExpress.Utils.Menu { internal static class NamespaceMarker { } }
namespace DevExpress.Utils.Serializing { internal static class NamespaceMarker { } }
