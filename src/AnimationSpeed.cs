/*
 * Scales an Animator's playback so one pass of the clip lasts as long as the unit's current
 * period, and restarts the clip at the attack point after the period changes.
 */
using UnityEngine;

public class AnimationSpeed : MonoBehaviour
{
    public string stateName = "Take 001";
    public float animationLength;
    public float attackNormalizedTime;

    Animator animator;
    UnitStat unitStat;
    float previousPeriod;

    void Start()
    {
        animator = GetComponent<Animator>();
        unitStat = GetComponent<UnitStat>();

        previousPeriod = unitStat.period;

        animator.Play(stateName, 0, attackNormalizedTime);
    }

    void Update()
    {
        setAnimationLength(unitStat.period);

        if(unitStat.period != previousPeriod)
        {
            // The restart waits until the unit's timer reaches the new period, then records that
            // period so it happens once.
            if (unitStat.timer >= unitStat.period)
            {
                animator.Play(stateName, 0, attackNormalizedTime);

                previousPeriod = unitStat.period;
            }
        }
    }

    void setAnimationLength(float length)
    {
        // Example: a 2-second clip with a 0.5-second period plays at speed 4.
        float speed = animationLength / length;
        animator.speed = speed;
    }
}
