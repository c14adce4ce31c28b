/*
 * Keeps per-ore counts in a list of CargoOreInfo entries, together with a total load and a
 * capacity. The add, use and empty methods update the matching entry and LoadingSize, and report
 * changes through NotifyPropertyChanged. Entries are found by TID with a linear List.Find, and
 * none is ever removed; emptying only sets its count to zero.
 */
using DorroNo;
using DorroNo.Cipher;
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 광물 정보용 클래스
/// </summary>
[Serializable]
public class CargoOreInfo
{
	/// <summary>
	/// Count is stored in an Int32x and is read and written only through its Value.
	/// </summary>
	private Int32x m_count = new Int32x();
	public int Count
	{
		set { m_count.Value = value; }
		get { return m_count.Value; }
	}
	public int TID	{ set; get; }
}

/// <summary>
/// 플레이어 화물칸 정보 클래스 입니다.
/// 화물칸이 비어있는지 가득 차 있는지 혹은 현재 담고 있는 광물의 종류
/// 등을 알 수 있고 관련 처리가 이루어 집니다.
/// </summary>
[Serializable]
public class PlayerCargo : IDataSource
{	
	private int						m_usedCargoTID;
	private List<CargoOreInfo>		m_cargoOres = new List<CargoOreInfo>();
	private Int32x					m_loadingSize = new Int32x();
	private Int32x					m_loadingMaxSize = new Int32x();

	public CargoOreInfo[] CargoOres
	{
		// ToArray copies the list, so callers cannot add or remove entries, though the
		// CargoOreInfo objects inside are shared; the private setter appends rather than replaces.
		get { return m_cargoOres.ToArray(); }
		private set { m_cargoOres.AddRange(value); }
	}

	/// <summary>
	/// 현재 광물을 얼마나 담고 있는지 정해주어야 합니다.
	/// </summary>
	public int LoadingSize
	{
		set
		{
            m_loadingSize.Value = value;
			// Every assignment raises CARGO_LOADING_SIZE, so each ore method below raises it too
			// whenever it changes the load.
			NotifyPropertyChanged(EventIDs.CARGO_LOADING_SIZE);
		}
		get { return m_loadingSize.Value; }
	}
	/// <summary>
	/// 최대 광물 적재량
	/// </summary>
	public int LoadingMaxSize
	{
		set
		{
			m_loadingMaxSize.Value = value;
		}
		get { return m_loadingMaxSize.Value; }
	}
	public int UsedCargoTID
	{
		set
		{
			m_usedCargoTID = value;
			NotifyPropertyChanged(EventIDs.CARGO_CHANGED);
		}
		get { return m_usedCargoTID; }
	}

	public bool IsFull()
	{
        // True once the load reaches or passes the capacity, as with 10 of 10; a capacity of 0
        // with an empty load counts as full.
        return LoadingMaxSize <= LoadingSize;
	}

	public void AddOre(int oreTID, int count)
	{
		CargoOreInfo oreInfo = m_cargoOres.Find(ore => { return ore.TID == oreTID; });
		// A TID seen for the first time gets a new entry holding the full count, skipping the
		// capacity checks below.
		if (oreInfo == null)
		{
			oreInfo = new CargoOreInfo() { TID = oreTID, Count = count };
			m_cargoOres.Add(oreInfo);
		}
		else
		{
            if (LoadingSize >= LoadingMaxSize)
            {
                return;
            }
            // Clips the count to the room left: with capacity 10, load 8 and count 5, the count
            // becomes 2, the entry gains 2 and the load reaches 10.
            if (LoadingSize + count > LoadingMaxSize)
            {
                count = LoadingMaxSize - LoadingSize;
                oreInfo.Count += count;
            }
            else
            {
                oreInfo.Count += count;
            }
		}

        // Uses the possibly clipped count; a full cargo has already returned, so no events fire
        // then.
        if (count > 0)
        {
            LoadingSize += count;
            NotifyPropertyChanged(EventIDs.CARGO_ORE_CHANGED, new GameEventArgs
            {
                { "OreTID", oreTID },
                { "Count", oreInfo.Count }
            });
            NotifyPropertyChanged(EventIDs.CARGO_ORE_ADDED, new GameEventArgs
            {
                { "Count", count }
            });
        }
	}

	public bool UseOre(int oreTID, int count)
	{
		CargoOreInfo oreInfo = m_cargoOres.Find(ore => { return ore.TID == oreTID; });
		if (oreInfo == null)
		{
			return false;
		}
		// Refuses without changing anything when short: holding 3 and asking for 5 returns false,
		// never a partial use.
		if (oreInfo.Count < count)
		{
			return false;
		}
		oreInfo.Count -= count;
		LoadingSize -= count;

		NotifyPropertyChanged(EventIDs.CARGO_ORE_CHANGED, new GameEventArgs
		{
			{"OreTID", oreTID},
			{"Count", oreInfo.Count}
		});

		return true;
	}

	public void EmptyOre(int oreTID)
	{
		CargoOreInfo oreInfo = m_cargoOres.Find(ore => { return ore.TID == oreTID; });
		if (oreInfo == null)
		{
			Log.Warning("광물을 찾을 수 없습니다. (TID:{0})", oreTID);
			return;
		}
		LoadingSize -= oreInfo.Count;
		oreInfo.Count = 0;

		NotifyPropertyChanged(EventIDs.CARGO_ORE_CHANGED, new GameEventArgs
		{
			{"OreTID", oreTID},
			{"Count", oreInfo.Count}
		});
	}

    public void EmptyOreAll()
    {
        for (int i = 0; i < m_cargoOres.Count; ++i)
        {
            m_cargoOres[i].Count = 0;
            NotifyPropertyChanged(EventIDs.CARGO_ORE_CHANGED, new GameEventArgs
		    {
			    {"OreTID", m_cargoOres[i].TID},
			    {"Count", m_cargoOres[i].Count}
		    });
        }
        // Set once after the loop, so listeners get every ore's zero count before the single
        // CARGO_LOADING_SIZE event.
        LoadingSize = 0;
    }

	public int GetOresCountByTID(int oreTID)
	{
		CargoOreInfo oreInfo = m_cargoOres.Find(ore => { return ore.TID == oreTID; });
		if (oreInfo == null)
		{
			// An unknown TID reports 0, the same as an emptied entry.
			return 0;
		}
		return oreInfo.Count;
	}
}
