/*
 * Contract for a pooled object that exposes its GameObject and has get and return hooks.
 */
using UnityEngine;

namespace TalviNex
{
    public interface IPooledGameObject
    {
        GameObject Self { get; }
        void OnGet();
        void OnReturn();
    }
}
