/*
 * Persists the friendship reward mail handler's cooldown time, rotation list and last sent mail ID
 * through SaveFunction, under a key built from this component's unique ID. Save packs the
 * handler's three internal fields into a FriendshipRewardMailData. Load writes them back only when
 * the key exists; otherwise the handler keeps its initial values. Both coroutines finish in a
 * single step.
 */
using TalviNex.Core;
using TalviNex.Save;
using TalviNex.Time;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static TalviNex.MailSystem.FriendshipRewardMailSaver;

namespace TalviNex.MailSystem
{
  /// <summary>
  /// RequireComponent keeps the handler on the same GameObject, which GetMailBoxData relies on.
  /// </summary>
  [RequireComponent(typeof(FriendshipRewardMailHandler))]
  public class FriendshipRewardMailSaver : AbstractMonoSavable
  {
    [Serializable]
    public class FriendshipRewardMailData
    {
      public GameDateTime LastMailSentGameDateTime;
      public List<string> RegisteredMailIDs;
      public string LastSentMailID;

      public FriendshipRewardMailData(GameDateTime lastMailSentGameDateTime, List<string> registeredMailIDs, string lastSentMailID)
      {
        LastMailSentGameDateTime = lastMailSentGameDateTime;
        RegisteredMailIDs = registeredMailIDs;
        LastSentMailID = lastSentMailID;
      }
    }

    private FriendshipRewardMailHandler _friendshipRewardMailHandler;

    private string GetSaveKey()
    {
      return $"{UniqueIDManager.GetUniqueID(this)}_FriendshipRewardMailData";
    }

    /// <summary>
    /// Looks the handler up on first use and caches it for later Save and Load calls.
    /// </summary>
    private FriendshipRewardMailHandler GetMailBoxData()
    {
      if (_friendshipRewardMailHandler == null)
        _friendshipRewardMailHandler = GetComponent<FriendshipRewardMailHandler>();
      
      return _friendshipRewardMailHandler;
    }

    public override IEnumerator Save()
    {
      var friendshipRewardMailHandler = GetMailBoxData();
      var key = GetSaveKey();
      var saveData = new FriendshipRewardMailData(
        friendshipRewardMailHandler._lastMailSentGameDateTime,
        friendshipRewardMailHandler._registeredMailIDs,
        friendshipRewardMailHandler._lastRegisteredMailID
        );
      
      SaveFunction.Save(key, saveData);
      yield break;
    }

    public override IEnumerator Load()
    {
      var friendshipRewardMailHandler = GetMailBoxData();
      var key = GetSaveKey();

      if (SaveFunction.KeyExists(key))
      {
        SaveFunction.Load(key, out FriendshipRewardMailData saveData);

        friendshipRewardMailHandler._lastMailSentGameDateTime = saveData.LastMailSentGameDateTime;
        // Replaces the list reference itself, so the handler carries on with the loaded list.
        friendshipRewardMailHandler._registeredMailIDs = saveData.RegisteredMailIDs;
        friendshipRewardMailHandler._lastRegisteredMailID = saveData.LastSentMailID;
      }
      yield break;
    }
  }
}
