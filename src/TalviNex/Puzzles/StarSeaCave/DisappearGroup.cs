/*
 * Gathers six kinds of puzzle pieces under one object and forwards disappear requests to each of
 * them. Every call rebuilds the combined sequence from the serialized arrays and skips missing
 * entries, so destroyed members simply drop out. BlockSpawn goes only to the mana flame spawners.
 * Disappear, WaitForDisappear and DisappearImmediately go to every valid member in array order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex.Puzzles.StarSeaCave
{
    public class DisappearGroup : MonoBehaviour
    {
        [SerializeField] private SignalButton[] _signalButtons;
        [SerializeField] private SignalCable[] _signalCables;
        [SerializeField] private SignalHub[] _signalHubs;
        [SerializeField] private SignalButtonBalanceWeight[] _signalButtonBalanceWeights;
        [SerializeField] private ManaFlamePropSpawner[] _manaFlamePropSpawners;
        [SerializeField, FormerlySerializedAs("_spriteDisappearers")] private DisappearObject[] _disappearObjects;

        public void BlockSpawn()
        {
            foreach (var spawner in _manaFlamePropSpawners)
            {
                spawner.BlockSpawn();
            }
        }

        public void Disappear()
        {
            foreach (var disappearObject in GetDisappearObjects())
            {
                disappearObject.Disappear();
            }
        }

        /// <summary>
        /// Waits on members one after another. After Disappear has started them all together, this
        /// ends once the slowest of them has finished.
        /// </summary>
        public IEnumerator WaitForDisappear()
        {
            foreach (var disappearObject in GetDisappearObjects())
            {
                yield return disappearObject.WaitForDisappear();
            }
        }

        public void DisappearImmediately()
        {
            foreach (var disappearObject in GetDisappearObjects())
            {
                disappearObject.DisappearImmediately();
            }
        }

        /// <summary>
        /// Members come out in field order, buttons first and plain disappear objects last. The
        /// query is lazy, so it is evaluated afresh on each enumeration.
        /// </summary>
        IEnumerable<IDisappearObject> GetDisappearObjects()
        {
            return GetValidObject(_signalButtons)
                .Concat(GetValidObject(_signalCables))
                .Concat(GetValidObject(_signalHubs))
                .Concat(GetValidObject(_signalButtonBalanceWeights))
                .Concat(GetValidObject(_manaFlamePropSpawners))
                .Concat(GetValidObject(_disappearObjects));

            static IEnumerable<IDisappearObject> GetValidObject(IEnumerable<MonoBehaviour> monoBehaviours)
            {
                foreach (var monoBehaviour in monoBehaviours)
                {
                    // Unity's overloaded bool check also skips entries whose object has been
                    // destroyed.
                    if (!monoBehaviour)
                    {
                        continue;
                    }

                    // Entries that do not implement IDisappearObject are logged and skipped, so
                    // the rest of the group still runs.
                    if (monoBehaviour is not IDisappearObject disappearObject)
                    {
                        Debug.LogError("[DisappearGroup] IDisappearObject을 상속하지 않은 오브젝트가 존재합니다.", monoBehaviour);
                        continue;
                    }

                    yield return disappearObject;
                }
            }
        }
    }
}
