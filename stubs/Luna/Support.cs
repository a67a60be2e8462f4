// Stand-in for the Luna.Support namespace (outside library, unidentified): the game imports it and uses nothing from it.
namespace Luna.Support { }
