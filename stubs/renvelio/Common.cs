// Stand-in for the renvelio.Common namespace (outside library, unidentified): the game imports it and uses nothing from it; an internal marker class makes the namespace exist for the game assembly.
namespace renvelio.Common { internal static class ImportedNamespace { } }
