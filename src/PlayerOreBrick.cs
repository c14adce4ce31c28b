/*
 * Tracks the ores spawned inside one ore brick, their hit points and which one is focused. Ores
 * are appended by AddNewSpawnedOre in spawn order. Focus always goes to the first ore in that list
 * that still has HP, and SelectFocus picks it only when a caller asks. HitOre lowers HP, raises
 * hit and mined events, and moves focus to the next living ore; SetFocus raises a focus event only
 * when the flag actually changes. An ore counts as mined once its HP reaches zero, so the brick is
 * finished when every spawned ore is at zero.
 */
using UnityEngine;
using DataModel;
using System.Collections.Generic;

[System.Serializable]
public class PlayerOreBrick : IPlayerBrick
{
	[System.Serializable]
	public class SpawnOreData
	{
		public DorroNo.SID	OreSID;
		public int				OreTID;
		public Vector3			Position;
		public bool				Flip;
		public float			Rotation;

		public float			CurrentHp;
		public float			MaxHp;
		public bool				Focused;

		public SpawnOreData()
		{
		}

		public override string ToString () {
			return string.Format ("SID:{0}, TID:{1}, Hp:{2}/{3}", OreSID, OreTID, CurrentHp, MaxHp);
		}
	}

	private PlayerOreBrick() : base()
	{
	}

	/// <summary>
	/// The constructor is private, so bricks come only from here. The brick starts with the given
	/// TID and Index and an empty ore list, so IsOreSpawned is false until ores are added.
	/// </summary>
	public static PlayerOreBrick Create(int brickTID, int index)
	{
		PlayerOreBrick data = new PlayerOreBrick();
		data.TID = brickTID;
		data.Index = index;
		data.SpawnedOres = new List<SpawnOreData>();
		return data;
	}

	public List<SpawnOreData> SpawnedOres { get; private set; }

	public override string ToString () {
		return string.Format("Ore Brick(ID:{0}, Index:{1})", TID, Index);
	}

	/// <summary>
	/// Returns false with null when nothing is spawned or everything is mined. Otherwise
	/// SelectFocus marks the first living ore as focused as a side effect, which may raise a focus
	/// event.
	/// </summary>
	public bool TryGetFocusedOre(out SpawnOreData output)
	{
		if ( IsOreSpawned() == false || IsAllOreMine() == true ) {
			output = null;
			return false;
		}

		output = SelectFocus();
		if ( output == null ) {
			return false;
		}

		return true;
	}

	/// <summary>
	/// Unlike TryGetFocusedOre, this only reads. It returns an ore only if one was already marked
	/// focused and still has HP, otherwise null.
	/// </summary>
	public SpawnOreData GetFocusedOre()
	{
		for ( int loop = 0; loop < SpawnedOres.Count; loop++ ) {
			var ore = SpawnedOres[loop];
			if ( ore.Focused && ore.CurrentHp > 0f ) {
				return ore;
			}
		}
		return null;
	}


	public bool IsFocused(DorroNo.SID oreSID)
	{
		if ( IsOreSpawned() == true && IsAllOreMine() == false ) {
			var ore = SelectFocus();
			// The guard means at least one living ore exists, so SelectFocus returns an ore here;
			// the call may also set focus on it.
			return ore.OreSID == oreSID;
		}
		return false;
	}

	public SpawnOreData[] GetVisibleOres()
	{
		var list = new List<SpawnOreData>();
		for ( int loop = 0; loop < SpawnedOres.Count; loop++ ) {
			if ( SpawnedOres[loop].CurrentHp > 0f ) {
				list.Add(SpawnedOres[loop]);
			}
		}
		return list.ToArray();
	}

	public bool IsAllOreMine()
	{
		// With an empty list this returns false, so a brick with no spawned ores is not treated as
		// mined.
		if ( IsOreSpawned() == false ) {
			return false;
		}

		// HP가 없다면 채굴 완료
		for ( int loop = 0; loop < SpawnedOres.Count; loop++ ) {
			if ( SpawnedOres[loop].CurrentHp > 0f ) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Returns 1 while the ore still has HP and 0 when this hit finishes it. For example, HP 5 and
	/// power 8 give max(0, -3) = 0, both events fire, and the result is 0. Once every ore is mined
	/// it returns 1 and changes nothing.
	/// </summary>
	public float HitOre(SpawnOreData spawnOre, float power)
	{
		if ( IsAllOreMine() == true ) { return 1f; }

		spawnOre.CurrentHp = Mathf.Max(0f, spawnOre.CurrentHp - power);

		var args = new DorroNo.GameEventArgs();
		args.Add("OreSID", spawnOre.OreSID);
		args.Add("OreTID", spawnOre.OreTID);
		args.Add("MaxHp", spawnOre.MaxHp);
		args.Add("CurrentHp", spawnOre.CurrentHp);

		NotifyPropertyChanged(EventIDs.SPAWN_ORE_HIT, args);

		// HP가 없다면 채굴 완료. 다음 광석 보이기
		if ( spawnOre.CurrentHp <= 0f ) {
			// Focus is cleared before SelectFocus runs, so the next living ore receives its own
			// focus event; if none is left, SelectFocus returns null.
			SetFocus(spawnOre, false);
			NotifyPropertyChanged(EventIDs.SPAWN_ORE_MINED, args);

			SelectFocus();
			return 0;
		}
		return 1f;
	}

	public bool IsOreSpawned()
	{
		return SpawnedOres.Count > 0;
	}

	public SpawnOreData AddNewSpawnedOre(OreData ore, Vector3 position, bool flip, float rotation)
	{
		// Each ore gets a freshly generated SID, starts at the full HP from its ore data, and
		// begins unfocused.
		var item = new SpawnOreData() {
			OreSID	= DorroNo.SID.Generate(),
			OreTID	= ore.TID,
			Flip	= flip,
			Rotation = rotation,
			Position = position,
			CurrentHp	= ore.HP,
			MaxHp		= ore.HP,
			Focused		= false,
		};

		SpawnedOres.Add(item);
		return item;
	}

	private SpawnOreData SelectFocus()
	{
		for ( int loop = 0; loop < SpawnedOres.Count; loop++ ) {
			var ore = SpawnedOres[loop];
			if ( ore.CurrentHp > 0f ) {
				SetFocus(ore, true);
				return ore;
			}
		}
		return null;
	}

	private void SetFocus(SpawnOreData input, bool focused)
	{
		if ( input.Focused == focused ) { return; }

		input.Focused = focused;
		var args = new DorroNo.GameEventArgs();
		args.Add("OreSID", input.OreSID);
		args.Add("Focused", focused);

		NotifyPropertyChanged(EventIDs.SPAWN_ORE_FOCUSED, args);
	}
}
