using System;
using System.Collections.Generic;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using PixelCrushers.DialogueSystem;
using TalviNex.Utilities;
using TriInspector;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace TalviNex.Core.ContentDatabase
{
    public class FriendshipRewardMailItemTable : ContentTableBase, IUniqueKeyTable<ObjectWithAmount<ItemDefinition>[]>, IUniqueKeyTable<string, ObjectWithAmount<ItemDefinition>[]>
    {
        [Serializable]
        private class RandomAttachedItem
        {
            [ActorPopup] [Required] public string Actor;

            [InspectorName("NPC 호감도 보상 아이템")]
            public ObjectWithAmount<ItemDefinition>[] RandomAttachedItems;
        }

#if UNITY_EDITOR
        [InfoBox("$" + nameof(_warningMessage), TriMessageType.Warning, nameof(_isDuplicate))]
#endif
        [SerializeField] private List<RandomAttachedItem> _randomAttachedItemsTable;
        private bool _isDuplicate;

        #region Database

        private const string WARNING_MESSAGE = "중복된 데이터가 존재합니다. 데이터 중복을 제거해주세요.";
        private string _warningMessage => WARNING_MESSAGE;

        public IReadOnlyCollection<string> Keys => _randomAttachedItemsTable.Select(itemTable => itemTable.Actor).ToList();

        public IReadOnlyCollection<ObjectWithAmount<ItemDefinition>[]> Values => _randomAttachedItemsTable.Select(x => x.RandomAttachedItems).ToList();

        private void OnValidate()
        {
            var temp = _randomAttachedItemsTable.Select(x => x.Actor);
            _isDuplicate = temp.Distinct().Count() != temp.Count();
        }

        #endregion

        public bool TryGetRandomAttachedItem(string actor, out ObjectWithAmount<ItemDefinition>[] randomAttachedItems)
        {
            randomAttachedItems = null;

            if (!Keys.Contains(actor))
            {
                Debug.LogError($"[FriendshipRewardMailItemTable] {actor} 의 호감도 보상 우편 아이템 정보가 존재하지 않습니다.");
                return false;
            }

            randomAttachedItems = _randomAttachedItemsTable.Find(x => x.Actor == actor).RandomAttachedItems;
            return true;
        }
    }
}
