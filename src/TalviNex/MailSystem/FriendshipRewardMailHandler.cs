/*
 * Decides whether a friendship reward mail is sent and which one, through the static
 * TryGetRandomMail, which reads and writes state on the enabled singleton Instance. The checks run
 * in order: a 3-day cooldown since the last send, at least one NPC at friendship level 2 or
 * higher, a random roll whose chance grows with that NPC count, and a catalog filter that keeps
 * mails whose ID names one of those NPCs. Picks rotate through candidates not yet sent, tracked in
 * _registeredMailIDs, and the list is reset once all are used. The three state fields are internal
 * so the saver on the same object can persist and restore them.
 */
using TalviNex.Core;
using TalviNex.Core.ContentDatabase;
using TalviNex.Friendship;
using TalviNex.Time;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TalviNex.MailSystem
{
  public class FriendshipRewardMailHandler : MonoBehaviour
  {
    /// <summary>
    /// Base send chance in percent; CheckSendRewardMail adds the per-NPC value below once for each
    /// qualifying NPC.
    /// </summary>
    const float FRIENDSHIP_MAIL_SEND_BASIC_PERSENT = 25f;
    const float FRIENDSHIP_MAIL_SEND_PERSENT_PER_NPC = 2f;
    /// <summary>
    /// Minimum friendship level an NPC needs to count toward sending, compared with &gt;=.
    /// </summary>
    const int FRIENDSHIP_REWARD_SEND_LEVEL = 2;
    /// <summary>
    /// Cooldown in game days; sending is refused while GetElapsedDay reports fewer days than this
    /// since _lastMailSentGameDateTime.
    /// </summary>
    const int FRIENDSHIP_REWARD_SEND_COOLTIME_DATE = 3;

    public static FriendshipRewardMailHandler Instance { get; private set; }

    internal GameDateTime _lastMailSentGameDateTime;
    internal string _lastRegisteredMailID;
    /// <summary>
    /// IDs already handed out in the current rotation; it is cleared when every current candidate
    /// is in it, and the new pick is then added back.
    /// </summary>
    internal List<string> _registeredMailIDs = new();
    private static NPCInfoTable _npcInfoTable => ContentDatabaseHandler.GetTable<NPCInfoTable>();

    /// <summary>
    /// Only the first enabled handler becomes Instance; the static methods here dereference
    /// Instance, so one must be enabled before they are called.
    /// </summary>
    private void OnEnable()
    {
      if (Instance == null)
        Instance = this;
    }

    private void OnDisable()
    {
      if (Instance == this)
        Instance = null;
    }

    public static bool TryGetRandomMail(MailCatalogContainer mailCatalogContainer, out MailCatalog selectedMailAsset)
    {
      selectedMailAsset = null;
      
      // 마지막으로 우편을 보낸 지 3일이 지났는지 확인
      if (Instance._lastMailSentGameDateTime.GetElapsedDay(TimeManager.CurrentTime) < FRIENDSHIP_REWARD_SEND_COOLTIME_DATE)
      {
        Debug.Log($"[{nameof(FriendshipRewardMailHandler)}] 마지막으로 우편을 보낸 시간은 {Instance._lastMailSentGameDateTime} 입니다. " +
          $"다음 우편 전송 가능 날짜까지 " +
          $"{FRIENDSHIP_REWARD_SEND_COOLTIME_DATE - Instance._lastMailSentGameDateTime.GetElapsedDay(TimeManager.CurrentTime)}일 남았습니다.");
        return false;
      }

      // 우편을 전송할 수 있는 조건을 충족한 NPC가 존재하는지 확인한다.
      // 우편을 전송할 수 있는 조건: 조건을 달성한 NPC가 하나 이상 존재
      if (!TryFindCanSendRewardMailNPC(out var actors))
      {
        Debug.Log($"[{nameof(FriendshipRewardMailHandler)}] 호감도가 {FRIENDSHIP_REWARD_SEND_LEVEL}이상인 NPC가 존재하지 않습니다.");
        return false;
      }

      Debug.Log($"[FriendshipRewardMailHandler] 호감도 보상 우편 전송 조건을 달성한 NPC: \n{string.Join(", ", actors)}");

      // Roll a dice에서 P가 P 이상이 나올 확률을 계산
      if (!CheckSendRewardMail(actors.Length))
      {
        Debug.Log($"[{nameof(FriendshipRewardMailHandler)}] 확률 계산 결과로 우편이 전송되지 않습니다.");
        return false;
      }

      var selectableMailAssets = GetSelectableFriendshipRewardMails(mailCatalogContainer, actors);

      // 호감도 우편 보상 후보가 없는 경우
      if (!selectableMailAssets.Any())
      {
        Debug.Log($"[{nameof(FriendshipRewardMailHandler)}] 선택된 주민들에 대한 호감도 보상 우편이 존재하지 않습니다.");
        return false;
      }
      
      // 현재 조건을 만족하는 우편 중 아직 등록하지 않은 우편 리스트를 추출한다.
      var notRegisteredMails = selectableMailAssets
        .Where(x => !Instance._registeredMailIDs.Contains(x.ID))
        .ToArray();
      
      // 모든 우편이 등록되어있는 경우
      if (!notRegisteredMails.Any())
      {
        Debug.Log($"[{nameof(FriendshipRewardMailHandler)}] 모든 우편이 등록되어있습니다. 초기화합니다.");
        // A new rotation starts here and the pick made below is added to the emptied list at the
        // end; with two or more candidates, the mail sent last is excluded from the random pick so
        // a new rotation does not open with an immediate repeat.
        Instance._registeredMailIDs.Clear();

        // 조건을 달성한 NPC의 우편이 하나밖에 없는 경우
        if (selectableMailAssets.Count() == 1)
        {
          // With a single candidate the last-sent exclusion is skipped, so that one mail is sent
          // again.
          selectedMailAsset = selectableMailAssets.First();
          Debug.Log($"[{nameof(FriendshipRewardMailHandler)}] 우편의 수가 1개입니다. {selectedMailAsset.ID} 를 선택합니다.");
        }
        else
        {
          // 마지막 전송 우편 불러오기 실패
          if (string.IsNullOrEmpty(Instance._lastRegisteredMailID))
            Debug.Log($"[{nameof(FriendshipRewardMailHandler)}] 마지막으로 등록된 호감도 우편을 가져올 수 없습니다. 우편 전송 실패.");
          
          // 마지막 전송들을 제외한 우편 중 하나를 무작위로 선택한다.
          selectedMailAsset = selectableMailAssets
            .Where(x => x.ID != Instance._lastRegisteredMailID)
            .ToArray()
            .RandomElement();
          
          Debug.Log($"[{nameof(FriendshipRewardMailHandler)}] 마지막으로 전송된 우편은 {Instance._lastRegisteredMailID} 입니다. 이미 등록 된 우편 중 {selectedMailAsset.ID} 를 선택합니다.");
        }
      }
      else
      {
        // 미 등록한 우편 리스트 중 하나를 무작위로 선택한다.
        selectedMailAsset = notRegisteredMails.RandomElement();
        
        Debug.Log($"[{nameof(FriendshipRewardMailHandler)}] 등록되지 않은 우편: \n{string.Join(", ", notRegisteredMails.Select(mailCatalog => mailCatalog.ID))}");
        Debug.Log($"[{nameof(FriendshipRewardMailHandler)}] 등록되지 않은 우편의 수가 {notRegisteredMails.Length}개입니다. {selectedMailAsset.ID} 를 선택합니다.");
      }
      
      // 우편 발송 시간을 업데이트한다.
      Instance._lastMailSentGameDateTime = TimeManager.CurrentTime;
      
      // 선택된 우편을 등록한다.
      Instance._registeredMailIDs.Add(selectedMailAsset.ID);
      
      // Kept apart from the list because the list is cleared on a rotation reset, and this ID is
      // what excludes the previous mail from the first pick after a reset.
      Instance._lastRegisteredMailID = selectedMailAsset.ID;
      
      return true;
    }

    /// <summary>
    /// Scans every NPC ID from the NPC info table and keeps those at FRIENDSHIP_REWARD_SEND_LEVEL
    /// or above; returns false when none qualify.
    /// </summary>
    private static bool TryFindCanSendRewardMailNPC(out string[] actors)
    {
      var npcIDs = _npcInfoTable.GetNpcIDs();

      actors = npcIDs
        .Where(x => FriendshipHandler.GetFriendshipLevel(x) >= FRIENDSHIP_REWARD_SEND_LEVEL)
        .ToArray();
      
      return actors.Length != 0;
    }

    private static bool CheckSendRewardMail(int npcQuantity)
    {
      // Random.Range with int arguments returns 0 to 99, and the <= test passes for every value up
      // to percent: with 3 NPCs, percent = 25 + 2 * 3 = 31, so 0 to 31 pass, 32 of the 100 values.
      var randomValue = Random.Range(0, 100);
      var percent = FRIENDSHIP_MAIL_SEND_BASIC_PERSENT + FRIENDSHIP_MAIL_SEND_PERSENT_PER_NPC * npcQuantity;

      Debug.Log($"[{nameof(FriendshipRewardMailHandler)}] 우편이 전송될 확률은 {percent} % 입니다.");
      
      return randomValue <= percent;
    }
    
    private static IEnumerable<MailCatalog> GetSelectableFriendshipRewardMails(MailCatalogContainer mailCatalogContainer, string[] actors)
    {
      return mailCatalogContainer.GetAllFriendshipRewardMail()
        .Where(mailCatalog =>
        {
          // Extracts the NPC name between the first and last underscore:
          // FriendshipRewardMail_Npc_2 gives first = 21 and last = 24, and the slice Npc; because
          // LastIndexOf is used, a name that contains underscores stays whole.
          var firstUnderBarIndex = mailCatalog.ID.IndexOf('_') + 1;
          var lastUnderBarIndex = mailCatalog.ID.LastIndexOf('_');

          if (firstUnderBarIndex == -1 || lastUnderBarIndex == -1 || firstUnderBarIndex >= lastUnderBarIndex)
          {
            Debug.LogWarning($"[{nameof(FriendshipRewardMailHandler)}] {mailCatalog.ID}는 호감도 메일 ID 형태가 아닙니다." +
              $"이름 규칙의 형태는 FriendshipRewardMail_(npcName)_(index) 가 되어야 합니다.");
            return false;
          }

          var targetName = mailCatalog.ID[firstUnderBarIndex..lastUnderBarIndex];

          // LINQ Contains on a string array uses the default comparer, an exact case-sensitive
          // match against the qualifying NPC IDs.
          return actors.Contains(targetName);
        });
    }
  }
}
