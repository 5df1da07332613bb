using UnityEngine;

/// <summary>
/// The nest's ground: its fire grows and shrinks with the heat rate.
/// </summary>
public class GroundController : MonoBehaviour
{
    public Transform fire;

    public void SetFireLevel(float rate)
    {
        fire.localScale = Vector3.one * rate;
    }
}
