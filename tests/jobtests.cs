// One test a job of ../shared/JOBS.md, through the plugin's own registration and the example's host, which
// gives units their abilities with the game's Instantiate; then the rules those jobs rest on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DM;
using Landfall.TABS;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TraversalJump
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts with its own gamehost, while
    /// the content database read below is static and shared, which is why the assembly turns
    /// parallel runs off.
    /// </summary>
    public class jobtests
    {
        gamehost host = new gamehost();

        /// <summary>
        /// Reads a non-public instance field by reflection; a wrong name makes GetField return
        /// null, and the test fails with a NullReferenceException rather than an assertion.
        /// </summary>
        static T privatefield<T>(object o, string name) { return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o); }
        static Dictionary<DatabaseID, GameObject> combatmoves() { return privatefield<Dictionary<DatabaseID, GameObject>>(ContentDatabase.Instance().LandfallContentDatabase, "m_combatMoves"); }
        static Dictionary<DatabaseID, UnityEngine.Object> assets() { return privatefield<Dictionary<DatabaseID, UnityEngine.Object>>(ContentDatabase.Instance().AssetLoader, "m_nonStreamableAssets"); }
        /// <summary>
        /// Vectors count as equal when they lie within 0.01 of each other, so float drift from
        /// physics steps does not fail a test.
        /// </summary>
        static void near(Vector3 expected, Vector3 actual) { Assert.True(Vector3.Distance(expected, actual) < 0.01f, "expected " + expected + ", got " + actual); }
        static Rigidbody torso(Unit u) { return u.data.torso.GetComponent<Rigidbody>(); }

        //a Red unit at the origin carrying the ability, and Blue units
        Unit battle(string ability, params Vector3[] blues)
        {
            // The tests read host.units[0] as this Red and host.units[1] onward as the Blues, in
            // the order they are passed.
            host.start();
            Unit red = host.spawn(Team.Red, Vector3.zero);
            Assert.NotNull(host.give(red, ability));
            foreach (Vector3 at in blues)
            {
                host.spawn(Team.Blue, at);
            }
            return red;
        }
        /// <summary>
        /// Captures everything written to Console while the action runs, and the finally restores
        /// the old writer even when the action throws, so one failing test does not silence the
        /// rest.
        /// </summary>
        static string printed(Action what)
        {
            TextWriter was = Console.Out;
            StringWriter lines = new StringWriter();
            Console.SetOut(lines);
            try
            {
                what();
            }
            finally
            {
                Console.SetOut(was);
            }
            return lines.ToString();
        }

        [Fact]
        public void registers_the_abilities_and_switches_them_on_once_the_settings_exist()
        {
            string[] names = { "Long Jump", "Small Dash", "Backstep", "Updraft", "Grapple Pull", "Shove!!!!", "Anchor", "Fireball Summon", "Teleport Dodge", "Become Spaghetti", "Swap Places", "Reaper Wings (Stab All)" };
            string log = printed(() => host.load());
            for (int i = 0; i < names.Length; i++)
            {
                // The ids share their first part and step the second by the index: i = 0 gives
                // 738201455 for Long Jump, and i = 11 gives 738201466 for Reaper Wings (Stab All).
                DatabaseID id = new DatabaseID(738201400, 738201455 + i);
                GameObject move = combatmoves()[id];
                // The combat move and the asset loader entry must be the same object, not two
                // copies.
                Assert.Same(move, assets()[id]);
                Assert.Equal(names[i], gamehost.entity(move).Name);
                Assert.Equal(id, gamehost.entity(move).GUID);
                // Single throws unless the item carries exactly one Category tag.
                Assert.Equal("Mobility Abilities", move.GetComponentInChildren<CharacterItem>(true).tags.Single(t => t.tagType == CharacterItem.TagType.Category).value);
                Assert.Contains(names[i] + " is now an ability", log);
                // Only the twelfth, the Stab All ability, is already active after load; the other
                // eleven stay inactive until settle.
                Assert.True(i == 11 || !move.activeSelf);
            }
            // After settle, every combat move must be active, including those the game registered
            // itself.
            host.settle();
            Assert.All(combatmoves().Values, m => Assert.True(m.activeSelf));
            // The game's own Reaper Wings entry must keep its name, its id and its ReaperWings
            // component alongside the added abilities.
            CharacterItem game = combatmoves()[gamehost.reaperwingsid].GetComponent<CharacterItem>();
            Assert.Equal("Reaper Wings", game.Entity.Name);
            Assert.Equal(gamehost.reaperwingsid, game.Entity.GUID);
            Assert.NotNull(game.GetComponentInChildren<ReaperWings>(true));
        }

        [Fact]
        public void without_reaper_wings_in_the_game_it_warns_and_registers_the_rest()
        {
            // Load runs with false here, and the warning must appear in the captured log.
            string log = printed(() => { host.load(false); host.settle(); });
            Assert.Contains("[Warning:Mobility Abilities] no find reaperwings", log);
            // Eleven entries, one fewer than the twelve names of the first test.
            Assert.Equal(11, combatmoves().Count);
            Assert.All(combatmoves().Values, m => Assert.True(m.activeSelf));
        }

        [Fact]
        public void only_the_copy_on_a_unit_acts()
        {
            Unit red = battle("Long Jump", new Vector3(4f, 0f, 0f));
            GameObject registered = combatmoves()[new DatabaseID(738201400, 738201455)];
            // The registered prefab keeps its components disabled, so it never acts by itself in
            // the scene.
            Assert.False(registered.GetComponent<thegenerics>().enabled);
            Assert.False(registered.GetComponent<ConditionalEvent>().enabled);
            // Child 2 of the Red is taken to be the ability copy that give attached.
            GameObject copy = red.transform.GetChild(2).gameObject;
            Assert.True(copy.GetComponent<thegenerics>().enabled);
            Assert.True(copy.GetComponent<ConditionalEvent>().enabled);
            host.run(4f);
            // After four seconds the prefab is still disabled, and the nonzero velocity shows that
            // the copy did the jumping.
            Assert.False(registered.GetComponent<ConditionalEvent>().enabled);
            Assert.NotEqual(Vector3.zero, torso(red).velocity);
        }

        [Fact]
        public void launch_faces_the_nearest_unit_after_the_cooldown_and_waits_for_one_in_range()
        {
            // The Blue at (4,0,0) is about 4 away and the one at (5,0,3) about 5.83, so the launch
            // must face +x.
            Unit red = battle("Long Jump", new Vector3(5f, 0f, 3f), new Vector3(4f, 0f, 0f));
            // At 2.9 seconds nothing has moved yet; by 3.4 the launch has fired.
            host.run(2.9f);
            Assert.Equal(Vector3.zero, torso(red).velocity);
            host.run(0.5f);
            near(new Vector3(1f, 0f, 0f), red.data.torso.forward);
            near(new Vector3(1f, 0f, 0f), red.data.hip.forward);
            // The same velocity must reach both the torso and the main rig.
            near(new Vector3(60f, 30f, 0f), torso(red).velocity);
            near(new Vector3(60f, 30f, 0f), red.data.mainRig.velocity);

            red = battle("Small Dash", new Vector3(0f, 0f, -9f));
            // A Blue 9 away is out of range, so the dash waits; moved to 4 away, it dashes toward
            // -z within 0.3 seconds.
            host.run(4f);
            Assert.Equal(Vector3.zero, torso(red).velocity);
            host.units[1].transform.position = new Vector3(0f, 0f, -4f);
            host.run(0.3f);
            near(new Vector3(0f, 5f, -40f), torso(red).velocity);
        }

        [Fact]
        public void pull_draws_the_nearest_enemy_in_and_stops_close_by()
        {
            battle("Grapple Pull", new Vector3(4f, 0f, 0f));
            // The ally at 2 is nearer than the enemy at 4, yet only the enemy is pulled, at -40
            // along x, toward the Red.
            Unit ally = host.spawn(Team.Red, new Vector3(2f, 0f, 0f));
            host.run(4.3f);
            near(new Vector3(-40f, 0f, 0f), torso(host.units[1]).velocity);
            Assert.Equal(Vector3.zero, torso(ally).velocity);

            battle("Grapple Pull", new Vector3(1f, 0f, 0f));
            // An enemy already within 1 has its velocity zeroed instead of being pulled further
            // in.
            torso(host.units[1]).velocity = new Vector3(3f, 0f, 0f);
            host.run(4.3f);
            Assert.Equal(Vector3.zero, torso(host.units[1]).velocity);
        }

        [Fact]
        public void anchor_freezes_the_rigs_for_two_seconds_and_leaves_kinematic_ones_alone()
        {
            Unit red = battle("Anchor", new Vector3(2f, 0f, 0f));
            // The main rig is made kinematic beforehand, so the test can check that the anchor's
            // release leaves it so.
            red.data.mainRig.isKinematic = true;
            torso(red).velocity = new Vector3(1f, 2f, 3f);
            host.run(6.1f);
            // By 6.1 seconds the torso is frozen, kinematic and with zero velocity; two seconds
            // later it is free again.
            Assert.True(torso(red).isKinematic);
            Assert.Equal(Vector3.zero, torso(red).velocity);
            host.run(2f);
            Assert.False(torso(red).isKinematic);
            Assert.True(red.data.mainRig.isKinematic);
        }

        [Fact]
        public void fireball_flies_at_the_target_and_never_at_an_ally()
        {
            Unit red = battle("Fireball Summon", new Vector3(6f, 0f, 0f));
            host.run(6.1f);
            TeamHolder fireball = UnityEngine.Object.FindObjectsOfType<TeamHolder>().Single();
            Assert.Equal("Fireball", fireball.GetComponent<ProjectileEntity>().DisplayName);
            // The fireball starts at (0,2,0); the target torso sits at (6,1,0), one unit up as the
            // teleport test shows, so the direction is (6,-1,0) normalized.
            near(new Vector3(0f, 2f, 0f), fireball.transform.position);
            near(new Vector3(6f, -1f, 0f).normalized, fireball.transform.forward);
            Assert.Equal(Team.Red, fireball.team);
            Assert.Same(red.gameObject, fireball.spawner);
            Assert.Same(torso(host.units[1]), fireball.target);
            // The impulse is that direction scaled by 25.
            near(new Vector3(6f, -1f, 0f).normalized * 25f, fireball.GetComponent<MoveTransform>().worldImpulse);

            red = battle("Fireball Summon");
            Unit ally = host.spawn(Team.Red, new Vector3(6f, 0f, 0f));
            // DoMove is called directly with an ally as target, and no projectile may appear.
            red.GetComponentInChildren<projectilethrow>().DoMove(null, torso(ally), ally.data);
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<TeamHolder>());
        }

        [Fact]
        public void teleport_dodge_lands_beyond_the_attacker_when_hit()
        {
            Unit red = battle("Teleport Dodge", new Vector3(3f, 0f, 0f));
            host.run(1.9f);
            // Before anything triggers, the torso rests at (0,1,0).
            near(Vector3.up, red.data.torso.position);
            // Setting the torso velocity is what sets off the dodge in this test.
            torso(red).velocity = new Vector3(5f, 0f, 0f);
            host.run(0.2f);
            // The Red lands at x 4.5, 1.5 past the attacker at x 3, raised to y 2, with its
            // velocity cleared.
            near(new Vector3(4.5f, 2f, 0f), red.data.torso.position);
            Assert.Equal(Vector3.zero, torso(red).velocity);
        }

        [Fact]
        public void become_spaghetti_thins_x_and_z_and_keeps_y()
        {
            Unit red = battle("Become Spaghetti");
            red.transform.localScale = new Vector3(2f, 3f, 2f);
            host.run(0.1f);
            // A scale of (2,3,2) becomes (0.1,3,0.1): x and z are set to 0.1, and y is left as it
            // was.
            near(new Vector3(0.1f, 3f, 0.1f), red.transform.localScale);
        }

        [Fact]
        public void swap_places_exchanges_main_rigs_but_not_with_the_dead()
        {
            Unit red = battle("Swap Places", new Vector3(10f, 0f, 3f));
            host.run(8.1f);
            // After 8.1 seconds the main rigs have traded places: the Red stands at the Blue's
            // start and the Blue at the origin.
            near(new Vector3(10f, 0f, 3f), red.data.mainRig.position);
            near(Vector3.zero, host.units[1].data.mainRig.position);

            red = battle("Swap Places", new Vector3(10f, 0f, 3f));
            // 100 damage kills the Blue before DoMove is called directly, and the Red must stay at
            // the origin.
            host.units[1].data.healthHandler.TakeDamage(100f, Vector3.up);
            red.GetComponentInChildren<swapplaces>().DoMove(null, torso(host.units[1]), host.units[1].data);
            near(Vector3.zero, red.data.mainRig.position);
        }

        [Fact]
        public void stab_all_kills_targets_within_five_one_arm_at_a_time()
        {
            //two strike it, so the carrier gets the health to outlive them
            battle("Reaper Wings (Stab All)", new Vector3(3f, 0f, 0f), new Vector3(4f, 0f, 0f), new Vector3(8f, 0f, 0f)).data.healthHandler.health = 1000f;
            string sounds = printed(() => host.run(10.5f));
            // Exactly one swing sound is printed in the first 10.5 seconds, with a hit among the
            // lines, and only the nearest Blue, at 3, is dead.
            Assert.Single(sounds.Split('\n'), l => l.StartsWith("sound Reaper Swing"));
            Assert.Contains("sound Reaper Hit", sounds);
            Assert.True(host.units[1].data.Dead);
            Assert.False(host.units[2].data.Dead);
            // The Blue at 4 dies 1.5 seconds later; the one at 8, beyond five, survives.
            host.run(1.5f);
            Assert.True(host.units[2].data.Dead);
            Assert.False(host.units[3].data.Dead);
            // After the carrier moves, one frame is enough for the Stab All object to follow it to
            // (0,0,2).
            host.units[0].transform.position = new Vector3(0f, 0f, 2f);
            host.frames(1);
            near(new Vector3(0f, 0f, 2f), UnityEngine.Object.FindObjectsOfType<reaperwingsstaball>().Single().transform.position);
        }
    }
}
