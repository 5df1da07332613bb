using UnityEngine;

/// <summary>
/// Units spawn at this point plus up to RandomRadius on each axis.
/// </summary>
public class SpawnPoint : MonoBehaviour
{
    public Vector3 RandomRadius;
}
