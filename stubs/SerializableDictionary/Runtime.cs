// Stand-in for the SerializableDictionary.Runtime namespace (serializable dictionary package): the game imports it and uses nothing from it; an internal marker class makes the namespace exist for the game assembly.
namespace SerializableDictionary.Runtime { internal static class ImportedNamespace { } }
