/*
 * Holds one pet's ownership, visibility and ability lookup. The Visible and IsOwned setters act
 * only when the value changes, and both stamp m_toggleVisibleTime. IsOwned raises its event only
 * when the pet becomes owned. Ability queries all go through GetAbilityData, which finds the pet's
 * data row and then that row's second ability in the data service.
 */
using System;
using UnityEngine;
using DataModel;
using PlayFab;
using DorroNo;
using DorroNo.External;

[System.Serializable]
public class PlayerPet : IDataSource
{
	static public readonly PlayerPet Default = new PlayerPet()
	{
		TID = 500001,
		IsOwned = false,
	};

	public const int kPetPassiveFactor = 30;
	public const int kPetVisibleMax = 8;

	public int TID;
	public bool AbilityOff;

	private bool m_visible;
	private long m_toggleVisibleTime;

	private bool m_isOwend;

	public PlayerPet()
	{
		m_visible = true;
	}

	public bool Visible
	{
		get { return m_visible; }
		set {

			if ( m_visible != value ) {
				m_visible = value;
				// Stored as a Windows file time (100-nanosecond ticks since 1601 UTC) and exposed
				// through ToggleVisibleTime.
				m_toggleVisibleTime = DateTime.UtcNow.ToFileTime();
				NotifyPropertyChanged(EventIDs.PET_VISIBLE_CHANGED);
			}
		}
	}

	public long ToggleVisibleTime
	{
		get { return m_toggleVisibleTime; }
		private set { m_toggleVisibleTime = value; }
	}

	public bool IsOwned
	{
		get { return m_isOwend; }
		set {
			if ( m_isOwend != value ) {
				m_isOwend = value;

				if ( m_isOwend ) {
					m_toggleVisibleTime = DateTime.UtcNow.ToFileTime();

					var args = new GameEventArgs();
					args.Add("PetTID", TID);

					NotifyPropertyChanged(EventIDs.OWEND_PET_ADDED, args);
				}
			}
		}
	}

	/**
	 * 펫이 갖고 있는 능력 정보
	 */
	public PetAbilityData GetAbilityData()
	{
		var service = XGameApp.FindService<DataService>();
		// Returns null when the data service is not registered, which GetAbilityKind turns into
		// Nothing and GetAbilityKindParams turns into 0.
		if ( service == null ) { return null; }

		var petData = service.Find<PetData>(TID);
		return service.Find<PetAbilityData>(petData.SecondAbility);
	}
	
	/**
	 * 펫이 갖고 있는 능력
	 */
	public PetAbilityKind GetAbilityKind()
	{
		var petAbilityData = GetAbilityData();
		if ( petAbilityData != null ) {
			return (PetAbilityKind)petAbilityData.AbilityKinds;
		}
		return PetAbilityKind.Nothing;
	}
	
	/**
	 * 펫이 가지고 있는 능력수치(ex: 10% <-- 이항목). 없는 경우 0 
	 */
	public int GetAbilityKindParamsIfExist(PetAbilityKind petAbilityKind)
	{
		// Returns the ability's parameter only when the pet's ability matches the requested kind,
		// otherwise 0.
		if ( HasAbilityKind(petAbilityKind) ) {
			return GetAbilityKindParams();
		}
		
		return 0;
	}

    /**
	 * 해당 능력을 가지고 있는지 체크
	 */
	public bool HasAbilityKind(PetAbilityKind petAbilityKind)
	{
		return petAbilityKind == GetAbilityKind();
	}
	
	/**
	 * 펫이 가지고 있는 능력수치. 능력이없는 경우 0
	 */
	public int GetAbilityKindParams()
	{
		var petAbilityData = GetAbilityData();
		if ( petAbilityData != null ) {
			return petAbilityData.Params;
		}
		return 0;
	}
}
