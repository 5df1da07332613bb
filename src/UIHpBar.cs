using UnityEngine;

/// <summary>
/// A mob's health bar: the fill's width is the health rate.
/// </summary>
public class UIHpBar : MonoBehaviour
{
    public Transform fill;

    public void SetHpRate(float rate)
    {
        var scale = fill.localScale;
        scale.x = rate;
        fill.localScale = scale;
    }
}
