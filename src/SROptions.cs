/*
 * Holds debug settings and actions for a debug panel: constants and static flags with default
 * values, plus properties and methods tagged with Category and with the nested NumberRange and
 * Increment attributes. One shared instance is exposed through Current. The action methods either
 * act directly on GameApp.User or flip static flags such as kFreeLevelUp and
 * kTreasureboxRewardIsRelics. OreTID edits the ore id that AddOres uses. OnPropertyChanged raises
 * PropertyChanged for a named property.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.ComponentModel;
public class SROptions
{
    public const float kMaxCandyDuration = 30f;

    public const float kCandyPowerUp = 3f;

    public const float kRecoveryRate = 0.02f;

	public const bool kEnableForceMoveStage = false;

	/// <summary>
	/// Static and mutable, so one value is shared by every instance; TreasureboxRewardIsRelics
	/// flips it.
	/// </summary>
	public static bool kTreasureboxRewardIsRelics = false;

	public const long kDefaultGameMoney = 0;

	/// <summary>
	/// Static flag that FreeLevelUp sets to true; that method only ever sets it to true.
	/// </summary>
	public static bool kFreeLevelUp = false;

	public const int kDefaultPetTID = 0;

	public const int kDefaultUseItemCount = 0;

	public const int kDefaultStageTID = 400001;

	public const int kDefaultDrillTID = 200002;

	public const int kDefaultCollectedStarCount = 0;

	public const int kDefaultTouchCount = 3;

	public const int kDefaultCargoTID = 300001;

	public const int kDefaultOreCount = 0;

	public const int kDefaultTutorialTID = 9000001;

	/// <summary>
	/// readonly fixes only the reference; the set starts empty and its contents can still be
	/// changed.
	/// </summary>
	public static readonly HashSet<int> kDefaultOwnedUnit = new HashSet<int>();

	/// <summary>
	/// Ore id read and written through OreTID and used by AddOres.
	/// </summary>
	public int kAddForOreTID = 700001;

	/// <summary>
	/// Amount that AddOres passes on; zero makes AddOres fill it from the current ore count on
	/// first use.
	/// </summary>
	public int kAddForOreCount = 0;

	/// <summary>
	/// Created once when the class is initialized and returned by Current, so every caller shares
	/// this instance.
	/// </summary>
	private static readonly SROptions _current = new SROptions();
	/// <summary>
	/// Exposes kAddForOreTID in the debug menu, limited to ids 700001 through 700028 and stepped by
	/// 1.
	/// </summary>
	[NumberRange(700001.0,700028.0)]
	[Increment(1.0)]
	[Category("PlayerCargo")]
	public int OreTID
	{
		get
		{
			return kAddForOreTID;
		}
		set
		{
			kAddForOreTID = value;
		}
	}

	public static SROptions Current => _current;

	[Category("Action")]
	public bool AutoTouch
	{
		get;
		set;
	}

	[Category("Action")]
	public void GameReset()
	{
		// Only logs and hides the debug panel; no player data is touched here.
		DorroNo.Log.Trace("Game Reseted.");
		SRDebug.Instance.HideDebugPanel();
	}

	[Category("PlayerData")]
	public void FreeLevelUp()
	{
		kFreeLevelUp = true;
	}

	[Category("PlayerData")]
	public void ClearTutorial()
	{
		// Overwrites the current tutorial id with a fixed value.
		GameApp.User.CurrentTutorialTID = 9000012;
	}

	[Category("PlayerCargo")]
	public void AddOres()
	{
		// When the count is zero it is replaced by the player's current count of that ore, and
		// that value is kept, so later calls reuse it. Example: holding 5 of ore 700001 with a
		// count of 0, the first call sets the count to 5 and passes 5 to AddOre, and each later
		// call passes 5 again.
		if (kAddForOreCount == 0)
		{
			kAddForOreCount = GameApp.User.Cargo.GetOresCountByTID(kAddForOreTID);
		}
		GameApp.User.Cargo.AddOre(kAddForOreTID, kAddForOreCount);
	}

	[Category("PlayerStage")]
	public void AddAllPuzzleOnStage()
	{
		PlayerStage currentPlayerStage = GameApp.User.GetCurrentPlayerStage();
		// With no current stage there is nothing to add to, so the action does nothing.
		if (currentPlayerStage == null)
		{
			return;
		}
		// Calls AddOwningPuzzlePieces nine times; the loop index is not passed to it.
		for (int i = 1; i <= 9; i++)
		{
			currentPlayerStage.AddOwningPuzzlePieces();
		}
	}

	[Category("PlayerStage")]
	public void AddAllStarPieceOnStage()
	{
		PlayerStage currentPlayerStage = GameApp.User.GetCurrentPlayerStage();
		if (currentPlayerStage != null)
		{
			// Adds exactly the star count that GetStarCountForExchange reports for this stage.
			currentPlayerStage.AddStar(currentPlayerStage.GetStarCountForExchange());
		}
	}

	[Category("PlayerRelic")]
	public void TreasureboxRewardIsRelics()
	{
		// Flips the flag on each call, then logs the new value.
		if (kTreasureboxRewardIsRelics)
		{
			kTreasureboxRewardIsRelics = false;
		}
		else
		{
			kTreasureboxRewardIsRelics = true;
		}
		DorroNo.Log.Trace("kTreasureboxRewardIsRelics : {0}", kTreasureboxRewardIsRelics);
	}

    public event SROptionsPropertyChanged PropertyChanged;

    public void OnPropertyChanged(string propertyName)
    {
        // Raises PropertyChanged with this instance and the name only when a handler is
        // subscribed; otherwise the call does nothing.
        if (PropertyChanged != null)
        {
            PropertyChanged(this, propertyName);
        }
    }

    /// <summary>
    /// Allows to pass min/max values for a property on DebugMenu
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Property)]
    public sealed class NumberRangeAttribute : System.Attribute
    {
        /// <summary>
        /// The Maximum acceptable number/value for Debug Menu
        /// </summary>
        public readonly double Max;

        /// <summary>
        /// The Minimum acceptable number/value for Debug Menu
        /// </summary>
        public readonly double Min;

        public NumberRangeAttribute(double min, double max)
        {
            Min = min;
            Max = max;
        }
    }

    /// <summary>
    /// Determine the amount to increment (or decrement) the value in DebugMenu
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Property)]
    public sealed class IncrementAttribute : System.Attribute
    {
        /// <summary>
        /// increment (or decrement) amount
        /// </summary>
        public readonly double Increment;

        public IncrementAttribute(double increment)
        {
            Increment = increment;
        }
    }

    /// <summary>
    /// Sort the item in debug menu for display, ascending order
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Method | System.AttributeTargets.Property)]
    public sealed class SortAttribute : System.Attribute
    {
        /// <summary>
        /// the sort order, ascending
        /// </summary>
        public readonly int SortPriority;

        public SortAttribute(int priority)
        {
            SortPriority = priority;
        }
    }

    /// <summary>
    /// Use to override the names during display in DebugMenu
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Method | System.AttributeTargets.Property)]
    public sealed class DisplayNameAttribute : System.Attribute
    {
        /// <summary>
        /// The name displayed on Debug Menu
        /// </summary>
        public readonly string Name;

        public DisplayNameAttribute(string name)
        {
            Name = name;
        }
    }
}
