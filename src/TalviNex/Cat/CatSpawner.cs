/*
 * Puts one cat on the SelectableSpot it shares a GameObject with: it instantiates the asset's
 * prefab there, sets up its CatController and sends it the first-schedule FSM. Disabling the
 * spawner frees the spot and destroys the cat.
 */
using NaughtyAttributes;
using NodeCanvas.StateMachines;
using UnityEngine;

namespace TalviNex.Cat
{
    [RequireComponent(typeof(TalviNex.SelectableSpot))]
    public class CatSpawner : MonoBehaviour
    {
        [field: SerializeField] public TalviNex.SelectableSpot SelectableSpot { get; protected set; }
        [SerializeField] FSM _catFirstSchedule;
        [field: ReadOnly]
        [field: SerializeField] public GameObject CatInstance { get; protected set; }
        [field: ReadOnly]
        [field: SerializeField] public CatDataAsset CatDataAsset { get; protected set; }
        
        /// <summary>
        /// Keeps the spot reference filled in the editor. RequireComponent guarantees the component
        /// exists.
        /// </summary>
        void OnValidate()
        {
            SelectableSpot = GetComponent<TalviNex.SelectableSpot>();
        }

        void OnDisable()
        {
            SelectableSpot.IsOccupied = false;
            Destroy(CatInstance);
        }

        /// <summary>
        /// The asset is recorded even when it is null, which clears the stored asset without
        /// spawning anything.
        /// </summary>
        public virtual void SpawnCat(CatDataAsset catDataAsset)
        {
            CatDataAsset = catDataAsset;
            if (catDataAsset != null)
            {
                Spawn(catDataAsset);   
            }
        }

        protected virtual void Spawn(CatDataAsset catDataAsset)
        {
            var catPrefab = catDataAsset.CatPrefab;
            // Parented under the root of this hierarchy, not under the spawner itself.
            CatInstance = Instantiate(catPrefab, transform.root);
            
            var catController = CatInstance.GetComponent<CatController>();
            // A SelectablePoint uses its spot position as it is. Any other spot adds the spot's
            // own z position to the z value.
            CatInstance.transform.position = SelectableSpot is TalviNex.SelectablePoint
                ? SelectableSpot.GetSpotPosition()
                : SelectableSpot.GetSpotPosition() + new Vector3(0f, 0f, SelectableSpot.transform.position.z);
            catController.CatDataAsset = catDataAsset;
            catController.OnCreated();
            catController.SendFirstCatScheduleToFSM(_catFirstSchedule);
        }

        /// <summary>
        /// Each time the cat is shown or hidden, the first schedule is sent to its FSM again.
        /// </summary>
        public void SetActiveCatInstance(bool isActive)
        {
            if(CatInstance != null)
            {
                CatInstance.SetActive(isActive);
                CatInstance.GetComponent<CatController>().SendFirstCatScheduleToFSM(_catFirstSchedule);
            }
        }
    }
}
