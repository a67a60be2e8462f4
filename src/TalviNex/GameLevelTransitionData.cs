using System;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// One move of an object into a game level: the scenes to load (none: only the scene it lands in,
    /// when not loaded yet), the scene it lands in and where, by point or by the name of a marker.
    /// </summary>
    public class GameLevelTransitionData
    {
        public string[] Scenes;
        public string MainScene;
        public GameObject ObjectToTeleport;
        public Vector3 PositionVector;
        public string PositionName;
        public bool UseTransitionEffect;
        public Action OnAfterTransition;
        public bool PlayTransitionSound;
        public bool ComeBack;

        /// <summary>
        /// Whether the scenes left behind are unloaded; by default only when the player moves.
        /// </summary>
        public bool UnloadPreviousLevel;

        public GameLevelTransitionData(
            string[] scenes,
            string activeScene,
            GameObject gameObject,
            Vector3 position,
            bool useTransitionEffect = true,
            Action onLevelLoaded = null,
            bool playTransitionSound = true,
            bool comeBack = true)
            : this(scenes, activeScene, gameObject, useTransitionEffect, onLevelLoaded, playTransitionSound, comeBack)
        {
            PositionVector = position;
        }

        public GameLevelTransitionData(
            string[] scenes,
            string activeScene,
            GameObject gameObject,
            string positionTag,
            bool useTransitionEffect = true,
            Action onLevelLoaded = null,
            bool playTransitionSound = true,
            bool comeBack = true)
            : this(scenes, activeScene, gameObject, useTransitionEffect, onLevelLoaded, playTransitionSound, comeBack)
        {
            PositionName = positionTag;
        }

        private GameLevelTransitionData(string[] scenes, string activeScene, GameObject gameObject, bool useTransitionEffect,
            Action onLevelLoaded, bool playTransitionSound, bool comeBack)
        {
            Scenes = scenes;
            MainScene = activeScene;
            ObjectToTeleport = gameObject;
            UseTransitionEffect = useTransitionEffect;
            OnAfterTransition = onLevelLoaded;
            PlayTransitionSound = playTransitionSound;
            ComeBack = comeBack;
            UnloadPreviousLevel = gameObject != null && gameObject.CompareTag("Player");
        }

        /// <summary>
        /// Lets a caller set more fields inline and keep chaining.
        /// </summary>
        public GameLevelTransitionData Configure(Action<GameLevelTransitionData> configure)
        {
            configure?.Invoke(this);
            return this;
        }
    }
}
