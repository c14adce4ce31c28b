/*
 * Inspector buttons for trying DOTween on this object in play mode. Move tweens local X to 10 over
 * 5 s, tagged with the instance ID. Stop completes tweens with that ID at once, and DestroySelf
 * destroys the object. Each button does nothing outside play mode. Start is a coroutine that logs
 * ten steps 0.1 s apart.
 */
using System.Collections;

using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using DorroNo;

public class TemporaryScript : MonoBehaviour
{
    [Button(ButtonSizes.Small)]
    public void Move()
    {
        if (!Application.isPlaying)
        {
            return;
        }

        transform.DOLocalMoveX(10, 5)
            .SetId(GetInstanceID())
            .OnComplete(() =>
            {
                Log.Trace("Tween complete.");
            })
            ;
    }

    [Button(ButtonSizes.Small)]
    public void Stop()
    {
        if (!Application.isPlaying)
        {
            return;
        }

        // Completing jumps the tween straight to x = 10 instead of leaving it partway.
        DOTween.Complete(GetInstanceID());
    }

    [Button(ButtonSizes.Small)]
    public void DestroySelf()
    {
        if (!Application.isPlaying)
        {
            return;
        }

        Destroy(gameObject);
    }

    public IEnumerator Start()
    {
        Log.Trace("Start Began");
        for (int i = 0; i < 10; i++)
        {
            Log.Trace("Start {0}", i);
            yield return new WaitForSeconds(0.1f);
        }

        Log.Trace("Start Finish");
    }

    public void OnEnable()
    {
    }

    public void OnDisable()
    {
    }

    public void OnDestroy()
    {
    }
}
