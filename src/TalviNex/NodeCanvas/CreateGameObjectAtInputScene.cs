/*
 * Instantiates a prefab at a position with identity rotation, moves it into the scene named on the
 * blackboard, and parents it under that scene's object named "Root". If that scene is not loaded,
 * the action logs a warning and fails without creating anything.
 */
using ParadoxNotion.Design;
using NodeCanvas.Framework;
using TalviNex.Utility;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Utility")]
    [Description("오브젝트를 지정한 씬의 RootObject 내부에 생성합니다.")]
    public class CreateGameObjectAtInputScene : ActionTask
    {
        public BBParameter<GameObject> Prefab;
        public BBParameter<string> SceneName;
        public BBParameter<Vector3> Position;

        protected override void OnExecute()
        {
            Scene targetScene = SceneManager.GetSceneByName(SceneName.value);
            // This check happens before Instantiate, so a missing scene leaves no stray object
            // behind.
            if (targetScene.isLoaded == false)
            {
                Debug.LogWarning($"생성될 씬이 Load 되지 않아 {Prefab.value.name} 생성을 중단합니다.");
                EndAction(false);
                return;
            }
            
            var newObject = UnityEngine.Object.Instantiate(Prefab.value, Position.value, Quaternion.identity);
            // Replaces Unity's "(Clone)"-suffixed name with the prefab's own name.
            newObject.name = Prefab.value.name;
            // Instantiate without a parent places the object in the active scene, so it is moved
            // to the target scene before being attached to that scene's Root.
            SceneManager.MoveGameObjectToScene(newObject, targetScene);
            newObject.transform.parent = Utility.Utility.FindGameObjectInScene("Root", targetScene).transform;
            
            EndAction(true);
        }
    }

}
