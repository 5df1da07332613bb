// The start: does the host's part and no more. It builds in code the scene that a Unity scene would
// hold (art and sounds are blank placeholders; prefabs and assets are kept under an inactive object,
// as the engine keeps them), then runs frames and prints a line for each simulated second.
using System;
using System.Globalization;
using System.Linq;
using Managers.Audio;
using UnityEngine;

/// <summary>
/// Holds what BuildScene made for the caller; melee and ranged are the mob prefabs under the
/// inactive Prefabs object, not live mobs.
/// </summary>
public class Scene
{
    public GameManager game;
    public Nest nest;
    public UIIngamePage page;
    public UnitSpawner spawner;
    public BaseMob melee;
    public RangedMob ranged;
}

public static class Program
{
    /// <summary>
    /// One frame is 1/32 of a simulated second, so the default 60 seconds run 1920 frames and every
    /// 32nd frame completes a whole second.
    /// </summary>
    public const float DeltaTime = 1f / 32;
    static Sprite placeholder;
    static GameObject prefabs;

    public static int Main(string[] args)
    {
        // The optional first argument is the number of simulated seconds, read with the invariant
        // culture so "2.5" parses the same in every locale; text that is not a number throws here.
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 60;
        // A fixed seed makes every run of the same length draw the same random numbers.
        UnityEngine.Random.InitState(7);
        var scene = BuildScene();
        bool ended = false;
        // GameManager raises MatchEnded from EndMatch, which NextLevel calls once no level is
        // left; the loop stops after that frame.
        scene.game.MatchEnded += () => ended = true;

        // Either limit ends the run: with seconds 2.5 the last frame is 80, since 81/32 is past
        // 2.5.
        for (int frame = 1; !ended && frame * DeltaTime <= seconds; frame++)
        {
            Host.Frame(DeltaTime);
            // The ended test also prints the frame in which the match ended, even when that frame
            // does not complete a second.
            if (frame % 32 == 0 || ended)
                Console.WriteLine(FormattableString.Invariant(
                    $"[{Time.time,5:F1}s] heat {scene.nest.CurrentTemperature,5:F1}  eggs {Live<Egg>().Length}  mobs {Live<BaseMob>().Length}  sounds {Resources.FindObjectsOfTypeAll<AudioSource>().Count(s => s.isPlaying)}"));
        }
        Console.WriteLine(ended ? "Match ended." : "Time is up.");
        return 0;
    }

    /// <summary>The components of that type in the running scene, prefabs left out.</summary>
    public static T[] Live<T>() where T : Component
    {
        // FindObjectsOfTypeAll also returns the components under the inactive Prefabs object; the
        // activeInHierarchy test drops them, so the egg and mob prefabs are not counted.
        return Resources.FindObjectsOfTypeAll<T>().Where(c => c.gameObject.activeInHierarchy).ToArray();
    }

    public static Scene BuildScene()
    {
        var scene = new Scene();
        scene.game = new GameObject("GameManager").AddComponent<GameManager>();
        new GameObject("Main Camera", typeof(Camera)).transform.position = new Vector3(0, 10, -10);
        prefabs = new GameObject("Prefabs");
        // Host sends Start and Update only to behaviours whose hierarchy is active, so the prefabs
        // parented below stay idle.
        prefabs.SetActive(false);
        // A 64 by 64 rect at 64 pixels per unit gives a sprite one unit wide and one unit tall.
        placeholder = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f), 64);
        BuildAudioLibrary();

        scene.nest = New<Nest>("Nest", null);
        scene.nest.eggPrefab = New<Egg>("Egg", prefabs.transform);
        scene.nest.eggPrefab.gameObject.AddComponent<SpriteRenderer>().sprite = placeholder;
        scene.nest.eggDestroyedFx = Fx("EggFx", prefabs.transform);
        scene.nest.randomRangePosition = new Vector2(1, 1);
        scene.nest.randomRotation = 30;
        var ground = New<GroundController>("Ground", scene.nest.transform);
        ground.fire = new GameObject("Fire").transform;
        ground.fire.SetParent(ground.transform);

        scene.page = New<UIIngamePage>("IngamePage", null);
        // InitializeEggs clones this icon once per egg into eggContainer, and RemoveEgg destroys
        // the last clone.
        scene.page.eggIconPrefab = New<SpriteRenderer>("EggIcon", prefabs.transform).gameObject;
        scene.page.eggContainer = new GameObject("Eggs").transform;
        scene.page.eggContainer.SetParent(scene.page.transform);
        scene.page.temperatureFill = new GameObject("TemperatureFill").transform;
        scene.page.temperatureFill.SetParent(scene.page.transform);

        scene.melee = Mob<BaseMob>("Walker", Stats(1.5f, 3, "Bite"));
        scene.melee.sqrMinDistance = 1;
        scene.ranged = Mob<RangedMob>("Spitter", Stats(1, 4, "Spit"));
        scene.ranged.sqrMinDistance = 16;
        scene.ranged.projectileStartPoint = new GameObject("Muzzle").transform;
        scene.ranged.projectileStartPoint.SetParent(scene.ranged.transform);
        // Speed 4, health 1 and no attack sounds: the params array is empty, not null.
        scene.ranged.projectileStats = Stats(4, 1);
        // Made by New rather than Mob, so the projectile has no animator, hp bar or death fx, and
        // it shares the projectileStats asset.
        scene.ranged.projectile = New<BaseMob>("Spit", prefabs.transform);
        scene.ranged.projectile.stats = scene.ranged.projectileStats;
        scene.ranged.projectile.sqrMinDistance = 0.25f;
        scene.ranged.projectile.useLookAt = true;

        // This spawner stays active as level one; with one entry in levels, the first NextLevel
        // ends the match.
        scene.spawner = New<UnitSpawner>("Level 1", null);
        var left = New<SpawnPoint>("Left", null);
        left.transform.position = new Vector3(-7, 0, 3);
        // Right keeps a zero RandomRadius, so its units always appear at (7, 0, -3), while Left
        // spreads by up to one unit on x and z.
        left.RandomRadius = new Vector3(1, 0, 1);
        var right = New<SpawnPoint>("Right", null);
        right.transform.position = new Vector3(7, 0, -3);
        // Wave one, Delay 1, holds three walkers and the spitter added below; wave two, Delay 10,
        // holds two walkers.
        scene.spawner.Waves.Add(Wave(1, scene.melee, 3, left, right));
        scene.spawner.Waves[0].SpawnInfos.Add(new UnitSpawner.SpawnInfo { Unit = scene.ranged.gameObject, BaseCount = 1 });
        scene.spawner.Waves.Add(Wave(10, scene.melee, 2, left, right));

        scene.game.Nest = scene.nest.transform;
        scene.game.ingamePage = scene.page;
        scene.game.levels = new[] { scene.spawner };
        return scene;
    }

    static void BuildAudioLibrary()
    {
        var library = ScriptableObject.CreateInstance<AudioLibrary>();
        // Death_1 to Death_8, then Explosion_1, Explosion_2, Bite and Spit: twelve items,
        // including the two attack sounds used by the mob stats.
        var keys = Enumerable.Range(1, 8).Select(i => "Death_" + i).Concat(new[] { "Explosion_1", "Explosion_2", "Bite", "Spit" });
        library.library = keys.Select(key =>
        {
            var item = ScriptableObject.CreateInstance<AudioLibraryItem>();
            item.name = key;
            // Serialized sets the field by reflection on a boxed copy and returns that copy, so
            // this works whether the popup is a struct or a class.
            var channel = Host.Serialized(new AudioChannelPopup(), "index", 1);
            // 22050 samples at 44100 Hz make a clip half a second long.
            item.audioItem = new AudioItem(AudioClip.Create(key, 22050, 1, 44100, false), channel, 1, 1);
            return item;
        }).ToArray();
    }

    static T New<T>(string name, Transform parent) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        return go.AddComponent<T>();
    }

    static ParticleSystem Fx(string name, Transform parent)
    {
        var fx = New<ParticleSystem>(name, parent);
        fx.main.duration = 1;
        return fx;
    }

    static MobStats Stats(float speed, float health, params string[] attackSounds)
    {
        var stats = ScriptableObject.CreateInstance<MobStats>();
        stats.speed = new Vector2(speed, speed);
        stats.health = health;
        stats.attackSounds = attackSounds;
        stats.normalizedTimeForSoundInAnim = 0.5f;
        return stats;
    }

    /// <summary>A mob prefab: its body's animator and sprite, an hp bar with a fill, a death fx.</summary>
    static T Mob<T>(string name, MobStats stats) where T : BaseMob
    {
        var mob = New<T>(name, prefabs.transform);
        mob.stats = stats;
        mob.animator = New<Animator>("Body", mob.transform);
        mob.animator.gameObject.AddComponent<SpriteRenderer>().sprite = placeholder;
        var hpBar = New<UIHpBar>("HpBar", mob.transform);
        hpBar.fill = new GameObject("Fill").transform;
        hpBar.fill.SetParent(hpBar.transform);
        mob.deathFx = Fx("DeathFx", mob.transform);
        return mob;
    }

    static UnitSpawner.Wave Wave(float delay, BaseMob unit, int count, params SpawnPoint[] points)
    {
        var wave = new UnitSpawner.Wave { Delay = delay, Randomize = true, MinSpawnTime = 0.5f, MaxSpawnTime = 1.5f };
        wave.SpawnPoints.AddRange(points);
        wave.SpawnInfos.Add(new UnitSpawner.SpawnInfo { Unit = unit.gameObject, BaseCount = count });
        return wave;
    }
}
