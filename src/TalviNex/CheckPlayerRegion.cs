/*
 * Shared base for the enter and exit region checks. Subclasses attach Processing to a
 * level-transition event, and a matching event pushes a one-off true result.
 */
using NodeCanvas.Framework;
using UnityEngine;

namespace TalviNex
{
    public abstract class CheckPlayerRegion : ConditionTask
    {
        /// <summary>
        /// Polling never succeeds, so the condition can only become true through YieldReturn in
        /// Processing.
        /// </summary>
        protected override bool OnCheck()
        {
            return false;
        }

        protected void Processing(string scene, GameObject traveler)
        {
            string mainSceneName = GameLevel.GetMainSceneName(agent.gameObject.scene.name);
            
            string mainEnteredSceneName = GameLevel.GetMainSceneName(scene);

            // Both scene names go through GetMainSceneName, so they match when that method maps
            // them to the same name. Travelers without the "Player" tag are ignored.
            if (mainSceneName == mainEnteredSceneName && traveler.CompareTag("Player"))
            {
                YieldReturn(true);
            }
        }
    };
}
