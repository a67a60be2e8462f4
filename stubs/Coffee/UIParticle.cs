// Stand-in for the Coffee.UIParticle namespace (UIParticle): the game imports it and uses nothing from it; an internal marker class makes the namespace exist for the game assembly.
namespace Coffee.UIParticle { internal static class ImportedNamespace { } }
