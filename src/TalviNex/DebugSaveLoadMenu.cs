using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameplayIngredients;
using UnityEngine;
using UnityEngine.Networking;

namespace TalviNex
{
	[ManagerDefaultPrefab("DebugSaveLoadMenu")]
	public class DebugSaveLoadMenu : Manager
	{
		private const string PREFS_REMOTE_ADDRESS      = "DebugSaveLoadMenu_RemoteAddress";
		private const string PREFS_FUZZY_SEARCH_TEXT   = "DebugSaveLoadMenu_FuzzySearchText";

		private GUISkin  _debugIMGUISkin;
		private GUIStyle _textFieldStyle;
		private GUIStyle _remoteSaveFileLoadResultMessageStyle;
		
		private bool  _isOpen;
		
		private (string displayName, string filePath)[]         _saveFiles;
		private List<(string displayName, string filePath)>     _sortedSaveFiles;

		private static string _fuzzySearchText;
		private static string _remoteSaveFileAddress;
		private        string _remoteSaveFileLoadStatusMessage;
		
		private Coroutine _runningTaskRoutine;

		
		private readonly Rect _displayRect = new(0 , 0, 400, 800);
		
		private Vector2 _scrollPosition;

		private static void LoadFromAddress(string address)
		{
			if (!Get<DebugSaveLoadMenu>())
				return;

			if (string.IsNullOrEmpty(address))
			{
				Get<DebugSaveLoadMenu>()._remoteSaveFileLoadStatusMessage = "<color=red>원격 파일 주소가 공란입니다.</color>";
				Debug.Log($"[{nameof(DebugSaveLoadMenu)}] {Get<DebugSaveLoadMenu>()._remoteSaveFileLoadStatusMessage}");
				return;
			}

			if (Get<DebugSaveLoadMenu>()._runningTaskRoutine != null)
			{
				Get<DebugSaveLoadMenu>()._remoteSaveFileLoadStatusMessage = "<color=yellow>다른 작업이 진행 중입니다.</color>";
				Debug.Log($"[{nameof(DebugSaveLoadMenu)}] {Get<DebugSaveLoadMenu>()._remoteSaveFileLoadStatusMessage}");
				return;
			}
			
			Get<DebugSaveLoadMenu>()._runningTaskRoutine = Get<DebugSaveLoadMenu>().StartCoroutine(Get<DebugSaveLoadMenu>().FetchSaveFromAddress(address));
		}
		
		private void Open()
		{
			if (_isOpen)
				return;
			
			_saveFiles       = TalviNex.Save.Utility.SaveFileGetter.GetAllSaveFiles()
				                                          .Select(
					                                           filePath =>
						                                           (Path.GetFileNameWithoutExtension(filePath),
						                                            filePath))
				                                          .ToArray();
			_sortedSaveFiles =
				new List<(string displayName, string filePath)>(_saveFiles);
				
			if (PlayerPrefs.HasKey(PREFS_REMOTE_ADDRESS))
				_remoteSaveFileAddress = PlayerPrefs.GetString(PREFS_REMOTE_ADDRESS);
			
			if (PlayerPrefs.HasKey(PREFS_FUZZY_SEARCH_TEXT))
				_fuzzySearchText = PlayerPrefs.GetString(PREFS_FUZZY_SEARCH_TEXT);
			
			UpdateSearchResult();
			
			CursorController.ShowCursor();
			
			_isOpen = true;
		}
		
		private void Close()
		{
			if (!_isOpen)
				return;
			
			CursorController.HideCursor();

			_isOpen = false;
		}
		
		private void OpenToggle()
		{
			if (_isOpen)
			{
				Close();
			}
			else
			{
				Open();
			}
		}
		
		
		private void Update()
		{
#if UNITY_EDITOR || DEVELOPMENT_BUILD
			if (!Cheat.CheatController.Enable)
				return;

			if (Input.GetKeyDown(KeyCode.F4))
				OpenToggle();
#endif
		}

		private void OnGUI()
		{
			if (!_isOpen)
				return;
			
			if (!_debugIMGUISkin)
				_debugIMGUISkin = Resources.Load("DebugIMGUI") as GUISkin;

			try
			{
				GUI.skin = _debugIMGUISkin;

				_textFieldStyle                     ??= new GUIStyle(_debugIMGUISkin.GetStyle("TextField")) { wordWrap = true };
				_remoteSaveFileLoadResultMessageStyle ??= new GUIStyle(_debugIMGUISkin.GetStyle("Label")) { wordWrap = true, richText = true};

				using (new GUILayout.AreaScope(_displayRect))
				{
					using (new GUILayout.VerticalScope("box"))
					{
						DrawRemoteFetchTool();

						GUILayout.Space(10);
						
						DrawLocalSaveFiles();
					}
				}
			}
			finally
			{
				GUI.skin = null;
			}
		}

		private void DrawContentByEnableState(bool state, Action drawCallback)
		{
			var prevState = GUI.enabled;

			try
			{
				GUI.enabled = state;
				drawCallback();
			}
			finally
			{
				GUI.enabled = prevState;
			}
		}
		
		private void DrawRemoteFetchTool()
		{
			GUILayout.Label("=== 원격 주소에서 로드 ===");
			GUILayout.Space(5);
			
			using (new GUILayout.HorizontalScope())
			{
				GUILayout.Label("주소", GUILayout.ExpandWidth(false));

				DrawContentByEnableState(_runningTaskRoutine == null, () =>
					                         {
						                         _remoteSaveFileAddress = GUILayout.TextField(_remoteSaveFileAddress, _textFieldStyle, GUILayout.ExpandWidth(true));
						
						                         if (GUILayout.Button("X", GUILayout.ExpandWidth(false)))
							                         _remoteSaveFileAddress = string.Empty;
					                         });
			}

			DrawContentByEnableState(_runningTaskRoutine == null, () =>
				                         {
					                         if (GUILayout.Button("로드"))
					                         {
						                         PlayerPrefs.SetString(PREFS_REMOTE_ADDRESS, _remoteSaveFileAddress);
						                         PlayerPrefs.Save();
						                         LoadFromAddress(_remoteSaveFileAddress);
					                         }
				                         });

			GUILayout.Label(_remoteSaveFileLoadStatusMessage, _remoteSaveFileLoadResultMessageStyle);
		}
		
		private IEnumerator FetchSaveFromAddress(string address)
		{
			using var request = UnityWebRequest.Get(address);
				
			request.timeout   = 10;
			
			Debug.Log($"[{nameof(DebugSaveLoadMenu)}] '{address}'로 곧 요청 시작, {request.timeout}초 간 응답이 없는 경우, 중단됩니다.");
			
			yield return new WaitForSecondsRealtime(0.5f);
				
			request.SendWebRequest();

			for (int logInterval = 0; !request.isDone; logInterval--)
			{
				if (request.downloadProgress == 0)
				{
					_remoteSaveFileLoadStatusMessage = "서버 응답 대기 중";
				}
				else
				{
					_remoteSaveFileLoadStatusMessage = 
						$"다운로드 {Mathf.Floor(request.downloadProgress * 100f),3}% 완료";
				}
					
				if (logInterval <= 0)
				{
					Debug.Log($"[{nameof(DebugSaveLoadMenu)}] {_remoteSaveFileLoadStatusMessage}");
					logInterval = 30;
				}

				yield return null;
			}

			switch (request.result)
			{
				case UnityWebRequest.Result.Success:
					_remoteSaveFileLoadStatusMessage =
						$"<color=green>HTTP {request.responseCode,3} : 다운로드 완료, 1초 후 로드를 시도합니다.</color>";
					
					Debug.Log($"[{nameof(DebugSaveLoadMenu)}] {_remoteSaveFileLoadStatusMessage}");
					
					yield return new WaitForSecondsRealtime(1);
					break;
				case UnityWebRequest.Result.ConnectionError:
					_remoteSaveFileLoadStatusMessage =
						$"<color=red>HTTP {request.responseCode,3} : 연결 오류</color>";
					
					Debug.Log($"[{nameof(DebugSaveLoadMenu)}] {_remoteSaveFileLoadStatusMessage}");
					break;
				case UnityWebRequest.Result.ProtocolError:
					_remoteSaveFileLoadStatusMessage =
						$"<color=red>HTTP {request.responseCode,3} : 프로토콜 오류</color>";
					
					Debug.Log($"[{nameof(DebugSaveLoadMenu)}] {_remoteSaveFileLoadStatusMessage}");
					break;
				case UnityWebRequest.Result.DataProcessingError:
					_remoteSaveFileLoadStatusMessage =
						$"<color=red>HTTP {request.responseCode,3} : 데이터 처리 오류</color>";
					
					Debug.Log($"[{nameof(DebugSaveLoadMenu)}] {_remoteSaveFileLoadStatusMessage}");
					break;
			}
					
			if (request.result != UnityWebRequest.Result.Success)
			{
				_runningTaskRoutine = null;
				yield break;
			}

			// 강제로 닫히지 않도록
			var quantumConsole = QFSW.QC.QuantumConsole.Instance;
			if (quantumConsole && quantumConsole.IsActive)
				quantumConsole.Deactivate();
		
			Close();

			Get<SavedGameLoader>().LoadGame(out _, new SavedDataSource(request.downloadHandler.data), null);
				
			_runningTaskRoutine = StartCoroutine(WaitForFinishToLoad());		
		}
		
		private void DrawLocalSaveFiles()
		{
			GUILayout.Label("=== 로컬 저장소에서 로드 ===");
			GUILayout.Space(5);
			
			if (_saveFiles.Length == 0)
			{
				GUILayout.Label("세이브 파일이 없습니다...");
				return;
			}

			
			using (new GUILayout.HorizontalScope())
			{
				GUILayout.Label("검색", GUILayout.ExpandWidth(false));

				DrawContentByEnableState(_runningTaskRoutine == null, () =>
					                         {
						                         var inputed = GUILayout.TextField(_fuzzySearchText, _textFieldStyle, GUILayout.ExpandWidth(true));
						
						                         if (GUILayout.Button("X", GUILayout.ExpandWidth(false)))
							                         inputed = string.Empty;

						                         if (_fuzzySearchText != inputed)
						                         {
							                         _fuzzySearchText = inputed;
							                         PlayerPrefs.SetString(PREFS_FUZZY_SEARCH_TEXT, _fuzzySearchText);
							                         PlayerPrefs.Save();
							                         UpdateSearchResult();
						                         }
					                         });
			}

			using var scrollView = new GUILayout.ScrollViewScope(_scrollPosition, GUILayout.ExpandHeight(true));
			
			DrawContentByEnableState(_runningTaskRoutine == null, () =>
				                         {
					                         foreach (var (displayName, filePath) in _sortedSaveFiles)
					                         {
						                         if (GUILayout.Button(displayName))
						                         {
							                         Close();

							                         Get<SavedGameLoader>()
								                         .LoadGame(out _, new SavedDataSource(Application.persistentDataPath + "/Saves/" + filePath), null);

							                         _runningTaskRoutine = StartCoroutine(WaitForFinishToLoad());
						                         }
					                         }
				                         });
			
			_scrollPosition = scrollView.scrollPosition;
		}

		private void UpdateSearchResult()
		{
			if (string.IsNullOrEmpty(_fuzzySearchText))
			{
				_sortedSaveFiles.Clear();
				_sortedSaveFiles.AddRange(_saveFiles);
				return;
			}

			_sortedSaveFiles.Sort(
				(lhs, rhs) =>
				{
					return FuzzySharp.Fuzz.Ratio(_fuzzySearchText, rhs.displayName) -
					       FuzzySharp.Fuzz.Ratio(_fuzzySearchText, lhs.displayName);
				});
		}
		
		private IEnumerator WaitForFinishToLoad()
		{
			var isCompleted = false;

			void HandleEnterGameLevelCompleted(string _, GameObject __)
			{
				isCompleted = true;
				GameLevelTransistor.OnEnterGameLevelCompleted -= HandleEnterGameLevelCompleted;
			}
			
			GameLevelTransistor.OnEnterGameLevelCompleted += HandleEnterGameLevelCompleted;

			while (!isCompleted)
			{
				yield return null;
			}

			_runningTaskRoutine = null;
		}
	}
}
