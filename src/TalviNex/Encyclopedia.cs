/*
 * Keeps a static registry of encyclopedia entries built from the "Encyclopedia Content Data"
 * resource. Unlock and count-up calls change each entry's state, and they are wrapped in
 * BeginCheckThemeProgression/EndCheckThemeProgression pairs. Each pair records level-theme
 * progress for the entry's (theme, category). When the outermost pair closes, it announces every
 * theme reward whose threshold was crossed. Writers such as SetUnlockLevel, SetUnlockCountDirty
 * and SetTaskDirty throw unless such a pair is open. Initialize clears events, reloads entries and
 * then rebuilds managed themes and watch scopes, in that order, because each step reads what the
 * step before it produced.
 */
#nullable enable
using GameplayIngredients;
using Opsive.UltimateInventorySystem.Core;
using TalviNex;
using TalviNex.Core.ContentDatabase.Localization;
using TalviNex.LevelTheme;
using static TalviNex.GameLevel;
using TalviNex.StatsAndAchievement;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;

namespace TalviNex
{
    public static class Encyclopedia
    {
		/// <summary>
		/// Keyed by DataIdentifier; LoadContentData uses Add, so a duplicate identifier throws and
		/// aborts the load.
		/// </summary>
		internal static Dictionary<string, EncyclopediaData> _dataDictionary = new();
        /// <summary>
        /// Identifiers in load order (category by category, page by page); ManagedLevelTheme sorts
        /// its pages by their index in this list.
        /// </summary>
        internal static List<string> _orderedIdentifierList = new();


		public const float UNLOCK_WEIGHT = 1f;
		/// <summary>
		/// Cached for Enum.IsDefined in ThrowIfThemeNotDefined.
		/// </summary>
		private static readonly Type TYPEOF_LEVEL_THEME_TYPE = typeof(LevelThemeType);


		public static EncyclopediaContentData ContentData { get; private set; }
		/// <summary>
		/// Written by SetLatestPage and SetUnlockCountDirty, and reset to null by Initialize.
		/// </summary>
		public static EncyclopediaInfo LastUpdatedInfo { get; set; }

		public static event Action UnlockEvent;
		public static event Action CountUpEvent;
		public static event Action UpdateTaskEvent;


		/// <summary>
		/// The numeric order matters: IsUnlocked tests level &gt;= Unlock, so UnlockCompletely also
		/// counts as unlocked, while IsUnlockedNow matches Unlock only.
		/// </summary>
		public enum UnlockLevel : byte
		{
			Lock = 0,
			Unlock = 1,
			UnlockCompletely = 2
		}


		/// <summary>
		/// Unknown is what GetDataType returns for an unknown id; schema models expose the category
		/// as an int, which is compared against (int)DataType values.
		/// </summary>
		public enum DataType
		{
			Unknown = -1,
			Creature,
			Potion,
			Candy,
			Consumable,
			Reform
		}


		/// <summary>
		/// Runs the same full rebuild as a scene load, which also drops every subscriber of the
		/// three events.
		/// </summary>
		public static void Reset()
		{
			Initialize();
		}




		#region Reset 동작 Attribute

		/// <summary>
		/// Order matters: ManagedLevelTheme reads _dataDictionary, and the scope table is built
		/// from _managedLevelThemes, so content must load before themes, and themes before scopes.
		/// </summary>
		[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
		private static void Initialize()
		{
			LastUpdatedInfo = null;
			UnlockEvent = null;
			CountUpEvent = null;
			UpdateTaskEvent = null;

			ContentData = Resources.Load<EncyclopediaContentData>("Encyclopedia Content Data");
			LoadContentData();

			// forceReload is needed here because, without it, LoadManagedLevelThemes returns early
			// whenever either theme table is still null.
			LoadManagedLevelThemes(true);
			InitializeLevelThemeProgressionScopes();
		}

		[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
		public static void AddInitializeOnBeforeLoadAction()
		{
			// Hooks Initialize into GameLoader's before-scene-load event, so all encyclopedia
			// state is rebuilt before each load it raises.
			GameLoader.OnBeforeSceneLoading += Initialize;
		}

		/// <summary>
		/// num is the page position inside the current category and also advances on pages that are
		/// not EncyclopediaInfo. For pages [A, divider, B], A gets 0 and B gets 2. Every task gauge
		/// starts at 0.
		/// </summary>
		private static void LoadContentData()
		{
			_dataDictionary.Clear();
			_orderedIdentifierList.Clear();

			int num;
			foreach (var category in ContentData.Contents)
			{
				num = 0;
				foreach (var page in category.Pages)
				{
					if (page is not EncyclopediaInfo info)
					{
						++num;
						continue;
					}
					
                    var newData = new EncyclopediaData(info.DataIdentifier, num)
                    {
                        Type = category.DataType,
                        Info = info,
                        TaskGauges = info.Container.Tasks.ToDictionary(x => (Task)x, x => 0f)
                    };

                    if (info is RecipeInfo itemInfo)
					{
						// Recipes marked DefaultRecipe start fully unlocked; other recipes start
						// locked, and consumable recipes also start with a use count of 0.
						newData.UnlockLevel = itemInfo.DefaultRecipe ? UnlockLevel.UnlockCompletely : UnlockLevel.Lock;

						if (itemInfo is ConsumableRecipeInfo)
						{
							newData.UseCount = 0;
						}
					}

					_dataDictionary.Add(info.DataIdentifier, newData);
					_orderedIdentifierList.Add(info.DataIdentifier);
					++num;
				}
            }
        }

		#endregion


		/// <summary>
		/// Returns true only when this call performed the first unlock. Unknown ids return false,
		/// and so does an already-unlocked entry, which gets a standalone count-up with its own
		/// notification instead.
		/// </summary>
		public static bool UnlockOrCountUp(string id)
		{
			if (!TryGetData(id, out var data))
			{
				return false;
            }

			if(!IsUnlocked(data.UnlockLevel))
			{
				Unlock(id);
                return true;
			}

            CountUp(data, true);
            return false;
		}

		/// <summary>
		/// Opens a progress bracket before any check, so every return path below closes it. An
		/// already-unlocked consumable is not rejected: it falls through to count up again and add
		/// one use. Because CountUp opens a nested bracket on the same scope, only this method's
		/// final EndCheckThemeProgression evaluates reward thresholds, covering the unlock and the
		/// count-up together.
		/// </summary>
		public static void Unlock(string id)
		{
			if(!TryGetData(id, out var data))
			{
				return;
			}

			var encyclopediaInfo = data.Info;
			bool isConsumable = encyclopediaInfo is ConsumableRecipeInfo;

			BeginCheckThemeProgression(data);
			if (IsUnlocked(id))
			{
				if(!isConsumable)
				{
                    Debug.Log($"[도감] '{id}'는 이미 해금된 ID 입니다.");
                    EndCheckThemeProgression(data);
                    return;
                }
			}

			else
			{
                // Fails only for an unknown id; the bracket opened above keeps the bracket check
                // inside SetUnlockLevel from throwing.
                if (!SetUnlockLevel(id, UnlockLevel.Unlock))
                {
                    EndCheckThemeProgression(data);
                    return;
                }

                var currentTheme = data.Info.LevelThemeType;
                // Runs after this entry has been set to Unlock, so it is included. The achievement
                // fires when it completes its theme, and only the three listed themes have one.
                if (GetThemeContents(currentTheme).All(x => x.IsUnlocked))
                {
                    var statsAndAchievementManager = Manager.Get<StatsAndAchievementManager>();

                    switch (currentTheme)
                    {
                        case LevelThemeType.GreenForest:
                            statsAndAchievementManager.UnlockAchievement("ACH_UNLOCK_ALL_ENCYCLOPEDIA_GREENFOREST");
                            break;

                        case LevelThemeType.RainbowForest:
                            statsAndAchievementManager.UnlockAchievement("ACH_UNLOCK_ALL_ENCYCLOPEDIA_RAINBOWFOREST");
                            break;

                        case LevelThemeType.StarSeaCave:
                            statsAndAchievementManager.UnlockAchievement("ACH_UNLOCK_ALL_ENCYCLOPEDIA_STARSEACAVE");
                            break;
                    }
                }
            }

			// Passes false, so CountUp sends no notification or CountUpEvent of its own; this
			// method sends a single unlock notification below. CountUp does nothing once
			// UnlockCount has reached MaxUnlockCount.
			CountUp(data, false);
			if(isConsumable)
			{
				data.UseCount++;
			}

			var name = GetLocalizedNotificationName(encyclopediaInfo);
			var superscript = StaticVariable.UnlockNotificationSuperscript.GetLocalizedString();

			NotificationCenter.Notify<IAcquireMessageFormat>(NotificationPath.RegistrationMessage,
									  Priority.Default,
									  new EncyclopediaMessageFormat(encyclopediaInfo.NotificationIcon, name, superscript, EncyclopediaSingleLineUI.FrameType.Normal));
			SetLatestPage(encyclopediaInfo);
			EndCheckThemeProgression(data);

			// Raised after the bracket closes, so subscribers run after any reward notifications.
			UnlockEvent?.Invoke();
		}

		/// <summary>
		/// For consumables, Unlock has already added one use, so this adds count - 1. count 3 gives
		/// 1 + 2 = 3, and count 0 (or a negative count clamped to 0) gives 1 - 1 = 0. Other entry
		/// types ignore count.
		/// </summary>
		public static void UnlockRecipeWithUseCount(string id, int count = 1)
		{
			if (!TryGetData(id, out var data))
			{
				return;
			}
			Unlock(id);

            if (data.Info is ConsumableRecipeInfo)
			{
				count = Mathf.Max(count, 0);
                data.UseCount += count - 1;
            }
        }

        /// <summary>
        /// SetUnlockLevel throws for a known id unless the caller has opened a progress bracket.
        /// </summary>
        public static void Lock(string id)
        {
            SetUnlockLevel(id, UnlockLevel.Lock);
            Debug.Log($"[도감] '{id}'가 제거되었습니다.");
        }

		/// <summary>
		/// With MaxUnlockCount 3 and UnlockCount 3, this returns before opening a bracket.
		/// Otherwise it increments the count and marks bit UnlockCount - 1 dirty (count 1 sets bit
		/// 0). useStandalone also decides whether reward notifications are sent, which only matters
		/// when this bracket is the outermost one.
		/// </summary>
		private static void CountUp(EncyclopediaData data, bool useStandalone)
		{
            var info = data.Info;
			if (info.UnlockCount + 1 > info.MaxUnlockCount)
			{
				return;
			}

			BeginCheckThemeProgression(data);
            info.UnlockCount += 1;
            SetUnlockCountDirty(info.DataIdentifier, info.UnlockCount);
			SetLatestPage(info);

			if (useStandalone)
			{
				var name = GetLocalizedNotificationName(info);
				var superscript = StaticVariable.AdditionalUnlockNotificationSuperscript.GetLocalizedString();

				NotificationCenter.Notify<IAcquireMessageFormat>(NotificationPath.RegistrationMessage,
										  Priority.Default,
										  new EncyclopediaMessageFormat(info.NotificationIcon, name, superscript, EncyclopediaSingleLineUI.FrameType.Normal));
				CountUpEvent?.Invoke();
			}

            EndCheckThemeProgression(data, useStandalone);
        }

		/// <summary>
		/// Returns -1 when the id or its info cannot be found.
		/// </summary>
		public static int GetTaskTier(string id)
		{
			return GetTaskData(id)?.CurrentTier ?? -1;
		}

		/// <summary>
		/// A tier needs task tier 3 or more, and C tier needs 1 or more, so an unknown id (-1)
		/// qualifies for neither.
		/// </summary>
		public static bool IsATierQualified(string id)
		{
			return GetTaskTier(id) >= 3;
		}

		public static bool IsCTierQualified(string id)
		{
			return GetTaskTier(id) >= 1;
		}

		/// <summary>
		/// Needs an open progress bracket. The task's position in the container's Tasks list
		/// becomes the bit index set in IsTaskUpdated; a task not in the list is only logged.
		/// </summary>
		public static void SetTaskDirty(string id, Task task)
		{
            ThrowIfNotCheckingThemeProgression();

            var data = GetData(id);
			var taskIndex = GetTaskData(id).Tasks.FindIndex(x => x == task);
			if(taskIndex < 0)
			{
				Debug.Log($"[도감] '{id}'에 '{task.name}'가 없습니다!");
                return;
			}

			data.IsTaskUpdated = BitUtility.True(data.IsTaskUpdated, taskIndex);
            UpdateTaskEvent?.Invoke();
        }

		/// <summary>
		/// Reads and then clears the task's bit, so a second call returns false until SetTaskDirty
		/// sets it again. No bracket is needed.
		/// </summary>
		public static bool CheckTaskDirty(string id, Task task)
		{
            var data = GetData(id);
            var taskIndex = GetTaskData(id).Tasks.FindIndex(x => x == task);
            if (taskIndex < 0)
            {
                Debug.Log($"[도감] '{id}'에 '{task.name}'가 없습니다!");
                return false;
            }

			var ret = BitUtility.IsTrue(data.IsTaskUpdated, taskIndex);
            data.IsTaskUpdated = BitUtility.False(data.IsTaskUpdated, taskIndex);

            return ret;
        }

		/// <summary>
		/// Null when the id is unknown or its info is missing.
		/// </summary>
		public static TaskContainer<EncyclopediaTask> GetTaskData(string id)
		{
			var info = GetEncyclopediaInfo(id);
			if(info != null)
			{
				return info.Container;
			}
			return null;
		}

		/// <summary>
		/// Progress is CurrentRank, plus 1 for an unlocked creature. For example, an unlocked
		/// creature at rank 2 contributes 3, so the unlock itself counts as one step of theme
		/// progress.
		/// </summary>
		public static float GetThemeProgressOfData(IEncyclopediaContentModelSchema model)
		{
			float progress = model.CurrentRank;
            if (model.CategoryType == (int)DataType.Creature && model.IsUnlocked)
            {
                progress++;
            }

			return progress;
        }

		/// <summary>
		/// Mirrors the +1 above: a creature's total is TotalRank + 1, so it can reach 100%.
		/// </summary>
		public static float GetThemeProgressTotalOfData(IEncyclopediaContentModelSchema model)
		{
			float total = model.TotalRank;
            if (model.CategoryType == (int)DataType.Creature)
            {
                total++;
            }

            return total;
        }

		/// <summary>
		/// Typed on EncyclopediaData so it can be passed as a method group to Sum over pages.
		/// </summary>
		public static float GetThemeProgressTotalOfData(EncyclopediaData data)
		{
			return GetThemeProgressTotalOfData((IEncyclopediaContentModelSchema)data);
		}




		#region Level Theme

		/// <summary>
		/// Null until LoadManagedLevelThemes builds it, and set back to null by
		/// UnloadManagedLevelThemes.
		/// </summary>
		private static Dictionary<LevelThemeType, ManagedLevelTheme>? 
			_managedLevelThemes = null;

		/// <summary>
		/// Maps each reward ID to its theme and reward. It is replaced only after a load that finds
		/// no duplicate reward IDs.
		/// </summary>
		public static Dictionary<string, (LevelThemeType LevelThemeType, LevelThemeReward Model)>? 
			LevelThemeRewardIDLookupTable { get; private set; } = null;


        /// <summary>
        /// Runtime view of one theme asset. It holds the theme's pages in load order, its rewards
        /// grouped by category, and per-category progress totals computed once in the constructor.
        /// </summary>
        private class ManagedLevelTheme : ILevelThemeModelSchema
        { 
            public readonly EncyclopediaData[] EncyclopediaPages;
            public readonly LevelThemeReward[] Rewards;
			public readonly Dictionary<DataType, LevelThemeReward[]> CategorizedRewards;
			public readonly Dictionary<DataType, float> ProgressTotalAmounts;

			public readonly ILevelThemeModelSchema? Model;
			public readonly LevelThemeType Type;

			public string? Name => Model?.Name;
			public Sprite? ContentPage_NamePanelSprite => Model?.ContentPage_NamePanelSprite;
			public Sprite? ThemePage_NamePanelSprite => Model?.ThemePage_NamePanelSprite;
			public Sprite? ThemePage_BackgroundSprite => Model?.ThemePage_BackgroundSprite;
			public Sprite? IconSprite => Model?.IconSprite;
			public LevelThemeType ThemeType => Type;

			IReadOnlyList<ILevelThemeRewardModelSchema> ILevelThemeModelSchema.Rewards => Rewards;


            public ManagedLevelTheme(LevelThemeAsset source)
			{
				Model = source;
				Type = source.ThemeType;

                // Pages keep the global load order, category by category and page by page within
                // each category.
                EncyclopediaPages = _dataDictionary.Values
                    .Where(data => data.Info.LevelThemeType == Type)
                    .Where(data => _orderedIdentifierList.Contains(data.Info.DataIdentifier))
                    .OrderBy(data => _orderedIdentifierList.IndexOf(data.Info.DataIdentifier))
                    .ToArray();

				// Rewards are keyed by their int CategoryType cast to DataType; a category without
				// rewards has no key.
				CategorizedRewards = source.Rewards
					.GroupBy(reward => (DataType)reward.CategoryType)
					.ToDictionary(key => key.Key, value => value.ToArray());

				// A category with no pages in this theme has no entry, so GetThemeProgressTotal
				// returns 0 for it.
				ProgressTotalAmounts = EncyclopediaPages
					.GroupBy(page => page.Type)
					.ToDictionary(key => key.Key, 
								  value => value.Sum(GetThemeProgressTotalOfData));
            }


			/// <summary>
			/// Returns an empty list instead of null for categories without rewards.
			/// </summary>
			public IReadOnlyList<ILevelThemeRewardModelSchema> GetRewardsByCategory(int categoryType)
			{
				if(CategorizedRewards.TryGetValue((DataType)categoryType, out var arr))
				{
					return arr;
				}
				return Array.Empty<ILevelThemeRewardModelSchema>();
            }

			/// <summary>
			/// Recomputed from live page state on every call, unlike the totals fixed at
			/// construction.
			/// </summary>
			public float GetCurrentProgress(DataType categoryType)
			{
				return EncyclopediaPages
					.Where(page => page.Type == categoryType)
					.Sum(GetThemeProgressOfData);
            }
        }


        /// <summary>
        /// Thrown by ThrowIfNotCheckingThemeProgression when a guarded write happens with no
        /// bracket open.
        /// </summary>
        public class NotCheckingThemeProgressionException : InvalidOperationException
        {
            public override string Message => "[도감] 테마 진행도에 영향을 주는 데이터 갱신을 " +
                                              "진행도 검사 없이 수행했습니다.";
        }


        /// <summary>
        /// Unloads and rebuilds themes, then checks reward IDs across all themes. Any exception,
        /// including a duplicate ThemeType in ToDictionary, is logged and swallowed. The unload
        /// clears only _managedLevelThemes, so after a failure the lookup table keeps its earlier
        /// value.
        /// </summary>
        private static void LoadManagedLevelThemes(bool forceReload = false)
        {
            if (_managedLevelThemes is null ||
                LevelThemeRewardIDLookupTable is null) 
            {
                if(!forceReload)
                    return;
            }

			Debug.Log($"[도감] [테마] 레벨 테마 정보 준비 중... (강제 모드 : {forceReload})");

            UnloadManagedLevelThemes();
			try
			{
				// 레벨 테마 데이터 생성
				_managedLevelThemes =
					ContentData.LevelThemes
							   .ToDictionary(source => source.ThemeType,
											 value => new ManagedLevelTheme(value));

				// 보상에 대하여 중복 확인
				var duplicateCheckedRewards = _managedLevelThemes
					.SelectMany(kvPair =>
								kvPair.Value.CategorizedRewards
									.SelectMany(x => x.Value)
									.Select(reward => (kvPair.Key, reward)))
					.GroupBy(pair => pair.reward.ID);

				// One ID appearing twice anywhere, even inside a single theme, fails the whole
				// load.
				if (duplicateCheckedRewards.Any(group => group.Count() > 1))
				{
					throw new InvalidOperationException("데이터에 중복된 보상 ID가 등록되어 있습니다.");
				}

				// Each group now has exactly one (theme, reward) pair, so First() is that entry.
				LevelThemeRewardIDLookupTable =
					duplicateCheckedRewards
						.ToDictionary(key => key.Key,
									  value => value.First());
            }
			catch(Exception ex)
			{
				Debug.LogError($"[도감] [테마] 테마 정보를 준비하는 도중 문제가 발생했습니다. (클릭해서 자세히 보기)\n{ex.Message}\n{ex.StackTrace}");
				return;
			}

            Debug.Log($"[도감] [테마] 런타임 관리 데이터 로드 됨 ({LevelThemeRewardIDLookupTable.Count}개의 진행도 보상 ID 확인)");
        }

		private static void UnloadManagedLevelThemes()
		{
            _managedLevelThemes?.Clear();
			_managedLevelThemes = null;

            Debug.Log($"[도감] [테마] 런타임 관리 데이터 언로드 됨");
        }


		/// <summary>
		/// Counts nested brackets for one (theme, category). From is captured only when the stack
		/// goes from 0 to 1, and To is overwritten on every pop. For example, push(4), push(5),
		/// pop(5), pop(6) leaves From 4 and To 6, which spans the whole nested operation. A pop on
		/// an empty stack is ignored.
		/// </summary>
		private class LevelThemeProgressionScope
		{
			public float From { get; private set; }
			public float To { get; private set; }
			public int Stack { get; private set; }


			public void PushScopeStack(float initialProgress)
			{
				if(Stack <= 0)
				{
					Stack = 0;
					From = initialProgress;
				}

				Stack++;

            }

			public void PopScopeStack(float currentProgress)
			{
				if (Stack <= 0)
				{
					return;
				}

                Stack--;
				To = currentProgress;

            }


			public void Clear()
			{
                From = 0f;
				To = 0f;
				Stack = 0;
            }
        }


        /// <summary>
        /// One scope per (theme, category) that has at least one page. For other pairs, Begin/End
        /// only change the global depth.
        /// </summary>
        private static Dictionary<(LevelThemeType, DataType), LevelThemeProgressionScope>
            _checkingLevelThemeProgressionScopes = new();

		/// <summary>
		/// Global nesting depth across all scopes. It drives ThrowIfNotCheckingThemeProgression and
		/// log indentation, and End never lets it go below 0.
		/// </summary>
		private static int 
			_checkingLevelThemeProgressionStackCount = 0;

		/// <summary>
		/// Scratch list reused by EndCheckThemeProgression and cleared after each evaluation.
		/// </summary>
		private static List<LevelThemeReward>
			_qualifiedThemeRewards = new();

        
        /// <summary>
        /// Existing scopes are cleared and reused, and missing keys are added; keys left from
        /// earlier loads are not removed.
        /// </summary>
        private static void InitializeLevelThemeProgressionScopes()
		{
			// 정리
			foreach (var kvPair in _checkingLevelThemeProgressionScopes)
			{
				kvPair.Value.Clear();
			}
			_checkingLevelThemeProgressionStackCount = 0;
			_qualifiedThemeRewards.Clear();

			// 감지 범위 지정
			if(_managedLevelThemes is not null)
			{
				foreach (var kvPair in _managedLevelThemes)
				{
					var groupedPages =
						kvPair.Value.EncyclopediaPages
							.GroupBy(page => page.Type);

					foreach (var group in groupedPages)
					{
						var key = (kvPair.Key, group.Key);
						if (!_checkingLevelThemeProgressionScopes.ContainsKey(key))
						{
							_checkingLevelThemeProgressionScopes[key] =
								new LevelThemeProgressionScope();
						}
					}
				}
			}

            Debug.Log($"[도감] [테마] 감시 스코프 정보 초기화 됨");
        }

		/// <summary>
		/// Enum.IsDefined rejects combined flag values and out-of-range casts, which is why the
		/// message asks about flags.
		/// </summary>
		internal static void ThrowIfThemeNotDefined(LevelThemeType themeType)
		{
			if (Enum.IsDefined(TYPEOF_LEVEL_THEME_TYPE, themeType))
			{
				return;
			}

			throw new InvalidOperationException($"[도감] [테마] 요청한 {themeType}은 정의 된 값이 아닙니다. " +
												"(플래그 값을 사용하셨나요?)");
		}


		/// <summary>
		/// Returns the theme's cached page array, or an empty array if the theme has no managed
		/// entry.
		/// </summary>
		internal static EncyclopediaData[] Internal_QueryThemeContents(LevelThemeType themeType)
		{
            ThrowIfThemeNotDefined(themeType);

            if (!_managedLevelThemes.TryGetValue(themeType, out var managedLevelTheme))
			{
				return Array.Empty<EncyclopediaData>();
			}
			return managedLevelTheme.EncyclopediaPages;
		}


		public static IEnumerable<IEncyclopediaContentModelSchema> GetThemeContents(LevelThemeType themeType)
		{
            return Internal_QueryThemeContents(themeType);
        }

		public static IEnumerable<IEncyclopediaContentModelSchema> GetThemeContents(LevelThemeType themeType, DataType categoryType)
		{
            return Internal_QueryThemeContents(themeType).Where(data => data.Type == categoryType);
        }


		/// <summary>
		/// Returns an empty array when either the theme or the category has no rewards. Unlike the
		/// progress queries, it does not check that the theme value is defined.
		/// </summary>
		public static ILevelThemeRewardModelSchema[] GetThemeRewards(LevelThemeType themeType, DataType categoryType)
		{
            if (!_managedLevelThemes.TryGetValue(themeType, out var managedLevelTheme) ||
				!managedLevelTheme.CategorizedRewards.TryGetValue(categoryType, out var rewards))
			{
				return Array.Empty<ILevelThemeRewardModelSchema>();
			}
			return rewards;
        }


		/// <summary>
		/// Logs a warning and returns 0 for an empty, null or unknown ID.
		/// </summary>
		public static int GetThemeRewardReceivedVariableByID(string rewardID)
		{
            if (string.IsNullOrEmpty(rewardID))
			{
				Debug.LogWarning("[도감] [테마] 요청한 ID가 비어있거나 null 입니다.");
				return 0;
			}

			if(!LevelThemeRewardIDLookupTable.TryGetValue(rewardID, out var pair))
			{
                Debug.LogWarning($"[도감] [테마] ID : '{rewardID}'를 가진 보상을 찾지 못했습니다.");
                return 0;
            }

			return pair.Model.ReceivedStateVariable;
        }


		public static bool IsThemeRewardReachedByID(string rewardID)
		{
            if (string.IsNullOrEmpty(rewardID))
            {
                Debug.LogWarning("[도감] [테마] 요청한 ID가 비어있거나 null 입니다.");
                return false;
            }

            if (!LevelThemeRewardIDLookupTable.TryGetValue(rewardID, out var pair))
            {
                Debug.LogWarning($"[도감] [테마] ID : '{rewardID}'를 가진 보상을 찾지 못했습니다.");
                return false;
            }

			var categoryType = (DataType)pair.Model.CategoryType;
            // Progress 3 of total 12 gives 25, so a 25% reward counts as reached. Progress 0 of
            // total 0 gives NaN, which is treated as not reached.
            var percentage = GetThemeProgress(pair.LevelThemeType, categoryType)
                           / GetThemeProgressTotal(pair.LevelThemeType, categoryType)
                           * 100f;

			if(float.IsNaN(percentage))
			{
				return false;
			}

            return pair.Model.Percentage <= percentage;
        }


		public static float GetThemeProgress(LevelThemeType themeType, DataType categoryType)
		{
			ThrowIfThemeNotDefined(themeType);
            if (!_managedLevelThemes.TryGetValue(themeType, out var theme))
			{
				return 0f;
			}

			return theme.GetCurrentProgress(categoryType);
        }

		public static float GetThemeProgressTotal(LevelThemeType themeType, DataType categoryType)
		{
            ThrowIfThemeNotDefined(themeType);
            if (!_managedLevelThemes.TryGetValue(themeType, out var theme) ||
				!theme.ProgressTotalAmounts.ContainsKey(categoryType))
            {
                return 0f;
            }

            return theme.ProgressTotalAmounts[categoryType];
        }


		/// <summary>
		/// True once any content of the theme is unlocked.
		/// </summary>
		public static bool CheckThemeIsUnLocked(LevelThemeType themeType) 
        {
			return GetThemeContents(themeType).Any(content => content.IsUnlocked);
        }


        /// <summary>
        /// The depth increments even when no scope exists for this key, so every Begin must be
        /// matched by an End, which decrements before its own scope lookup.
        /// </summary>
        public static void BeginCheckThemeProgression(EncyclopediaData context)
		{
			_checkingLevelThemeProgressionStackCount++;

			var themeType = context.Info.LevelThemeType;
			var categoryType = context.Type;
			var key = (themeType, categoryType);

			if(!_checkingLevelThemeProgressionScopes.TryGetValue(key, out var scope))
			{
				return;
			}

            var progress = GetThemeProgress(themeType, categoryType);
			scope.PushScopeStack(progress);
			Debug.Log($"[도감] " + "이전 : ".PadLeft(7 + _checkingLevelThemeProgressionStackCount * 2) +
								  $"{scope.From}");
        }

		/// <summary>
		/// Closes one bracket. Nested closes only record To; the outermost close compares the
		/// recorded values. A reward qualifies when its threshold, Percentage / 100 * total, lies
		/// in (From, To]. With total 20 and a 50% reward, the threshold is 10: From 9 to To 11
		/// qualifies, but From 10 does not, because the threshold was already reached.
		/// </summary>
		public static void EndCheckThemeProgression(EncyclopediaData context,
													bool notifyRewardQualified = true)
		{
			var themeType = context.Info.LevelThemeType;
            var categoryType = context.Type;
            var key = (themeType, categoryType);

			_checkingLevelThemeProgressionStackCount = Mathf.Max(_checkingLevelThemeProgressionStackCount - 1, 0);

            if (!_checkingLevelThemeProgressionScopes.TryGetValue(key, out var scope) ||
				scope.Stack <= 0)
            {
                return;
            }

            if (!_managedLevelThemes.TryGetValue(themeType, out var managedLevelTheme) ||
				!managedLevelTheme.CategorizedRewards.TryGetValue(categoryType, out var rewards))
            {
                return;
            }

            // The key exists here because scopes and ProgressTotalAmounts are both built from the
            // same grouping of pages by category.
            var totalAmount = managedLevelTheme.ProgressTotalAmounts[categoryType];
            scope.PopScopeStack(managedLevelTheme.GetCurrentProgress(categoryType));
            if (scope.Stack > 0)
			{
				Debug.Log($"[도감] " + "다음 : ".PadLeft(7 + _checkingLevelThemeProgressionStackCount * 2) +
                                  $"{scope.To}");
                return;
			}

			if (scope.From >= scope.To)
			{
				Debug.Log($"[도감] 레벨 테마 '{themeType}'의 진행도 변화가 이루어지지 않았거나 줄어들었습니다. " +
									  $"({scope.From} -> {scope.To} / {totalAmount})");
                return;
            }

			Debug.Log($"[도감] 레벨 테마 '{themeType}'의 진행도가 갱신되었습니다. " +
					  $"({scope.From} -> {scope.To} / {totalAmount})");

            float percentage;
            foreach (var reward in rewards)
			{
				percentage = reward.Percentage / 100f * totalAmount;
				Debug.Log($"[도감] {percentage}");
				if (percentage <= scope.From ||
					scope.To < percentage)
				{
					continue;
				}

				_qualifiedThemeRewards.Add(reward);
			}

			// Qualified rewards are sorted with LevelThemeReward's own ordering before being
			// announced.
			_qualifiedThemeRewards.Sort();
			foreach(var qualifiedReward in _qualifiedThemeRewards)
			{
				if (notifyRewardQualified)
				{
                    NotifyThemeProgressionRewardUnlocked(managedLevelTheme, qualifiedReward);
                }
			}

            _qualifiedThemeRewards.Clear();
        }


		/// <summary>
		/// Resolves the entry through its DataIdentifier, so the info must be registered in
		/// _dataDictionary.
		/// </summary>
		public static void BeginCheckThemeProgression(EncyclopediaInfo context)
		{
            BeginCheckThemeProgression(GetData(context.DataIdentifier));
        }

        public static void EndCheckThemeProgression(EncyclopediaInfo context, 
                                                    bool notifyRewardQualified = true)
		{
            EndCheckThemeProgression(GetData(context.DataIdentifier), notifyRewardQualified);
        }


        /// <summary>
        /// The depth is global, so an open bracket on any entry satisfies this check.
        /// </summary>
        private static void ThrowIfNotCheckingThemeProgression()
		{
			if(_checkingLevelThemeProgressionStackCount > 0)
			{
				return;
			}

			throw new NotCheckingThemeProgressionException();
		}


		/// <summary>
		/// The theme name is passed as the argument of the localized superscript, and the result is
		/// shown as a large center message.
		/// </summary>
		private static void NotifyThemeProgressionRewardUnlocked(ManagedLevelTheme managedLevelTheme, LevelThemeReward reward)
		{
            var rewardName = reward.Name;
            var superscript = StaticVariable.UnlockNotificationSuperscript
                .GetLocalizedString(managedLevelTheme.Name);

            var notificationArgs = new RankUpMessageFormat(reward.IconSprite, rewardName, superscript);
            NotificationCenter.Notify<INotificationArgument>(NotificationPath.LargeCenterMessage,
                                      Priority.Default,
                                      notificationArgs);
        }



        #endregion


        #region 데이터 읽기 및 쓰기

        public static bool IsUnlocked(string id)
		{
			var level = GetUnlockLevel(id);
			return IsUnlocked(level);
		}

		public static bool IsUnlocked(UnlockLevel level)
		{
			return level >= UnlockLevel.Unlock;
		}

		/// <summary>
		/// Matches only Unlock, not UnlockCompletely.
		/// </summary>
		public static bool IsUnlockedNow(string id)
		{
			var level = GetUnlockLevel(id);
			return IsUnlockedNow(level);
		}

		public static bool IsUnlockedNow(UnlockLevel level)
		{
			return level == UnlockLevel.Unlock;
		}

		/// <summary>
		/// Returns null for an unknown id, with a warning unless printDebugLog is false.
		/// </summary>
		public static EncyclopediaData GetData(string id, bool printDebugLog = true)
		{
			if(_dataDictionary.TryGetValue(id, out var data))
			{
				return data;
			}

			if(printDebugLog)
			{
                Debug.LogWarning($"'[도감] {id}'는(은) 알 수 없는 ID 값 입니다.");
            }     
			return null;
        }

		public static bool TryGetData(string id, out EncyclopediaData data, bool printDebugLog = true)
		{
			data = GetData(id, printDebugLog);
			return data != null;
		}

		public static DataType GetDataType(string id)
		{
			return GetData(id)?.Type ?? DataType.Unknown;
		}

		public static UnlockLevel GetUnlockLevel(string id)
		{
			return GetData(id)?.UnlockLevel ?? UnlockLevel.Lock;
		}

		/// <summary>
		/// The return relies on EncyclopediaInfo's implicit bool conversion, so a null or missing
		/// info yields false.
		/// </summary>
		public static bool TryGetEncyclopediaInfo(string id, out EncyclopediaInfo info, bool printDebugLog = true)
		{
			info = GetEncyclopediaInfo(id, printDebugLog);
			return info;
		}

		public static EncyclopediaInfo GetEncyclopediaInfo(string id, bool printDebugLog = true)
		{
			var dataInfo = GetData(id, printDebugLog);
			return dataInfo != null && dataInfo.Info ? dataInfo.Info : null;
		}

		/// <summary>
		/// Reads the "Source" attribute of the item definition. The result is false when the
		/// attribute is absent or the creature info converts to false.
		/// </summary>
		public static bool TryGetCreatureInfo(ItemDefinition ingredientItemDefinition, out CreatureInfo resultCreatureInfo)
		{
			if(!ingredientItemDefinition.TryGetAttributeValue("Source", out resultCreatureInfo, false))
			{
				return false;
			}

			return resultCreatureInfo;
        }

		/// <summary>
		/// An unknown id returns false before the bracket check, so only writes to known entries
		/// throw when no bracket is open.
		/// </summary>
		private static bool SetUnlockLevel(string id, UnlockLevel level)
		{
			var data = GetData(id);
            if (data == null)
            {
                return false;
            }

			ThrowIfNotCheckingThemeProgression();
            data.UnlockLevel = level;
			return true;
        }

		/// <summary>
		/// Bit unlockCount - 1 marks that count as new: a count of 1 sets bit 0. This needs an open
		/// bracket and also records the entry as the last updated page.
		/// </summary>
		public static void SetUnlockCountDirty(string id, int unlockCount)
		{
			ThrowIfNotCheckingThemeProgression();

            var data = GetData(id);
			data.IsDataUpdated = BitUtility.True(data.IsDataUpdated, unlockCount - 1);
			LastUpdatedInfo = data.Info;
		}

		public static void SetLatestPage(EncyclopediaInfo info)
		{
			LastUpdatedInfo = info;
		}

        /// <summary>
        /// Lazily enumerates the live dictionary; changing the dictionary while iterating
        /// invalidates the enumerator.
        /// </summary>
        public static IEnumerable<(string id, EncyclopediaData data)> GetEnumerable()
		{
			return _dataDictionary.Select(x => (x.Key, x.Value));
		}
		
		public static IEnumerable<(string id, EncyclopediaData data)> GetEnumerableFromType(DataType type)
		{
			return _dataDictionary.Where(x => x.Value.Type == type).Select(x => (x.Key, x.Value));
		}

		/// <summary>
		/// Counts only creatures at exactly Unlock; UnlockCompletely entries are excluded.
		/// </summary>
		public static int GetUnlockedCreatureCount()
		{
			return _dataDictionary.Count(x => x.Value.Type == DataType.Creature && x.Value.UnlockLevel == UnlockLevel.Unlock);
		}

		/// <summary>
		/// Recipe names are inserted into the "Notification_RecipeText" UI template; other entries
		/// use their plain localized name.
		/// </summary>
		public static string GetLocalizedNotificationName(EncyclopediaInfo info)
		{
			if (info is RecipeInfo)
			{
				return StringTableResources.GetUIText("Notification_RecipeText", null, info.LocalizedName);
			}
			return info.LocalizedName;
        }

		#endregion




		#region 저장

		/// <summary>
		/// Without a load type this uses Unity's default AfterSceneLoad timing to create the saver
		/// object.
		/// </summary>
		[RuntimeInitializeOnLoadMethod]
		private static void CreateSaver()
		{
			new GameObject("EncyclopediaSaver").AddComponent<EncyclopediaSaver>();
		}

		#endregion
	}
}
