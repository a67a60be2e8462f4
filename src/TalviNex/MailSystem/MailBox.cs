/*
 * Drives the mailbox object in the world: an unread badge, a letter stack sprite, a box stack
 * sprite and the box's collider shape, all derived from MailBoxData. RefreshVisual runs on enable
 * and on every MailBoxData.OnUpdate, and if MailBoxData has no instance yet it retries for up to
 * five seconds. A mail counts when its catalog asset resolves and it is either unseen or still
 * holds attachments. OpenMailBoxUI opens the mailbox screen on the default root UI.
 */
using NaughtyAttributes;
using TalviNex.MailSystem.ModelSchema;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TalviNex.MailSystem
{
  public class MailBox : MonoBehaviour
  {
    public static MailBox Instance { get; private set; }

    #region Inspector
    public GameObject UnreadSprite;
    public SpriteRenderer LettersSpriteRenderer;
    public SpriteRenderer BoxesSpriteRenderer;
    public PolygonCollider2D BodyCollider;

    /// <summary>
    /// Threshold entry; arrays of these must be ordered by ascending Count, because
    /// UpdateStackVisual stops at the first entry above the count.
    /// </summary>
    [System.Serializable]
    public class StackState
    {
      [Label("지정 수치보다 같거나 많으면")]
      [AllowNesting]
      public int Count;

      [Label("이 스프라이트로 지정")]
      [AllowNesting]
      public Sprite Sprite;
    }

    [Label("편지 스프라이트들")]
    public StackState[] LetterSprites;
    [Label("상자 스프라이트들")]
    public StackState[] BoxSprites;
    #endregion

    /// <summary>
    /// Subscribes before refreshing so no update is missed; only the first enabled mailbox becomes
    /// Instance.
    /// </summary>
    private void OnEnable()
    {
      MailBoxData.OnUpdate += RefreshVisual;
      RefreshVisual();

      if (!Instance)
        Instance = this;
    }

    private void OnDisable()
    {
      MailBoxData.OnUpdate -= RefreshVisual;

      if (Instance == this)
        Instance = null;
    }
    
    public void OpenMailBoxUI()
    {
      UIManager.GetRootUI("DefaultUI").Open("MailBoxUI");
    }

    private void SetUnreadVisibility(bool visibility)
    {
      UnreadSprite.SetActive(visibility);
    }

    public void RefreshVisual()
    {
      if (!MailBoxData.Instance)
      {
        StartCoroutine(EnqueueRefreshVisual());
        return;
      }

      Debug.Log($"[MailBox] 표시 갱신 중...");

      // These are deferred LINQ queries, so each Count below runs the asset lookup again; despite
      // their names they also include seen mails that still hold attachments.
      var unreadMails = MailBoxData.NormalMails.Select(SelectMailWithAsset).Where(pair => IsQualifiedToDisplay(pair.Mail, pair.Asset));
      var unReadFixedMails = MailBoxData.MigrationMails.Select(SelectMailWithAsset).Where(pair => IsQualifiedToDisplay(pair.Mail, pair.Asset));

      var unReadMailCount = unreadMails.Count(p => !p.Mail.State.HasFlag(Mail.MailState.Seen));
      var unReadFixedMailCount = unReadFixedMails.Count(p => !p.Mail.State.HasFlag(Mail.MailState.Seen));

      SetUnreadVisibility(unReadMailCount + unReadFixedMailCount > 0);

    #region Update Logic
      // Letters come only from normal mails of type MailBoxMail; the box count adds normal BoxMail
      // entries to every qualifying migration mail, whatever its type.
      int letterCount = unreadMails.Count(p => p.Asset.Type == MailAsset.MailType.MailBoxMail);
      int boxCount = unreadMails.Count(p => p.Asset.Type == MailAsset.MailType.BoxMail) + unReadFixedMails.Count();

      UpdateStackVisual(LettersSpriteRenderer, LetterSprites, letterCount);
      UpdateStackVisual(BoxesSpriteRenderer, BoxSprites, boxCount);
    #endregion
    }

    private IEnumerator EnqueueRefreshVisual()
    {
      float timeout = 0f;

      // Polls once per frame on unscaled time, so timeScale does not stretch the wait; after five
      // seconds without MailBoxData it stops without refreshing.
      while (timeout < 5f)
      {
        yield return null;
        timeout += UnityEngine.Time.unscaledDeltaTime;

        if (MailBoxData.Instance)
        {
          RefreshVisual();
          break;
        }
      }
    }

    /// <summary>
    /// Reused for each physics shape read, so rebuilding the collider does not need a new list per
    /// path.
    /// </summary>
    private List<Vector2> _bodyColliderPointsCache = new();

    void UpdateStackVisual(SpriteRenderer renderer, StackState[] sprites, int count)
    {
      // Picks the last entry whose Count is at or below count: with thresholds 1, 3 and 5, a count
      // of 4 shows the 3 entry and a count of 0 shows no sprite.
      StackState state = null;

      foreach (var stack in sprites)
      {
        if (count < stack.Count)
          break;

        state = stack;
      }

      if (state is null)
      {
        renderer.sprite = null;
        return;
      }

      var sprite = state.Sprite;
      renderer.sprite = sprite;

      // Only the box stack drives the body collider, which is rebuilt path by path from the chosen
      // sprite's physics shapes; a sprite with no shapes disables it.
      if (renderer == BoxesSpriteRenderer)
      {
        if (renderer.sprite)
        {
          int shapeCount = sprite.GetPhysicsShapeCount();

          BodyCollider.enabled = shapeCount > 0;
          BodyCollider.pathCount = shapeCount;

          for (int i = 0; i < shapeCount; i++)
          {
            sprite.GetPhysicsShape(i, _bodyColliderPointsCache);
            BodyCollider.SetPath(i, _bodyColliderPointsCache);
          }
        }
        else
          BodyCollider.enabled = false;
      }
    }

    private (IMailModelSchema Mail, MailAsset Asset) SelectMailWithAsset(IMailModelSchema mail)
    {
      // The lookup's return value is ignored; the !asset check in IsQualifiedToDisplay drops pairs
      // without a usable asset.
      MailBoxData.TryGetMailAssetByCatalogID(mail.CatalogID, out var asset);
      return (mail, asset);
    }

    private bool IsQualifiedToDisplay(IMailModelSchema mail, MailAsset asset)
    {
      if (!asset)
        return false;

      return (!mail.State.HasFlag(Mail.MailState.Seen) || MailHasRemainedItem(mail));
    }

    /// <summary>
    /// 표시 우선순위 계산을 위해 상자에 있는 아이템 또는 화폐의 수량을 계산합니다.
    /// </summary>
    private bool MailHasRemainedItem(IMailModelSchema mail)
    {
      // Any positive amount counts as remaining; an entry at zero has already been claimed.
      if (mail.CurrencyIDWithAmount != null)
      {
        foreach (var pair in mail.CurrencyIDWithAmount)
        {
          if (pair.Amount > 0)
            return true;
        }
      }

      if (mail.ItemIDWithAmount != null)
      {
        foreach (var pair in mail.ItemIDWithAmount)
        {
          if (pair.Amount > 0)
            return true;
        }
      }

      return false;
    }
  }
}
