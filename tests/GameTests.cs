/*
 * Plays the example's scene and checks the match rules: eggs laid in the nest, heat that drains
 * and ends the match at zero, eggs that break once, waves and levels spawning in order, and mobs
 * that walk, attack, take damage and die. Each test builds a fresh scene and sets ended from
 * MatchEnded. Run lets time pass, stopping early once its condition holds, and Live lists the live
 * objects of a type.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Program;

/// <summary>Runs the example's scene: the nest at the origin, spawn points Left (-7, 0, 3) and Right (7, 0, -3).</summary>
public class GameTests : HostTest
{
    /// <summary>
    /// One step of the example's loop, so Run(2 * Frame) lets two frames pass.
    /// </summary>
    const float Frame = Program.DeltaTime;
    readonly Scene scene;
    bool ended;

    public GameTests()
    {
        scene = Program.BuildScene();
        scene.game.MatchEnded += () => ended = true;
    }

    static IEnumerable<string> Sounds()
    {
        return Live<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name);
    }

    /// <summary>The first wave spawns one unit at Right at once; the second waits long enough to keep the match on.</summary>
    BaseMob SpawnOnly(BaseMob unit)
    {
        // Removing the first spawn point leaves only Right, and zero delay without randomizing
        // spawns the unit at once; the quarter second lets it appear.
        var wave = scene.spawner.Waves[0];
        (wave.Delay, wave.Randomize) = (0, false);
        wave.SpawnPoints.RemoveAt(0);
        wave.SpawnInfos.Clear();
        wave.SpawnInfos.Add(new UnitSpawner.SpawnInfo { Unit = unit.gameObject, BaseCount = 1 });
        scene.spawner.Waves[1].Delay = 1000;
        Run(0.25f);
        return Assert.Single(Live<BaseMob>());
    }

    [Fact]
    public void AMatchStartsByItselfAndEndsWhenTheHeatRunsOut()
    {
        scene.spawner.Waves[0].Delay = 1000;
        Run(2 * Frame);
        var eggs = Live<Egg>();
        Assert.Equal(5, eggs.Length);
        Assert.All(eggs, e => Assert.True(e.transform.parent == scene.nest.transform && Mathf.Abs(e.transform.localPosition.x) <= 1 && Mathf.Abs(e.transform.localPosition.z) <= 1));
        Assert.Equal(5, scene.page.eggContainer.childCount);
        Assert.Equal(60, scene.nest.CurrentTemperature);

        Run(1);
        // Heat drains 2.5 per second: 60 falls to 57.5 in one second, and both the page's bar and
        // the ground fire scale to 57.5 / 100 = 0.575.
        Assert.Equal(57.5f, scene.nest.CurrentTemperature, 3);
        Assert.Equal(0.575f, scene.page.temperatureFill.localScale.x, 3);
        Assert.Equal(0.575f, scene.nest.GetComponentInChildren<GroundController>().fire.localScale.x, 3);

        scene.nest.AddHeat(100);
        Run(Frame);
        Assert.Equal(100, scene.nest.CurrentTemperature);

        scene.nest.decreaseAmountPerSecond = 10000;
        Run(2 * Frame);
        Assert.True(ended);
        Assert.Empty(Live<Egg>());
        Assert.Equal(0, scene.nest.CurrentTemperature);
    }

    [Fact]
    public void AnEggBreaksOnceAndTheLastEggEndsTheMatch()
    {
        scene.spawner.Waves[0].Delay = 1000;
        Run(2 * Frame);
        var egg = Live<Egg>()[0];
        // Breaking reports true only the first time for an egg, and the page drops its icon a
        // frame later.
        Assert.True(scene.nest.OnEggBroken(egg));
        Assert.False(scene.nest.OnEggBroken(egg));
        Run(Frame);
        Assert.Equal(4, scene.page.eggContainer.childCount);
        Assert.False(ended);

        while (scene.nest.DestroyClosestEgg(Vector3.zero))
        {
        }
        Assert.True(ended);
    }

    [Fact]
    public void WavesSpawnAfterTheirDelayAndTheNextLevelFollowsTheLast()
    {
        // Zero speed keeps units where they spawn, so their spawn positions can be checked.
        scene.melee.stats.speed = scene.ranged.stats.speed = new Vector2(0, 0);
        scene.spawner.Waves[1].Delay = 1;
        var level2 = new GameObject("Level 2");
        level2.SetActive(false);
        var next = level2.AddComponent<UnitSpawner>();
        next.Waves.Add(new UnitSpawner.Wave { SpawnPoints = { scene.spawner.Waves[0].SpawnPoints[1] } });
        next.Waves[0].SpawnInfos.Add(new UnitSpawner.SpawnInfo { Unit = scene.melee.gameObject, BaseCount = 1 });
        scene.game.levels = new[] { scene.spawner, next };
        var spawned = new List<GameObject>();
        UnitSpawner.UnitSpawned += spawned.Add;

        Run(1);
        Assert.Empty(spawned);
        Run(20, () => spawned.Count == 6);
        Assert.Equal(new[] { "Walker", "Walker", "Walker", "Spitter", "Walker", "Walker" }, spawned.Select(u => u.name.Replace("(Clone)", "")));
        // Units at Right stand exactly on its point, while those at Left land in the square from
        // (-7, 3) to (-6, 4).
        Assert.All(spawned, u => Assert.True(
            u.transform.position.ToString() == "(7.00, 0.00, -3.00)" ||
            u.transform.position.x >= -7 && u.transform.position.x <= -6 && u.transform.position.z >= 3 && u.transform.position.z <= 4));
        // After its waves, the first level is turned off and level 2 on, with all five eggs still
        // there.
        Assert.False(scene.spawner.gameObject.activeSelf);
        Assert.True(level2.activeSelf);
        Assert.Equal(5, Live<Egg>().Length);
        Assert.False(ended);

        Run(5, () => ended);
        Assert.Equal(7, spawned.Count);
        // UnitSpawned is static, so the handler is removed to keep it out of other tests.
        UnitSpawner.UnitSpawned -= spawned.Add;
        Assert.True(ended);
    }

    [Fact]
    public void AMeleeMobWalksToTheNestBreaksAnEggAndDies()
    {
        var mob = SpawnOnly(scene.melee);
        var start = mob.transform.position;
        Run(1);
        // The mob covers 1.5 units in one second, a squared distance of 2.25.
        Assert.Equal(2.25f, (mob.transform.position - start).sqrMagnitude, 3);
        Assert.Equal(0, mob.transform.position.y);
        Assert.Equal(1, mob.animator.transform.localScale.x);

        var heard = new HashSet<string>();
        // Sounds are gathered each step until the mob reaches its death animation.
        Run(10, () => { heard.UnionWith(Sounds()); return mob.animator.GetCurrentAnimatorStateInfo(0).IsName("death"); });
        mob.TakeDamage(10);
        Assert.Single(Sounds(), s => s.StartsWith("Death_"));
        Run(10, () => { heard.UnionWith(Sounds()); return mob == null; });
        Assert.True(mob == null);
        Assert.Equal(4, Live<Egg>().Length);
        Assert.Contains("Bite", heard);
        Assert.Contains(heard, s => s.StartsWith("Explosion_"));
        Assert.Contains(heard, s => s.StartsWith("Death_"));
        // The attack leaves an effect under the nest, and the death effect stays at the scene
        // root.
        Assert.Contains(Live<ParticleSystem>(), fx => fx.transform.parent == scene.nest.transform);
        Assert.Contains(Live<ParticleSystem>(), fx => fx.name == "DeathFx" && fx.transform.parent == null);
    }

    [Fact]
    public void ASpawnedMobLosesHealthFromItsStatsAndDiesOnce()
    {
        var mob = SpawnOnly(scene.melee);
        mob.TakeDamage(1);
        // One point of damage leaves 2/3 of the bar, so the mob starts with 3 health.
        Assert.Equal(2f / 3, mob.GetComponentInChildren<UIHpBar>().fill.localScale.x, 3);
        Assert.DoesNotContain(Sounds(), s => s.StartsWith("Death_"));

        mob.TakeDamage(2);
        mob.TakeDamage(5);
        // Damage past zero does not kill it again: one death sound plays, and the body is gone
        // within half a second.
        Assert.Single(Sounds(), s => s.StartsWith("Death_"));
        Assert.True(mob.animator.GetCurrentAnimatorStateInfo(0).IsName("death"));
        Run(0.5f);
        Assert.True(mob == null);
    }

    [Fact]
    public void ARangedMobFiresFromRangeAndWalksAgainWhenTheNestMoves()
    {
        var mob = (RangedMob)SpawnOnly(scene.ranged);
        var shots = new Dictionary<BaseMob, float>();
        bool Shots(int count)
        {
            // Any new mob other than the ranged one counts as its projectile; it must start at the
            // projectile point, and no earlier than 0.353 into the attack animation.
            foreach (var shot in Live<BaseMob>().Where(m => m != mob && !shots.ContainsKey(m)))
            {
                shots[shot] = Time.time;
                Assert.Equal(mob.projectileStartPoint.position.ToString(), shot.transform.position.ToString());
                Assert.True(mob.animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.353f);
            }
            return shots.Count == count;
        }

        Run(10, () => Shots(1));
        // The mob stops once its squared distance to the nest at the origin is within
        // sqrMinDistance, and it stays there between shots 1.3 to 1.5 s apart.
        Assert.True(mob.transform.position.sqrMagnitude <= mob.sqrMinDistance);
        var stoppedAt = mob.transform.position;
        Run(3, () => Shots(2));
        Assert.InRange(shots.Values.Last() - shots.Values.First(), 1.3f, 1.5f);
        Assert.Equal(stoppedAt, mob.transform.position);
        Run(3, () => shots.Keys.First() == null);
        Assert.Equal(4, Live<Egg>().Length);

        // Moving the nest out of range sets the mob walking toward it again.
        scene.nest.transform.position = new Vector3(-20, 0, 0);
        Run(0.5f);
        Assert.True(mob.transform.position.x < stoppedAt.x);
        Assert.True(mob.animator.GetBool("walk"));
    }

    [Fact]
    public void MobsWithoutAnAnimatorStillWalkToTheNest()
    {
        scene.melee.animator = scene.ranged.animator = null;
        var wave = scene.spawner.Waves[0];
        (wave.Delay, wave.Randomize) = (0, false);
        wave.SpawnPoints.RemoveAt(0);
        wave.SpawnInfos[0].BaseCount = 1;
        scene.spawner.Waves[1].Delay = 1000;
        Run(1);
        Assert.Equal(2, Live<BaseMob>().Length);
        // Starting from x = 7, every mob has moved toward the nest within a second even without an
        // animator.
        Assert.All(Live<BaseMob>(), m => Assert.True(m.transform.position.x < 6.5f));
    }
}
