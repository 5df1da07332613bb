/*
 * Asset holding a mob's tuning values, which BaseMob and RangedMob read.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "Mob", order = 1)]
public class MobStats : ScriptableObject
{
    /// <summary>
    /// Fraction of the attack clip after which the attack sound plays.
    /// </summary>
    public float normalizedTimeForSoundInAnim;
    public string[] attackSounds;
    public Vector2 speed = Vector2.one;
    public float health = 5;
    public float secondsBetweenAttacks = 1;
}
