/*
 * Supplies spawn positions from this object's PositionGroup points through a Dealer, reshuffling
 * them whenever the stage or brick is about to change so each brick gets a new order.
 */
using UnityEngine;
using DorroNo;

[RequireComponent(typeof(PositionGroup))]
public class SpawnDealer : XBehaviour
{
    private Dealer<Vector3> m_spawnDealer   = new Dealer<Vector3>();

    protected override void OnInit()
    {
        // RequireComponent keeps a PositionGroup on this object, so its points can be read here.
        PositionGroup PG = GetComponent<PositionGroup>();
        if (PG != null)
        {
            Vector3[] points = PG.GetPoints();
            m_spawnDealer.Append(points);
        }

        AddEventListener((int)GameEvents.StageChanging,
            (object s, GameEventArgs e) =>
            {
                m_spawnDealer.Shuffle();
            });
        AddEventListener((int)GameEvents.BrickChanging,
            (object s, GameEventArgs e) =>
            {
                m_spawnDealer.Shuffle();
            });
    }

    public void Shuffle()
    {
        m_spawnDealer.Shuffle();
    }

    public Vector3 GetPosition()
    {
        return m_spawnDealer.Peak();
    }
}
