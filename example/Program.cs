// The start: plays the game's part on the stand-ins and loads the plugin. With no arguments it lists the
// abilities then in the game's content; with an ability's name it gives that ability to a Red unit at the
// origin, puts a Blue unit at each x,y,z given (4,0,0 when none) and prints the battle once a game second.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace TraversalJump
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            gamehost host = new gamehost();
            host.start();
            if (args.Length == 0)
            {
                foreach (GameObject move in gamehost.content.GetCombatMoves())
                {
                    Landfall.TABS.CharacterItem item = move.GetComponentInChildren<Landfall.TABS.CharacterItem>(true);
                    Console.WriteLine(item.Entity.Name + " | " + item.Entity.GUID + " | " + string.Join(", ", item.tags.Select(t => t.tagType + ": " + t.value)) + " | " + (move.activeSelf ? "active" : "inactive"));
                }
                return 0;
            }
            Unit red = host.spawn(Team.Red, Vector3.zero);
            if (host.give(red, args[0]) == null)
            {
                Console.WriteLine("no ability \"" + args[0] + "\"; there are: " + string.Join(", ", gamehost.content.GetCombatMoves().Select(m => gamehost.entity(m).Name)));
                return 1;
            }
            foreach (string at in args.Length > 1 ? args.Skip(1) : new[] { "4,0,0" })
            {
                float[] xyz = at.Split(',').Select(f => float.Parse(f, CultureInfo.InvariantCulture)).ToArray();
                host.spawn(Team.Blue, new Vector3(xyz[0], xyz[1], xyz[2]));
            }
            for (int second = 1; second <= 12; second++)
            {
                host.run(1f);
                Console.WriteLine("t=" + second + "s");
                foreach (Unit u in host.units)
                {
                    Rigidbody torso = u.data.torso.GetComponent<Rigidbody>();
                    Console.WriteLine("  " + u.name + ": main rig " + u.data.mainRig.position + ", torso velocity " + torso.velocity + ", kinematic " + string.Join("/", u.data.allRigs.AllRigs.Select(r => r.isKinematic))
                        + ", " + (u.data.Dead ? "dead" : "health " + u.data.healthHandler.health) + ", scale " + u.transform.localScale);
                }
                foreach (TeamHolder p in UnityEngine.Object.FindObjectsOfType<TeamHolder>())
                {
                    Console.WriteLine("  projectile " + p.GetComponent<ProjectileEntity>().DisplayName + " at " + p.transform.position + ", team " + p.team + ", target " + p.target.transform.root.name + ", impulse " + p.GetComponent<MoveTransform>().worldImpulse);
                }
            }
            return 0;
        }
    }
}
