// The first scene, the title, built in code: the objects, components and serialized values its scripts look up.
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TalviNex.Player
{
    public static class TitleScene
    {
        public const string Name = "Title";

        public static void Start() => Boot.Start(Name, Build);

        static void Build(Scene scene)
        {
        }
    }
}
