/*
 * A mob that stops at range and keeps firing projectiles at its target instead of attacking once
 * and dying. Its Update walks the mob like BaseMob, but once in range it triggers an attack
 * whenever canAttack allows. WaitAfterAttack spawns a projectile that is itself a BaseMob and
 * refreshes it with the same target, so the projectile walks to the nest and breaks an egg.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RangedMob : BaseMob
{
    public BaseMob projectile;
    public MobStats projectileStats;

    public Transform projectileStartPoint;

    /// <summary>
    /// Cleared at the start of each attack and set again after secondsBetweenAttacks, so only one
    /// attack runs at a time.
    /// </summary>
    protected bool canAttack = true;

    private void Update()
    {
        if (!canMove)
            return;
        if (target == null)
        {
            target = GameManager.Instance.Nest;
            return;
        }

            var dist = (target.position - transform.position);
        // Unlike BaseMob, the distance is checked every frame, so the mob walks again if its
        // target moves out of range.
        if (dist.sqrMagnitude <= sqrMinDistance)
        {
            reachedTarget = true;
            if (animator != null)
            {
                animator.SetBool("walk", false);
            }

            if (canAttack)
            {
                if (animator != null)
                {
                    animator.SetTrigger("attack");
                }
                StartCoroutine(WaitAfterAttack());
            }
        }
        else
        {
            if (animator != null)
            {
                animator.SetBool("walk", true);
            }
            var moveX = dist.normalized.x * stats.speed.x * Time.deltaTime;
            var moveZ = dist.normalized.z * stats.speed.y * Time.deltaTime;

            var pos = transform.position;
            pos.x += moveX;
            pos.z += moveZ;
            transform.position = pos;

            if (animator != null)
            {
                var animTransform = animator.transform;
                var newScale = animTransform.localScale;
                newScale.x = dist.x > 0 ? -1 : 1;
                animTransform.localScale = newScale;
            }
        }
    }

    IEnumerator WaitAfterAttack()
    {
        // Cleared before the first yield, so the next frame's Update already sees it false and
        // does not start a second attack.
        canAttack = false;

        yield return new WaitUntil(AttackAnimationEnded);
        if (stats.attackSounds.Length > 0) Managers.Audio.AudioManager.instance.PlayAudioClip(stats.attackSounds[Random.Range(0, stats.attackSounds.Length)]);
        // The projectile is placed under this mob's parent, so it keeps existing if this mob is
        // destroyed.
        var newProje = Instantiate(projectile, transform.parent);
        newProje.transform.position = projectileStartPoint.position;
        newProje.Refresh(target);


        // Example: with secondsBetweenAttacks at 1, the next attack can start one second after the
        // projectile is spawned.
        yield return new WaitForSeconds(stats.secondsBetweenAttacks);

        canAttack = true;
    }

    bool AttackAnimationEnded()
    {
        if (animator != null)
        {
            // Fires once the attack clip passes normalizedTimeForSoundInAnim. With no animator it
            // fires immediately.
            return animator.GetCurrentAnimatorStateInfo(0).IsName("attack") && animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= stats.normalizedTimeForSoundInAnim;
        }
        return true;
    }
}
