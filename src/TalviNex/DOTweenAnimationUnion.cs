/*
 * Fans each DOTween playback call out to every DOTweenAnimation in one serialized list, so a
 * single component can drive a group of animations together. Each public method forwards the same
 * call, with the same arguments, to the list elements in list order and returns nothing. No
 * results are collected, so callers cannot tell which elements reacted.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// unity 2020.3 don't have ExecuteDuringPlay
/// </summary>
namespace TalviNex
{
    [ExecuteInEditMode]
    [AddComponentMenu("DOTween/DOTween Animation Union")]
    public class DOTweenAnimationUnion : MonoBehaviour
    {
        /// <summary>
        /// Serialized so the group survives scene saves, but hidden from the default Inspector, so
        /// it is filled by code rather than edited there by hand.
        /// </summary>
        [SerializeField] [HideInInspector]
        private List<DOTweenAnimation> _dotweenAnimations = new();

        public void DOPlay()
        {
            _dotweenAnimations.ForEach(x => x.DOPlay());
        }

        public void DOPlayBackwards()
        {
            _dotweenAnimations.ForEach(x => x.DOPlayBackwards());
        }

        public void DOPlayForward()
        {
            _dotweenAnimations.ForEach(x => x.DOPlayForward());
        }

        public void DOPause()
        {
            _dotweenAnimations.ForEach(x => x.DOPause());
        }

        public void DOTogglePause()
        {
            _dotweenAnimations.ForEach(x => x.DOTogglePause());
        }

        public void DORewind()
        {
            _dotweenAnimations.ForEach(x => x.DORewind());
        }

        public void DORestart()
        {
            _dotweenAnimations.ForEach(x => x.DORestart());
        }

        /// <summary>
        /// Passes the same fromHere flag unchanged to every animation in the group.
        /// </summary>
        public void DORestart(bool fromHere)
        {
            _dotweenAnimations.ForEach(x => x.DORestart(fromHere));
        }

        public void DOComplete()
        {
            _dotweenAnimations.ForEach(x => x.DOComplete());
        }

        public void DOKill()
        {
            _dotweenAnimations.ForEach(x => x.DOKill());
        }
    }
}
