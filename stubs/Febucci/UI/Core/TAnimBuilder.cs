// Stand-in for Febucci.UI.Core.TAnimBuilder (Febucci Text Animator): the global effects database, marked as initialized.
namespace Febucci.UI.Core
{
    public static class TAnimBuilder
    {
        public static bool IsGlobalDatabaseInitialized { get; private set; }
        public static void InitializeGlobalDatabase() => IsGlobalDatabaseInitialized = true;
    }
}
