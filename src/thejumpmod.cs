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
	public enum movekind { 
		launch,
		pull,
		freeze
	}

	[BepInPlugin("lanretro.traversaljump", "Mobility Abilities", "1.2.1")]
	public class thejumpmod : BaseUnityPlugin{ 
		void Awake() { 
			StartCoroutine(addwhenre());
		}
		IEnumerator addwhenre() { 
			while (ContentDatabase.Instance()==null) {
				yield return null;
			}
			foreach(abilitydef v in abilitydefs)
			addability(v);
			addstabwingz();
			// Activation waits until the gameplay settings instance exists, which can be later
			// than the moment the content database appears.
			while (!ServiceLocator.GetService<GlobalSettingsHandler>() || ServiceLocator.GetService<GlobalSettingsHandler>().GetSettingsInstance("GAMEPLAY_FLIP_COLORS") == null) {
				yield return null;
			}
			foreach (GameObject val in sleepyabilitiesss) {
				val.SetActive(true);
			}
		}
		void addability(abilitydef def) {
			string name = def.name;
			int localindex = def.localid;
			GameObject val = new GameObject(name);
			// The object is made inactive before any component is added, so Awake on those
			// components waits until addwhenre activates it.
			val.SetActive(false);
			UnityEngine.Object.DontDestroyOnLoad(val);
			val.hideFlags = HideFlags.DontSave;
			Landfall.TABS.UnitEditor.SpecialAbility val2 = val.AddComponent<Landfall.TABS.UnitEditor.SpecialAbility>();
			Landfall.TABS.CharacterItem val3 = val.GetComponent<Landfall.TABS.CharacterItem>();
			// Tags are only set if a CharacterItem is present on the new object. Without them the
			// ability has no "Mobility Abilities" category.
			if (val3 != null) {
				val3.tags = new List<Landfall.TABS.CharacterItem.Tag> {
new Landfall.TABS.CharacterItem.Tag {
	tagType = Landfall.TABS.CharacterItem.TagType.Category,
	value = "Mobility Abilities"
}				};
			}
			Landfall.TABS.DatabaseEntity val4 = new Landfall.TABS.DatabaseEntity(Landfall.TABS.Workshop.WorkshopContentType.Ability) {
				GUID = new Landfall.TABS.DatabaseID(738201400, localindex),
				Name = name
			};
			doprivstuff(val2, "m_entity", val4);
			if (def.themovetypeeee != null) {
				attachthecustomabilityyy(val, def);
			} else {
				thegenerics val5 = val.AddComponent<thegenerics>();
				val5.kind = def.kind;
				val5.howmuchforward = def.howmuchforward;
				val5.howmuchup = def.howmuchup;
				val5.howlongfreeze = def.howlongfreeze;
				val5.range = def.range;
				val5.cooldown = def.cooldown;
				val5.enabled = false;
				ConditionalEvent val6 = val.AddComponent<ConditionalEvent>();
				val6.enabled = false;
				ConditionalEventInstance val7 = new ConditionalEventInstance();
				val7.delay = 0f;
				val7.turnOnEvent = new UnityEvent();
				val7.turnOffEvent = new UnityEvent();
				val7.continuousEvent = new UnityEvent();
				// Both conditions start on cooldown. For example, Long Jump waits 3 seconds and
				// then needs the nearest enemy within 6 units.
				val7.conditions = new EventCondition[] {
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
				val7.turnOnEvent.AddListener(val5.TriggerFromEvent);
				val6.events = new ConditionalEventInstance[1] { val7 };
			}
			val.AddComponent<onlyifequip>();
			LandfallContentDatabase landfallContentDatabase = ContentDatabase.Instance().LandfallContentDatabase;
			Dictionary<Landfall.TABS.DatabaseID, UnityEngine.Object> val8 = getprivatefield<Dictionary<Landfall.TABS.DatabaseID, UnityEngine.Object>>(ContentDatabase.Instance().AssetLoader, "m_nonStreamableAssets");
			Dictionary<Landfall.TABS.DatabaseID, GameObject> val9 = getprivatefield<Dictionary<Landfall.TABS.DatabaseID, GameObject>>(landfallContentDatabase, "m_combatMoves");
			// The indexer overwrites any entry with the same GUID, so a clash replaces an existing
			// ability silently. If either private field is not found, the dictionary is null and
			// these assignments throw.
			val8[val4.GUID] = val;
			val9[val4.GUID] = val;
			sleepyabilitiesss.Add(val);
			Logger.LogInfo((object)(name + " is now an ability cuz of jordan's abilities mod"));
		}
		void addstabwingz() {
			LandfallContentDatabase landfallContentDatabase = ContentDatabase.Instance().LandfallContentDatabase;
			GameObject val = null;
			foreach (GameObject combatMove in landfallContentDatabase.GetCombatMoves()) {
				// The cast to UnityEngine.Object makes the null check use Unity's equality, which
				// also treats destroyed objects as null.
				if ((UnityEngine.Object)(object)combatMove != null && combatMove.GetComponentInChildren<ReaperWings>(true) != null) {
					val = combatMove;
					break;
				}
			}
			// Without a ReaperWings ability to clone, the stab-all variant is skipped and only a
			// warning is logged.
			if ((UnityEngine.Object)(object)val == null) {
				Logger.LogWarning((object)"no find reaperwings in the abilitys so no stab all :(");
				return;
			}
			GameObject val2 = new GameObject("daturtabilitypoe");
			val2.SetActive(false);
			UnityEngine.Object.DontDestroyOnLoad(val2);
			val2.hideFlags = HideFlags.DontSave;
			// The copy is made under an inactive parent, so its components do not wake up before
			// the ReaperWings behaviour on them is swapped out below.
			GameObject val3 = UnityEngine.Object.Instantiate<GameObject>(val, val2.transform);
			val3.name = "Reaper Wings (Stab All)";
			Landfall.TABS.CharacterItem componentInChildren = val3.GetComponentInChildren<Landfall.TABS.CharacterItem>(true);
			if (componentInChildren == null) {
				UnityEngine.Object.Destroy(val3);
				UnityEngine.Object.Destroy(val2);
				Logger.LogWarning((object)"reaper wings thing has no char item :(");
				return;
			}
			componentInChildren.tags = new List<Landfall.TABS.CharacterItem.Tag> {
new Landfall.TABS.CharacterItem.Tag {
  tagType = Landfall.TABS.CharacterItem.TagType.Category,
value = "Mobility Abilities"
			}
			};
			componentInChildren.Entity.Name = "Reaper Wings (Stab All)";
			componentInChildren.Entity.GUID = new Landfall.TABS.DatabaseID(738201400, 738201466);
			ReaperWings[] componentsInChildren = val3.GetComponentsInChildren<ReaperWings>(true);
			foreach (ReaperWings val4 in componentsInChildren) {
				reaperwingsstaball stabAllPatch = val4.gameObject.AddComponent<reaperwingsstaball>();
				stabAllPatch.swingsfxnaem = val4.swingRef;
				stabAllPatch.hitsfxnaem = val4.hitRef;
				stabAllPatch.reachcurvee = val4.reachCurve;
				stabAllPatch.backtoholdcurv = val4.goBackToHoldCurve;
				stabAllPatch.backtoholdfolcurv = val4.goBackToHoldCurveFollowMainRigAmount;
				stabAllPatch.curvofthrow = val4.throwCurve;
				stabAllPatch.armrendrz = getprivatefield<Renderer[]>(val4, "armRenderers");
				// The curves, sound refs and arm renderers must be copied before this call,
				// because the ReaperWings component is removed at once and only reaperwingsstaball
				// is left on the copy.
				UnityEngine.Object.DestroyImmediate(val4);
			}
			Dictionary<Landfall.TABS.DatabaseID, UnityEngine.Object> val5 = getprivatefield<Dictionary<Landfall.TABS.DatabaseID, UnityEngine.Object>>(ContentDatabase.Instance().AssetLoader, "m_nonStreamableAssets");
			Dictionary<Landfall.TABS.DatabaseID, GameObject> val6 = getprivatefield<Dictionary<Landfall.TABS.DatabaseID, GameObject>>(landfallContentDatabase, "m_combatMoves");
			val5[componentInChildren.Entity.GUID] = val3;
			val6[componentInChildren.Entity.GUID] = val3;
			Logger.LogInfo((object)"Reaper Wings (Stab All) is now an ability cuz of jordan's abilities mod, it stabs everyone now");
		}
		void attachthecustomabilityyy(GameObject val, abilitydef def) {
			// themovetypeeee must derive from abilitybase and be a Component, or this cast or
			// AddComponent fails.
			abilitybase val2 = (abilitybase)(object)val.AddComponent(def.themovetypeeee);
			val2.enabled = false;
			// With both cooldown and range at zero or below, no ConditionalEvent is added, so
			// nothing here ever triggers the move.
			if (val2.cooldownnn <= 0f && val2.rangeee <= 0f) { 
				return;
			}
			List<EventCondition> list = new List<EventCondition>();
			if (val2.triggeredbygettinghitt) {
				list.Add(new EventCondition {
					conditionType = EventCondition.ConditionType.OnHit
				});
			}
			list.Add(new EventCondition {
				conditionType = EventCondition.ConditionType.Range,
				whichRange = EventCondition.WhichRange.Nearest,
				valueType = EventCondition.ValueType.Absolute,
				value = val2.rangeee,
				startOnCD = true
			});
			list.Add(new EventCondition {
				conditionType = EventCondition.ConditionType.Counter,
				startOnCD = !val2.triggeredbygettinghitt,
				value = val2.cooldownnn,
				counter = val2.cooldownnn
			});
			ConditionalEvent val3 = val.AddComponent<ConditionalEvent>();
			val3.enabled = false;
			ConditionalEventInstance val4 = new ConditionalEventInstance();
			val4.delay = 0f;
			val4.turnOnEvent = new UnityEvent();
			val4.turnOffEvent = new UnityEvent();
			val4.continuousEvent = new UnityEvent();
			val4.conditions = list.ToArray();
			val4.turnOnEvent.AddListener(val2.TriggerFromEvent);
			val3.events = new ConditionalEventInstance[1] { val4 };
		}
		static void doprivstuff(object obj, string fieldname, object value) {
			// A missing field is skipped silently, so a renamed m_entity leaves the ability
			// without its entity and gives no error.
			getanyfieldd(obj.GetType(), fieldname)?.SetValue(obj, value);
		}
		static T getprivatefield<T>(object obj, string fieldname) {
			FieldInfo val = getanyfieldd(obj.GetType(), fieldname);
			if (val == null) {
				// A missing field yields null for reference types, not an exception.
				return default(T);
			}
			return (T)val.GetValue(obj);
		}
		static FieldInfo getanyfieldd(Type t, string fieldname) {
			// GetField with NonPublic does not return private fields declared on base classes, so
			// each base type is searched in turn.
			while (t != null) {
				FieldInfo field = t.GetField(fieldname, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (field != null) {
					return field;
				}
				t = t.BaseType;
			}
			return null;
		}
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
			themovetypeeee = typeof(projectilethrow)
		},
		new abilitydef{
			name = "Teleport Dodge",
			localid = 738201463,
			themovetypeeee = typeof(blinkbehindenemy)
		},
		new abilitydef{
			name = "Become Spaghetti",
			localid = 738201464,
			themovetypeeee = typeof(onewiththespaghetti)
		},
		new abilitydef{
			name = "Swap Places",
			localid = 738201465,
			themovetypeeee = typeof(swapplaces)
		}};
		List<GameObject> sleepyabilitiesss = new List<GameObject>();
	}
}
