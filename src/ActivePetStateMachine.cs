/*
 * Drives an active pet through idle, sleep, walk, wake-up and fever states on a Spine skeleton.
 * Idle picks the next state at random after a delay, walking tweens the pet to the next fixed
 * patrol point and then returns to idle, and sleep waits a random time before waking. A
 * team-member attack event cancels any pending delay or walk and enters Fever, and the matching
 * stop event returns to idle. The pending delay coroutine, the tween ID and the patrol index are
 * shared by all of these paths.
 */
using UnityEngine;
using Spine;
using DorroNo;
using DG.Tweening;
using DOTween = DG.Tweening.DOTween;
using System;


public class ActivePetStateMachine : SpineStateMachine
{
    /// <summary>
    /// Local positions visited in order, wrapping back to index 0, so the pet walks out to one side
    /// and back; indices 2 and 4 are the same point.
    /// </summary>
    public static readonly Vector3[] PatrolPoints = new Vector3[]
    {
        new Vector3(250f,-20f,0),
        new Vector3(125f,-70f,0),
        new Vector3(0f,-126f,0),
        new Vector3(-125f,-70f,0),
        new Vector3(0f,-126f,0),
        new Vector3(125f,-70f,0),
    };

    /// <summary>
    /// Index of the patrol point most recently targeted; EnterWalk increments it before moving.
    /// </summary>
    private int m_patrolIndex;
    private int m_tweenID;
    private Coroutine m_coroutine;


    public float MoveSpeed = 30f;

    public override string InitialIdleStateName
    {
        get { return EnumActivePetState.Idle.ToString(); }
    }

    protected override void OnInit(IFiniteStateRegistrar registrar)
    {
        registrar.Rigster(typeof(EnumActivePetState));//½×¶Î×¢²á
        AddEventListener((int)EnumEventId.TeamMemberAttack, (sender, e) =>
        {
            if (m_coroutine != null)//ÕýÔÚÑÓ³ÙµÈ´ýË¯ÃßÔò¿ÉÁ¢¼´±ä¶¯ÎªfeverµÈ´ý
            {
                StopCoroutine(m_coroutine);
                m_coroutine = null;
            }
            // Rolling the index back makes the next EnterWalk target the same point again; e.g. if
            // an attack interrupts a walk toward index 3, the index becomes 2 and the next walk
            // increments it to 3.
            if (DOTween.IsTweening(transform)) //ÕýÔÚÒÆ¶¯ÖÐÔò¼Ä´æÉÏÒ»¸ö
            {
                DOTween.Kill(m_tweenID);
                m_patrolIndex--;
            }
            ChangeState(EnumActivePetState.Fever.ToString());
        });
        AddEventListener((int)EnumEventId.TeamMemberAttackStop, (sender, e) =>
        {
            ReturnToIdleState();
        });
        // Using the instance ID as the tween ID lets Kill stop only this pet's movement tween.
        m_tweenID = GetInstanceID();
        m_patrolIndex = 0;
        // Starting at point 0 keeps the position consistent with index 0.
        transform.localPosition = PatrolPoints[0];
    }

    protected override void OnRelease()
    {
        // Stops any movement tween and drops the stored delay coroutine reference before base
        // cleanup.
        DOTween.Kill(m_tweenID);
        m_coroutine = null;
        base.OnRelease();
    }

    protected override bool OnUnhandledState(string stateName)
    {
        return base.OnUnhandledState(stateName);
    }

    /// <summary>
    /// Keeps at most one pending delayed transition: a new call cancels the earlier one, and the
    /// field is cleared before the listener runs so the listener can schedule another.
    /// </summary>
    private void DelayAction(float delay, Action listener)
    {
        //Àä¾²Ê±¼ä½áÊø¿ªÊ¼ÇÐ»»
        if (m_coroutine != null)
        {
            StopCoroutine(m_coroutine);
            m_coroutine = null;
        }
        m_coroutine = PerformWithDelay(delay, () =>
        {
            m_coroutine = null;
            listener();
        }, 1);
    }

    protected void EnterIdle()
    {
        // The integer roll is 0–99: under 10 repeats idle, 10–19 sleeps, and 20–99 walks, each
        // after 3 seconds.
        int rand = UnityEngine.Random.Range(0, 100);
        if (rand < 10)
        {
            DelayAction(3f, () => { EnterIdle(); });// ´ýÃý³öÏÖÊ±¼ä
        }
        else if (rand < 20)
        {
            DelayAction(3f, () => { ChangeState<EnumActivePetState>(EnumActivePetState.Sleep); });// ´ýÃý³öÏÖÊ±¼ä
        }
        else
        {
            DelayAction(3f, () => { ChangeState<EnumActivePetState>(EnumActivePetState.Walk); });// ´ýÃý³öÏÖÊ±¼ä
        }
    }

    protected void EnterSleep()
    {
        //ÒªË¯ÃßµÄÊ±¼ä
        var delay = UnityEngine.Random.Range(6,10);
        // The integer Range excludes its upper bound, so the pet sleeps 6 to 9 seconds before
        // waking.
        DelayAction(delay, () => { ChangeState<EnumActivePetState>(EnumActivePetState.WakeUp); });
    }

    protected void EnterWalk()
    {
        // Kills any leftover movement so two tweens never drive the transform at once.
        DOTween.Kill(m_tweenID);
        m_patrolIndex++;
        if (m_patrolIndex >= PatrolPoints.Length)
        {
            m_patrolIndex = 0;
        }
        
        Vector3 current = transform.localPosition;
        Vector3 target = PatrolPoints[m_patrolIndex];
        Vector3 dir = (target - current);

        // The skeleton is flipped when the target lies to the right.
        this.Spine.Skeleton.FlipX = dir.x > 0f;

        float dis = (PatrolPoints[m_patrolIndex] - transform.localPosition).magnitude;

        // Duration is distance divided by speed, so speed stays constant; e.g. from (250,-20) to
        // (125,-70) the distance is about 134.6, giving about 4.5 seconds at 30.
        float time = dis / MoveSpeed;
        // Completing the move returns to idle, which schedules the next random choice.
        transform.DOLocalMove(PatrolPoints[m_patrolIndex], time).SetId(m_tweenID).SetEase(DG.Tweening.Ease.Linear).OnComplete(ReturnToIdleState);
    }
    

    /// <summary>
    /// ½âÎöspine¶¯»­ÊÂ¼þ
    /// </summary>
    /// <param name="key">ÊÂ¼þÃû³Æ</param>
    /// <param name="value">ÊÂ¼þ²ÎÊý</param>
    protected override void OnSpineEvent(string key, string value)
    {
    }
}
