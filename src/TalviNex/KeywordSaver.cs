/*
 * Saves and loads the keyword metadata dictionary under one key. Save writes the live dictionary.
 * Load installs the saved dictionary or, when the key is absent, builds fresh entries; it then
 * raises the note keyword refresh event and waits for the end of the frame. The object survives
 * scene changes, and its order and priority are set before the base registration runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TalviNex.Save;
using GameplayIngredients;
using Opsive.Shared.Events;

namespace TalviNex {
    public class KeywordSaver : AbstractMonoSavable {
        static readonly string _saveKey = "Player_Keyword_Metadata";

        void Start() {
            DontDestroyOnLoad(gameObject);
        }

        protected override void OnEnable() {
            // Set before base.OnEnable so the base class reads these values.
            Order = 5;
            Priority = OrderableOperation.Priority.High;
            base.OnEnable();
        }

        public override IEnumerator Save() {
            SaveFunction.Save(_saveKey, Manager.Get<KeywordManager>()._keywordMetadataDict);
            Debug.Log("[저장_키워드 메타데이터_성공] 키워드 메타 데이터를 저장하였습니다.\t\t\t");
            yield break;
        }

        public override IEnumerator Load() {
            var keywordManager = Manager.Get<KeywordManager>();

            if (SaveFunction.KeyExists(_saveKey)) {
                var data = SaveFunction.Load<Dictionary<int, KeywordMetadata>>(_saveKey);
                keywordManager.InitializeKeywordMetadata(data);

                Debug.Log("[불러오기_키워드 메타데이터_성공] 키워드 메타 데이터를 불러왔습니다.\t\t\t");
            }
            else {
                keywordManager.InitializeKeywordMetadata();
                Debug.Log("[불러오기_키워드 메타데이터_생성] 기존 저장 데이터가 없어서, 키워드 메타 데이터를 새로 제작하였습니다.\t\t\t");
            }

            EventHandler.ExecuteEvent("Note_Keyword_UI_Refresh");
            yield return new WaitForEndOfFrame();
        }
    }
}
