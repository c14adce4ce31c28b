/*
 * Spawns copies of prefab at random points inside the sibling UIWidget's bounds, in batches of
 * generateCount. It runs for cycle rounds, or without end when cycle is negative. Each copy's
 * widget depth counts up from one above the emitter's. Random waits between minDelay and maxDelay
 * separate spawns, startDelay comes before the first batch and cycleDelay after each.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class UIFxEmitter : MonoBehaviour
{
    public GameObject prefab;
    public int cycle          = -1;
    public int generateCount  = 10;
    public float minDelay;
    public float maxDelay;
    public float startDelay;
    public float cycleDelay;
    
    Bounds m_bound;
    int m_startDepth;

    protected void Awake()
    {
        var widget = GetComponent<UIWidget>();
        m_bound = widget.CalculateBounds();
        m_startDepth = widget.depth + 1;
    }

    protected void Start()
    {
        StartCoroutine(CoPlay());
    }

    IEnumerator CoPlay()
    {
        if (startDelay > 0)
        {
            yield return new WaitForSeconds(startDelay);
        }
        // Counting down from -1 moves away from 0, so a negative cycle keeps looping; cycle 3
        // gives three batches.
        while(cycle != 0)
        {
            --cycle;
            for (int i = 0; i < generateCount; ++i)
            {
                var fx = Instantiate<GameObject>(prefab, transform);
                // Depth restarts from the same base each round, so later batches reuse earlier
                // depths.
                fx.GetComponent<UIWidget>().depth = m_startDepth + i;
                
                // 计算随机坐标
                float x = Random.Range(m_bound.min.x, m_bound.max.x);
                float y = Random.Range(m_bound.min.y, m_bound.max.y);
                fx.transform.localPosition = new Vector3(x, y);

                // 计算延迟时间
                float delay = Random.Range(minDelay, maxDelay);
                if (delay > 0)
                {
                    yield return new WaitForSeconds(delay);
                }
            }

            if (cycleDelay > 0)
            {
                yield return new WaitForSeconds(cycleDelay);
            }
        }
    }
}
