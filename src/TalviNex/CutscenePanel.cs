using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// The dialogue's cutscene panel (the scene object "CutscenePanel"): the ShowCutscene and
    /// ShowAdoptCatCutscene lines show one of its cutscenes by name, HideCutscene hides it.
    /// </summary>
    public class CutscenePanel : MonoBehaviour
    {
        [SerializeField] private GameObject[] _cutscenes = new GameObject[0];

        private GameObject _shownCutscene;

        public void ShowCutscene(string cutsceneName)
        {
            HideCutscene();
            _shownCutscene = System.Array.Find(_cutscenes, cutscene => cutscene && cutscene.name == cutsceneName);
            if (_shownCutscene) _shownCutscene.SetActive(true);
        }

        public void HideCutscene()
        {
            if (_shownCutscene) _shownCutscene.SetActive(false);
            _shownCutscene = null;
        }
    }
}
