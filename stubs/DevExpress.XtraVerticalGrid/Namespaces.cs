// Stand-in for the DevExpress vertical grid library, written from this program's callers: the
// callers import these namespaces without naming any of their types; each holds one internal marker
// so that the using directives resolve.
namespace DevExpress.XtraVerticalGrid.Events { internal static class NamespaceMarker { } }
namespace DevExpress.XtraVerticalGrid.Editors { internal static class NamespaceMarker { } }
