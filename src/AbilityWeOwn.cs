using Landfall.TABS;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace TraversalJump
{
    //ability definition, tells us what an individual ability does,
    //and we make multiple instances of it (but they are all still this same class)
    public class abilitydef
    {
        public string name;
        public int localid;
        public movekind kind;
        public float howmuchforward;
        public float howmuchup;
        public float howlongfreeze;
        public float cooldown;
        public float range;
        public System.Type movetype; //the type of ability to use for the move game object
    }

    //base for the abilities, all abilities inherit from this so they are handled uniformly
    //regardless of ability type/kind/whatver
    public abstract class abilitybase : Move
    {
        public abstract float cooldown { get; }

        //area of effect range
        public abstract float range { get; }

        //some abilitys fire when getting hit
        public virtual bool triggeredbygettinghit { get { return false; } }

        //this is what triggers the move via event listeners, at the unit's current target
        public void TriggerFromEvent()
        {
            DataHandler mydata = transform.root.GetComponentInChildren<DataHandler>();
            if (mydata == null || mydata.targetData == null)
            {
                return;
            }
            DoMove(null, mydata.targetData.torso.GetComponent<Rigidbody>(), mydata.targetData);
        }
    }

    //moves that dont move us perse but instead do something to something else
    public class thegenerics : Move
    {
        //which of the launch/pull/freeze moves this is
        public movekind kind;
        //basically just here so the trigger doesnt spam 20 times in a row
        private float nextfiretime = 0f;
        private DataHandler mydata;
        private RigidbodyHolder myrigs;
        private void Awake()
        {
            mydata = transform.root.GetComponentInChildren<DataHandler>();
            myrigs = transform.root.GetComponentInChildren<RigidbodyHolder>();
        }
        public override void DoMove(Rigidbody weapondeenemy, Rigidbody torsoofenemy, DataHandler dataofenemy)
        {
            if (mydata == null)
            {
                // Looked up again whenever it is null, so a handler missing at Awake is retried on
                // each move.
                mydata = transform.root.GetComponentInChildren<DataHandler>();
            }
            if (myrigs == null)
            {
                myrigs = transform.root.GetComponentInChildren<RigidbodyHolder>();
            }
            if (mydata == null || mydata.torso == null)
            {
                return;
            }
            // Without a Rigidbody on the torso, no move happens at all.
            Rigidbody torso = mydata.torso.GetComponent<Rigidbody>();
            if (torso != null)
            {
                if (kind == movekind.launch)
                {
                    Rigidbody hip = mydata.hip != null ? mydata.hip.GetComponent<Rigidbody>() : null;
                    StartCoroutine(dolaunch(torso, hip, torsoofenemy));
                }
                else if (kind == movekind.pull)
                {
                    dopull(torso, torsoofenemy);
                }
                else if (kind == movekind.freeze)
                {
                    StartCoroutine(dofreeze());
                }
            }
        }
        //this is what triggers the move via event listeners
        public void TriggerFromEvent()
        {
            // Time.time is scaled game time, so the cooldown stretches in slow motion.
            if (Time.time < nextfiretime)
            {
                return;
            }
            Rigidbody mypoorvictim = null;
            if (kind == movekind.launch || kind == movekind.pull)
            {
                mypoorvictim = nearesttorso(range);
                //cooldown doesnt reset if victim not found (i actually like it)
                if (mypoorvictim == null )
                {
                    return;
                }
            }
            // The cooldown starts only once the move actually fires. Launch and pull with no
            // victim in range return above without spending it. Freeze needs no victim and always
            // spends it.
            nextfiretime = Time.time + cooldown;
            DoMove(null, mypoorvictim, null);
        }
        private Rigidbody nearesttorso(float searchradius)
        {
            if (mydata == null || mydata.torso == null)
            {
                return null;
            }
            Vector3 mytorsopos = mydata.torso.position;

            //all colliders within this sphere get packaged into an array
            Collider[] allvictims = Physics.OverlapSphere(mytorsopos, searchradius);
            Unit myunit = transform.root.GetComponent<Unit>();
            Rigidbody closestvictim = null;
            float closestvictimdistance = float.MaxValue;

            //for every collider found get its unit
            for (int i = 0; i < allvictims.Length; i++)
            {
                Unit enemy = allvictims[i].GetComponentInParent<Unit>();
                //enemy is not null
                //enemy unit is not us
                if (enemy == null || enemy == myunit)
                {
                    continue;
                }
                DataHandler enemydata = enemy.GetComponentInChildren<DataHandler>();
                //allies are no victims
                if (enemydata != null && enemydata.torso != null && enemydata.team != mydata.team)
                {
                    float distance = Vector3.Distance(mytorsopos, enemydata.torso.position);
                    // A strict comparison keeps the first-found unit on a tie.
                    if (distance < closestvictimdistance)
                    {
                        closestvictimdistance = distance;
                        closestvictim = enemydata.torso.GetComponent<Rigidbody>();
                    }
                }
            }
            return closestvictim;
        }
        private IEnumerator dolaunch(Rigidbody torsorig, Rigidbody hiprig, Rigidbody torsoofenemy)
        {
            //we first get the direction to look in, and then make the torso and hip face it
            Vector3 whereamigoing = (torsoofenemy != null ? torsoofenemy.position : torsorig.position + torsorig.transform.forward) - torsorig.position;
            // Flattening y keeps the facing to yaw only, so the torso and hip never pitch toward
            // an enemy above or below.
            whereamigoing.y = 0f;
            // LookRotation of a near-zero vector is undefined. When the enemy is straight above,
            // below or on top of us, the facing is left unchanged.
            if (whereamigoing.sqrMagnitude > 0.001f)
            {
                Quaternion facing = Quaternion.LookRotation(whereamigoing.normalized);
                torsorig.transform.rotation = facing;
                if (hiprig != null)
                {
                    hiprig.transform.rotation = facing;
                }
            }
            //how fast do we wanna go and wee upwards
            Vector3 wantvel = torsorig.transform.forward * howmuchforward + Vector3.up * howmuchup;
            //while the stopwatch is less than howlongramp we ramp up
            //sin is a math function which is gonna give us a smooth curve between 0 and 1
            float rampclock = 0f;
            while (rampclock < howlongramp)
            {
                if (torsorig == null)
                {
                    yield break;
                }
                // Sine eases from 0 to 1 over the ramp. With a ramp of 0.15 and a 0.02 step,
                // velocity starts at 0 and is about 71% at 0.075 s. A ramp of 0 skips the loop
                // entirely.
                float v = Mathf.Sin(Mathf.Clamp01(rampclock / howlongramp) * Mathf.PI * 0.5f);
                torsorig.velocity = wantvel * v;
                if (hiprig != null)
                {
                    hiprig.velocity = wantvel * v;
                }
                //increment the stopwatch by the fixed delta time
                rampclock += Time.fixedDeltaTime;
                yield return new WaitForFixedUpdate();
            }
            //after the ramp set the full velocity
            if (torsorig != null)
            {
                torsorig.velocity = wantvel;
            }
            if (hiprig != null)
            {
                hiprig.velocity = wantvel;
            }
            if (mydata != null)
            {
                // Max keeps a longer no-fall window already set elsewhere from being shortened.
                mydata.cantFallForSeconds = Mathf.Max(mydata.cantFallForSeconds, 0.4f);
            }
        }
        //just check if we have a vaild target and pull it yk
        private void dopull(Rigidbody mytorso, Rigidbody torsoofenemy)
        {
            if (torsoofenemy != null)
            {
                // Pull speed reuses howmuchforward. The pull lasts at most 0.5 s and stops once
                // the target is within 1.5 units.
                StartCoroutine(pulltowards(torsoofenemy, mytorso, howmuchforward, 0.5f, 1.5f));
            }
        }
        private IEnumerator pulltowards(Rigidbody target, Rigidbody anchor, float speed, float duration, float stopdist)
        {
            float elapsed = 0f;
            while (elapsed < duration)
            {
                //null check
                if (target == null || anchor == null)
                {
                    break;
                }
                //difference from the target to the anchor
                Vector3 toanchor = anchor.position - target.position;
                //close enough so stop
                if (toanchor.magnitude <= stopdist)
                {
                    target.velocity = Vector3.zero;
                    break;
                }
                Vector3 desiredvec = toanchor.normalized * speed;
                if (elapsed < howlongramp)
                {
                    float t = Mathf.Clamp01(elapsed / howlongramp);
                    //look at dolaunch for the actual info this is the same
                    target.velocity = desiredvec * Mathf.Sin(t * Mathf.PI * 0.5f);
                }
                else
                {
                    target.velocity = desiredvec;
                }
                yield return new WaitForFixedUpdate();
                // Time advances after the yield, so the first step runs at t = 0 and gives the
                // target zero velocity.
                elapsed += Time.fixedDeltaTime;
            }
        }
        private IEnumerator dofreeze()
        {
            List<Rigidbody> rigs = new List<Rigidbody>();

            //first collect all of our own rigs
            if (myrigs != null && myrigs.AllRigs != null)
            {
                rigs.AddRange(myrigs.AllRigs);
            }

            //all weapon rigs (in hand)
            WeaponHandler weapons = transform.root.GetComponentInChildren<WeaponHandler>();
            if (weapons != null)
            {
                if (weapons.rightWeapon != null && weapons.rightWeapon.rigidbody != null)
                {
                    rigs.Add(weapons.rightWeapon.rigidbody);
                }
                if (weapons.leftWeapon != null && weapons.leftWeapon.rigidbody != null)
                {
                    rigs.Add(weapons.leftWeapon.rigidbody);
                }
            }

            //worst case scenario the torso will be the fallback
            if (rigs.Count == 0 && mydata != null && mydata.torso != null)
            {
                Rigidbody fallback = mydata.torso.GetComponent<Rigidbody>();
                if (fallback != null)
                {
                    rigs.Add(fallback);
                }
            }

            //iteratae through rigs and if they exist and are not kinematic already freeze them
            //only the ones we froze get unfrozen later
            List<Rigidbody> actuallyfroze = new List<Rigidbody>();
            for (int i = 0; i < rigs.Count; i++)
            {
                Rigidbody rb = rigs[i];
                // Rigs that are already kinematic are left alone and never recorded. The unfreeze
                // then only releases what this freeze changed. A rig listed twice is recorded
                // once, because its second visit already sees it kinematic.
                if (rb != null && !rb.isKinematic)
                {
                    rb.velocity = Vector3.zero;
                    rb.angularVelocity = Vector3.zero;
                    rb.isKinematic = true;
                    actuallyfroze.Add(rb);
                }
            }
            // Scaled time, so the freeze lasts longer in slow motion and never ends while the game
            // is paused.
            yield return new WaitForSeconds(howlongfreeze);

            //unfreeze
            for (int i = 0; i < actuallyfroze.Count; i++)
            {
                // Rigs destroyed during the freeze are skipped.
                if (actuallyfroze[i] != null)
                {
                    actuallyfroze[i].isKinematic = false;
                }
            }
        }
        //inspector adjustable
        public float howmuchforward = 25f;
        public float howmuchup = 12f;
        public float howlongfreeze = 2f;
        public float range = 8f;                                    
        public float cooldown = 3f;   
        public float howlongramp = 0.15f;
        public float ppgdampeningboxreal = 6f;
    }

    //this is the ablility projectile throw
    public class projectilethrow : abilitybase
    {
        private DataHandler mydata;
        //the projectile prefab is cached after the first lookup
        private GameObject cachedprojectileprefab;
        public override float cooldown { get { return 6f; } }
        public override float range { get { return 20f; } }
        //does the projectile launh stuff
        //weapondeenemy and dataofenemy can be null
        public override void DoMove(Rigidbody weapondeenemy, Rigidbody torsoofenemy, DataHandler dataofenemy)
        {
            if (mydata == null)
            {
                mydata = transform.root.GetComponentInChildren<DataHandler>();
            }
            if (mydata == null || mydata.torso == null)
            {
                return;
            }
            //don't throw at dudes who aint got no torso
            if (torsoofenemy == null)
            {
                return;
            }
            //doesnt throw projectiles at allies
            if (dataofenemy != null && dataofenemy.team == mydata.team)
            {
                return;
            }
            // Only a successful lookup is cached. If no projectile matches, the database is
            // searched again on every call.
            if (cachedprojectileprefab == null)
            {
                cachedprojectileprefab = findprojectile(projectilename);
            }
            if (cachedprojectileprefab == null)
            {
                return;
            }
            Vector3 fromhere = mydata.torso.position + Vector3.up * howfarup;
            Vector3 tothere= torsoofenemy.position - fromhere;
            //no usable direction
            if (tothere.sqrMagnitude < 0.0001f)
            {
                return;
            }
            tothere.Normalize();
            //materialize the projectile
            GameObject spawned = UnityEngine.Object.Instantiate(cachedprojectileprefab, fromhere, Quaternion.LookRotation(tothere));
            TeamHolder teamholder = spawned.GetComponent<TeamHolder>();
            if (teamholder == null)
            {
                teamholder = spawned.AddComponent<TeamHolder>();
            }
            //set the team, spawner and target of the projectile
            teamholder.team = mydata.team;
            teamholder.spawner = transform.root.gameObject;
            teamholder.target = torsoofenemy;
            MoveTransform mover = spawned.GetComponentInChildren<MoveTransform>();
            if (mover != null)
            {
                mover.worldImpulse = tothere * launchspeed;
            }
        }

        //looks up the projectile by name in the content database
        private GameObject findprojectile(string namepart)
        {
            foreach (GameObject projectile in DM.ContentDatabase.Instance().LandfallContentDatabase.GetProjectiles())
            {
                //null check
                if (projectile == null)
                {
                    continue;
                }
                //use the display name of the entity if there is one, otherwise the object name
                ProjectileEntity entity = projectile.GetComponent<ProjectileEntity>();
                string shownname = entity != null && entity.Entity != null ? entity.DisplayName : projectile.name;
                // Case-insensitive substring match. The first projectile in database order whose
                // name contains the text wins.
                if (!string.IsNullOrEmpty(shownname) && shownname.ToLowerInvariant().Contains(namepart.ToLowerInvariant()))
                {
                    return projectile;
                }
            }
            return null;
        }
        private string projectilename = "fireball";
        private float launchspeed = 25f;
        private float howfarup = 1f;
    }

    //literally teleport doohickey
    public class blinkbehindenemy : abilitybase
    {
        private DataHandler mydata;
        private RigidbodyHolder myrigs;
        public override float cooldown {get { return 8f;}}
        public override float range { get { return 15f; } }
        public override bool triggeredbygettinghit { get { return true; } }
        public override void DoMove(Rigidbody weapondeenemy, Rigidbody torsoofenemy, DataHandler dataofenemy)
        {
            if (mydata == null)
            {
                mydata = transform.root.GetComponentInChildren<DataHandler>();
            }
            if (myrigs == null)
            {
                myrigs = transform.root.GetComponentInChildren<RigidbodyHolder>();
            }
            if (mydata == null || mydata.torso == null)
            {
                return;
            }
            Rigidbody attacker = findattackertorso(weapondeenemy, torsoofenemy);
            if (attacker == null)
            {
                return;
            }

            //ok gotta put us on the opposite side of the guy we are blinking behind
            Vector3 away = attacker.position - mydata.torso.position;
            away.y = 0f;
            //if there is less than a really tiny difference we return
            if (away.sqrMagnitude < 0.0001f)
            {
                return;
            }
            away.Normalize();
            //a tad behind the enemy and a bit up
            Vector3 destination = attacker.position + away * howfarbehindenemy;
            destination.y += howfarup;
            // The whole root is shifted by the torso-to-destination offset, so every part keeps
            // its pose relative to the torso.
            transform.root.position += destination - mydata.torso.position;
            // Pushes the moved transforms into the physics scene now, so overlap and collision
            // queries before the next step see the new position.
            Physics.SyncTransforms();
            //zero the velocity because im teleporting anyways
            if (myrigs != null && myrigs.AllRigs != null)
            {
                foreach (Rigidbody rig in myrigs.AllRigs)
                {
                    if (rig != null && !rig.isKinematic)
                    {
                        rig.velocity = Vector3.zero;
                        rig.angularVelocity = Vector3.zero;
                    }
                }
            }

            if (mydata != null )
            {
                mydata.cantFallForSeconds = Mathf.Max(mydata.cantFallForSeconds, 0.5f);
            }
        }
        //prefer the main rig of the unit holding the weapon that hit us, otherwise the torso
        private Rigidbody findattackertorso(Rigidbody weapondeenemy, Rigidbody torsoofenemy)
        {
            if (weapondeenemy != null)
            {
                // The hitting weapon's parent Unit leads to the attacker's main rig even when the
                // weapon is held away from its body.
                Unit attackerunit = weapondeenemy.GetComponentInParent<Unit>();
                if (attackerunit != null && attackerunit.data != null && attackerunit.data.mainRig != null)
                {
                    return attackerunit.data.mainRig;
                }
            }
            return torsoofenemy;
        }

        private float howfarbehindenemy = 1.5f;
        private float howfarup = 1f;
    }

    //makes the unit very thin
    public class onewiththespaghetti : abilitybase
    {
        public override float cooldown { get { return 0f; } }

        public override float range { get { return 0f; } }

        private void Update()
        {
            //keep the original y scale but set x and z to the thin value
            Vector3 scale = transform.root.localScale;
            // Reapplied every frame, so any other change to the root's x or z scale is
            // overwritten. Only y is kept.
            transform.root.localScale = new Vector3(howthin, scale.y, howthin);
        }

        //func does nothing
        public override void DoMove(Rigidbody weapondeenemy, Rigidbody torsoofenemy, DataHandler dataofenemy)
        {
        }

        private float howthin = 0.1f;
    }

    //as the name suggests this is the ability where the player and target swap places
    public class swapplaces : abilitybase
    {
        private DataHandler mydata;
        public override float cooldown { get { return 8f; } }
        public override float range { get { return 40f; } }
        public override void DoMove(Rigidbody weapondeenemy, Rigidbody torsoofenemy, DataHandler dataofenemy)
        {
            if (mydata == null)
            {
                mydata = transform.root.GetComponentInChildren<DataHandler>();
            }
            //null checK our mainRb
            if (mydata == null || mydata.mainRig == null)
            {
                return;
            }
            if (torsoofenemy == null)
            {
                return;
            }
            Unit user = transform.root.GetComponentInChildren<Unit>();
            //grab whatever unit is subject to switcheroo
            Unit target = torsoofenemy.transform.root.GetComponentInChildren<Unit>();
            //bail if anythings null, the same unit or dead
            if (user == null || target == null || user == target || user.data == null || target.data == null || user.data.Dead || target.data.Dead || user.data.mainRig == null || target.data.mainRig == null)
            {
                return;
            }
            //difference between the two main rigs
            Vector3 delta = target.data.mainRig.position - user.data.mainRig.position;
            // Moving us by +delta and the target by -delta exchanges the two main rig positions
            // exactly. The other rigs keep their offsets from their own main rig. With main rigs
            // at (0,0,0) and (10,0,3), we end at (10,0,3) and they end at (0,0,0).
            moveunit(user, delta);
            moveunit(target, -delta);
            // Physics queries otherwise still see both units at their old positions until the next
            // step.
            Physics.SyncTransforms();
        }

        //moves every rig of a unit by the offset
        private static void moveunit(Unit unit, Vector3 delta)
        {
            RigidbodyHolder holder = unit.GetComponentInChildren<RigidbodyHolder>();
            //literally if we dont have a list of all the rigs we dont act
            if (holder == null || holder.AllRigs == null)
            {
                return;
            }
            foreach (Rigidbody rig in holder.AllRigs)
            {
                if (rig != null)
                {
                    rig.position += delta;
                }
            }
        }
    }

    //abilities only activate if they sit on a unit
    public class onlyifequip : MonoBehaviour
    {
        private void Awake()
        {
            recheck();
        }

        private void OnEnable()
        {
            recheck();
        }

        private void recheck()
        {
            //checks if a unit exists in root of what the abilites are on
            bool onunit = transform.root.GetComponent<Unit>() != null;
            thegenerics move = GetComponent<thegenerics>();
            ConditionalEvent conditionalevent = GetComponent<ConditionalEvent>();
            abilitybase ability = GetComponent<abilitybase>();
            //turn on or off based on unit existence
            if (move != null)
            {
                move.enabled = onunit;
            }
            if (conditionalevent != null)
            {
                conditionalevent.enabled = onunit;
            }
            if (ability != null)
            {
                ability.enabled = onunit;
            }
        }
    }

    //stabbing arms that grab and hold targets
    public class reaperwingsstaball : MonoBehaviour
    {
        public string swingsfxname;
        public string hitsfxname;
        public AnimationCurve reachcurve;
        public AnimationCurve backtoholdcurve;
        public AnimationCurve backtoholdfollowcurve;
        public AnimationCurve throwcurve;
        public Renderer[] armrenderers;
        private Transform followtransform;
        private List<AttackArm> stabarms = new List<AttackArm>();
        private float followrigamount;
        private Unit myunit;

        private float stabtimer;
        private float[] snapspeed;

        private void Start()
        {
            // Every child needs a "Target" and a "RestPos" child. If one is missing, Find returns
            // null and reading .gameObject throws.
            for (int i = 0; i < transform.childCount; i++)
            {
                stabarms.Add(new AttackArm
                {
                    targetObj = transform.GetChild(i).Find("Target").gameObject,
                    restPosObj = transform.GetChild(i).Find("RestPos").gameObject,
                    lerpSpeed = UnityEngine.Random.Range(0.5f, 1.5f),
                    smoothTargetPos = transform.position,
                    targetPos = transform.position
                });
            }
            //each arm snaps at its own speed
            snapspeed = new float[stabarms.Count];
            myunit = transform.root.GetComponent<Unit>();
            if (armrenderers != null && myunit != null)
            {
                myunit.AddRenderersToShowHide(armrenderers);
            }
            //no unit, nothing to follow
            if (myunit == null)
            {
                return;
            }
            followtransform = myunit.data.mainRig.transform;
            //so it doesnt move with the creature later
            transform.SetParent(null);
        }

        private void Update()
        {
            // Being unparented, this object is not destroyed along with the unit, so it removes
            // itself once the followed rig is gone or the unit is dead.
            if (followtransform == null || myunit.data.Dead)
            {
                Destroy(gameObject);
                return;
            }
            //position locks onto the target while rotation follows smoothly
            transform.SetPositionAndRotation(followtransform.position, Quaternion.Lerp(transform.rotation, followtransform.rotation, Time.deltaTime * 2.5f));
            stabtimer += Time.deltaTime;
            for (int i = 0; i < stabarms.Count; i++)
            {
                AttackArm onestabarm = stabarms[i];
                onestabarm.counter += Time.deltaTime;
                // Computed from last frame's values before either branch overwrites them.
                Vector3 vector = Vector3.Lerp(onestabarm.smoothTargetPos, onestabarm.targetPos, Time.deltaTime * 10f);
                if (onestabarm.armState == AttackArm.ArmState.resting)
                {
                    onestabarm.targetPos = Vector3.Lerp(onestabarm.targetPos, onestabarm.restPosObj.transform.position + wigglewobble(onestabarm.lerpSpeed) * 2f, Time.deltaTime * 3f * onestabarm.lerpSpeed);
                    onestabarm.smoothTargetPos = vector;
                    snapspeed[i] = 0f;
                }
                else
                {
                    snapspeed[i] += Time.deltaTime;
                    // snapspeed grows by the frame time, so the Lerp factor reaches 1 after about
                    // one second. From then on the smoothed position equals the target position.
                    onestabarm.smoothTargetPos = Vector3.Lerp(vector, onestabarm.targetPos, snapspeed[i]);
                }
                //follow the held unit if there is one
                if (onestabarm.heldUnit != null)
                {
                    // followrigamount 0 keeps the arm on its smoothed target and 1 snaps it onto the
                    // held unit's rig. It is driven by backtoholdfollowcurve during the return.
                    onestabarm.targetObj.transform.position = Vector3.Lerp(onestabarm.smoothTargetPos, onestabarm.heldUnit.data.mainRig.position, followrigamount);
                }
                else
                {
                    onestabarm.targetObj.transform.position = onestabarm.smoothTargetPos;
                }
            }
            if (stabarms.Count > 0)
            {
                //stab one arm randomly
                trystab(stabarms[UnityEngine.Random.Range(0, stabarms.Count)]);
            }
        }

        private void FixedUpdate()
        {
            for (int i = 0; i < stabarms.Count; i++)
            {
                holdandkill(stabarms[i]);
            }
        }

        //kills the held unit and keeps it at the arm
        private void holdandkill(AttackArm onestabarm)
        {
            if (onestabarm.heldUnit == null || onestabarm.heldUnit.data.mainRig == null)
            {
                return;
            }
            
            if (!onestabarm.heldUnit.dead)
            {
                // Deals 1000 damage every physics step for as long as the held unit is not dead.
                onestabarm.heldUnit.data.healthHandler.TakeDamage(1000f, Vector3.up);
            }

            // counter is reset to 0 at the grab, so pulling starts about 0.1 s after it.
            if (onestabarm.counter <= 0.1f)
            {
                return;
            }
            //pull the held unit towards the arm
            onestabarm.heldUnit.data.mainRig.AddForce((onestabarm.smoothTargetPos - onestabarm.heldUnit.data.mainRig.position) * 500f, ForceMode.Acceleration);
            // The main rig keeps 70% of its velocity each physics step. After 10 steps that is
            // about 3%, so the held unit settles instead of orbiting.
            onestabarm.heldUnit.data.mainRig.velocity *= 0.7f;
            //damp all the rigs
            for (int j = 0; j < onestabarm.heldUnit.data.allRigs.AllRigs.Length; j++)
            {
                if (onestabarm.heldUnit.data.allRigs.AllRigs[j] != null)
                {
                    onestabarm.heldUnit.data.allRigs.AllRigs[j].velocity *= 0.8f;
                }
            }
            onestabarm.heldUnit.data.sinceGrounded = 0f;
        }

        private void trystab(AttackArm onestabarm)
        {
            // An arm stabs only when all of these hold: 0.7 s have passed since any stab, 10 s
            // have passed on this arm's own counter, it is not already stabbing, there is a
            // target, and that target is within 5 units.
            if (stabtimer < 0.7f || onestabarm.counter < 10f || onestabarm.armState == AttackArm.ArmState.stabbing || !myunit.data.targetData || myunit.data.distanceToTarget > 5f)
            {
                return;
            }
            //one stab per method call
            stabtimer = 0f;
            onestabarm.counter = 0f;
            //stab stab
            StartCoroutine(stab(onestabarm, myunit.data.targetData.unit));
        }

        private IEnumerator stab(AttackArm onestabarm, Unit thepoorguy)
        {
            onestabarm.armState = AttackArm.ArmState.stabbing;
            //basically just a stopwatch
            float elapsed = 0f;
            float length = AnimationCurveFunctions.GetAnimLength(reachcurve);
            if (swingsfxname != "")
            {
                ServiceLocator.GetService<SoundPlayer>().PlaySoundEffect(swingsfxname, 1f, transform.position, SoundEffectVariations.MaterialType.none, null, 1f);
            }

            //reach out to the target along the curve, abort if it no longer exists
            while (elapsed < length && thepoorguy && thepoorguy.data.mainRig)
            {
                // A curve value of 0 puts the arm at its rest position and 1 puts it on the
                // target's main rig. At 0.5 it sits halfway between them.
                onestabarm.targetPos = onestabarm.restPosObj.transform.position + (thepoorguy.data.mainRig.position - onestabarm.restPosObj.transform.position) * reachcurve.Evaluate(elapsed);
                elapsed += Time.deltaTime;
                yield return null;
            }

            //stopwatch logic setting up
            elapsed = 0f;
            length = AnimationCurveFunctions.GetAnimLength(backtoholdcurve);
            // The held unit is set even if the reach loop stopped early because the target
            // vanished. holdandkill ignores a null or destroyed unit.
            onestabarm.heldUnit = thepoorguy;
            onestabarm.counter = 0f;

            if (thepoorguy && hitsfxname != "")
            {
                ServiceLocator.GetService<SoundPlayer>().PlaySoundEffect(hitsfxname, 1f, transform.position, SoundEffectVariations.MaterialType.none, null, 1f);
            }

            //same gig except going back to hold
            while (elapsed < length && thepoorguy && thepoorguy.data.mainRig)
            {
                onestabarm.targetPos = onestabarm.restPosObj.transform.position + (thepoorguy.data.mainRig.position - onestabarm.restPosObj.transform.position) * backtoholdcurve.Evaluate(elapsed);
                elapsed += Time.deltaTime;
                // Evaluated after the time step, so the follow amount runs one frame ahead of the
                // reach curve.
                followrigamount = backtoholdfollowcurve.Evaluate(elapsed);
                yield return null;
            }

            // heldUnit is not cleared here, so after returning to rest the arm keeps holding,
            // damaging and pulling the same unit.
            onestabarm.armState = AttackArm.ArmState.resting;
        }

        //perlin noise wobble around the rest position
        private Vector3 wigglewobble(float wobblespeed)
        {
            wobblespeed *= 0.2f;
            Vector3 vector = new Vector3(0f, 0f, 0f);
            vector.x += Mathf.PerlinNoise(Time.time * wobblespeed, 0f);
            vector.y += Mathf.PerlinNoise(Time.time * wobblespeed, Time.time * wobblespeed);
            vector.z += Mathf.PerlinNoise(0f, Time.time * wobblespeed);
            // Perlin noise returns roughly 0 to 1, so subtracting 0.5 centres each axis near zero.
            // With the caller's doubling, the wobble is about ±1 unit around the rest position.
            vector.x -= 0.5f;
            vector.y -= 0.5f;
            vector.z -= 0.5f;
            return vector;
        }
    }
}
