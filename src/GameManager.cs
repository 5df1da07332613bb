using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Starts a match once every object's Start has run, and moves from one level's spawner to the
/// next. Spawned units are refreshed with the nest as their target.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance { get; private set; }

    public Transform Nest;
    public UIIngamePage ingamePage;
    /// <summary>
    /// One spawner a level. Only the first is active in the scene; NextLevel activates the others.
    /// </summary>
    public UnitSpawner[] levels;

    public event Action MatchSetup;
    public event Action MatchStarted;
    public event Action MatchEnded;

    int currentLevel;

    void Awake()
    {
        Instance = this;
        UnitSpawner.UnitSpawned += OnUnitSpawned;
    }

    void OnDestroy()
    {
        UnitSpawner.UnitSpawned -= OnUnitSpawned;
    }

    void Start()
    {
        StartCoroutine(StartAfterFirstFrame());
    }

    IEnumerator StartAfterFirstFrame()
    {
        // Nest subscribes in its Start, so the match waits until every Start has run.
        yield return null;
        StartMatch();
    }

    void StartMatch()
    {
        if (MatchSetup != null)
            MatchSetup();
        if (MatchStarted != null)
            MatchStarted();
    }

    public void EndMatch()
    {
        if (MatchEnded != null)
            MatchEnded();
    }

    public void NextLevel()
    {
        currentLevel++;
        if (currentLevel < levels.Length)
        {
            levels[currentLevel].gameObject.SetActive(true);
            StartMatch();
        }
        else
        {
            EndMatch();
        }
    }

    void OnUnitSpawned(GameObject unit)
    {
        unit.GetComponent<BaseMob>().Refresh(Nest);
    }
}
