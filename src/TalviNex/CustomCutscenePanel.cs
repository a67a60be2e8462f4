using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// The dialogue's custom cutscene panel (the scene object "CustomCutscene Panel"): the
    /// ShowCustomCutscene and HideCustomCutscene lines show and hide its cutscenes by name.
    /// </summary>
    public class CustomCutscenePanel : MonoBehaviour
    {
        [SerializeField] private GameObject[] _cutscenes = new GameObject[0];

        public void ShowCustomCutscene(string cutsceneName) => SetCutsceneActive(cutsceneName, true);

        public void HideCustomCutscene(string cutsceneName) => SetCutsceneActive(cutsceneName, false);

        private void SetCutsceneActive(string cutsceneName, bool active)
        {
            foreach (var cutscene in _cutscenes)
            {
                if (cutscene && cutscene.name == cutsceneName) cutscene.SetActive(active);
            }
        }
    }
}
