// A SpriteMaskArea sets its mask on the sprites of a body (its SpriteMaskApplicator) that enters it, and
// clears it when the body leaves; colliders that are triggers or not the body's own are ignored. The physics engine's
// part (telling the area what entered it) is done here, as Unity's would.
using System.Collections.Generic;
using System.IO;
using TalviNex.SpriteMaskArea;
using TalviNex.SpriteMaskArea.Contents;
using UnityEngine;

namespace TalviNex.Player
{
    public static class SpriteMaskJob
    {
        public static List<string> Run()
        {
            Boot.Start(null, null);
            var area = new GameObject("Cave", typeof(BoxCollider2D)).AddComponent<SpriteMaskArea.SpriteMaskArea>();
            area.GetComponent<BoxCollider2D>().isTrigger = true;
            Rows.Set(area, "_maskOnEnter", SpriteMaskInteraction.VisibleInsideMask);
            var ellie = new GameObject("Ellie", typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(SpriteMaskApplicator));
            var body = new GameObject("Body", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            body.transform.SetParent(ellie.transform);
            var hat = new GameObject("Hat", typeof(BoxCollider2D));
            hat.transform.SetParent(ellie.transform);
            var sensor = new GameObject("Sensor", typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(SpriteMaskApplicator));
            sensor.GetComponent<BoxCollider2D>().isTrigger = true;

            var lines = new List<string>();
            void Touch(string message, GameObject who)
            {
                area.SendMessage(message, who.GetComponent<Collider2D>());
                lines.Add($"{message} by {who.name}: body {body.maskInteraction}, recent {ellie.GetComponent<IRecentSpriteMaskInteraction>().RecentSpriteMaskInteraction}, sensor {sensor.GetComponent<IRecentSpriteMaskInteraction>().RecentSpriteMaskInteraction}");
            }
            Touch("OnTriggerEnter2D", hat);
            Touch("OnTriggerEnter2D", sensor);
            Touch("OnTriggerEnter2D", ellie);
            Touch("OnTriggerExit2D", ellie);
            return lines;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            foreach (var line in Run()) output.WriteLine(line);
            return 0;
        }
    }
}
