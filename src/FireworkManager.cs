/*
 * During fever, shows the sunlight and fever effect objects and keeps spawning a random firework
 * prefab at a random point inside the spawn area's bounds every delayMin to delayMax seconds.
 * FeverEnded hides the effects and stops the spawning chain.
 */
using System.Collections;
using UnityEngine;
using DorroNo;

public class FireworkManager : XBehaviour
{
    public UIWidget spawnArea;
    public GameObject sunlight;
    public GameObject[] feverFx;
    public GameObject[] fireworkFx;

    private Bounds m_spawnBounds;

    [Range(0.1f, 5)]
    public float delayMin = 0.1f;
    [Range(0.1f, 5)]
    public float delayMax = 1f;

    protected override void OnInit()
    {
        sunlight.SetActive(false);
        // Bounds are measured once, so later changes to spawnArea do not move spawns.
        m_spawnBounds = spawnArea.CalculateBounds();

        // An inverted range collapses to delayMax so the random delay stays within it.
        if (delayMin > delayMax)
        {
            Log.Warning("DelayMin is greater than DelayMax");
            delayMin = delayMax;
        }
    }

    protected void Start()
    {
        AddEventListener((int)CommonEvents.FeverBegan, HandleFeverBegan);
        AddEventListener((int)CommonEvents.FeverEnded, HandleFeverEnded);
    }

    private void HandleFeverBegan(object sender, GameEventArgs e)
    {
        StartCoroutine(CoPlay());

        sunlight.SetActive(true);

        for (int i = 0; i < feverFx.Length; ++i)
        {
            feverFx[i].SetActive(true);
        }
    }

    private void HandleFeverEnded(object sender, GameEventArgs e)
    {
        // Ends the CoPlay chain, which otherwise reschedules itself without end.
        StopAllCoroutines();

        sunlight.SetActive(false);

        for (int i = 0; i < feverFx.Length; ++i)
        {
            feverFx[i].SetActive(false);
        }
    }

    private IEnumerator CoPlay()
    {
        float delay = UnityEngine.Random.Range(delayMin, delayMax);

        yield return new WaitForSeconds(delay);

        float px = Random.Range(m_spawnBounds.min.x, m_spawnBounds.max.x);
        float py = Random.Range(m_spawnBounds.min.y, m_spawnBounds.max.y);

        // The integer Random.Range excludes its upper bound, keeping the index inside the array.
        int index = Random.Range(0, fireworkFx.Length);

        GameObject go = Instantiate<GameObject>(fireworkFx[index], transform);
        go.transform.localPosition = new Vector3(px, py);
        go.SetActive(true);

        StartCoroutine(CoPlay());
    }
}
