// Parades and object following. Villagers join the player's parade (linked at Start by name, or on
// interaction at the chain's tail) and walk after the node in front; followers trail the leader's recorded path.
using System.IO;
using System.Linq;
using TalviNex.ObjectFollow;
using UnityEngine;

namespace TalviNex.Player
{
    public static class ParadeJob
    {
        /// <summary>
        /// Ellie is the player and the parade's head; the others join either at Start or through
        /// interactions.
        /// </summary>
        public static GameObject Ellie, Anna, Bob, Cat, Dog;

        public static void Setup()
        {
            Boot.Start(null, null);
            // Ellie's ObjectFollowController is the leader that Dog is wired to and that Cat joins
            // by interaction.
            Ellie = new GameObject("Ellie", typeof(PlayerParadeObject), typeof(ObjectFollowController));
            Anna = Node("Anna", new Vector3(-1, 0));
            // With _useTransform off, Anna is linked through the follower name "Ellie" instead of
            // a transform reference.
            Rows.Set(Anna.AddComponent<AutoParadeFollowingConfigure>(), "_useTransform", false);
            Rows.Set(Anna.GetComponent<AutoParadeFollowingConfigure>(), "_followerName", "Ellie");
            Bob = Node("Bob", new Vector3(-5, 3));
            Rows.Set(Bob.AddComponent<ParadeNodeInteractionHelper>(), "_paradeNode", Bob.GetComponent<ParadeNode>());
            Cat = Follower("Cat");
            Rows.Set(Cat.AddComponent<ObjectFollowerInteractionHelper>(), "_follower", Cat.GetComponent<ObjectFollower>());
            Dog = Follower("Dog");
            Rows.Set(Dog.AddComponent<AutoObjectFollowingConfigure>(), "_followController", Ellie.GetComponent<ObjectFollowController>());
            // One frame runs so that the auto-configure components do their Start-time linking
            // before Run inspects the chain.
            PlayerLoopRunner.RunFrames(1);
        }

        static GameObject Node(string name, Vector3 position)
        {
            var go = new GameObject(name, typeof(NormalParadeObject));
            go.transform.position = position;
            // Each parade node keeps at least 0.5 on both axes from the node in front.
            Rows.Set(go.GetComponent<NormalParadeObject>(), "_minMaintainingDistance", new Vector2(0.5f, 0.5f));
            return go;
        }

        static GameObject Follower(string name)
        {
            var go = new GameObject(name, typeof(ObjectFollower));
            Rows.Set(go.GetComponent<ObjectFollower>(), "FrontDistance", 0.5f);
            Rows.Set(go.GetComponent<ObjectFollower>(), "BackDistance", 0.5f);
            return go;
        }

        /// <summary>The player walks: <paramref name="step"/> a frame for <paramref name="frames"/> frames.</summary>
        public static void Walk(Vector3 step, int frames)
        {
            // The position moves before each frame, so every frame's update sees the new position.
            // For example, 0.05 × 120 frames gives the 6 units that Run's label reports.
            for (int i = 0; i < frames; i++) { Ellie.transform.position += step; PlayerLoopRunner.RunFrames(1); }
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            void Print(string when) => output.WriteLine($"{when}: " + string.Join(", ", new[] { Ellie, Anna, Bob, Dog, Cat }.Select(go => $"{go.name} ({go.transform.position.x:0.00}, {go.transform.position.y:0.00})")));
            // Starting from Ellie, this follows Rear links up to four times and stops adding once
            // a node has no Rear, so at most five names are printed.
            string Chain() => string.Join(" <- ", Enumerable.Range(0, 4).Aggregate(new[] { Ellie.GetComponent<ParadeNode>() }.ToList(), (l, _) => { if (l[^1].Rear) l.Add(l[^1].Rear); return l; }).Select(n => n.name));
            // Dog's follower position equals Ellie's position exactly when the Start-time
            // configuration has made it follow her.
            output.WriteLine($"at Start: {Chain()}; Dog follows: {Dog.GetComponent<ObjectFollower>().Position == (Vector2)Ellie.transform.position}");
            // The handlers are attached before Cat is petted, so the follow event from that
            // interaction is printed.
            Cat.GetComponent<ObjectFollower>().FollowEvent += () => output.WriteLine("Cat: follow event");
            Cat.GetComponent<ObjectFollower>().UnfollowEvent += () => output.WriteLine("Cat: unfollow event");
            // Bob joins only now, through interaction, after Anna was linked at Start.
            Bob.GetComponent<ParadeNodeInteractionHelper>().UnityEvent_OnInteract(Ellie, "Talk");
            Cat.GetComponent<ObjectFollowerInteractionHelper>().UnityEvent_OnInteract(Ellie, "Pet");
            output.WriteLine($"after talking to Bob: {Chain()}");
            Walk(new Vector3(0.05f, 0), 120);
            Print("walked 6 right");
            // 0.05 × 60 frames gives the 3 units up in the label.
            Walk(new Vector3(0, 0.05f), 60);
            Print("walked 3 up");
            // Anna leaves on her own; the chain printed next shows what links stay around her.
            Anna.GetComponent<ParadeNode>().UnlinkAlone();
            Cat.GetComponent<ObjectFollower>().UnfollowSelf();
            output.WriteLine($"Anna leaves the parade: {Chain()}; Anna follows nobody: {!Anna.GetComponent<ParadeNode>().HasFront}");
            Walk(new Vector3(0.05f, 0), 60);
            Print("walked 3 right");
            Cat.GetComponent<ObjectFollowerInteractionHelper>().UnityEvent_OnInteract(Ellie, "Pet");
            // Object.Destroy takes effect at the end of the frame, so Dog is gone during the first
            // frame of the walk that follows.
            Object.Destroy(Dog);
            Walk(new Vector3(0.05f, 0), 60);
            // Dog is left out of this line because it has been destroyed.
            output.WriteLine($"Cat follows again, Dog is destroyed, walked 3 right: Ellie ({Ellie.transform.position.x:0.00}, {Ellie.transform.position.y:0.00}), Cat ({Cat.transform.position.x:0.00}, {Cat.transform.position.y:0.00})");
            return 0;
        }
    }
}
