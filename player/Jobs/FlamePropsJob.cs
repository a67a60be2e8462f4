// Mana flame props: a flame spawner shows its prop and, on its clip's spawn event, puts a mana flame out
// whose light fades in over 0.5 s before the flame can be taken; Ellie takes it (the spawner's circle goes out), its
// light reaching a witch sign turns the sign's interaction off until it leaves, and a darkness on the flame shrinks its
// light and stops its interaction until released. A bottle dropped in the lake floats. When the flame is used up the
// spawner brings the next one.
using System.IO;
using System.Linq;
using TalviNex.Grabbing;
using UnityEngine;
using UnityEngine.Rendering.Universal;

namespace TalviNex.Player
{
    /// <summary>
    /// Builds a mana flame prefab from a grabbable object with a light child, then a scene with a
    /// flame spawner, a witch sign, a lake and a bottle. Run drives the spawner's spawn event and
    /// the flame's triggers and status effects through direct calls and SendMessage, not through
    /// physics or clips. After each step it prints the spawner's prop flag and the flame's parent,
    /// light and takeable handle. FlamePrefab and Start do their building inside
    /// PlayerLoopRunner.Build, and State finds the flame afresh on every call.
    /// </summary>
    public static class FlamePropsJob
    {
        static GameObject FlamePrefab()
        {
            // The object is assigned inside the Build callback and returned after it, so Build has
            // to run the callback before it returns.
            GameObject go = null;
            PlayerLoopRunner.Build(() =>
            {
                go = new GameObject("ManaFlame");
                var grabbable = GrabbingJob.Build(go, false);
                // One child holds the light, its trigger and its particles. A second
                // CircleCollider2D added below serves as the status-effect listener, while
                // GetComponent returns the first collider for the flame trigger.
                var light = new GameObject("Light", typeof(Light2D), typeof(CircleCollider2D), typeof(ParticleSystem));
                light.transform.SetParent(go.transform, false);
                // Intensity 1 and radii 4 and 1 match the origin intensity and the default radii
                // set below, and darkness shrinks the radii to 1.5 and 0.5.
                light.GetComponent<Light2D>().intensity = 1f;
                light.GetComponent<Light2D>().pointLightOuterRadius = 4f;
                light.GetComponent<Light2D>().pointLightInnerRadius = 1f;
                var lightController = light.AddComponent<ManaFlameLightController>();
                Rows.Set(lightController, "_light2D", light.GetComponent<Light2D>());
                Rows.Set(lightController, "_manaFlameTrigger", light.GetComponent<CircleCollider2D>());
                Rows.Set(lightController, "_statusEffectListenerTrigger", light.AddComponent<CircleCollider2D>());
                Rows.Set(lightController, "_particleSystem", light.GetComponent<ParticleSystem>());
                // The status handler sits on the flame root, which is where Run applies and
                // releases darkness.
                Rows.Set(lightController, "_statusEffectHandler", go.AddComponent<StatusEffectHandler>());
                foreach (var (field, value) in new[] { ("_defaultOuterRadius", 4f), ("_defaultInnerRadius", 1f), ("_outerRadiusAffectedByDarkness", 1.5f), ("_innerRadiusAffectedByDarkness", 0.5f) })
                    Rows.Set(lightController, field, value);
                var spawnAnimator = go.AddComponent<ManaFlameSpawnAnimator>();
                Rows.Set(spawnAnimator, "_spawnAnimationLight2Ds", new[] { light.GetComponent<Light2D>() });
                Rows.Set(spawnAnimator, "_originIntensities", new[] { 1f });
                // The Handle child comes from GrabbingJob.Build, and State reports the flame as
                // takeable while Handle is active.
                Rows.Set(spawnAnimator, "_interactor", go.transform.Find("Handle").gameObject);
                var flame = go.AddComponent<ManaFlameController>();
                Rows.Set(flame, "_grabbableObject", grabbable);
                Rows.Set(flame, "_interactor", go.transform.Find("Handle").gameObject);
                Rows.Set(flame, "_manaFlameLight", light);
                Rows.Set(flame, "_manaFlameLightController", lightController);
                Rows.Set(flame, "_spawnAnimator", spawnAnimator);
                Setup.Fill(flame, 2);
                // The object is turned into an asset before it is handed to the spawner as its
                // prefab.
                PlayerLoopRunner.MakeAsset(go);
            });
            return go;
        }

        public static void Start()
        {
            GrabbingJob.Setup();
            // The definition is created here and found again by name in Run.
            Rows.Asset<ForceSleepShieldStatusEffectDefinition>("Darkness");
            var prefab = FlamePrefab();
            PlayerLoopRunner.Build(() =>
            {
                // The spawner gets the flame prefab and a flame limit of 2.
                var spawner = BalloonJob.Add<ManaFlamePropSpawner>("FlameSpawner", null, "_manaFlamePropPrefab", prefab, "_manaFlameLimit", 2f);
                spawner.transform.position = new Vector3(-3, 0, 0);
                var sign = new GameObject("WitchSign", typeof(BoxCollider2D)) { tag = "ManaFlammable" };
                // The interactor is a separate object, so its enabled flag is what Run prints for
                // the sign.
                Rows.Set(sign.AddComponent<ManaFlammableWitchSign>(), "_interactor", new GameObject("SignInteractor").AddComponent<BoxCollider2D>());
                new GameObject("Lake", typeof(BoxCollider2D), typeof(SwimmingAreaChecker));
                // The bottle's float sensor, tagged as the lake's checker counts it.
                new GameObject("Bottle", typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(BottleFloatingChecker)) { tag = "Swimmer" };
            });
            PlayerLoopRunner.RunFrames(2);
        }

        /// <summary>
        /// Returns the first flame found, or null when none exists, in which case State prints no
        /// flame.
        /// </summary>
        static GameObject Flame() => Object.FindObjectsOfType<ManaFlameController>().Select(f => f.gameObject).FirstOrDefault();

        static string State()
        {
            var flame = Flame();
            var spawner = GameObject.Find("FlameSpawner").GetComponent<ManaFlamePropSpawner>();
            // The spawner's prop state is read from the HasProp bool of its private animator.
            var prop = ((Animator)Setup.Get(spawner, "_animator")).GetBool("HasProp");
            if (!flame) return $"spawner prop {prop}, no flame";
            var light = flame.GetComponentInChildren<Light2D>();
            return $"spawner prop {prop}, flame {(flame.transform.parent ? "under " + flame.transform.parent.name : "free")}, light {light.intensity:0.0} r {light.pointLightOuterRadius}/{light.pointLightInnerRadius}, " +
                $"takeable {flame.transform.Find("Handle").gameObject.activeSelf}";
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Start();
            output.WriteLine($"at start: {State()}");
            // Calls the spawn clip's event handler by name without playing the clip.
            GameObject.Find("FlameSpawner").SendMessage("AnimationEvent_Spawn");
            // At 0.25 s the flame is midway through the 0.5 s fade, and the next 0.5 s takes it to
            // 0.75 s, past the end of the fade.
            PlayerLoopRunner.RunSeconds(0.25f);
            output.WriteLine($"the spawn clip's event, 0.25 s: {State()}");
            PlayerLoopRunner.RunSeconds(0.5f);
            output.WriteLine($"0.75 s: {State()}");
            var flame = Flame();
            GrabbingJob.Ellie.Interactor_OnInteract(flame.GetComponentInChildren<GrabbableObjectInteractable>());
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"Ellie takes it: {State()}; carrying {GrabbingJob.Ellie.IsGrabbing}");
            var sign = GameObject.Find("WitchSign").GetComponent<Collider2D>();
            var signInteractor = GameObject.Find("SignInteractor").GetComponent<Collider2D>();
            // The sign's collider is handed straight to the light's trigger handlers.
            flame.GetComponentInChildren<ManaFlameLightController>().SendMessage("OnTriggerEnter2D", sign);
            output.WriteLine($"its light reaches the witch sign: sign interaction {signInteractor.enabled}");
            flame.GetComponentInChildren<ManaFlameLightController>().SendMessage("OnTriggerExit2D", sign);
            output.WriteLine($"and leaves it: sign interaction {signInteractor.enabled}");
            // FindObjectsOfTypeAll also returns assets, and Darkness is an asset.
            var darkness = Resources.FindObjectsOfTypeAll<ForceSleepShieldStatusEffectDefinition>().First(d => d.name == "Darkness");
            flame.GetComponent<StatusEffectHandler>().Apply(darkness, StatusEffect.GiverType.Event, null, null, null);
            output.WriteLine($"darkness on the flame: {State()}");
            flame.GetComponent<StatusEffectHandler>().Release(darkness);
            output.WriteLine($"darkness gone: {State()}");
            GameObject.Find("Lake").SendMessage("OnTriggerEnter2D", GameObject.Find("Bottle").GetComponent<Collider2D>());
            output.WriteLine($"a bottle dropped in the lake: floating {GameObject.Find("Bottle").GetComponent<BottleFloatingChecker>().IsFloating}");
            // Ellie lets go before OnSnap uses the flame up, and the following second gives the
            // spawner time to bring the next flame.
            GrabbingJob.Ellie.ForceRelease(out _);
            flame.GetComponent<ManaFlameController>().OnSnap();
            PlayerLoopRunner.RunSeconds(1);
            output.WriteLine($"the flame used up: {State()}");
            return 0;
        }
    }
}
