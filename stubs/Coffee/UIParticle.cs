// Stand-in for the Coffee.UIParticle namespace (UIParticle): the game imports it and uses nothing from it.
namespace Coffee.UIParticle { }
