/*
 * Links this object's ParadeNode behind another node once at startup, taking the node to follow
 * either from a serialized reference or from a scene object found by name in Start.
 */
using NaughtyAttributes;
using UnityEngine;

namespace TalviNex
{
    [RequireComponent(typeof(ParadeNode))]
    public class AutoParadeFollowingConfigure : MonoBehaviour
    {
        //================================================================================
        // 변수
        //================================================================================

        [SerializeField]
        [Label("따라갈 대상 Transform 직접 참조")]
        private bool _useTransform = true;
        [SerializeField, ShowIf("_useTransform")]
        [Label("따라갈 대상 ParadeNode")]
        private ParadeNode _follower;
        [SerializeField, HideIf("_useTransform")]
        [Label("따라갈 대상 GameObject 이름")]
        private string _followerName;

        private ParadeNode _paradeNode;

        //================================================================================
        // MonoBehaviour API
        //================================================================================
        #region MonoBehaviour API

        private void Awake()
        {
            // Cached in Awake for Start to use; RequireComponent ensures a ParadeNode exists on
            // this object.
            _paradeNode = GetComponent<ParadeNode>();
        }

        private void Start()
        {
            if (!_useTransform)
            {
                // Only active objects are found; with no match, _follower keeps its serialized
                // value, and a found object without a ParadeNode sets it to null.
                var followerGameObject = GameObject.Find(_followerName);

                if (followerGameObject)
                {
                    _follower = followerGameObject.GetComponent<ParadeNode>();
                }
            }

            // A null target makes SetFrontNode clear HasFront, so the node stays unlinked and does
            // not follow anything.
            _paradeNode.SetFrontNode(_follower);
        }

        #endregion
    }
}
