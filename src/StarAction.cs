/*
 * Animates one star flying into the main menu. The star hides itself on init and waits for event
 * 5011. When the event's PosIndex equals starIndex, it shows itself, restores its starting
 * transform and alpha, and plays a sequence of move, spin, shrink and fade toward the UCMainMenu
 * object. When the sequence completes, the star hides again and sends event 4508. The sequence is
 * tagged with the instance ID, which lets Reset and OnRelease kill it.
 */
using DG.Tweening;
using UnityEngine;
using DorroNo;

[RequireComponent(typeof(UISprite))]
public class StarAction : XBehaviour
{
    public Transform PositionTarget;

    public int starIndex;

    protected override void OnInit()
    {
        m_spriteComponent = GetComponent<UISprite>();

        // The position is captured before the object is hidden, so each replay starts from the
        // placed world position.
        m_initPosition = transform.position;
        gameObject.SetActive(false);
        AddEventListener(5011, HandleStarAction);
    }

    protected override void OnRelease()
    {
        if (m_sequence != null)
        {
            DG.Tweening.DOTween.Kill(GetInstanceID());
            m_sequence = null;
        }
    }

    private void Reset()
    {
        transform.localScale = new Vector3(1, 1, 1);
        transform.position = m_initPosition;
        transform.eulerAngles = Vector3.zero;
        transform.rotation = Quaternion.Euler(0, 0, 0);
        m_spriteComponent.alpha = 1;

        // Killing by ID stops a sequence still running from an earlier trigger before a new one is
        // built.
        if (m_sequence != null)
        {
            DG.Tweening.DOTween.Kill(GetInstanceID());
            m_sequence = null;
        }
    }

    private void DoTweenGathered()
    {
        gameObject.SetActive(true);

        Reset();
        var mainMenu = FindObjectOfType<UCMainMenu>();
        if (mainMenu == null)
        {
            // With no main menu found, the star stays visible at its starting position and no
            // completion event is sent.
            Lw.Warning("No targets were found. UCMainMenu");
            return;
        }

        Vector3 targetPosition = mainMenu.transform.position;
        float inTime = 1f;
        Tweener tweenMove = transform.DOMove(targetPosition, inTime).SetEase(Ease.InBack);
        // Sweeps 0 to 720 degrees, which is two full turns over the one-second move.
        Tweener tweenRotation = DOTween.To((r) =>
        {
            transform.rotation = Quaternion.Euler(0, 0, r);
        }, 0, 720, inTime).SetEase(Ease.Linear);
        Tweener tweenScale = transform.DOScale(new Vector3(0.5f, 0.5f, 1), inTime).SetEase(Ease.InBack);
        // Alpha drops from 1 to 0.5, starting 0.5 s in and lasting 0.7 s. It ends at 1.2 s, after
        // the move has finished.
        Tweener tweenFade = DOTween.To((a) =>
        {
            m_spriteComponent.alpha = a;
        }, 1, 0.5f, inTime * 0.7f)
            .SetEase(Ease.Linear)
            .SetDelay(inTime * 0.5f);

        m_sequence = DOTween.Sequence()
            .SetId(GetInstanceID())
            .Append(tweenMove)
            .Join(tweenRotation)
            .Join(tweenScale)
            .Join(tweenFade)
            .OnComplete(() =>
            {
                gameObject.SetActive(false);
                m_sequence = null;

                SendEvent(4508);
			});
	}

    void HandleStarAction(object sender, GameEventArgs e)
    {
        int index = e.GetValue<int>("PosIndex");
        if (starIndex != index)
        {
            return;
        }

        DoTweenGathered();
    }

    UISprite m_spriteComponent;
    Vector3 m_initPosition;

    Sequence m_sequence;
}
