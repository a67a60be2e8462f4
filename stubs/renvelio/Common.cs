// Stand-in for the renvelio.Common namespace (outside library, unidentified): the game imports it and uses nothing from it.
namespace renvelio.Common { }
