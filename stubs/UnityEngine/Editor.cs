// Stand-in for the UnityEditor and UnityEditor.Sprites namespaces, which src/ imports but does not use
// (written for this project, not Unity's code). A namespace reaches another assembly only through a type
// in it, so each holds one internal, empty marker class.
namespace UnityEditor {
	internal static class NamespaceMarker {
	}
}

namespace UnityEditor.Sprites {
	internal static class NamespaceMarker {
	}
}
