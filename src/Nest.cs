/*
 * Runs a match's eggs and nest temperature in response to the GameManager's setup, start and end
 * events. Setup spawns the eggs, tells the UI the count and resets the temperature; start lets
 * Update cool the nest each frame. Mobs call DestroyClosestEgg, which goes through OnEggBroken to
 * update the UI, play effects and end the match when no eggs are left. The match also ends when
 * the temperature reaches zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Nest : MonoBehaviour
{
    public Egg eggPrefab;
    public ParticleSystem eggDestroyedFx;
    public int initialEggCount = 5;

    public Vector2 randomRangePosition;
    public float randomRotation;

    public float CurrentTemperature { get; private set; }
    [Space]
    public float internalBaseTemperature = 60;
    public float maxBaseTemperature = 100;
    public float decreaseAmountPerSecond = 2.5f;

    /// <summary>
    /// Set only between match start and match end, so cooling does not begin during setup.
    /// </summary>
    bool shouldUpdate;

    List<Egg> instantiatedEggs;

    void Start()
    {
        GameManager.Instance.MatchSetup += OnMatchSetup;
        GameManager.Instance.MatchStarted += OnMatchStarted;
        GameManager.Instance.MatchEnded += OnMatchEnd;
    }

    private void OnMatchSetup()
    {
        SpawnEggs();
        GameManager.Instance.ingamePage.InitializeEggs(initialEggCount);
        CurrentTemperature = internalBaseTemperature;
    }

    private void OnMatchStarted()
    {
        shouldUpdate = true;
    }

    private void OnMatchEnd()
    {
        ClearEggs();
        shouldUpdate = false;
    }

    private void SpawnEggs()
    {
        ClearEggs();

        instantiatedEggs = new List<Egg>();
        for (int i = 0; i < initialEggCount; i++)
        {
            var newEgg = Instantiate(eggPrefab, transform);
            newEgg.SetupEgg(this);

            var newPos = Vector3.zero;
            // Eggs are scattered within plus or minus randomRangePosition on local X and Z,
            // slightly above the nest.
            newPos.x += Random.Range(-randomRangePosition.x, randomRangePosition.x);
            newPos.z += Random.Range(-randomRangePosition.y, randomRangePosition.y);
            newPos.y = 0.1f;

            newEgg.transform.localPosition = newPos;

            var eggSprite = newEgg.GetComponentInChildren<SpriteRenderer>();
            eggSprite.transform.Rotate(Vector3.forward, Random.Range(-randomRotation, randomRotation));

            instantiatedEggs.Add(newEgg);
        }
    }

    public bool DestroyClosestEgg(Vector3 otherPos)
    {
        // Returns false with nothing to break.
        if (instantiatedEggs.Count <= 0)
            return false;

        var egg = instantiatedEggs[0];
        var minSqrDistance = (egg.transform.position - otherPos).sqrMagnitude;
        // Linear search by squared distance; on a tie the earlier egg in the list is kept.
        for (int i = 1; i < instantiatedEggs.Count; i++)
        {
            var sqrMag = (instantiatedEggs[i].transform.position - otherPos).sqrMagnitude;
            if (sqrMag < minSqrDistance)
            {
                minSqrDistance = sqrMag;
                egg = instantiatedEggs[i];
            }
        }

        return OnEggBroken(egg);
    }

    public bool OnEggBroken(Egg egg)
    {
        // Rejects eggs that are already removed, so a second call for the same egg returns false
        // and changes nothing.
        if (egg != null && instantiatedEggs.Contains(egg))
        {
            instantiatedEggs.Remove(egg);
            GameManager.Instance.ingamePage.RemoveEgg();

            if (eggDestroyedFx != null)
            {
                StartCoroutine(SpawnEggExplosionEffect(egg.transform.position));
            }

            Destroy(egg.gameObject);

            // Losing the last egg ends the match.
            if (instantiatedEggs.Count <= 0)
            {
                GameManager.Instance.EndMatch();
            }

            return true;
        }
        return false;
    }

    public void AddHeat(float heat)
    {
        // Not clamped here; Update caps the value at maxBaseTemperature on the next frame.
        this.CurrentTemperature += heat;
    }

    IEnumerator SpawnEggExplosionEffect(Vector3 position)
    {
        var newFx = Instantiate(eggDestroyedFx, transform);
        // Moves the effect two units back along its own forward axis from the egg.
        newFx.transform.position = position - (newFx.transform.forward * 2f);
        newFx.Play();
        // Int Random.Range excludes the max, so the suffix is 1 or 2.
        Managers.Audio.AudioManager.instance.PlayAudioClip($"Explosion_{Random.Range(1, 3)}");

        yield return new WaitForSeconds(newFx.main.duration);
        Destroy(newFx.gameObject);
    }

    void Update()
    {
        if (!shouldUpdate)
            return;

        // Example: starting at 60 and losing 2.5 per second with no heat added, the nest reaches
        // zero after 24 seconds.
        CurrentTemperature -= decreaseAmountPerSecond * Time.deltaTime;

        // Both the UI and the ground receive the temperature as a fraction of maxBaseTemperature,
        // so 60 of 100 is 0.6.
        GameManager.Instance.ingamePage.SetTemperature(CurrentTemperature/maxBaseTemperature);
        GetComponentInChildren<GroundController>().SetFireLevel(CurrentTemperature / maxBaseTemperature);

        if (CurrentTemperature <= 0)
        {
            GameManager.Instance.EndMatch();
            CurrentTemperature = 0;
        }

        if (CurrentTemperature > maxBaseTemperature)
            CurrentTemperature = maxBaseTemperature;
    }

    private void ClearEggs()
    {
        if (instantiatedEggs != null)
        {
            for (int i = 0; i < instantiatedEggs.Count; i++)
            {
                Destroy(instantiatedEggs[i].gameObject);
            }
            instantiatedEggs.Clear();
        }
    }
}
