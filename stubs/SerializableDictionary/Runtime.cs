// Stand-in for the SerializableDictionary.Runtime namespace (serializable dictionary package): the game imports it and uses nothing from it.
namespace SerializableDictionary.Runtime { }
