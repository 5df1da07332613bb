/*
 * Holds a reference to the Nest that spawned this egg.
 */
using UnityEngine;

public class Egg : MonoBehaviour
{
    Nest nestRef;

    public void SetupEgg(Nest nest)
    {
        nestRef = nest;
    }

    private void OnDestroy()
    {
    }
}
