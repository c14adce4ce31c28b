/*
 * Spawns a floating number label under a parent, sorts it above the nearest ancestor UIPanel, and
 * animates it by the chosen motion before destroying it. Live labels are spread across four static
 * buckets: Initialize takes the least-used bucket and OnDestroy releases it. The bucket index sets
 * how high an upward label rises, so labels shown together tend to sit at different heights.
 * Generate runs Initialize before Unity calls Start, and Start needs that order because it picks
 * the coroutine by the motion's name.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using DorroNo;

public enum SCTMotion
{
    Fade,
    Fade_Upward
}

#region Scrolling Combat Text

/// <summary>
/// SCT 라벨 컨트롤러.
/// </summary>
public class SCT : MonoBehaviour
{
    #region Static members

    /// <summary>
    /// 버킷.
    /// </summary>
    private static int[] mBucket = new int[4];

    /// <summary>
    /// SCT 생성.
    /// </summary>
    /// <param name="parent">부모 전이.</param>
    /// <param name="value">값.</param>
    /// <param name="duration">노출 지속시간.</param>
    /// <param name="motion">모션 종류.</param>
    /// <returns></returns>
    public static SCT Generate(Transform parent, int value, float duration = 0.5f, SCTMotion motion = SCTMotion.Fade_Upward)
    {
        SCT label = ResourceManager.Instantiate<SCT>("SCT", parent);
        label.Initialize(value, duration, motion);

        int sortingOrder = 0;
        string sortingLayerName = null;
        // Walks up from parent to the first ancestor with a UIPanel and places the label one past
        // that panel's order plus its child count. For example, a panel at order 5 with 3 children
        // gives 9.
        for (Transform parent2 = parent; parent2 != null; parent2 = parent2.parent)
        {
            var panel = parent2.GetComponent<UIPanel>();
            if (panel != null)
            {
                sortingLayerName = panel.sortingLayerName;
                sortingOrder = panel.sortingOrder + parent2.childCount + 1;
                break;
            }
        }

        // With no UIPanel ancestor, the label's own panel sorting is left unchanged.
        if (sortingLayerName != null)
        {
            UIPanel panel = label.GetComponent<UIPanel>();
            panel.useSortingOrder = true;
            panel.sortingLayerName = sortingLayerName;
            panel.sortingOrder = sortingOrder;
        }
        return label;
    }

    #endregion Static members

    #region Exported variables
    public UILabel label;
    #endregion Exported variables

    #region Private variables
    private SCTMotion m_motion;
    private UIPanel panel;
    private float m_duration;
    private int m_bucketIndex;
    #endregion Private variables

    #region MonoBehaviour methods
    private void Start()
    {
        // The coroutine is found by name, so "CoPlay_" plus the enum member's name must match a
        // method here, such as CoPlay_Fade_Upward.
        StartCoroutine("CoPlay_" + m_motion);
    }
    protected void OnDestroy()
    {
        DecrementBucketValue(m_bucketIndex);
    }
    #endregion MonoBehaviour methods

    #region Routines
    private IEnumerator CoPlay_Fade()
    {
        panel.alpha = 1f;

        yield return new WaitForSeconds(m_duration);

        Destroy(gameObject);
    }
    private IEnumerator CoPlay_Fade_Upward()
    {
        panel.FadeIn(0.3f, Ease.Linear).WaitForCompletion();
        // Rises by 6 plus 36 per bucket slot: bucket 0 moves up 42 units and bucket 3 up 150.
        panel.transform.DOLocalMoveY(6f + 36f * (m_bucketIndex + 1), 0.3f).SetRelative().SetEase(Ease.OutBack);
        panel.transform.localScale = Vector3.one * 0.001f;

        yield return panel.transform.DOScale(1.0f, 0.3f).SetEase(Ease.OutBack).WaitForCompletion();

        yield return new WaitForSeconds(m_duration);

        // After the hold, drifts right and slightly up while flattening and fading, then destroys
        // itself.
        panel.transform.DOLocalMoveY(5f, 0.3f).SetRelative().SetEase(Ease.InExpo);
        panel.transform.DOLocalMoveX(90f, 0.3f).SetRelative().SetEase(Ease.InExpo);
        yield return panel.transform.DOScaleY(0.1f, 0.3f).SetEase(Ease.InBack);
        yield return panel.FadeOut(0.35f, Ease.Linear).WaitForCompletion();

        Destroy(gameObject);
    }
    #endregion Routines

    #region Private methods
    private static int GetVacantBucketIndex()
    {
        // Returns the bucket with the smallest count, with ties going to the lowest index; counts
        // {2, 1, 1, 3} give index 1.
        int num = mBucket[0];
        int result = 0;

        for (int i = 1; i < mBucket.Length; i++)
        {
            if (num > mBucket[i])
            {
                result = i;
                num = mBucket[i];
            }
        }

        return result;
    }
    /// <summary>
    /// 버킷 갯수 증가.
    /// </summary>
    /// <param name="index"></param>
    private static void IncrementBucketValue(int index)
    {
        ++mBucket[index];
    }
    /// <summary>
    /// 버킷 갯수 감소.
    /// </summary>
    /// <param name="index"></param>
    private static void DecrementBucketValue(int index)
    {
        --mBucket[index];
    }

    private void Initialize(int value, float duration, SCTMotion motion)
    {
        m_bucketIndex = GetVacantBucketIndex();
        IncrementBucketValue(m_bucketIndex);

        // Positive values get a plus sign, so 5 shows "+5", -3 shows "-3" and 0 shows "0".
        if (value == 0) label.text = "0";
        if (value > 0) label.text = "+" + value;
        if (value < 0) label.text = value.ToString();

        m_motion = motion;
        m_duration = duration;
        panel = GetComponent<UIPanel>();
        // Starts invisible; the motion coroutine brings the alpha up.
        panel.alpha = 0f;
    }
    #endregion Private methods
}

#endregion Scrolling Combat Text
