// Stand-in for the QFSW.QC.Actions and QFSW.QC.Utilities namespaces (Quantum Console): the game imports them and uses nothing from them; an internal marker class makes the namespace exist for the game assembly.
namespace QFSW.QC.Actions { internal static class ImportedNamespace { } }
namespace QFSW.QC.Utilities { internal static class ImportedNamespace { } }
