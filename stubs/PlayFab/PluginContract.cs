// Stand-in for PlayFab.PluginContract and PlayFab.PluginContractKey (PlayFab SDK): plugin slot names.
namespace PlayFab
{
    public enum PluginContract { PlayFab_Serializer, PlayFab_Transport }

    public struct PluginContractKey
    {
        public PluginContract _pluginContract;
        public string _pluginName;
    }
}
