/*
 * Plays a puzzle-piece animation on the object whose puzzleIndex matches the PosIndex of a
 * PuzzleAction event. It then sends FlagPuzzlePlayFinished after the animation stops. The event is
 * ignored when no Animation is linked or one is already playing.
 */
using DorroNo;
using UnityEngine;
using System.Collections;

public class PuzzleAction : XBehaviour
{
    public int puzzleIndex;
    private Animation m_animation;
    private Coroutine m_coroutine;

    protected override void OnInit()
    {
        m_animation = GetComponent<Animation>();
        AddEventListener(EventConst.PuzzleAction, HandlePuzzleAction);
    }

    protected override void OnRelease()
    {
    }
    
    public void Play(string animationName)
    {
        // The object is activated first because Unity cannot start a coroutine on an inactive
        // GameObject.
        if(!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        m_animation.Play(animationName);
        if(m_coroutine != null)
        {
            m_coroutine = null;
        }
        m_coroutine = StartCoroutine(WaitForAnimation());
    }

    private IEnumerator WaitForAnimation()
    {
        do
        {
            // The do-while yields at least one frame before testing isPlaying, so the first check
            // happens after Play has taken effect.
            yield return null;
        } while (m_animation.isPlaying);
        
        SendEvent(EventConst.FlagPuzzlePlayFinished);
    }

    private void HandlePuzzleAction(object sender, GameEventArgs e)
    {
        int posIndex = e.GetValue<int>("PosIndex");

        if(puzzleIndex != posIndex)
        {
            return;
        }

        // For example, a PosIndex of 3 plays "Puzzle_get_03".
        string animName = "Puzzle_get_0" + posIndex;
        if(m_animation == null)
        {
            Lw.Warning("퍼즐 애니메이션이 링크되지 않았습니다. : {0}", name);
            return;
        }

        if(m_animation.isPlaying)
        {
            Lw.Warning("퍼즐 애니메이션이 재생중입니다. : {0}", m_animation.name);
            return;
        }

        Play(animName);
    }
}
