/*
 * Registers extra abilities in the game's content database once that database exists, using a
 * BepInEx plugin. Awake starts a coroutine that waits for ContentDatabase, builds a hidden,
 * inactive GameObject for each abilitydefs entry, and clones an existing ReaperWings move into a
 * variant that uses reaperwingsstaball. Each new object is written into two private dictionaries
 * reached by reflection. Entries with a movetype get that component plus a ConditionalEvent built
 * from the component's own cooldown and range. Other entries get a thegenerics component set from
 * the def. Objects from addability are held in sleepyabilities and activated only after the global
 * settings service can return a GAMEPLAY_FLIP_COLORS setting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using BepInEx;
using DM;
using Landfall.TABS;
using Landfall.TABS.UnitEditor;
using Landfall.TABS.Workshop;
using UnityEngine;
using UnityEngine.Events;
namespace TraversalJump
{
	/// <summary>
	/// Copied into thegenerics.kind, and only for abilitydefs entries that have no movetype.
	/// </summary>
	public enum movekind { 
		launch,
		pull,
		freeze
	}

	[BepInPlugin("lanretro.traversaljump", "Mobility Abilities", "1.2.1")]
	public class thejumpmod : BaseUnityPlugin{ 
		/// <summary>
		/// Awake cannot wait, so registration runs in a coroutine that yields across frames.
		/// </summary>
		void Awake() { 
			StartCoroutine(addwhenready());
		}
		IEnumerator addwhenready() { 
			// yield return null retries on the next frame until the database singleton exists.
			while (ContentDatabase.Instance()==null) {
				yield return null;
			}
			foreach(abilitydef v in abilitydefs)
			addability(v);
			addstabwings();
			// Both the handler and the setting are looked up again each frame, so the loop ends
			// only when both exist.
			while (!ServiceLocator.GetService<GlobalSettingsHandler>() || ServiceLocator.GetService<GlobalSettingsHandler>().GetSettingsInstance("GAMEPLAY_FLIP_COLORS") == null) {
				yield return null;
			}
			// Components added in addability first run Awake here, because their objects were
			// inactive until now.
			foreach (GameObject ability in sleepyabilities) {
				ability.SetActive(true);
			}
		}
		void addability(abilitydef def) {
			GameObject abilityobject = new GameObject(def.name);
			// The object is made inactive before any component is added, so Awake on those
			// components waits until addwhenready activates it.
			abilityobject.SetActive(false);
			// DontDestroyOnLoad keeps the object across scene loads, and HideFlags.DontSave keeps
			// it out of saved scenes.
			UnityEngine.Object.DontDestroyOnLoad(abilityobject);
			abilityobject.hideFlags = HideFlags.DontSave;
			SpecialAbility specialability = abilityobject.AddComponent<SpecialAbility>();
			CharacterItem characteritem = abilityobject.GetComponent<CharacterItem>();
			// Existing tags are replaced, not appended, and the step is skipped when no
			// CharacterItem is on the object.
			if (characteritem != null) {
				characteritem.tags = new List<CharacterItem.Tag> {
new CharacterItem.Tag {
	tagType = CharacterItem.TagType.Category,
	value = "Mobility Abilities"
}				};
			}
			// The first part of the ID is shared by all entries, so each def needs a distinct
			// localid; a repeat would overwrite the earlier entry in the dictionaries below.
			DatabaseEntity entity = new DatabaseEntity(WorkshopContentType.Ability) {
				GUID = new DatabaseID(738201400, def.localid),
				Name = def.name
			};
			// If no field with this name exists on SpecialAbility or its base types,
			// setprivatefield does nothing.
			setprivatefield(specialability, "m_entity", entity);
			if (def.movetype != null) {
				attachcustomability(abilityobject, def);
			} else {
				thegenerics generic = abilityobject.AddComponent<thegenerics>();
				generic.kind = def.kind;
				generic.howmuchforward = def.howmuchforward;
				generic.howmuchup = def.howmuchup;
				generic.howlongfreeze = def.howlongfreeze;
				generic.range = def.range;
				generic.cooldown = def.cooldown;
				generic.enabled = false;
				ConditionalEvent conditionalevent = abilityobject.AddComponent<ConditionalEvent>();
				conditionalevent.enabled = false;
				ConditionalEventInstance eventinstance = new ConditionalEventInstance();
				eventinstance.delay = 0f;
				eventinstance.turnOnEvent = new UnityEvent();
				eventinstance.turnOffEvent = new UnityEvent();
				eventinstance.continuousEvent = new UnityEvent();
				// For Long Jump, for example, the Counter gets value and counter 3 and starts on
				// cooldown, and the Range condition uses the nearest target with an absolute
				// distance of 6.
				eventinstance.conditions = new EventCondition[] {
					new EventCondition {
						conditionType = EventCondition.ConditionType.Counter,
						startOnCD = true,
						alwaysResetCounter = true,
						value = def.cooldown,
						counter = def.cooldown
					},
					new EventCondition {
						conditionType = EventCondition.ConditionType.Range,
						whichRange = EventCondition.WhichRange.Nearest,
						valueType = EventCondition.ValueType.Absolute,
						value = def.range,
						startOnCD = true
					}
				};
				// Firing the event's turn-on side calls generic.TriggerFromEvent.
				eventinstance.turnOnEvent.AddListener(generic.TriggerFromEvent);
				conditionalevent.events = new ConditionalEventInstance[] { eventinstance };
			}
			abilityobject.AddComponent<onlyifequip>();
			// If either private field name is not found, getprivatefield returns null and the
			// indexer writes below throw NullReferenceException.
			Dictionary<DatabaseID, UnityEngine.Object> assets = getprivatefield<Dictionary<DatabaseID, UnityEngine.Object>>(ContentDatabase.Instance().AssetLoader, "m_nonStreamableAssets");
			Dictionary<DatabaseID, GameObject> combatmoves = getprivatefield<Dictionary<DatabaseID, GameObject>>(ContentDatabase.Instance().LandfallContentDatabase, "m_combatMoves");
			// Indexer assignment replaces any existing entry with this GUID instead of throwing.
			assets[entity.GUID] = abilityobject;
			combatmoves[entity.GUID] = abilityobject;
			sleepyabilities.Add(abilityobject);
			Logger.LogInfo(def.name + " is now an ability cuz of jordan's abilities mod");
		}
		/// <summary>
		/// Clones the first combat move that holds a ReaperWings, renames and re-IDs the clone, and
		/// replaces each ReaperWings in it with reaperwingsstaball.
		/// </summary>
		void addstabwings() {
			LandfallContentDatabase database = ContentDatabase.Instance().LandfallContentDatabase;
			GameObject reaperwings = null;
			foreach (GameObject combatmove in database.GetCombatMoves()) {
				// The true argument includes inactive children, null entries are skipped, and the
				// first match wins.
				if (combatmove != null && combatmove.GetComponentInChildren<ReaperWings>(true) != null) {
					reaperwings = combatmove;
					break;
				}
			}
			if (reaperwings == null) {
				Logger.LogWarning("no find reaperwings in the abilitys so no stab all :(");
				return;
			}
			GameObject holder = new GameObject("daturtabilitypoe");
			// The holder is made inactive before Instantiate, so the copy is created under an
			// inactive parent and its components do not run Awake yet.
			holder.SetActive(false);
			UnityEngine.Object.DontDestroyOnLoad(holder);
			holder.hideFlags = HideFlags.DontSave;
			GameObject copy = UnityEngine.Object.Instantiate(reaperwings, holder.transform);
			copy.name = "Reaper Wings (Stab All)";
			CharacterItem characteritem = copy.GetComponentInChildren<CharacterItem>(true);
			if (characteritem == null) {
				UnityEngine.Object.Destroy(copy);
				UnityEngine.Object.Destroy(holder);
				Logger.LogWarning("reaper wings thing has no char item :(");
				return;
			}
			characteritem.tags = new List<CharacterItem.Tag> {
new CharacterItem.Tag {
  tagType = CharacterItem.TagType.Category,
value = "Mobility Abilities"
			}
			};
			// The clone's own Entity is changed in place; 738201466 differs from every localid in
			// abilitydefs.
			characteritem.Entity.Name = "Reaper Wings (Stab All)";
			characteritem.Entity.GUID = new DatabaseID(738201400, 738201466);
			foreach (ReaperWings wings in copy.GetComponentsInChildren<ReaperWings>(true)) {
				reaperwingsstaball staball = wings.gameObject.AddComponent<reaperwingsstaball>();
				staball.swingsfxname = wings.swingRef;
				staball.hitsfxname = wings.hitRef;
				staball.reachcurve = wings.reachCurve;
				staball.backtoholdcurve = wings.goBackToHoldCurve;
				staball.backtoholdfollowcurve = wings.goBackToHoldCurveFollowMainRigAmount;
				staball.throwcurve = wings.throwCurve;
				// Read by reflection; this is null if ReaperWings has no armRenderers field.
				staball.armrenderers = getprivatefield<Renderer[]>(wings, "armRenderers");
				// The curves, sound refs and arm renderers must be copied before this call,
				// because the ReaperWings component is removed at once and only reaperwingsstaball
				// is left on the copy.
				UnityEngine.Object.DestroyImmediate(wings);
			}
			Dictionary<DatabaseID, UnityEngine.Object> assets = getprivatefield<Dictionary<DatabaseID, UnityEngine.Object>>(ContentDatabase.Instance().AssetLoader, "m_nonStreamableAssets");
			Dictionary<DatabaseID, GameObject> combatmoves = getprivatefield<Dictionary<DatabaseID, GameObject>>(database, "m_combatMoves");
			assets[characteritem.Entity.GUID] = copy;
			combatmoves[characteritem.Entity.GUID] = copy;
			Logger.LogInfo("Reaper Wings (Stab All) is now an ability cuz of jordan's abilities mod, it stabs everyone now");
		}
		/// <summary>
		/// Cooldown, range and triggeredbygettinghit come from the component's own field values,
		/// not from the def, which sets only name and localid for these entries.
		/// </summary>
		void attachcustomability(GameObject abilityobject, abilitydef def) {
			// movetype must derive from abilitybase and be a Component, or this cast or
			// AddComponent fails.
			abilitybase ability = (abilitybase)abilityobject.AddComponent(def.movetype);
			ability.enabled = false;
			// When both values are zero or below, no ConditionalEvent is added, so nothing here
			// hooks TriggerFromEvent.
			if (ability.cooldown <= 0f && ability.range <= 0f) { 
				return;
			}
			List<EventCondition> conditions = new List<EventCondition>();
			// The OnHit condition, when present, is listed before the Range and Counter
			// conditions.
			if (ability.triggeredbygettinghit) {
				conditions.Add(new EventCondition {
					conditionType = EventCondition.ConditionType.OnHit
				});
			}
			conditions.Add(new EventCondition {
				conditionType = EventCondition.ConditionType.Range,
				whichRange = EventCondition.WhichRange.Nearest,
				valueType = EventCondition.ValueType.Absolute,
				value = ability.range,
				startOnCD = true
			});
			// The counter starts on cooldown only for abilities not triggered by hits; unlike the
			// generic path, alwaysResetCounter is left unset.
			conditions.Add(new EventCondition {
				conditionType = EventCondition.ConditionType.Counter,
				startOnCD = !ability.triggeredbygettinghit,
				value = ability.cooldown,
				counter = ability.cooldown
			});
			ConditionalEvent conditionalevent = abilityobject.AddComponent<ConditionalEvent>();
			conditionalevent.enabled = false;
			ConditionalEventInstance eventinstance = new ConditionalEventInstance();
			eventinstance.delay = 0f;
			eventinstance.turnOnEvent = new UnityEvent();
			eventinstance.turnOffEvent = new UnityEvent();
			eventinstance.continuousEvent = new UnityEvent();
			eventinstance.conditions = conditions.ToArray();
			eventinstance.turnOnEvent.AddListener(ability.TriggerFromEvent);
			conditionalevent.events = new ConditionalEventInstance[] { eventinstance };
		}
		static void setprivatefield(object obj, string fieldname, object value) {
			getanyfield(obj.GetType(), fieldname)?.SetValue(obj, value);
		}
		/// <summary>
		/// Returns default(T) when the field is missing; a stored value of another type makes the
		/// cast throw InvalidCastException.
		/// </summary>
		static T getprivatefield<T>(object obj, string fieldname) {
			FieldInfo field = getanyfield(obj.GetType(), fieldname);
			if (field == null) {
				return default(T);
			}
			return (T)field.GetValue(obj);
		}
		/// <summary>
		/// Walks base types because GetField with NonPublic does not return private fields that are
		/// declared on a base class.
		/// </summary>
		static FieldInfo getanyfield(Type t, string fieldname) {
			while (t != null) {
				FieldInfo field = t.GetField(fieldname, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (field != null) {
					return field;
				}
				t = t.BaseType;
			}
			return null;
		}
		/// <summary>
		/// Fields left unset on an entry stay 0, so Grapple Pull gets howmuchup 0 and Anchor gets
		/// howmuchforward 0.
		/// </summary>
		List<abilitydef> abilitydefs = new List<abilitydef> {
		new abilitydef{
			name = "Long Jump",
			localid = 738201455,
			kind = movekind.launch,
			howmuchforward = 60f,
			howmuchup = 30f,
			cooldown = 3f,
			range = 6f
		},
		new abilitydef{
			name = "Small Dash",
			localid = 738201456,
			kind = movekind.launch,
			howmuchforward = 40f,
			howmuchup = 5f,
			cooldown = 2f,
			range = 5f
		},
		new abilitydef{
			name = "Backstep",
			localid = 738201457,
			kind = movekind.launch,
			howmuchforward = -40f,
			howmuchup = 8f,
			cooldown = 3f,
			range = 5f
		},
		new abilitydef{
			name = "Updraft",
			localid = 738201458,
			kind = movekind.launch,
			howmuchforward = 0f,
			howmuchup = 45f,
			cooldown = 4f,
			range = 4f
		},
		new abilitydef{
			name = "Grapple Pull",
			localid = 738201459,
			kind = movekind.pull,
			howmuchforward = 40f,
			cooldown = 4f,
			range = 8f
		},
		new abilitydef{
			name = "Shove!!!!",
			localid = 738201460,
			kind = movekind.pull,
			howmuchforward = -40f,
			cooldown = 3f,
			range = 3f
		},
		new abilitydef{
			name = "Anchor",
			localid = 738201461,
			kind = movekind.freeze,
			howlongfreeze = 2f,
			cooldown = 6f,
			range = 3f
		},
		new abilitydef{
			name = "Fireball Summon",
			localid = 738201462,
			movetype = typeof(projectilethrow)
		},
		new abilitydef{
			name = "Teleport Dodge",
			localid = 738201463,
			movetype = typeof(blinkbehindenemy)
		},
		new abilitydef{
			name = "Become Spaghetti",
			localid = 738201464,
			movetype = typeof(onewiththespaghetti)
		},
		new abilitydef{
			name = "Swap Places",
			localid = 738201465,
			movetype = typeof(swapplaces)
		}};
		/// <summary>
		/// Filled by addability and read once at the end of addwhenready; the Reaper Wings clone is
		/// not added to it.
		/// </summary>
		List<GameObject> sleepyabilities = new List<GameObject>();
	}
}
