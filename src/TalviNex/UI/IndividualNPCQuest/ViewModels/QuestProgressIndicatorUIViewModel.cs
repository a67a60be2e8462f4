/*
 * Keeps a row of progress indicator instances under this transform. SetCount grows or shrinks the
 * list to a target count by instantiating the prefab or destroying entries from the end. The other
 * methods set indicator states, and RefreshState resets every indicator to Disable.
 */
using TalviNex.UI.Core.UVMP;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TalviNex.UI.IndividualNPCQuest.ViewModels
{
    public class QuestProgressIndicatorUIViewModel : UIViewModel
    {
        [SerializeField] private GameObject _questProgressIndicatorPrefab;
        
        private List<ProgressIndicator> _questProgressIndicators = new();
        
        public void RefreshState()
        {
            foreach (var indicator in _questProgressIndicators)
            {
                indicator.SetProgress(ProgressIndicator.Progress.Disable);
            }
        }

        /// <summary>
        /// For example, with 5 indicators, SetCount(2) destroys the last three and SetCount(7) adds
        /// two. New instances keep the prefab's initial progress until a state is set. The prefab
        /// must carry a ProgressIndicator component.
        /// </summary>
        public void SetCount(int quantity)
        {
            int original = _questProgressIndicators.Count;

            if (original < quantity)
            {
                for (int i = 0; i < quantity - original; i++)
                {
                    var go = Instantiate(_questProgressIndicatorPrefab, transform);
                    var comp = go.GetComponent<ProgressIndicator>();
                    _questProgressIndicators.Add(comp);
                }
            }
            else
            {
                for (int i = 0; i < original - quantity; i++)
                {
                    var removing = _questProgressIndicators.Last();
                    _questProgressIndicators.Remove(removing);
                    Destroy(removing.gameObject);
                }
            }
        }
        
        public void SetIndicatorStateAtIndex(int index, ProgressIndicator.Progress progress)
        {
            // Indices at or past the current count are ignored.
            if (_questProgressIndicators.Count > index)
            {
                _questProgressIndicators[index].SetProgress(progress);
            }
        }

        protected override void BindViews() { }

        protected override void UnbindViews() { }
    }
}
