/*
 * Searches every frame until a pass finds a target. It then makes the chosen module's Interactor
 * interact with that target once, and the coroutine ends. Each searched module retargets its own
 * Interactor, and later modules with a higher priority number than a found target are untargeted.
 * After a pass, newTarget and _module hold the result of the last module that was actually
 * searched.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TalviNex
{
    public class OnceInteractableSearcher : BaseInteractableSearcher
    {
        private Interaction.Interactable.ISearchModule _module = null;

        protected override IEnumerator Search()
        {
            Interaction.Interactable newTarget = null;
            while (true)
            {
                int topPriority = int.MaxValue;
                // Reset each pass, so a pass that finds nothing leaves null and the loop
                // continues.
                newTarget = null;

                _module = null;
                foreach (InteractableSearchModule module in _searchModules)
                {
                    if (module.isActiveAndEnabled)
                    {
                        if (topPriority < module.Priority)
                        {
                            module.Interactor.Untarget();
                        }
                        else
                        {
                            newTarget = Interaction.Interactable.Search(module, out Collider2D[] searchedColliders);
                            module.Interactor.Target(newTarget, searchedColliders);
                            _module = module;

                            if (newTarget && module.Priority < topPriority)
                            {
                                topPriority = module.Priority;
                            }
                        }
                    }
                }

                if(newTarget != null)
                {
                    break;
                }

                // Waits one frame before the next pass.
                yield return null;
            }

            // Runs once after the loop. Searching again needs StartSearch or a fresh enable.
            if (_module != null)
                _module.Interactor.Interact(newTarget);
        }
    }
}
