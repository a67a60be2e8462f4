using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TalviNex.MailSystem
{
    /// <summary>
    /// Every mail the game can send, by catalog id (Resources/MailCatalogContainer).
    /// </summary>
    [CreateAssetMenu(menuName = "TalviNex/Mail/Mail Catalog Container")]
    public class MailCatalogContainer : ScriptableObject
    {
        [SerializeField] private List<MailCatalog> _catalogs = new List<MailCatalog>();

        /// <summary>
        /// Null for an unknown id.
        /// </summary>
        public MailCatalog GetCatalog(string catalogID) => _catalogs.Find(x => x.ID == catalogID);

        /// <summary>
        /// The mails whose condition now holds; friendship rewards and migration mails are sent
        /// their own way.
        /// </summary>
        public List<MailCatalog> GetAllMailableCatalogs() =>
            _catalogs.Where(x => !x.IsFriendshipReward && !x.IsMigration && x.CheckLuaCondition()).ToList();

        public IEnumerable<MailCatalog> GetAllFriendshipRewardMail() => _catalogs.Where(x => x.IsFriendshipReward);
    }
}
