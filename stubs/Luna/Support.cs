// Stand-in for the Luna.Support namespace (outside library, unidentified): the game imports it and uses nothing from it; an internal marker class makes the namespace exist for the game assembly.
namespace Luna.Support { internal static class ImportedNamespace { } }
