// Stand-in for the QFSW.QC.Actions and QFSW.QC.Utilities namespaces (Quantum Console): the game imports them and uses nothing from them.
namespace QFSW.QC.Actions { }
namespace QFSW.QC.Utilities { }
