using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Exchange;
using PixelCrushers.DialogueSystem;
using TalviNex.Core.ContentDatabase;
using TalviNex.Utilities;
using UnityEngine;
using UnityEngine.Localization;

namespace TalviNex.MailSystem
{
    /// <summary>
    /// The content of one mail, loaded by address "Mails/{ID}.asset": who wrote it, its localized texts, what it
    /// carries, and Lua scripts run when it is sent, fully received and closed.
    /// </summary>
    [CreateAssetMenu(menuName = "TalviNex/Mail System/Mail")]
    public class MailAsset : ScriptableObject
    {
        public enum MailType
        {
            Letter,
            Box,
            FriendshipReward,
            Migration,
            MailBoxMail,
            BoxMail,
            MailBoxEventMail,
        }

        [SerializeField] private MailType _type;
        [SerializeField] private string _author;
        [SerializeField] private LocalizedString _preface;
        [SerializeField] private LocalizedString _content;
        [SerializeField] private LocalizedString _closing;
        [SerializeField] private ObjectWithAmount<ItemDefinition>[] _attachedItems;
        [SerializeField] private ObjectWithAmount<Currency>[] _attachedCurrencies;
        [SerializeField, TextArea] private string _onMailSentScript;
        [SerializeField, TextArea] private string _onFullyReceivedScript;
        [SerializeField, TextArea] private string _onMailClosedScript;
        [Tooltip("The closed script runs only the first time the mail is read.")]
        [SerializeField] private bool _runClosedScriptOnlyWhenNew = true;

        /// <summary>
        /// The catalog ID, which is also the asset's name.
        /// </summary>
        public string ID => name;
        public MailType Type => _type;
        public string Author => _author;
        public LocalizedString Preface => _preface;
        public LocalizedString Content => _content;
        public LocalizedString Closing => _closing;
        public ObjectWithAmount<ItemDefinition>[] AttachedItems => _attachedItems;
        public ObjectWithAmount<Currency>[] AttachedCurrencies => _attachedCurrencies;

        /// <summary>
        /// One item picked at random from the author's friendship reward items, or from the attached items when
        /// the table has none for the author.
        /// </summary>
        public ObjectWithAmount<ItemDefinition> GetRandomAttachedItem()
        {
            ObjectWithAmount<ItemDefinition>[] candidates = null;
            var table = ContentDatabaseHandler.GetTable<FriendshipRewardMailItemTable>();
            if (table == null || !table.TryGetRandomAttachedItem(_author, out candidates) || candidates == null || candidates.Length == 0)
                candidates = _attachedItems;

            if (candidates == null || candidates.Length == 0)
                return null;

            return candidates[Random.Range(0, candidates.Length)];
        }

        public void RunOnMailSentScript() => RunScript(_onMailSentScript);

        public void RunOnFullyReceivedScript() => RunScript(_onFullyReceivedScript);

        public void RunOnMailClosedAction(bool isNewMail)
        {
            if (_runClosedScriptOnlyWhenNew && !isNewMail)
                return;

            RunScript(_onMailClosedScript);
        }

        private static void RunScript(string script)
        {
            if (!string.IsNullOrWhiteSpace(script))
                Lua.Run(script);
        }
    }
}
