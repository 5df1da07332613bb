/*
 * Moves a mob across the X-Z plane toward the nest, attacks once it is in range, breaks the egg
 * closest to it and then removes itself. Update walks the mob until the squared distance is within
 * sqrMinDistance and then starts WaitAfterAttack. WaitAfterAttack polls the animator to time the
 * sound and the egg hit, then starts Die. TakeDamage can start Die at any time, and dieCoroutine
 * keeps Die from being started twice.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BaseMob : MonoBehaviour
{
    /// <summary>
    /// Compared against a squared distance, so a reach of 2 units is entered as 4.
    /// </summary>
    public float sqrMinDistance;
    public Animator animator;
    public ParticleSystem deathFx;
    protected Transform target;
    protected bool reachedTarget;
    public bool useLookAt;
    public MobStats stats;
    float currentHealth;
    UIHpBar hpBar;

    /// <summary>
    /// Non-null once dying starts; TakeDamage and WaitAfterAttack both check it before starting
    /// Die.
    /// </summary>
    Coroutine dieCoroutine;

    protected bool canMove = true;

    private void Awake()
    {
        hpBar = GetComponentInChildren<UIHpBar>();
    }

    private void Start()
    {
        reachedTarget = false;   
    }

    void Update()
    {
        if (!canMove)
            return;
        if (target == null)
        {
            target = GameManager.Instance.Nest;
            return;
        }

        // After the first arrival the mob stops moving and never checks the distance again; only
        // Refresh clears reachedTarget.
        if (!reachedTarget)
        {
            var dist = (target.position - transform.position);
            if (dist.sqrMagnitude <= sqrMinDistance)
            {
                reachedTarget = true;
                if (animator != null)
                {
                    animator.SetBool("walk", false);
                    animator.SetTrigger("attack");
                }
                StartCoroutine(WaitAfterAttack());
            }
            else
            {
                if (animator != null)
                {
                    animator.SetBool("walk", true);
                }
                // Speed is applied per axis, with speed.x scaling X and speed.y scaling Z.
                // Example: dist (3,0,4) normalizes to (0.6,0,0.8); with speed (2,1) and a 0.02 s
                // frame this moves 0.024 on X and 0.016 on Z, and Y is unchanged.
                var moveX = dist.normalized.x * stats.speed.x * Time.deltaTime;
                var moveZ = dist.normalized.z * stats.speed.y * Time.deltaTime;

                var pos = transform.position;
                pos.x += moveX;
                pos.z += moveZ;
                transform.position = pos;

                if (useLookAt)
                    transform.LookAt(target);
                else if (animator != null)
                {
                    var animTransform = animator.transform;
                    var newScale = animTransform.localScale;
                    // Faces the sprite by flipping its scale instead of rotating it: a target to
                    // the right (dist.x > 0) gives -1, otherwise 1.
                    newScale.x = dist.x > 0 ? -1 : 1;
                    animTransform.localScale = newScale;
                }
            }
        }
    }

    public void TakeDamage(float amount)
    {
        currentHealth -= amount;

        // Example: health 5 and currentHealth 3 give a rate of 0.6.
        if (hpBar)
            hpBar.SetHpRate(currentHealth / stats.health);

        if (currentHealth <= 0 && dieCoroutine == null)
            dieCoroutine = StartCoroutine(Die());
    }

    public virtual void Refresh(Transform _target)
    {
        currentHealth = stats.health;
        canMove = true;
        reachedTarget = false;
        target = _target;
    }

    protected IEnumerator Die()
    {
        canMove = false;

        if (deathFx != null)
        {
            deathFx.Play();
            // Reparenting keeps the effect alive after the mob is destroyed half a second later;
            // the effect is destroyed after its own duration.
            deathFx.transform.SetParent(transform.parent);
            Destroy(deathFx.gameObject, deathFx.main.duration);
        }

        if (animator != null)
        {
            animator.SetTrigger("death");
        }

        // Random.Range with int arguments excludes the max, so the clip suffix is 1 to 8.
        Managers.Audio.AudioManager.instance.PlayAudioClip($"Death_{Random.Range(1,9)}");

        yield return new WaitForSeconds(.5f);
        DestroyImmediate(gameObject);
    }

    IEnumerator WaitAfterAttack()
    {
        yield return new WaitUntil(AttackAnimationTimeToSound);
        if (stats.attackSounds.Length > 0) Managers.Audio.AudioManager.instance.PlayAudioClip(stats.attackSounds[Random.Range(0, stats.attackSounds.Length)]);
        yield return new WaitUntil(AttackAnimationEnded);
        // A mob that is killed during its attack stops here and breaks no egg.
        if (dieCoroutine != null) yield break;
        if (target != null)
        {
            var nest = target.GetComponent<Nest>();
            if (nest != null)
                nest.DestroyClosestEgg(transform.position);
        }
        yield return new WaitForSeconds(.1f);
        // The attacker removes itself after its single hit.
        if (dieCoroutine == null) dieCoroutine = StartCoroutine(Die());
    }

    bool AttackAnimationEnded()
    {
        if (animator != null)
        {
            return animator.GetCurrentAnimatorStateInfo(0).IsName("idle");
        }
        return true;
    }

    bool AttackAnimationTimeToSound()
    {
        if (animator != null)
        {
            return animator.GetCurrentAnimatorStateInfo(0).IsName("attack") && animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= stats.normalizedTimeForSoundInAnim;
        }
        return true;
    }
}
