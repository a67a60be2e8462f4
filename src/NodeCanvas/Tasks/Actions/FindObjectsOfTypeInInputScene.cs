/*
 * Finds every component of type T in the scene named by SceneName, maps each one to its
 * GameObject, and writes either the first of them or the whole list to the blackboard, depending
 * on GetFirstGameObject.
 */
using System.Collections.Generic;
using System.Linq;

using NodeCanvas.Framework;

using ParadoxNotion.Design;

using TalviNex.Utility;

using UnityEngine;

namespace NodeCanvas.Tasks.Actions
{
    [Category("✫ TalviNex/Getter")]

    [Description("입력 받은 씬 안에서 특정 컴포넌트를 가지고 있는 오브젝트를 찾아 반환합니다.")]
    public class FindObjectsOfTypeInInputScene<T> : ActionTask where T : Component
    {
        private BBParameter<T> _type;
        public BBParameter<string> SceneName;
        public BBParameter<bool> GetFirstGameObject;
        /// <summary>
        /// Shown in the inspector only when GetFirstGameObject is true; the list field below uses
        /// the opposite condition.
        /// </summary>
        [ShowIf(nameof(_getFirstGameObject), 1)]
        public BBParameter<GameObject> SaveGameObjectAs;
        [ShowIf(nameof(_getFirstGameObject), 0)]
        public BBParameter<List<GameObject>> SaveGameObjectsAs;

        private bool _getFirstGameObject => GetFirstGameObject.value;
        protected override string OnInit()
        {
            return null;
        }
        protected override void OnExecute()
        {
            //  입력 받은 씬에서 obj 검색
            List<GameObject> objects = TalviNex.Utility.Utility.FindObjectsOfTypeInScene<T>(SceneName.value).Select(component => component.gameObject).ToList();

            if (_getFirstGameObject)
            {
                // First needs at least one match in the scene.
                SaveGameObjectAs.SetValue(objects.First());
            }
            else
            {
                SaveGameObjectsAs.SetValue(objects);
            }

            EndAction(true);
        }
    }
}
