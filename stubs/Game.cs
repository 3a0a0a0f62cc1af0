// Stand-in for the game's own classes (its Assembly-CSharp), which can't be had here: the content database,
// units and their parts, the conditional events that fire abilities, health, projectiles, sounds and the
// Reaper Wings ability. Plain, written from what the plug-in calls; the host builds the content and units.
using System;
using System.Collections.Generic;
using System.Linq;
using Landfall.TABS;
using UnityEngine;
using UnityEngine.Events;

namespace DM
{
    //the game makes it once, on a game object of its own
    public class ContentDatabase : MonoBehaviour
    {
        private static ContentDatabase instance;
        public LandfallContentDatabase LandfallContentDatabase = new LandfallContentDatabase();
        public AssetLoader AssetLoader = new AssetLoader();
        public static ContentDatabase Instance() { return instance; }
        private void Awake() { instance = this; }
    }
}

namespace Landfall.TABS
{
    public struct DatabaseID
    {
        public int m_modID, m_ID;
        public DatabaseID(int modID, int id) { m_modID = modID; m_ID = id; }
        public override string ToString() { return m_modID + "/" + m_ID; }
    }

    public class DatabaseEntity
    {
        public Workshop.WorkshopContentType ContentType;
        public DatabaseID GUID;
        public string Name;
        public DatabaseEntity(Workshop.WorkshopContentType contentType) { ContentType = contentType; }
    }

    public class LandfallContentDatabase
    {
        private Dictionary<DatabaseID, GameObject> m_combatMoves = new Dictionary<DatabaseID, GameObject>();
        private Dictionary<DatabaseID, GameObject> m_projectiles = new Dictionary<DatabaseID, GameObject>();
        public IEnumerable<GameObject> GetCombatMoves() { return m_combatMoves.Values; }
        public IEnumerable<GameObject> GetProjectiles() { return m_projectiles.Values; }
        //what the game loads from its own content
        public void AddCombatMove(DatabaseID id, GameObject move) { m_combatMoves[id] = move; }
        public void AddProjectile(DatabaseID id, GameObject projectile) { m_projectiles[id] = projectile; }
    }

    public class AssetLoader
    {
        private Dictionary<DatabaseID, UnityEngine.Object> m_nonStreamableAssets = new Dictionary<DatabaseID, UnityEngine.Object>();
    }

    public class CharacterItem : MonoBehaviour
    {
        public enum TagType { Category }
        public class Tag
        {
            public TagType tagType;
            public string value;
        }
        public List<Tag> tags = new List<Tag>();
        private DatabaseEntity m_entity;
        public DatabaseEntity Entity { get { return m_entity; } set { m_entity = value; } }
    }
}

namespace Landfall.TABS.UnitEditor
{
    public class SpecialAbility : CharacterItem { }
}

namespace Landfall.TABS.Workshop
{
    public enum WorkshopContentType { Ability, Projectile }
}

public enum Team { Red, Blue }

public static class ServiceLocator
{
    private static Dictionary<Type, object> services = new Dictionary<Type, object>();
    public static T GetService<T>() where T : class { return services.TryGetValue(typeof(T), out object s) ? (T)s : null; }
    //the game registers its services as it makes them
    public static void AddService<T>(T service) where T : class { services[typeof(T)] = service; }
}

public class GlobalSettingsHandler : MonoBehaviour
{
    public Dictionary<string, object> settings = new Dictionary<string, object>();
    public object GetSettingsInstance(string key) { return settings.TryGetValue(key, out object s) ? s : null; }
}

public class SoundEffectVariations
{
    public enum MaterialType { none }
}

public class SoundPlayer : MonoBehaviour
{
    /// <summary>
    /// This stub only writes the sound's reference and position to the console and ignores volume,
    /// material, follow and pitch, unlike the game, where this call plays the sound effect.
    /// </summary>
    public void PlaySoundEffect(string soundRef, float volume, Vector3 position, SoundEffectVariations.MaterialType material, Transform follow, float pitch)
    {
        Console.WriteLine("sound " + soundRef + " at " + position);
    }
}

public class Move : MonoBehaviour
{
    public virtual void DoMove(Rigidbody weapon, Rigidbody torso, DataHandler data) { }
}

public class Unit : MonoBehaviour
{
    public DataHandler data;
    public bool dead;
    public List<Renderer> renderersToShowHide = new List<Renderer>();
    public void AddRenderersToShowHide(Renderer[] renderers) { renderersToShowHide.AddRange(renderers); }
}

public class RigidbodyHolder : MonoBehaviour
{
    public Rigidbody[] AllRigs;
}

public class Weapon : MonoBehaviour
{
    public Rigidbody rigidbody;
}

public class WeaponHandler : MonoBehaviour
{
    public Weapon rightWeapon, leftWeapon;
}

public class DataHandler : MonoBehaviour
{
    public Unit unit;
    public Transform torso, hip;
    public Rigidbody mainRig;
    public RigidbodyHolder allRigs;
    public HealthHandler healthHandler;
    public Team team;
    public bool Dead;
    public float cantFallForSeconds, sinceGrounded;
    public DataHandler targetData;
    public float distanceToTarget;

    //the nearest living unit of another team
    private void Update()
    {
        targetData = null;
        distanceToTarget = float.MaxValue;
        foreach (DataHandler other in FindObjectsOfType<DataHandler>())
        {
            float d = Vector3.Distance(mainRig.position, other.mainRig.position);
            if (other.team != team && !other.Dead && d < distanceToTarget)
            {
                targetData = other;
                distanceToTarget = d;
            }
        }
    }
}

public class HealthHandler : MonoBehaviour
{
    public float health = 100f;
    public int hits;
    public void TakeDamage(float damage, Vector3 direction)
    {
        health -= damage;
        hits++;
        DataHandler data = GetComponent<DataHandler>();
        if (health <= 0f && data != null)
        {
            data.Dead = true;
            data.unit.dead = true;
        }
    }
}

public class TeamHolder : MonoBehaviour
{
    public Team team;
    public GameObject spawner;
    public Rigidbody target;
}

public class MoveTransform : MonoBehaviour
{
    public Vector3 worldImpulse;
}

public class ProjectileEntity : MonoBehaviour
{
    public DatabaseEntity Entity;
    public string DisplayName { get { return Entity.Name; } }
}

public class EventCondition
{
    public enum ConditionType { Counter, Range, OnHit }
    public enum WhichRange { Nearest }
    public enum ValueType { Absolute }
    public ConditionType conditionType;
    public WhichRange whichRange;
    public ValueType valueType;
    public float value, counter;
    public bool startOnCD, alwaysResetCounter;
}

public class ConditionalEventInstance
{
    public float delay;
    public EventCondition[] conditions;
    public UnityEvent turnOnEvent, turnOffEvent, continuousEvent;
    public int seenhits;
}

//fires an event's turnOnEvent once every one of its conditions holds
public class ConditionalEvent : MonoBehaviour
{
    public ConditionalEventInstance[] events;
    private DataHandler data;

    private void Start()
    {
        data = transform.root.GetComponentInChildren<DataHandler>();
        foreach (EventCondition c in events.SelectMany(e => e.conditions).Where(c => c.conditionType == EventCondition.ConditionType.Counter))
        {
            c.counter = c.startOnCD ? 0f : c.value;
        }
    }

    private void Update()
    {
        int hits = data != null ? data.healthHandler.hits : 0;
        foreach (ConditionalEventInstance e in events)
        {
            bool holds = true;
            foreach (EventCondition c in e.conditions)
            {
                if (c.conditionType == EventCondition.ConditionType.Counter)
                {
                    c.counter += Time.deltaTime;
                    holds &= c.counter >= c.value;
                }
                else if (c.conditionType == EventCondition.ConditionType.Range)
                {
                    holds &= data != null && data.targetData != null && data.distanceToTarget <= c.value;
                }
                else
                {
                    holds &= hits > e.seenhits;
                }
            }
            if (!holds)
            {
                continue;
            }
            foreach (EventCondition c in e.conditions.Where(c => c.conditionType == EventCondition.ConditionType.Counter))
            {
                c.counter = 0f;
            }
            e.seenhits = hits;
            e.turnOnEvent.Invoke();
        }
    }
}

public class ReaperWings : MonoBehaviour
{
    public string swingRef, hitRef;
    public AnimationCurve reachCurve, goBackToHoldCurve, goBackToHoldCurveFollowMainRigAmount, throwCurve;
    private Renderer[] armRenderers;
}

public class AttackArm
{
    public enum ArmState { resting, stabbing }
    public GameObject targetObj, restPosObj;
    public float lerpSpeed, counter;
    public Vector3 smoothTargetPos, targetPos;
    public ArmState armState;
    public Unit heldUnit;
}

public static class AnimationCurveFunctions
{
    public static float GetAnimLength(AnimationCurve curve) { return curve.keys[curve.keys.Length - 1].time; }
}
