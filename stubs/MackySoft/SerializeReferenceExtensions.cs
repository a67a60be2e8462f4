// Stand-in for the MackySoft.SerializeReferenceExtensions namespace (MackySoft SerializeReferenceExtensions): the game imports it and uses nothing from it.
namespace MackySoft.SerializeReferenceExtensions { }
