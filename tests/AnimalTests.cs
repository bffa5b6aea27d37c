using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;
using States = AnimalController.States;

public class AnimalTests : SceneTest
{
    AnimalController wolf => scene.wolf;
    AnimalController deer => scene.deer;
    AnimalController bigfoot => scene.bigfoot;
    /// <summary>
    /// The NavMeshAgent's destination shows where an animal has decided to go.
    /// </summary>
    Vector3 Destination(AnimalController animal) => animal.GetComponent<NavMeshAgent>().destination;
    bool Anim(AnimalController animal, string name) => animal.GetComponent<Animator>().GetBool(name);

    [Fact]
    public void PatrolWalksAroundThePlayerAndDropsAnimalsFarFromEveryPlayer()
    {
        Off(deer, bigfoot);
        wolf.echoRadius = 5;
        Run(Frame);
        Assert.Equal(1, scene.gController.countOfAnimals);
        // On the first frame the wolf's destination is still its own position; a patrol point is
        // only expected after the 2.5 seconds that follow.
        Assert.Equal(wolf.transform.position, Destination(wolf));
        Run(2.5f);
        Assert.Equal(States.Patrol, wolf.state);
        Assert.InRange(Vector3.Distance(Destination(wolf), scene.player.transform.position), 0f, 47f);
        Assert.True(Anim(wolf, "walk"));

        // The wolf should survive while a second player stands 100 units away, even with the main
        // player moved to x 500.
        GameObject other = OtherPlayer(wolf.transform.position + new Vector3(100, 0, 0));
        scene.player.transform.position = new Vector3(500, 0, 0);
        Run(1);
        Assert.True(wolf);
        other.transform.position = new Vector3(-500, 0, 0);
        Run(Frame * 2);
        // Assert.False relies on the stub's null comparison, which only turns true once the end of
        // a Step has processed the Destroy queue.
        Assert.False(wolf);
        Assert.Equal(0, scene.gController.countOfAnimals);
    }

    [Fact]
    public void EchoSearchMakesTheStandingPlayerAThreat()
    {
        // With the trap inactive, the player standing in range is the only thing the wolf and the
        // deer react to.
        Off(scene.trap);
        Run(1.1f);
        Assert.Equal(States.Chase, wolf.state);
        Assert.Equal(States.Run, deer.state);
        Assert.Same(scene.player.gameObject, wolf.agressors.Single().obj);
        Assert.InRange(wolf.agressors[0].agroPoints, 4.8f, 5f);
    }

    [Fact]
    public void KnockedPlayerIsNotNoticed()
    {
        scene.player.knocked = true;
        Run(1.1f);
        Assert.Equal(States.Patrol, wolf.state);
        Assert.Empty(deer.agressors);
    }

    [Fact]
    public void PredatorChasesAttacksAndGivesUp()
    {
        Off(deer, bigfoot, scene.meat);
        wolf.transform.position = new Vector3(6, 0, 0);
        RunUntil(() => Anim(wolf, "attack"));
        Assert.Equal(States.Chase, wolf.state);
        wolf.OnAttack();
        // A hit is expected to take either 15 or 30 health, so both values are accepted.
        Assert.Contains(100 - scene.player.health, new[] { 15f, 30f });
        Assert.False(Anim(wolf, "attack"));

        scene.player.health = 1;
        float aggro = wolf.agressors[0].agroPoints;
        wolf.OnAttack();
        Assert.True(scene.player.knocked);
        // The hit that knocks the player is expected to cut that aggressor's points by 8, and the
        // next frame drops the aggressor and sends the wolf back to patrol.
        Assert.Equal(aggro - 8, wolf.agressors[0].agroPoints, 3);
        Run(Frame);
        Assert.Equal(States.Patrol, wolf.state);
        Assert.Empty(wolf.agressors);
    }

    [Fact]
    public void ChaseRunsToTheHighestAggroAndDropsSpentOrDestroyedThreats()
    {
        Off(deer, bigfoot);
        Run(Frame);
        GameObject gone = new GameObject("gone"), spent = new GameObject("spent"), bait = new GameObject("bait");
        bait.transform.position = new Vector3(0, 0, 40);
        wolf.AddAgressor(0.01f, spent);
        wolf.AddAgressor(2f, scene.player.gameObject);
        wolf.AddAgressor(0, bait);
        wolf.AddAgressor(0, gone);
        wolf.AddAgressor(4f, bait);
        // Five AddAgressor calls give four entries, so a repeat call for bait adds to its existing
        // entry: bait starts at 5 and reaches 9 after adding 4. The expected list keeps insertion
        // order: spent, player, bait, gone.
        Assert.Equal(new[] { 0.01f, 5f, 9f, 5f }, wolf.agressors.Select(a => a.agroPoints));
        Object.Destroy(gone);
        Run(Frame * 2);
        // After two frames the destroyed object and the nearly spent one are gone, and the rest
        // are expected highest first.
        Assert.Equal(new[] { bait, scene.player.gameObject }, wolf.agressors.Select(a => a.obj));
        // The player's 5 points fall to 4.9 over the two 0.05-second frames.
        Assert.Equal(4.9f, wolf.agressors[1].agroPoints, 3);
        // The wolf is expected to head for bait, the entry with the most aggro.
        Assert.Equal(new Vector3(0, 0, 40), Destination(wolf));
    }

    [Fact]
    public void PreyFleesAlongTheThreatsFacing()
    {
        Off(wolf, bigfoot, scene.trap);
        Vector3 start = deer.transform.position;
        RunUntil(() => deer.state == States.Run);
        Run(Frame);
        Vector3 way = Destination(deer) - start;
        // The flight point is expected 55 to 100 units along +z, with a sideways drift of at most
        // 30 percent of that distance.
        Assert.InRange(way.z, 55f, 100f);
        Assert.InRange(System.Math.Abs(way.x), 0f, way.z * 0.3f);
    }

    [Fact]
    public void DamageBuildsAggroAndDeathTurnsTheAnimalIntoMeat()
    {
        Off(deer, bigfoot);
        wolf.echoRadius = 5;
        Run(Frame);
        PhotonView view = wolf.photonView;
        // Only the call whose second argument is 1 is expected to add an aggressor; the calls with
        // -1 and 9 add none.
        view.RPC("GetDamage", PhotonTargets.All, 5f, -1);
        view.RPC("GetDamage", PhotonTargets.All, 1f, 9);
        Assert.Empty(wolf.agressors);
        view.RPC("GetDamage", PhotonTargets.All, 2f, 1);
        Assert.Equal(13f, wolf.agressors.Single().agroPoints);
        Assert.Equal(States.Chase, wolf.state);

        view.RPC("GetDamage", PhotonTargets.All, 40f, 1);
        view.RPC("GetDamage", PhotonTargets.All, 5f, 1);
        // Damage of 5, 1, 2, 40 and 5 totals 53, so ending at -8 means the wolf started with 45
        // health.
        Assert.Equal(-8f, wolf.currHp);
        Assert.False(wolf.GetComponent<NavMeshAgent>().enabled);
        Assert.True(Anim(wolf, "dead"));
        Assert.False(wolf.mainCollider.enabled);
        Assert.True(wolf.deadCollider.enabled);
        Assert.Equal("Pickup", wolf.tag);
        PickupController corpse = wolf.GetComponent<PickupController>();
        Assert.Equal(-101, corpse.pickupId);
        Assert.Same(wolf.meat, corpse.item);
        // The corpse should still exist after 29.5 seconds and be gone one second later.
        Run(29.5f);
        Assert.True(wolf);
        Run(1);
        Assert.False(wolf);
        Assert.Equal(0, scene.gController.countOfAnimals);
    }

    [Fact]
    public void ArmedTrapStunsOnceAndADisarmedOneDoesNothing()
    {
        Off(wolf, bigfoot);
        deer.currHp = 20;
        RunUntil(() => deer.state == States.Stun);
        // The trap is expected to deal 5 damage, 20 down to 15, and to set its item value to 0.
        Assert.Equal(15f, deer.currHp);
        Assert.Equal(0, scene.trap.item.value);
        Assert.True(scene.trap.GetComponentInChildren<Animator>().GetBool("Lock"));
        // The stun should last about 5 seconds; the range allows for stepping in 0.05-second
        // frames.
        Assert.InRange(RunUntil(() => deer.state != States.Stun), 4.9f, 5.1f);
        Assert.Equal(States.Patrol, deer.state);

        // The deer is moved away for one frame first, because the stub sends OnTriggerEnter only
        // when a pair of colliders begins to overlap. Stepping back onto the trap is then a new
        // entry, and that entry should do nothing now that the trap is disarmed.
        deer.transform.position = new Vector3(-40, 0, 0);
        Run(Frame);
        deer.transform.position = scene.trap.transform.position;
        Run(Frame);
        Assert.Equal(15f, deer.currHp);
        Assert.NotEqual(States.Stun, deer.state);
    }

    [Fact]
    public void NightCreatureGoesForTheNearestMeatAndEatsIt()
    {
        Off(wolf, deer);
        // Sky time 0.7 is used as night for the creature.
        scene.sky.time = 0.7f;
        PickupController near = GameScene.Pickup("Near meat", new Vector3(0, 0, -230), 3, Item.ItemType.Meat, 0);
        RunUntil(() => bigfoot.state == States.Chase);
        Assert.Same(near.gameObject, bigfoot.agressors.Single().obj);
        // The nearer meat was made with value 3, and the creature's aggro toward it is expected
        // just under that.
        Assert.InRange(bigfoot.agressors[0].agroPoints, 2.8f, 3f);
        RunUntil(() => !near);
        // Only the near meat should be eaten; the scene's own meat remains.
        Assert.True(scene.meat);
    }

    [Fact]
    public void NightCreatureSleepsByDayAndWakesFarFromThePlayersAtNight()
    {
        Off(wolf, deer);
        SkinnedMeshRenderer[] body = bigfoot.GetComponentsInChildren<SkinnedMeshRenderer>();
        Run(Frame);
        Assert.Equal(States.Sleep, bigfoot.state);
        Assert.All(body, part => Assert.False(part.enabled));
        Assert.False(bigfoot.mainCollider.enabled);
        Assert.Equal("Untagged", bigfoot.tag);

        scene.sky.time = 0.6f;
        Run(Frame * 2);
        // On waking at 0.6, the creature's first destination is expected more than 200 units from
        // the player.
        Assert.True(Vector3.Distance(Destination(bigfoot), scene.player.transform.position) > 200);
        RunUntil(() => bigfoot.state == States.Patrol);
        Assert.All(body, part => Assert.True(part.enabled));
        Assert.True(bigfoot.mainCollider.enabled);
        Assert.Equal("Bigfoot", bigfoot.tag);
        Assert.True(scene.gController.GetComponent<AudioSource>().isPlaying);
        Assert.Same(scene.player.fxs[2], scene.player.GetComponent<AudioSource>().played.Single());
    }

    [Fact]
    public void NightCreatureHidesFromHeavyAggroOrThreeMissedSwings()
    {
        Off(wolf, deer);
        scene.sky.time = 0.7f;
        Run(Frame);
        // A single aggressor with 56 points is expected to make the creature hide within one
        // frame.
        bigfoot.AddAgressor(56f, scene.meat.gameObject);
        Run(Frame);
        Assert.Equal(States.Hide, bigfoot.state);
        RunUntil(() => bigfoot.state == States.Patrol);
        Assert.True(Vector3.Distance(bigfoot.transform.position, scene.player.transform.position) > 200);

        // Two attacks leave it patrolling, and the third makes it hide.
        bigfoot.OnAttack();
        bigfoot.OnAttack();
        Assert.Equal(States.Patrol, bigfoot.state);
        bigfoot.OnAttack();
        Assert.Equal(States.Hide, bigfoot.state);
    }

    [Fact]
    public void NightCreatureFlipsOneCoinNearNightfall()
    {
        bool[] outcomes = Enumerable.Range(0, 6).Select(seed =>
        {
            // Engine.Reset clears the static object list, so the scene the base class built no
            // longer takes part; Run keeps stepping only this seed's scene.
            Engine.Reset();
            Random.InitState(seed);
            GameScene night = new GameScene();
            night.sky.time = 0.1f;
            Engine.Step(Frame);
            // The choice is read after one frame at time 0.1 and must still be the same 2 seconds
            // later.
            bool hunts = night.bigfoot.state == States.Agression;
            Run(2);
            Assert.Equal(hunts, night.bigfoot.state == States.Agression);
            return hunts;
        }).Distinct().ToArray();
        // Across the six seeds, both outcomes are expected to appear.
        Assert.Equal(2, outcomes.Length);
    }

    [Fact]
    public void NightCreaturesDeathShowsTheWinLayer()
    {
        Run(Frame);
        bigfoot.photonView.RPC("GetDamage", PhotonTargets.All, 60f, -1);
        // A bar at 0.4 after 60 damage fits 100 points of health, and the further 40 then kills
        // the creature.
        Assert.Equal(0.4f, scene.canvas.bigfootBar.fillAmount, 3);
        Assert.True(scene.canvas.bigfootHpBar.activeSelf);
        Button button = scene.canvas.winLayer.GetComponent<Button>();
        bigfoot.photonView.RPC("GetDamage", PhotonTargets.All, 40f, -1);
        Assert.True(scene.canvas.winLayer.gameObject.activeSelf);
        // The win layer is expected to be fully opaque by 2.6 seconds, while its button turns on
        // only after another 2 seconds.
        Run(2.6f);
        Assert.Equal(1f, scene.canvas.winLayer.alpha);
        Assert.False(button.enabled);
        Run(2);
        Assert.True(button.enabled);
    }
}
