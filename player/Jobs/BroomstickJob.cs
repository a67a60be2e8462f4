// Ride a broomstick with its own stat profile: take off, boost (double wear), brake, break down, repair.
using System.IO;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using TalviNex.Core.ContentDatabase;
using UnityEngine;

namespace TalviNex.Player
{
    /// <summary>
    /// Scripted ride of one broomstick that prints a line per phase to the output and returns 0, so
    /// each stat in the profile below shows up as a speed, drag or durability figure.
    /// </summary>
    public static class BroomstickJob
    {
        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            // The build callback is empty, so nothing is added to the "Sky" scene here.
            Boot.Start("Sky", _ => { });
            var definition = ItemDefinition.Create("WitchBroom", ItemCategory.Create("Broomstick"));
            definition.SetAttribute(new Attribute<BroomstickType>("Type", BroomstickType.Unique));
            // The item's own Durability attribute starts at 3, the same as the profile's
            // MaxDurability, so the ride begins at full durability.
            var item = new Item(definition, new AttributeBase[] { new Attribute<float>("Durability", 3f) });
            // The stat profile is built with Rows.Make and handed to the broom as its custom
            // profile: cruise 4, boost 8, departure acceleration over 0.2, brake drag 5, normal
            // drag 1.5, durability 3, repair efficiency 1.
            var broom = Rows.Make<BroomstickBase>("_customStatProfile", Rows.Make<BroomstickStatProfile>(
                "MoveSpeed", 4f, "BoostSpeed", 8f, "DepartureAccelTime", 0.2f, "BrakeDrag", 5f, "MaxDurability", 3f, "RepairEfficiency", 1f, "Drag", 1.5f));
            // Riding goes through the IVehicle view, while broom stays in use for Type and
            // OnRecoveryCompleted, which the interface calls do not expose.
            IVehicle vehicle = broom;
            var body = new GameObject("Witch").AddComponent<Rigidbody2D>();
            // Initialize runs once, before Mount and before any Move, binding the vehicle to this
            // body and this durability item.
            vehicle.Initialize(body, null, item);
            vehicle.Mount();
            var recovered = 0;
            // Counts how often OnRecoveryCompleted is raised; the count is printed after the first
            // repair.
            broom.OnRecoveryCompleted += () => recovered++;
            // Runs frames of the loop, calling Move once per frame after the frame advances, and
            // prints speed, drag and wear; wear is durability before minus after, so a drop from
            // 3.000 to 2.600 prints wear 0.400.
            void Ride(string what, int frames, Vector2 dir, bool boost = false, bool brake = false)
            {
                var before = vehicle.Durability;
                // The fourth argument is true once durability is at or below 0, so after the broom
                // breaks every later frame reports it as broken.
                for (int i = 0; i < frames; i++) { PlayerLoopRunner.Frame(); vehicle.Move(dir, boost, brake, vehicle.Durability <= 0f); }
                output.WriteLine($"{what}: speed {body.velocity.magnitude:0.00}, drag {body.drag:0.00}, wear {before - vehicle.Durability:0.000}, durability {vehicle.Durability:0.000}");
            }
            output.WriteLine($"type {broom.Type}, max durability {vehicle.MaxValue}, drag {body.drag}");
            // 30 frames are labelled as half a second of steering right from rest.
            Ride("cruise 0.5 s", 30, Vector2.right);
            // Velocity is reset to 2 before each single frame, so plain cruising and boosting
            // start at the same speed and their wear over one frame can be compared directly.
            body.velocity = Vector2.right * 2f;
            Ride("cruise at 2 u/s, 1 frame", 1, Vector2.zero);
            body.velocity = Vector2.right * 2f;
            Ride("boost at 2 u/s, 1 frame", 1, Vector2.zero, boost: true);
            // Half a second of braking while still steering right shows the brake drag on the body
            // and the speed left afterwards.
            Ride("brake 0.5 s", 30, Vector2.right, brake: true);
            // CanDismount is read at whatever speed the brake left.
            output.WriteLine($"can dismount at {body.velocity.magnitude:0.00} u/s: {vehicle.CanDismount}");
            // 600 boosting frames are far more than durability 3 needs to reach 0, so the rest of
            // the frames run with the broken flag set.
            Ride("boost until broken", 600, Vector2.right, boost: true);
            // The first repair of 2 is printed together with the OnRecoveryCompleted count.
            vehicle.Recover(2f);
            output.WriteLine($"repaired 2: durability {vehicle.Durability}, recovery events {recovered}");
            // Durability plus this second repair of 5 exceeds MaxDurability 3, so the printout
            // shows what Recover does past the maximum.
            vehicle.Recover(5f);
            output.WriteLine($"repaired 5: durability {vehicle.Durability}");
            // Speed and drag are printed after dismounting to show what the broom leaves on the
            // body.
            vehicle.Dismount();
            output.WriteLine($"dismounted: speed {body.velocity.magnitude}, drag {body.drag}");
            return 0;
        }
    }
}
