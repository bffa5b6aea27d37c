/*
 * Drives one networked animal, or the special bigfoot, through a state machine that runs only on
 * the Photon owner. Aggro lives in the agressors list: EchoSearch, GetDamage and trap hits add
 * scores through AddAgressor, and Update lowers every score by elapsed time and drops the ones
 * that expire. Update then picks the state from aggro, the day/night cycle and the game
 * controller's flags, and steers the NavMeshAgent toward patrol, chase, flee or hide points. Hits
 * and sleeping are sent to every client as RPCs. GameController's animal count goes up in Start
 * and down in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class AnimalController : Photon.MonoBehaviour
{
    /// <summary>
    /// Threat entries for this animal; Chase, Run and Agression sort by score or index 0 for the
    /// current target, so the list must not be empty when those lines run.
    /// </summary>
    public List<Agressor> agressors = new List<Agressor>();
    public float patrolDelay = 2f;

    /// <summary>
    /// Cached in Start; Update and the death path in GetDamage depend on it being set.
    /// </summary>
    NavMeshAgent agent;
    GameController gController;
    Animator anim;
    public AudioSource audioSource;
    public AudioClip[] fxs;
    public float attackDamage;
    public float attackHight;
    public float attackRange;
    public float attackRadius;
    public Item meat;
    public bool predator;
    public bool bigfoot;

    public float distanceToTarget;
    public float echoRadius;
    public float echoDelay;

    public float walkSpeed;
    public float runSpeed;
    public float currHp;
    public enum States { Patrol, Chase, Run, Hide, Stun, Sleep, Agression };
    public States state = States.Patrol;
    public Collider mainCollider;
    public Collider deadCollider;
    SkinnedMeshRenderer[] body;
    /// <summary>
    /// Nothing in this class reads this field.
    /// </summary>
    int agressorTargetId;
    /// <summary>
    /// Consecutive OnAttack swings that hit nothing; for bigfoot a count above 2 (the third miss in
    /// a row) forces Hide.
    /// </summary>
    int missCount;

    /// <summary>
    /// Patrol countdown in seconds before the next patrol point is picked; Chase sets it to 2 so a
    /// fresh point comes soon after returning to Patrol.
    /// </summary>
    float timer;
    /// <summary>
    /// Sum of all scores recomputed each frame; only bigfoot uses it, to flee once it passes 55.
    /// </summary>
    float sumAgro;
    /// <summary>
    /// Seconds left in Stun; reset to 5 when the stun ends so the next trap stuns for the same
    /// time.
    /// </summary>
    float stunTimer = 5f;
    /// <summary>
    /// Starts below zero so the first long-range Agression path is set at once instead of after 5
    /// seconds.
    /// </summary>
    float timeToNextPath = -5f;
    /// <summary>
    /// Blocks a new Agression roll once set; set by a failed roll or a finished charge and cleared
    /// only when SleepBody wakes the body.
    /// </summary>
    bool currAgression = false;
    /// <summary>
    /// Bigfoot is left out of countOfAnimals here and in OnDestroy, so the count covers ordinary
    /// animals only.
    /// </summary>
    private void Start()
    {
        audioSource = GetComponent<AudioSource>();
        agent = GetComponent<NavMeshAgent>();
        gController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        anim = GetComponent<Animator>();
        agent.speed = walkSpeed;
        timer = patrolDelay;
        // EchoSearch restarts itself at its end, so this one call keeps the periodic player scan
        // going for the animal's life.
        StartCoroutine(EchoSearch());
        body = GetComponentsInChildren<SkinnedMeshRenderer>();
        if (!bigfoot)
        {
            gController.countOfAnimals += 1;
        }
    }
    
    /// <summary>
    /// Order matters: the forced-state checks below run before the switch, and a later check can
    /// override an earlier one within the same frame.
    /// </summary>
    private void Update()
    {
        // Non-owners only mirror the owner's state through Photon; a dead animal has its agent
        // disabled and stopped, so it stops thinking here.
        if (!photonView.isMine || !agent.enabled || agent.isStopped)
        {
            return;
        }

        sumAgro = 0;
        // Scores freeze during Agression so the chosen victim cannot decay away mid-charge.
        if (state != States.Agression)
        {
            // Removing at a and stepping a back keeps the next entry from being skipped. Example:
            // a score of 10 loses 1 per second and is dropped after about 10 seconds.
            for (int a = 0; a < agressors.Count; a++)
            {
                if (agressors[a].obj == null)
                {
                    agressors.RemoveAt(a);
                    a--;
                }
                else
                {
                    agressors[a].agroPoints -= Time.deltaTime;
                    // The score is summed before the removal check, so a just-expired entry still
                    // counts toward sumAgro for this frame.
                    sumAgro += agressors[a].agroPoints;
                    if (agressors[a].agroPoints < 0)
                    {
                        agressors.RemoveAt(a);
                        a--;
                    }
                }
            }
        }

        // While adReady is set, every animal is forced into Hide each frame.
        if (gController.adReady)
        {
            state = States.Hide;
        }

        if (sumAgro > 55 && state != States.Hide && bigfoot)
        {
            state = States.Hide;
        }

        // In daytime bigfoot sleeps unless it is already hiding; Hide ends in Sleep by day anyway.
        if (state != States.Hide && !gController.skyController.night && bigfoot)
        {
            state = States.Sleep;
        }

        // Near the start of the sky cycle (time below 0.15) a calm, awake bigfoot rolls once:
        // Random.Range(0, 2) returns 0 or 1, giving an even chance to charge. A losing roll sets
        // currAgression so the roll is not repeated every frame.
        if (!currAgression && bigfoot && state != States.Sleep && state != States.Agression && gController.skyController.time < 0.15f && agressors.Count == 0)
        {
            if (Random.Range(0, 2) < 1)
            {
                state = States.Agression;
            }
            else
            {
                currAgression = true;
            }
        }
        switch (state)
        {
            case States.Patrol:
                anim.SetBool("run", false);
                agent.speed = walkSpeed;
                timer -= Time.deltaTime;

                // Near the destination with time left the walk animation stops; once timer runs
                // out a new point is chosen below.
                if (Vector3.Distance(agent.transform.position, agent.destination) < distanceToTarget)
                {
                    if (timer > 0f)
                    {
                        anim.SetBool("walk", false);
                    }
                }
                else
                {
                    anim.SetBool("walk", true);
                }
                if (timer < 0 && gController.myPlayer)
                {
                    // The new point is taken around the local player's position, offset by up to
                    // dist, so patrols drift toward the player; SamplePosition snaps it onto the
                    // NavMesh within dist. With no local player yet, the pick waits for one.
                    float dist = Random.Range(15f, 47f);
                    Vector3 randomDirection = gController.myPlayer.transform.position - transform.position + Random.insideUnitSphere * dist;
                    randomDirection += transform.position;
                    NavMeshHit hit;
                    NavMesh.SamplePosition(randomDirection, out hit, dist, 1);
                    agent.destination = hit.position;
                    // The next pick comes 10 to 20 seconds plus patrolDelay later.
                    timer = patrolDelay + Random.Range(10f, 20f);
                }
                // Ordinary animals more than 150 units from every player are despawned on the
                // network; OnDestroy then lowers the animal count. The early return skips
                // despawning until a local player exists.
                if (!bigfoot)
                {
                    if (!gController.myPlayer)
                    {
                        return;
                    }
                    
                    float distPlayer = Vector3.Distance(gController.myPlayer.transform.position, transform.position);
                    if (distPlayer > 150)
                    {
                        if (gController.otherPlayer)
                        {
                            float distOtherPlayer = Vector3.Distance(gController.otherPlayer.transform.position, transform.position);
                            if (distOtherPlayer > 150)
                            {
                                PhotonNetwork.Destroy(gameObject);
                            }
                        }
                        else
                        {
                            PhotonNetwork.Destroy(gameObject);
                        }
                    }
                }
                break;
            case States.Chase:
                timer = 2f;
                anim.SetBool("walk", false);
                agent.speed = runSpeed;
                // AggroCompare sorts by descending score, so index 0 is the biggest threat.
                agressors.Sort(AggroCompare);

                if (agressors.Count == 0)
                {
                    anim.SetBool("run", false);
                    state = States.Patrol;
                    return;
                }
                agent.destination = agressors[0].obj.transform.position;

                // Within attack distance it turns at most 3 degrees per frame, yaw only, and
                // raises the attack flag; OnAttack clears it again after each swing.
                if (Vector3.Distance(agent.transform.position, agent.destination) < distanceToTarget)
                {
                    var rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(agent.destination - transform.position), 3);
                    transform.eulerAngles = new Vector3(0, rotation.eulerAngles.y, 0);
                    anim.SetBool("run", false);
                    anim.SetBool("attack", true);
                }
                else
                {
                    anim.SetBool("run", true);
                    anim.SetBool("attack", false);
                }
                break;
            case States.Run:
                anim.SetBool("walk", false);
                agent.speed = runSpeed;
                agressors.Sort(AggroCompare);

                if (agressors.Count == 0)
                {
                    anim.SetBool("run", false);
                    state = States.Patrol;
                    return;
                }
                // A new flee point is chosen only after the animal reaches its current
                // destination, so the run goes in legs rather than replanning every frame.
                if (Vector3.Distance(agent.transform.position, agent.destination) < distanceToTarget)
                {
                    float dist = Random.Range(55f, 100f);
                    // Flee point lies dist (55 to 100) away, mostly along the threat's facing with
                    // a random sideways offset; the whole direction is scaled by dist.
                    Vector3 randomDirection = (agressors[0].obj.transform.forward + agressors[0].obj.transform.right * Random.Range(-0.3f, 0.3f)) * dist;
                    randomDirection += transform.position;
                    NavMeshHit hit;
                    NavMesh.SamplePosition(randomDirection, out hit, dist, 1);
                    agent.destination = hit.position;
                    anim.SetBool("run", false);
                }
                else
                {
                    anim.SetBool("run", true);
                }
                break;
            case States.Hide:
                anim.SetBool("walk", false);
                agent.speed = runSpeed;

                // getPoint keeps the hide point fixed across frames; GetHidePoint sets it, and
                // arriving clears it so the next Hide or Sleep picks afresh.
                if (!getPoint)
                {
                    missCount = 0;
                    agent.destination = GetHidePoint();
                }
                // Once hidden, bigfoot goes back to Patrol at night or sleeps by day.
                if (Vector3.Distance(agent.transform.position, agent.destination) < distanceToTarget)
                {
                    anim.SetBool("run", false);
                    getPoint = false;
                    if (gController.skyController.night)
                    {
                        state = States.Patrol;
                    }
                    else
                    {
                        state = States.Sleep;
                    }
                }
                else
                {
                    anim.SetBool("run", true);
                }
                break;
            case States.Stun:
                anim.SetBool("walk", false);
                anim.SetBool("run", false);
                // Zero speed holds the animal in place for stunTimer seconds.
                agent.speed = 0;
                stunTimer -= Time.deltaTime;
                if (stunTimer <= 0)
                {
                    state = States.Patrol;
                    stunTimer = 5f;
                }
                break;
            case States.Sleep:
                // At night a sleeping bigfoot runs at three times runSpeed to a fresh hide point
                // and only then becomes visible again. mainCollider.enabled serves as the visible
                // flag, so each SleepBody RPC is sent once per change and not every frame.
                if (gController.skyController.night)
                {
                    anim.SetBool("walk", false);
                    agent.speed = runSpeed*3;

                    if (!getPoint)
                    {
                        missCount = 0;
                        agent.destination = GetHidePoint();
                    }
                    if (Vector3.Distance(agent.transform.position, agent.destination) < distanceToTarget)
                    {
                        anim.SetBool("run", false);
                        getPoint = false;
                        state = States.Patrol;
                        if (!mainCollider.enabled)
                        {
                            photonView.RPC("SleepBody", PhotonTargets.All, 1);
                        }
                    }
                }
                else
                {
                    if (mainCollider.enabled)
                    {
                        photonView.RPC("SleepBody", PhotonTargets.All, 0);
                    }
                }
                break;
            case States.Agression:
                anim.SetBool("walk", false);
                agent.speed = runSpeed;
                // With no target, one is made with a score of 10: an even pick between the two
                // players when a second player exists, otherwise the local player.
                if (agressors.Count == 0)
                {
                    if (gController.otherPlayer != null)
                    {
                        if (Random.Range(0, 2) > 0)
                        {
                            AddAgressor(10f, gController.otherPlayer.gameObject);
                        }
                        else
                        {
                            AddAgressor(10f, gController.myPlayer.gameObject);
                        }
                    }
                    else
                    {
                        AddAgressor(10f, gController.myPlayer.gameObject);
                    }
                }

                // Within 100 units the path follows the target every frame; farther away it is
                // recomputed only every 5 seconds.
                if (Vector3.Distance(transform.position, agressors[0].obj.transform.position)<100f)
                {
                    agent.destination = agressors[0].obj.transform.position;
                }
                else
                {
                    timeToNextPath -= Time.deltaTime;
                    if (timeToNextPath <= 0f)
                    {
                        agent.destination = agressors[0].obj.transform.position;
                        timeToNextPath = 5f;
                    }
                }
                // Reaching the target ends the charge: one attack is started, a new roll is
                // blocked, the state returns to Patrol and all aggro is cleared.
                if (Vector3.Distance(agent.transform.position, agent.destination) < distanceToTarget)
                {
                    var rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(agent.destination - transform.position), 3);
                    transform.eulerAngles = new Vector3(0, rotation.eulerAngles.y, 0);
                    anim.SetBool("run", false);
                    anim.SetBool("attack", true);
                    currAgression = true;
                    state = States.Patrol;
                    agressors.Clear();
                }
                else
                {
                    anim.SetBool("run", true);
                    anim.SetBool("attack", false);
                }
                break;
        }
    }
    /// <summary>
    /// Sent to all clients so every copy shows or hides bigfoot together. A positive value wakes
    /// it: renderers and the main collider come back, the tag becomes "Bigfoot", and the controller
    /// sound plus local player clip 2 play. Zero or less hides it and clears the tag, so the tag
    /// checks in OnAttack no longer match it.
    /// </summary>
    [PunRPC]
    public void SleepBody(int sleep)
    {
        if (sleep>0)
        {
            print("wake up neo");
            currAgression = false;
            for (int a = 0; a < body.Length; a++)
            {
                body[a].enabled = true;
            }
            mainCollider.enabled = true;
            gameObject.tag = "Bigfoot";
            gController.GetComponent<AudioSource>().Play();
            gController.myPlayer.audioSource.PlayOneShot(gController.myPlayer.fxs[2]);
        }
        else
        {
            print("sleep");
            for (int a = 0; a< body.Length; a++)
            {
                body[a].enabled = false;
            }
            mainCollider.enabled = false;
            gameObject.tag = "Untagged";
        }
    }
    /// <summary>
    /// Runs on every client through RPC, so health and the death result stay in step. fromId is a
    /// Photon owner id, or -1 for damage with no attacker (traps), which adds no aggro.
    /// </summary>
    [PunRPC]
    public void GetDamage(float damage, int fromId)
    {
        // Already dead: further hits are ignored so the death steps run once.
        if (currHp <= 0)
        {
            return;
        }
        currHp -= damage;

        if (bigfoot)
        {
            // The bar fill is currHp / 100; for example 75 health shows 0.75.
            gController.cController.bigfootBar.fillAmount = currHp / 100;
            gController.cController.bigfootHpBar.SetActive(true);
        }

        if (currHp <= 0)
        {
            // On death the body becomes a pickup: the agent stops, the colliders swap, and a
            // PickupController with id -101 carrying meat is added.
            agent.isStopped = true;
            agent.enabled = false;
            anim.SetBool("dead", true);
            mainCollider.enabled = false;
            deadCollider.enabled = true;
            gameObject.AddComponent<PickupController>();
            GetComponent<PickupController>().pickupId = -101;
            GetComponent<PickupController>().item = meat;
            gameObject.tag = "Pickup";

            // Killing bigfoot shows the win screen; any other body is removed after 30 seconds.
            if (bigfoot)
            {
                StartCoroutine(Win());
            }
            else
            {
                StartCoroutine(Corpse());
            }
        }
        else
        {
            if (fromId > -1)
            {
                if (gController.myPlayer.photonView.ownerId == fromId)
                {
                    // Aggro is 6.5 times the damage; for example a 10-damage hit adds 65 points to
                    // the player whose owner id matches, and any other id is credited to the
                    // second player.
                    AddAgressor(damage * 6.5f, gController.myPlayer.gameObject);
                }
                else
                {
                    if (gController.otherPlayer != null)
                    {
                        AddAgressor(damage * 6.5f, gController.otherPlayer.gameObject);
                    }
                    else
                    {
                        Debug.LogError("Target with id: " + fromId + " not found!");
                    }
                }
            }
        }
    }
    /// <summary>
    /// Shows the win layer, waits 2 seconds, then fades alpha up at 2 per second (0 to 1 in about
    /// half a second). The button is enabled only after 2 more seconds, so it cannot be pressed
    /// mid-fade.
    /// </summary>
    IEnumerator Win()
    {
        gController.cController.winLayer.gameObject.SetActive(true);
        yield return new WaitForSeconds(2f);
        while (gController.cController.winLayer.alpha < 1)
        {
            gController.cController.winLayer.alpha = Mathf.MoveTowards(gController.cController.winLayer.alpha, 1, Time.deltaTime * 2f);
            yield return null;
        }
        yield return new WaitForSeconds(2f);
        gController.cController.winLayer.GetComponent<Button>().enabled = true;
    }
    /// <summary>
    /// Only the owner may destroy the network object; the other clients get the destroy through
    /// Photon.
    /// </summary>
    IEnumerator Corpse()
    {
        yield return new WaitForSeconds(30f);
        if (photonView.isMine)
        {
            PhotonNetwork.Destroy(gameObject);
        }
    }
    private void OnDestroy()
    {
        if (!bigfoot)
        {
            gController.countOfAnimals -= 1;
        }
    }
    /// <summary>
    /// Samples random NavMesh points around the animal until one lies more than 200 units from each
    /// player. The radius starts at 200 to 300 and widens by 30 each try, so later tries reach
    /// farther out. Setting getPoint is how the loop ends and how Update knows a point is held.
    /// </summary>
    Vector3 GetHidePoint()
    {
        Vector3 finalPosition = new Vector3();
        float dist = Random.Range(200f, 300f);
        while (!getPoint)
        {
            Vector3 randomDirection = Random.insideUnitSphere * dist;
            randomDirection += transform.position;
            NavMeshHit hit;
            NavMesh.SamplePosition(randomDirection, out hit, dist, 1);

            if (Vector3.Distance(hit.position, gController.myPlayer.transform.position) > 200f)
            {
                if (gController.otherPlayer)
                {
                    if (Vector3.Distance(hit.position, gController.otherPlayer.transform.position) > 200f)
                    {
                        finalPosition = hit.position;
                        getPoint = true;
                    }
                }
                else
                {
                    finalPosition = hit.position;
                    getPoint = true;
                }
            }
            dist += 30f;
        }
        return finalPosition;
    }
    /// <summary>
    /// True while a hide destination is assigned.
    /// </summary>
    bool getPoint = false;
    /// <summary>
    /// An armed trap (value above 0) stuns the animal and deals 5 damage with fromId -1, so the
    /// trap gives no aggro. Every client sets value to 0 and plays the lock animation, so each trap
    /// fires once.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Pickup"))
        {
            if (other.GetComponent<PickupController>().item.type == Item.ItemType.Trap && other.GetComponent<PickupController>().item.value > 0)
            {
                if (photonView.isMine)
                {
                    state = States.Stun;
                    photonView.RPC("GetDamage", PhotonTargets.All, 5f, -1);
                }
                other.GetComponent<PickupController>().item.value = 0;
                other.GetComponentInChildren<Animator>().SetTrigger("Lock");
            }
            // Walking into meat makes the owner ask GameController to remove that pickup on all
            // clients by its pickupId.
            if (other.GetComponent<PickupController>().item.type == Item.ItemType.Meat && photonView.isMine)
            {
                gController.photonView.RPC("DestroyPickup", PhotonTargets.All, other.GetComponent<PickupController>().pickupId);
            }
        }
    }
    /// <summary>
    /// Owner only. Random.Range(0, 3) gives 0, 1 or 2, so a critical hit comes one time in three.
    /// The hit sphere has the same center and radius that OnDrawGizmosSelected draws.
    /// </summary>
    public void OnAttack()
    {
        if (!photonView.isMine)
        {
            return;
        }

        audioSource.PlayOneShot(fxs[Random.Range(0, fxs.Length)]);
        bool critDamage = Random.Range(0, 3) < 1;
        Collider[] cols = Physics.OverlapSphere(transform.position + Vector3.up * attackHight + transform.forward * attackRange, attackRadius);
        bool miss = true;
        foreach (Collider col in cols)
        {
            if (col.CompareTag("Player"))
            {
                col.GetComponent<PlayerController>().photonView.RPC("OnGetDamage", PhotonTargets.All, attackDamage, critDamage, transform.position);
                missCount = 0;
                miss = false;

                // Hitting a knocked player lowers that player's score by 8, so the animal loses
                // interest sooner.
                if (col.GetComponent<PlayerController>().knocked)
                {
                    for (int a = 0; a < agressors.Count; a++)
                    {
                        if (agressors[a].obj == col.gameObject)
                        {
                            agressors[a].agroPoints -= 8f;
                            break;
                        }
                    }
                }
            }
            else if (col.CompareTag("Animal") || col.CompareTag("Bigfoot"))
            {
                if (col.GetComponent<AnimalController>() != this)
                {
                    miss = false;
                    missCount = 0;
                    print("Damage to other Animal");
                }
            }
        }

        if (miss)
        {
            missCount += 1;
        }
        if (missCount > 2 && bigfoot)
        {
            state = States.Hide;
        }
        // Picks attack animation 0 or 1 for the next swing and clears the attack flag set by Chase
        // or Agression.
        anim.SetInteger("attackType", Random.Range(0, 2));
        anim.SetBool("attack", false);
    }
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = new Color(1, 1, 0, 0.75F);
        Gizmos.DrawSphere(transform.position + Vector3.up * attackHight + transform.forward * attackRange, attackRadius);
    }
    /// <summary>
    /// Reversed comparison sorts by descending score: scores 3, 9, 5 sort to 9, 5, 3.
    /// </summary>
    public int AggroCompare(Agressor a, Agressor b)
    {
        return b.agroPoints.CompareTo(a.agroPoints);
    }
    /// <summary>
    /// Every echoDelay seconds the owner, while patrolling, adds 5 aggro to the nearest non-knocked
    /// player inside echoRadius. A patrolling predator then looks for meat; the coroutine
    /// reschedules itself whatever the outcome.
    /// </summary>
    IEnumerator EchoSearch()
    {
        yield return new WaitForSeconds(echoDelay);
        if (photonView.isMine && state == States.Patrol)
        {
            Collider[] cols = Physics.OverlapSphere(transform.position, echoRadius);
            List<GameObject> targets = new List<GameObject>();
            foreach (Collider col in cols)
            {
                if (col.CompareTag("Player") && !col.GetComponent<PlayerController>().knocked)
                {
                    targets.Add(col.gameObject);
                }
            }
            GameObject finalTarget = null;
            for (int a = 0; a < targets.Count; a++)
            {
                if (finalTarget == null)
                {
                    finalTarget = targets[a];
                }
                else if (Vector3.Distance(targets[a].transform.position, transform.position) < Vector3.Distance(finalTarget.transform.position, transform.position))
                {
                    finalTarget = targets[a];
                }
            }
            if (finalTarget != null)
            {
                AddAgressor(5f, finalTarget);
                anim.SetBool("walk", false);
                if (predator)
                {
                    state = States.Chase;
                }
                else
                {
                    state = States.Run;
                }
            }
            if (predator && state == States.Patrol)
            {
                SearchMeat();
            }
        }
        StartCoroutine(EchoSearch());
    }
    /// <summary>
    /// Only bigfoot acts here: it looks for meat within six times echoRadius and treats the nearest
    /// one as a 3-point target. Pickups that still carry an AnimalController are skipped; these
    /// include bodies made by GetDamage.
    /// </summary>
    void SearchMeat()
    {
        if (!bigfoot)
        {
            return;
        }
        Collider[] cols = Physics.OverlapSphere(transform.position, echoRadius*6);
        List<GameObject> targets = new List<GameObject>();
        foreach (Collider col in cols)
        {
            if (col.CompareTag("Pickup") && col.GetComponent<PickupController>().item.type == Item.ItemType.Meat && !col.GetComponent<AnimalController>())
            {
                targets.Add(col.gameObject);
            }
        }
        GameObject finalTarget = null;
        for (int a = 0; a < targets.Count; a++)
        {
            if (finalTarget == null)
            {
                finalTarget = targets[a];
            }
            else if (Vector3.Distance(targets[a].transform.position, transform.position) < Vector3.Distance(finalTarget.transform.position, transform.position))
            {
                finalTarget = targets[a];
            }
        }
        if (finalTarget != null)
        {
            AddAgressor(3f, finalTarget);
            anim.SetBool("walk", false);
            if (predator)
            {
                state = States.Chase;
            }
        }
    }

    /// <summary>
    /// An object already in the list just gains _ap points. With an empty list a random sound plays
    /// (if any clips exist) and the object is added with _ap. In both add cases a predator switches
    /// to Chase and prey to Run, unless an Agression charge is under way.
    /// </summary>
    public void AddAgressor(float _ap, GameObject _go)
    {
        if (agressors.Count > 0)
        {
            for (int a = 0; a < agressors.Count; a++)
            {
                if (agressors[a].obj == _go)
                {
                    agressors[a].agroPoints += _ap;
                    break;
                }
                else if (a == agressors.Count - 1)
                {
                    agressors.Add(new Agressor(5f, _go));
                    if (state != States.Agression)
                    {
                        if (predator)
                        {
                            state = States.Chase;
                        }
                        else
                        {
                            state = States.Run;
                        }
                    }
                    break;
                }
            }
        }
        else
        {
            if (fxs.Length > 0)
            {
                audioSource.PlayOneShot(fxs[Random.Range(0, fxs.Length)]);
            }
            agressors.Add(new Agressor(_ap, _go));
            if (state != States.Agression)
            {
                if (predator)
                {
                    state = States.Chase;
                }
                else
                {
                    state = States.Run;
                }
            }
        }
    }
}
