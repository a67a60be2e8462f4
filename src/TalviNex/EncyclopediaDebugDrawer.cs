using System.Collections.Generic;
using System.Linq;
using Opsive.Shared.Events;
using TalviNex.NewBrewing.Data.BrewingHistory;
using UnityEngine;

namespace TalviNex
{
	public class EncyclopediaDebugDrawer : MonoBehaviour
	{
		private const int INDEXOF_ACCUMULATED_POTION_BREWING_SCORE_TASK = 0; // 누적된 포션 조제 점수 과제의 인덱스

		private readonly List<string[]> _cachedEncyclopediaIDs = new (4);
		private static readonly string[] _encyclopediaTabNames = { "Creature", "Potion", "Candy", "Consumable"};
		private int    _tabIndex;
		private int    _pageIndex;
		private bool   _show;
		private bool _cursorVisibility;

		private GUISkin  _debugIMGUISkin;

		private void Start()
		{
			string[] GetEncyclopediaIDs(Encyclopedia.DataType type)
			{
				return Encyclopedia
				      .ContentData
				      .Contents
				      .Where(c => c.DataType == type)
				      .SelectMany(c => c.Pages)
				      .OfType<EncyclopediaInfo>()
				      .Select(i => i.DataIdentifier)
				      .ToArray();
			}

			_cachedEncyclopediaIDs.Add(GetEncyclopediaIDs(Encyclopedia.DataType.Creature));
			_cachedEncyclopediaIDs.Add(GetEncyclopediaIDs(Encyclopedia.DataType.Potion));
			_cachedEncyclopediaIDs.Add(GetEncyclopediaIDs(Encyclopedia.DataType.Candy));
			_cachedEncyclopediaIDs.Add(GetEncyclopediaIDs(Encyclopedia.DataType.Consumable));
		}
		
		private void Update()
		{
#if UNITY_EDITOR || DEVELOPMENT_BUILD || !UNITY_WEBGL
			if (!Cheat.CheatController.Enable)
				return;

			if (UnityEngine.Input.GetKeyDown(KeyCode.F2))
			{
				_show = !_show;

				if (_show)
				{
					_cursorVisibility = Cursor.visible;
					Cursor.visible = true;
				}
				else
				{
					Cursor.visible = _cursorVisibility;
				}
			}
#else
			                  return;
#endif
		}

		private void OnGUI()
		{
			if (_show)
			{
				// GUISkin 리소스 확인.
				if (!_debugIMGUISkin)
					_debugIMGUISkin = Resources.Load("DebugIMGUI") as GUISkin;
        
				// GUISkin 설정
				try
				{
					GUI.skin = _debugIMGUISkin;
					
					var focusedEncyclopediaId = _cachedEncyclopediaIDs[_tabIndex][_pageIndex];
					if (GUILayout.Button(_encyclopediaTabNames[_tabIndex]))
					{
						_tabIndex++;
						_pageIndex = 0;
					}

					GUILayout.BeginHorizontal("box");
					{
						if (GUILayout.Button("<", GUILayout.Width(32f)))
							_pageIndex--;

						if (GUILayout.Button(">", GUILayout.Width(32f)))
							_pageIndex++;


						GUILayout.Label(focusedEncyclopediaId, GUILayout.MinWidth(120));
						if (GUILayout.Button("Rank up", GUILayout.Width(70f)))
							ForceRankUp(focusedEncyclopediaId);
						
						if (!Encyclopedia.IsUnlocked(focusedEncyclopediaId))
						{
							if (GUILayout.Button("Unlock", GUILayout.Width(64f)))
							{
								for (int i = 0; i < 5; i++)
									Encyclopedia.UnlockOrCountUp(focusedEncyclopediaId);

								EventHandler.ExecuteEvent("Encyclopedia_DebugRefresh");
							}
						}
						else
						{
							var data = Encyclopedia.GetData(focusedEncyclopediaId);
							if (data.UseCount >= 0)
							{
								GUILayout.Label($"{data.UseCount}");
								if (GUILayout.Button("+", GUILayout.Width(24f)))
									data.UseCount += 1;
								
								if (GUILayout.Button("-", GUILayout.Width(24f)))
								{
									data.UseCount -= 1;
									data.UseCount =  Mathf.Max(data.UseCount, 0);
								}
							}
						}
					}
					GUILayout.EndHorizontal();

					_tabIndex  = (int)Mathf.Repeat(_tabIndex, _cachedEncyclopediaIDs.Count);
					_pageIndex = (int)Mathf.Repeat(_pageIndex, _cachedEncyclopediaIDs[_tabIndex].Length);
					
					var taskData = Encyclopedia.GetTaskData(focusedEncyclopediaId);
					DrawTasks(taskData);
				}
				finally
				{
					GUI.skin = null;
				}
			}
		}

		private void ForceRankUp(string focusedEncyclopediaId)
		{
			if (!Encyclopedia.IsUnlocked(focusedEncyclopediaId))
			{
				Encyclopedia.UnlockOrCountUp(focusedEncyclopediaId);
			}
			
			var taskData = Encyclopedia.GetTaskData(focusedEncyclopediaId);
			if (taskData == null)
			{
				EventHandler.ExecuteEvent("Encyclopedia_DebugRefresh");
				return;
			}
			var tasks = taskData.Tasks;
			
			foreach (var task in tasks)
			{
				var addedScore = task.GoalScore - task.Score;
				task.AddScore(addedScore);

				if (Encyclopedia.GetEncyclopediaInfo(focusedEncyclopediaId) is RecipeInfo recipeInfo &&
				    tasks.IndexOf(task) == INDEXOF_ACCUMULATED_POTION_BREWING_SCORE_TASK)
				{
					BrewingHistoryDataHandler.ApplyBrewingResult(recipeInfo.PotionRecipe.name,
					                                             addedScore, 1);
				}
			}
			
			EventHandler.ExecuteEvent("Encyclopedia_DebugRefresh");
		}
		
		private void DrawTasks(TaskContainer<EncyclopediaTask> data)
		{
			GUILayout.BeginVertical("box");
			try
			{
				if (data != null && data.Tasks.Count > 0)
				{
					GUILayout.Label($"총 진행도 <b>{data.CurrentTier}</b>단계 [{data.CurrentTier}/{data.NumberOfTiers}]");
					
					foreach (var task in data.Tasks)
					{
						GUILayout.BeginHorizontal();
						GUILayout.Label(task.name);
						
						if (GUILayout.Button("＋", GUILayout.Width(32f)))
						{
							task.AddScore(1);
							EventHandler.ExecuteEvent("Encyclopedia_DebugRefresh");
						}

						if (GUILayout.Button(">>", GUILayout.Width(32f)))
						{
							task.AddScore(task.GoalScore - task.Score);
							EventHandler.ExecuteEvent("Encyclopedia_DebugRefresh");
						}
						GUILayout.EndHorizontal();
						GUILayout.Label($"└ 진행도 : {task.CurrentTier}단계 [{task.Score}/{task.GoalScore}]");
					}
				}
				else
				{
					GUILayout.Label("<과제 없음>");
				}
			}
			catch
			{
				GUILayout.Label("<과제 데이터 오류>");
			}
			GUILayout.EndVertical();
		}
	}
}
