using System.Linq;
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
    /// One mail as written: who sends it, its text, what comes attached, and the Lua run when it
    /// is sent, fully received and closed. Loaded by its address (Mails/ID.asset).
    /// </summary>
    [CreateAssetMenu(menuName = "TalviNex/Mail/Mail Asset")]
    public class MailAsset : ScriptableObject
    {
        /// <summary>
        /// The order is the order of the mail box's type icons.
        /// </summary>
        public enum MailType
        {
            MailBoxMail,
            BoxMail,
            MailBoxEventMail,
            FriendshipReward,
            Migration,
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

        public string ID => name;
        public MailType Type => _type;
        public string Author => _author;
        public LocalizedString Preface => _preface;
        public LocalizedString Content => _content;
        public LocalizedString Closing => _closing;
        public ObjectWithAmount<ItemDefinition>[] AttachedItems => _attachedItems;
        public ObjectWithAmount<Currency>[] AttachedCurrencies => _attachedCurrencies;

        /// <summary>
        /// One of the items the author may give as a friendship reward (from the friendship
        /// reward table, else from this mail's own attachments), or null when there is none.
        /// </summary>
        public ObjectWithAmount<ItemDefinition> GetRandomAttachedItem()
        {
            var table = ContentDatabaseHandler.GetTable<FriendshipRewardMailItemTable>();
            var candidates = table && table.TryGetRandomAttachedItem(_author, out var items) && items != null && items.Length > 0
                ? items
                : _attachedItems;
            if (candidates == null || candidates.Length == 0)
            {
                return null;
            }

            return candidates[Random.Range(0, candidates.Length)];
        }

        public void RunOnMailSentScript() => RunScript(_onMailSentScript);

        public void RunOnFullyReceivedScript() => RunScript(_onFullyReceivedScript);

        /// <summary>
        /// The closing Lua sees whether the mail was read for the first time as the variable
        /// "IsNewMail".
        /// </summary>
        public void RunOnMailClosedAction(bool isNewMail)
        {
            if (string.IsNullOrWhiteSpace(_onMailClosedScript)) return;

            DialogueLua.SetVariable("IsNewMail", isNewMail);
            RunScript(_onMailClosedScript);
        }

        private static void RunScript(string script)
        {
            if (!string.IsNullOrWhiteSpace(script))
            {
                Lua.Run(script);
            }
        }
    }
}
