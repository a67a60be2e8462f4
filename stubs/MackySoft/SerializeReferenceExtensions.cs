// Stand-in for the MackySoft.SerializeReferenceExtensions namespace (MackySoft SerializeReferenceExtensions): the game imports it and uses nothing from it; an internal marker class makes the namespace exist for the game assembly.
namespace MackySoft.SerializeReferenceExtensions { internal static class ImportedNamespace { } }
