/*
 * Plays the chain of transition animations that takes a cat from its previous action to its
 * current one. On execute the task asks the connection graph for the action path, and each
 * adjacent pair of actions names one animator state. The update loop plays those states in turn,
 * advances once the accumulated clip time has passed, and ends after the last pair or when a state
 * cannot be played.
 */
using System.Collections.Generic;
using ParadoxNotion.Design;
using TalviNex.Cat;
using TalviNex.Core.Animation;
using UnityEngine;

namespace TalviNex
{
    [Category("✫ TalviNex/Animation")]

    [Description("고양이의 연결 동작 애니메이션을 실행합니다.")]
    public class PlayCatConnectionAnimation : global::NodeCanvas.Framework.ActionTask<CatController>
    {
        private List<CatActionDataAsset.CatAction> _path;
        private int _currentIndex;
        private int _currentAnimationHash;
        private float _animationSumTime;
        private Animator _animator;
        private CatDataAsset _catDataAsset;

        /// <summary>
        /// Setting the index recomputes the state hash from the string forms of the action at that
        /// index and the next one; for a path A, B, C, index 0 gives the hash of "AB". At the last
        /// index there is no pair, so the old hash is kept.
        /// </summary>
        private int CurrentIndex
        {
            get => _currentIndex;
            set
            {
                _currentIndex = value;
                if (_currentIndex + 1 < _path.Count)
                {
                    _currentAnimationHash = Animator.StringToHash(_path[_currentIndex].ToString() + _path[_currentIndex + 1].ToString());
                }
            }
        }

        protected override string info
        {
            get => $"{agent.PreviousCatAction}에서 {agent.CurrentCatAction}으로 전환하는 애니메이션 실행";
        }

        protected override string OnInit()
        {
            _catDataAsset = agent.CatDataAsset;
            if (!_catDataAsset)
            {
                return GetCatDataAssetNullMessage();
            }
            if (!agent.TryGetComponent(out _animator))
            {
                return GetAnimatorNullMessage();
            }
            return null;
        }
        protected override void OnExecute()
        {
            if (!_catDataAsset)
            {
                Debug.LogError(GetCatDataAssetNullMessage(), agent);
                EndAction(false);
                return;
            }
            if (!_animator)
            {
                Debug.LogError(GetAnimatorNullMessage(), agent);
                EndAction(false);
                return;
            }
            _path = _catDataAsset.ActionDataAsset.ConnectionActionGraph.GetPath(agent.PreviousCatAction, agent.CurrentCatAction);
            // A path of zero or one action has no pair to animate, so the task ends at once.
            if (_path.Count <= 1)
            {
                EndAction();
                return;
            }
            // Assigned through the property so the first pair's hash exists before Play.
            CurrentIndex = 0;
            _animationSumTime = 0;
            _animator.Play(_currentAnimationHash);
        }
        protected override void OnUpdate()
        {
            AnimatorStateInfo currentInfo = _animator.GetCurrentAnimatorStateInfo(0);

            if (_animator.IsStatePlaying(_currentAnimationHash))
            {
                // Each clip's end time is the running sum of clip lengths scaled by animator
                // speed; a 1-second clip at speed 2 ends 0.5 seconds after the previous one.
                if (elapsedTime >= _animationSumTime + currentInfo.length / _animator.speed)
                {
                    _animationSumTime += currentInfo.length / _animator.speed;

                    //  CurrentIndex 증가 시 해당 노드에 대한 애니메이션 해시값 업데이트
                    if (++CurrentIndex + 1 < _path.Count)
                    {
                        _animator.Play(_currentAnimationHash);
                    }
                    else
                    {
                        EndAction();
                    }
                }

            }
            else
            {
                //  만약 애니메이션 클립이 없거나, 지정한 시간이 실제 클립의 재생 시간보다 길어지면
                if (CurrentIndex + 1 >= _path.Count || !_animator.HasState(0, _currentAnimationHash))
                {
                    EndAction();
                }
            }
        }

        private string GetCatDataAssetNullMessage()
        {
            return $"[{nameof(PlayCatConnectionAnimation)}] '{agent.name}'에 {nameof(CatDataAsset)}이 설정되지 않았습니다.";
        }

        private string GetAnimatorNullMessage()
        {
            return $"[{nameof(PlayCatConnectionAnimation)}] {nameof(Animator)}가 {agent.name}에 존재하지 않습니다.";
        }
    }
}
