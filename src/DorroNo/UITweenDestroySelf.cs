/*
 * Registers a handler on the required tweener's finish event in Awake. When the tween finishes,
 * this component destroys its whole game object.
 */
using UnityEngine;

namespace DorroNo
{
    /// <summary>
    /// Tween 종료시, 자신의 게임오브젝트 파괴.
    /// </summary>
    [RequireComponent(typeof(UITweener))]
    public class UITweenDestroySelf : MonoBehaviour
    {
        protected void Awake()
        {
            UITweener tweener = GetComponent<UITweener>();
            tweener.onFinished.Add(new EventDelegate(HandleTweenFinished));
        }

        private void HandleTweenFinished()
        {
            Destroy(gameObject);
        }
    }
}
