// The game's part, as the example plays it on the stand-ins in stubs/: it builds the game's content, loads the
// plugin as the loader does, spawns units, gives them abilities as the game gives a unit its special ability,
// and runs frames in which the Blue units strike. The tests share it.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DM;
using Landfall.TABS;
using Landfall.TABS.UnitEditor;
using Landfall.TABS.Workshop;
using UnityEngine;

namespace TraversalJump
{
    /// <summary>
    /// Works the stub world by hand. load builds a fresh world with the plugin and content, and
    /// settle registers the services. spawn, give and run then act on that world, and units holds
    /// only what spawn made since the last load.
    /// </summary>
    public class gamehost
    {
        /// <summary>
        /// makecontent registers the Reaper Wings move under this key and also sets it as the GUID
        /// of that move's Entity.
        /// </summary>
        public static readonly DatabaseID reaperwingsid = new DatabaseID(0, 1700);
        public List<Unit> units = new List<Unit>();
        /// <summary>
        /// Counts frames across all run calls and only load resets it. For example, run(1) twice
        /// makes 50 plus 50 frames, so the first strike falls in the second call.
        /// </summary>
        private int ticks;

        //the loader starts the plugin before the game has its content, and the settings come last
        public void start()
        {
            load();
            settle();
        }
        public void load(bool withreaperwings = true)
        {
            // Destroys every object and resets time and the random seed, so each load starts at
            // frame 0 with the same random sequence.
            Engine.Clear();
            units.Clear();
            ticks = 0;
            // AddComponent on an active object calls Awake and OnEnable at once. Start waits for
            // the first of these five frames, and all five run before any ContentDatabase exists.
            new GameObject("BepInEx_Manager").AddComponent<thejumpmod>();
            frames(5);
            // When withreaperwings is false, the ability is still built but not registered, so
            // give(unit, "Reaper Wings") returns null.
            makecontent(withreaperwings);
            frames(5);
        }
        public void settle()
        {
            GameObject services = new GameObject("Services");
            GlobalSettingsHandler settings = services.AddComponent<GlobalSettingsHandler>();
            settings.settings["GAMEPLAY_FLIP_COLORS"] = false;
            // AddService keeps one entry per type and load never empties it, so each settle
            // replaces whatever an earlier run registered.
            ServiceLocator.AddService(settings);
            ServiceLocator.AddService(services.AddComponent<SoundPlayer>());
            frames(1);
        }

        public void frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Engine.Frame();
            }
        }

        //every 2 s each living Blue unit strikes the Red ones within 5 units
        public void run(float seconds)
        {
            // The frame count is seconds divided by the 0.02 s step, so run(10) makes 500 frames
            // and, starting from ticks 0, five strikes.
            for (int i = 0; i < System.Math.Round(seconds / Time.fixedDeltaTime); i++)
            {
                Engine.Frame();
                // Every 100th frame is every 2 s. The strike comes after the frame, so it uses the
                // positions that frame left.
                if (++ticks % 100 != 0)
                {
                    continue;
                }
                foreach (Unit blue in units.Where(u => u.data.team == Team.Blue && !u.data.Dead))
                {
                    foreach (Unit red in units.Where(u => u.data.team == Team.Red && Vector3.Distance(u.data.mainRig.position, blue.data.mainRig.position) <= 5f))
                    {
                        // At 10 damage against 100 health, a Red unit in reach of a single Blue
                        // unit dies at the tenth strike, after 20 s. The direction points from the
                        // striker to the target.
                        red.data.healthHandler.TakeDamage(10f, red.data.mainRig.position - blue.data.mainRig.position);
                    }
                }
            }
        }

        /// <summary>
        /// The ContentDatabase's Awake sets the instance, so calling this before the first load
        /// throws a NullReferenceException.
        /// </summary>
        public static LandfallContentDatabase content { get { return ContentDatabase.Instance().LandfallContentDatabase; } }
        /// <summary>
        /// Includes inactive children because registered moves sit under the inactive Prefabs
        /// object.
        /// </summary>
        public static DatabaseEntity entity(GameObject move) { return move.GetComponentInChildren<CharacterItem>(true).Entity; }

        //an Instantiate of the registered object under the unit's root
        public GameObject give(Unit unit, string ability)
        {
            // If no registered move has that display name, the result is null instead of a copy.
            GameObject move = content.GetCombatMoves().FirstOrDefault(m => entity(m).Name == ability);
            // The copy keeps the prefab's local position under the unit's root and is active
            // there, so its scripts Awake now and Start on the next frame.
            return move == null ? null : Object.Instantiate(move, unit.transform);
        }

        public Unit spawn(Team team, Vector3 at)
        {
            GameObject root = new GameObject(team + " unit " + units.Count);
            root.transform.position = at;
            Unit unit = root.AddComponent<Unit>();
            DataHandler data = root.AddComponent<DataHandler>();
            RigidbodyHolder rigs = root.AddComponent<RigidbodyHolder>();
            // These fields are filled with no frame in between, so DataHandler.Update, which reads
            // mainRig, already sees them on the first frame.
            data.healthHandler = root.AddComponent<HealthHandler>();
            root.AddComponent<WeaponHandler>();
            // Hip sits at the root's position and Torso one unit above it. The hip's Rigidbody is
            // the main rig, which run and the targeting in DataHandler use for distances.
            data.hip = part(root.transform, "Hip", Vector3.zero);
            data.torso = part(root.transform, "Torso", Vector3.up);
            data.mainRig = data.hip.GetComponent<Rigidbody>();
            rigs.AllRigs = new Rigidbody[] { data.torso.GetComponent<Rigidbody>(), data.mainRig };
            data.allRigs = rigs;
            data.unit = unit;
            data.team = team;
            unit.data = data;
            units.Add(unit);
            return unit;
        }
        static Transform part(Transform parent, string name, Vector3 at)
        {
            GameObject g = new GameObject(name);
            g.transform.SetParent(parent);
            g.transform.localPosition = at;
            g.AddComponent<Collider>();
            g.AddComponent<Rigidbody>();
            return g.transform;
        }

        //the game's own content: a Reaper Wings ability and a fireball projectile, kept asleep as prefabs are
        void makecontent(bool withreaperwings)
        {
            ContentDatabase database = new GameObject("ContentDatabase").AddComponent<ContentDatabase>();
            GameObject prefabs = new GameObject("Prefabs");
            // Made inactive before anything is placed under it, so components added below never
            // Awake here. The copies made by give wake instead.
            prefabs.SetActive(false);
            GameObject ability = new GameObject("Reaper Wings");
            ability.transform.SetParent(prefabs.transform);
            ability.AddComponent<SpecialAbility>().Entity = new DatabaseEntity(WorkshopContentType.Ability) { GUID = reaperwingsid, Name = "Reaper Wings" };
            GameObject wings = new GameObject("Wings");
            wings.transform.SetParent(ability.transform);
            ReaperWings reaper = wings.AddComponent<ReaperWings>();
            reaper.swingRef = "Reaper Swing";
            reaper.hitRef = "Reaper Hit";
            reaper.reachCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.3f, 1f));
            reaper.goBackToHoldCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.5f, 0.4f));
            reaper.goBackToHoldCurveFollowMainRigAmount = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f));
            reaper.throwCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.4f, 1f));
            Renderer[] arms = new Renderer[2];
            for (int i = 0; i < arms.Length; i++)
            {
                GameObject arm = new GameObject("Arm " + i);
                arm.transform.SetParent(wings.transform);
                // Arm 0 sits at x -1 and Arm 1 at x 1, both 1.5 up and 0.5 back in the wings'
                // space.
                arm.transform.localPosition = new Vector3(i * 2f - 1f, 1.5f, -0.5f);
                arms[i] = arm.AddComponent<Renderer>();
                new GameObject("Target").transform.SetParent(arm.transform);
                new GameObject("RestPos").transform.SetParent(arm.transform);
            }
            //the game's prefab holds them in its private field
            typeof(ReaperWings).GetField("armRenderers", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(reaper, arms);
            if (withreaperwings)
            {
                database.LandfallContentDatabase.AddCombatMove(reaperwingsid, ability);
            }
            GameObject fireball = new GameObject("B_Fireball");
            fireball.transform.SetParent(prefabs.transform);
            DatabaseID fireballid = new DatabaseID(0, 1800);
            fireball.AddComponent<ProjectileEntity>().Entity = new DatabaseEntity(WorkshopContentType.Projectile) { GUID = fireballid, Name = "Fireball" };
            fireball.AddComponent<TeamHolder>();
            fireball.AddComponent<MoveTransform>();
            // The fireball is registered whether or not Reaper Wings is.
            database.LandfallContentDatabase.AddProjectile(fireballid, fireball);
        }
    }
}
