/*
 * Holds one player's progress and settings in memory and persists it through Unity PlayerPrefs.
 * LoadPlayerProfile reads every key, pushes the values into other systems (sound, localization,
 * the item catalogue, the level tree under the world object, tutorials, ads) and recomputes the
 * derived star total. Mutating calls such as point changes, stat updates, purchases and unlocks
 * end by calling SavePlayerProfile, which recomputes the same derived data and writes every key
 * back. The instance is reached through GetPlayer, so all callers share one object. The load and
 * save methods use the same key names and the same language numbering.
 */
using UnityEngine;
using System;

/// <summary>
/// Player profile reached through the static GetPlayer accessor; its fields are read from and
/// written to PlayerPrefs as a whole by the load and save methods.
/// </summary>
public class BoobRescuePlayer
{
	/// <summary>
	/// Record of best results across games, merged by UpdateStats and stored under the
	/// TotalGamesWon, HighestScore, HighestLevel and LongestChain keys.
	/// </summary>
	public class GlobalStats
	{
		public int m_TotalGamesWon;
		public int m_LongestChain;
		public int m_HighestLevel;
		public int m_HighestScore;
	};

	/// <summary>
	/// Upgrades the player holds. AddItem keeps each type at most once, and only types present here
	/// are written as 1 on save.
	/// </summary>
	BetterList< PlayerUpgrade.UpgradeType > 	m_UpgradeInventory = new BetterList< PlayerUpgrade.UpgradeType >();

	BoobWorld m_WorldState;

	/// <summary>
	/// Point balance as a 64-bit value; it is persisted as a string because PlayerPrefs stores only
	/// int, float and string values.
	/// </summary>
	long m_BoobiePoints;

	/// <summary>
	/// Last raw string read for the balance during load; the save path formats m_BoobiePoints
	/// directly instead of using it.
	/// </summary>
	string BoobiePointsAsString;

	/// <summary>
	/// State of the boost buttons, filled with three entries by LoadPlayerProfile. Public accessors
	/// take 1-based indices, so button 1 is entry 0; SavePlayerProfile reads entries 0 to 2 and
	/// relies on the load having run first.
	/// </summary>
	BetterList< BoostStatus > m_BoostStatus = new BetterList< BoostStatus >();

	/// <summary>
	/// Number of usable boost buttons. It is 1 when no value is saved, and purchases of Capacity_2
	/// to Capacity_5 set it to 2 to 5.
	/// </summary>
	int	m_BoostButtonCapacity;
	/// <summary>
	/// Starts at 1 and is replaced only when a saved value exists. Purchases of Health_Up_1 to
	/// Health_Up_3 raise it to 2, 3 and 4.
	/// </summary>
	int m_HealthBarSegmentCount = 1;

	/// <summary>
	/// Upper bound returned by GetMaxHealthSegmentCount; it matches the value set by the last
	/// health upgrade.
	/// </summary>
	const int g_HealthBarMaxSegmentCount = 4;

	bool m_MusicEnabled;
	bool m_SoundEnabled;

	string m_Language;

	/// <summary>
	/// Sum of stars over all levels under the world object, rebuilt by CalculateProceduralStats on
	/// every load and save.
	/// </summary>
	int		m_TotalStarCount;
		
	BoobRescuePlayer.GlobalStats	m_PlayerStats = new BoobRescuePlayer.GlobalStats();
	
	/// <summary>
	/// Ad-free flag. It is changed only through SetAdFree, so the switch from ads to ad-free
	/// reaches the ad system.
	/// </summary>
	bool m_AdFree;
	
	/// <summary>
	/// Shared instance. The constructor overwrites it, so the most recently constructed player is
	/// the one GetPlayer returns.
	/// </summary>
	static BoobRescuePlayer	g_Player;
	
	public	BoobRescuePlayer()
	{		
		g_Player = this;
	}
	
	public static string	fido = "YOUR_PUBLIC_KEY_PART";
	
	/// <summary>
	/// Player Data Load/Save
	/// </summary>	
	public static BoobRescuePlayer		GetPlayer()
	{
		// Lazily creates the profile on first access. The new object is empty until
		// LoadPlayerProfile is called.
		if( g_Player == null )
		{
			g_Player = new BoobRescuePlayer();
		}
		
		return g_Player;
	}

	/// <summary>
	/// Folds one finished puzzle into the lifetime stats and saves at once. Any result with at
	/// least one star counts as a win. The other three fields keep their maximum; for example, a
	/// stored high score of 1200 and a game with 900 points leaves 1200 unchanged.
	/// </summary>
	public void UpdateStats( TumorGridBehaviour.STumorPuzzleStats lastGameStats )
	{
		if( lastGameStats.stars > 0)
		{//win
			m_PlayerStats.m_TotalGamesWon += 1;
		}
		
		if( m_PlayerStats.m_HighestScore < lastGameStats.points )
		{
			m_PlayerStats.m_HighestScore = lastGameStats.points;
		}
		
		if( m_PlayerStats.m_LongestChain < lastGameStats.longestChain )
		{
			m_PlayerStats.m_LongestChain = lastGameStats.longestChain;
		}
		
		if( m_PlayerStats.m_HighestLevel < lastGameStats.highestLevel )
		{
			m_PlayerStats.m_HighestLevel = lastGameStats.highestLevel;
		}
		
		SavePlayerProfile();
	}
	
	public GlobalStats GetPlayerStats()
	{
		return m_PlayerStats;
	}

	public int 	GetHealthSegmentCount()
		{ return m_HealthBarSegmentCount; }
	public void SetHealthSegmentCount( int val )
		{ m_HealthBarSegmentCount = val; }

	public int GetMaxHealthSegmentCount()
		{ return g_HealthBarMaxSegmentCount; }

	public int	GetTotalStarCount()
	{
		return m_TotalStarCount;
	}
	
	/// <summary>
	/// Restores the whole profile. The boost buttons and upgrade list are rebuilt from empty so a
	/// second call does not append duplicates. Missing keys fall back to the defaults given in each
	/// GetInt call. The method ends with SetAdFree, which saves, so loading always writes the full
	/// profile back.
	/// </summary>
	public void	LoadPlayerProfile()
	{
		// load boobie points
		BoobiePointsAsString = PlayerPrefs.GetString( "boobiepoints", "0" );
		// Convert.ToInt64 throws if the stored string is not a whole decimal number; the default
		// "0" covers a missing key.
		m_BoobiePoints = System.Convert.ToInt64( BoobiePointsAsString );

		// load boostbutton data
		m_BoostStatus.Release();
	
		// Exactly three button slots are created, matching the three numbered key groups read
		// below and the fixed indices 0 to 2 used when saving.
		m_BoostStatus.Add( new BoostStatus() );
		m_BoostStatus.Add( new BoostStatus() );
		m_BoostStatus.Add( new BoostStatus() );

		m_BoostStatus[0].bUnlocked = ( PlayerPrefs.GetInt( "boostbutton_1_unlocked", 0) > 0 ) ? true : false;
		
		m_BoostStatus[1].bUnlocked = ( PlayerPrefs.GetInt( "boostbutton_2_unlocked", 0) > 0 ) ? true : false;

		m_BoostStatus[2].bUnlocked = ( PlayerPrefs.GetInt( "boostbutton_3_unlocked", 0) > 0 ) ? true : false;


		// Looks up the catalogue entry whose identifier matches the saved number. When nothing
		// matches, the slot keeps the definition from its new BoostStatus.
		BoobRescueItem.EBoostIdentifier	id = ( BoobRescueItem.EBoostIdentifier)PlayerPrefs.GetInt ("boostbutton_1_selectedboost", 0 );
		for( int i=0; i<BoobRescueItem.Item().m_BoostList.size; ++i )
		{
			if (BoobRescueItem.Item().m_BoostList[i].Identifier == id)
			{
				m_BoostStatus[ 0 ].m_BoostDefinition = BoobRescueItem.Item().m_BoostList[ i ];
				break;
			}
		}
		
		// first item in boostlist is the unlock icon/nothing
		if( id == BoobRescueItem.EBoostIdentifier.None )
		{
			// For the None identifier, the slot's identifier and sprite are set explicitly,
			// regardless of what the lookup produced.
			m_BoostStatus[ 0 ].m_BoostDefinition.Identifier = BoobRescueItem.EBoostIdentifier.None;
			m_BoostStatus[ 0 ].m_BoostDefinition.sSpriteName = "boost_nothing";
		}
		
		id = ( BoobRescueItem.EBoostIdentifier)PlayerPrefs.GetInt( "boostbutton_2_selectedboost", 0 );
		for( int i=0; i<BoobRescueItem.Item().m_BoostList.size; ++i )
		{
			if (BoobRescueItem.Item().m_BoostList[i].Identifier == id )
			{
				m_BoostStatus[ 1 ].m_BoostDefinition = BoobRescueItem.Item().m_BoostList[ i ];
				break;
			}
		}

		// first item in boostlist is the unlock icon/nothing
		if( id == BoobRescueItem.EBoostIdentifier.None )
		{
			m_BoostStatus[ 1 ].m_BoostDefinition.Identifier = BoobRescueItem.EBoostIdentifier.None;
			m_BoostStatus[ 1 ].m_BoostDefinition.sSpriteName = "boost_nothing";
		}
		
		id = ( BoobRescueItem.EBoostIdentifier)PlayerPrefs.GetInt( "boostbutton_3_selectedboost", 0 );
		for( int i=0; i<BoobRescueItem.Item().m_BoostList.size; ++i )
		{
			if (BoobRescueItem.Item().m_BoostList[i].Identifier == id )
			{
				m_BoostStatus[ 2 ].m_BoostDefinition = BoobRescueItem.Item().m_BoostList[ i ];
				break;
			}
		}

		// first item in boostlist is the unlock icon/nothing
		if( id == BoobRescueItem.EBoostIdentifier.None )
		{
			m_BoostStatus[ 2 ].m_BoostDefinition.Identifier = BoobRescueItem.EBoostIdentifier.None;
			m_BoostStatus[ 2 ].m_BoostDefinition.sSpriteName = "boost_nothing";
		}
		
		// Applied through the setter rather than the field. A first run with no key gives a
		// capacity of 1.
		SetBoostButtonCapacity( PlayerPrefs.GetInt ( "boostbutton_capacity", 1 ) );

		// Checked with HasKey so that the field's default of 1 survives when nothing was saved;
		// the GetInt fallback of 0 is never used.
		if( PlayerPrefs.HasKey ("healthbar_segment_count") )
		{
			m_HealthBarSegmentCount = PlayerPrefs.GetInt( "healthbar_segment_count", 0 );
		}

		
		// Routed through EnableMusic and EnableSound so that the audio systems are switched as
		// well, not only the flags.
		if( PlayerPrefs.GetInt ( "music_enabled", 1 ) > 0 )
			EnableMusic( true );
		else
			EnableMusic( false );
		
		if( PlayerPrefs.GetInt ( "sound_enabled", 1 ) > 0 )
			EnableSound( true );
		else
			EnableSound( false );
		
		// The list is emptied before reapplying the saved upgrade flags, so AddItem sees no
		// earlier entries.
		m_UpgradeInventory.Release();
		
		if( PlayerPrefs.GetInt ( "upgrade_encyclopedia", 0 ) > 0 )
			AddItem( PlayerUpgrade.UpgradeType.ENCYCLOPEDIA );
		
		if( PlayerPrefs.GetInt ( "upgrade_credit_card", 0 ) > 0 )
			AddItem( PlayerUpgrade.UpgradeType.CREDITCARD );
		
		if( PlayerPrefs.GetInt ( "upgrade_laptop_and_glasses", 0 ) > 0 )
			AddItem( PlayerUpgrade.UpgradeType.LAPTOP_AND_GLASSES );
		
		if( PlayerPrefs.GetInt ( "upgrade_briefcase", 0 ) > 0 )
			AddItem( PlayerUpgrade.UpgradeType.BRIEFCASE );
		
		if( PlayerPrefs.GetInt ( "upgrade_chihuahua", 0 ) > 0 )
			AddItem( PlayerUpgrade.UpgradeType.CHIHUAHUA );
		
		if( PlayerPrefs.GetInt ( "upgrade_yoga_mat",  0 ) > 0 )
			AddItem( PlayerUpgrade.UpgradeType.YOGAMAT );
		
		if( PlayerPrefs.GetInt ( "upgrade_spray_tan_and_towel",  0 ) > 0 )
			AddItem( PlayerUpgrade.UpgradeType.SPRAYTAN_AND_TOWEL );
		
		if( PlayerPrefs.GetInt ( "upgrade_directors_hat",  0 ) > 0 )
			AddItem( PlayerUpgrade.UpgradeType.DIRECTORS_HAT );
		
		if( PlayerPrefs.GetInt ( "upgrade_champagne",  0 ) > 0 )
			AddItem( PlayerUpgrade.UpgradeType.CHAMPAGNE );
			
		// Item keys are the enum member name plus a suffix, for example the SlowTime member gives
		// SlowTime_unlocked. Renaming an enum member therefore changes its key, and progress saved
		// under the old name is no longer read.
		if( PlayerPrefs.GetInt ( BoobRescueItem.EItemIdentifier.SlowTime.ToString() + "_unlocked", 0 ) > 0 )
			BoobRescueItem.Item().UnlockItem(  BoobRescueItem.EItemIdentifier.SlowTime );
		
		if( PlayerPrefs.GetInt ( BoobRescueItem.EItemIdentifier.DestroyColor.ToString() + "_unlocked", 0 ) > 0 )
			BoobRescueItem.Item().UnlockItem(  BoobRescueItem.EItemIdentifier.DestroyColor );
		
		if( PlayerPrefs.GetInt ( BoobRescueItem.EItemIdentifier.Capacity_2.ToString() + "_unlocked", 0 ) > 0 )
			BoobRescueItem.Item().UnlockItem(  BoobRescueItem.EItemIdentifier.Capacity_2 );
		
		if( PlayerPrefs.GetInt ( BoobRescueItem.EItemIdentifier.Capacity_3.ToString() + "_unlocked", 0 ) > 0 )
			BoobRescueItem.Item().UnlockItem(  BoobRescueItem.EItemIdentifier.Capacity_3 );
		
		if( PlayerPrefs.GetInt ( BoobRescueItem.EItemIdentifier.Capacity_4.ToString() + "_unlocked", 0 ) > 0 )
			BoobRescueItem.Item().UnlockItem(  BoobRescueItem.EItemIdentifier.Capacity_4 );

		if( PlayerPrefs.GetInt ( BoobRescueItem.EItemIdentifier.Capacity_5.ToString() + "_unlocked", 0 ) > 0 )
			BoobRescueItem.Item().UnlockItem(  BoobRescueItem.EItemIdentifier.Capacity_5 );
		
		if( PlayerPrefs.GetInt ( BoobRescueItem.EItemIdentifier.Health_Up_1.ToString() + "_unlocked", 0 ) > 0 )
			BoobRescueItem.Item().UnlockItem(  BoobRescueItem.EItemIdentifier.Health_Up_1 );

		if( PlayerPrefs.GetInt ( BoobRescueItem.EItemIdentifier.Health_Up_2.ToString() + "_unlocked", 0 ) > 0 )
			BoobRescueItem.Item().UnlockItem(  BoobRescueItem.EItemIdentifier.Health_Up_2 );

		if( PlayerPrefs.GetInt ( BoobRescueItem.EItemIdentifier.Health_Up_3.ToString() + "_unlocked", 0 ) > 0 )
			BoobRescueItem.Item().UnlockItem(  BoobRescueItem.EItemIdentifier.Health_Up_3 );
		if( PlayerPrefs.GetInt ( BoobRescueItem.EItemIdentifier.Bomb.ToString() + "_unlocked", 0 ) > 0 )
			BoobRescueItem.Item().UnlockItem(  BoobRescueItem.EItemIdentifier.Bomb );

		
		// Purchased flags are stored separately from unlocked flags. Each set is reapplied through
		// its own catalogue call.
		if( PlayerPrefs.GetInt ( BoobRescueItem.EItemIdentifier.SlowTime.ToString() + "_purchased", 0 ) > 0 )
			BoobRescueItem.Item().SetItemPurchased(  BoobRescueItem.EItemIdentifier.SlowTime );
		
		if( PlayerPrefs.GetInt ( BoobRescueItem.EItemIdentifier.DestroyColor.ToString() + "_purchased", 0 ) > 0 )
			BoobRescueItem.Item().SetItemPurchased(  BoobRescueItem.EItemIdentifier.DestroyColor );
		
		if( PlayerPrefs.GetInt ( BoobRescueItem.EItemIdentifier.Capacity_2.ToString() + "_purchased", 0 ) > 0 )
			BoobRescueItem.Item().SetItemPurchased(  BoobRescueItem.EItemIdentifier.Capacity_2 );
		
		if( PlayerPrefs.GetInt ( BoobRescueItem.EItemIdentifier.Capacity_3.ToString() + "_purchased", 0 ) > 0 )
			BoobRescueItem.Item().SetItemPurchased(  BoobRescueItem.EItemIdentifier.Capacity_3 );
		
		if( PlayerPrefs.GetInt ( BoobRescueItem.EItemIdentifier.Capacity_4.ToString() + "_purchased", 0 ) > 0 )
			BoobRescueItem.Item().SetItemPurchased(  BoobRescueItem.EItemIdentifier.Capacity_4 );

		if( PlayerPrefs.GetInt ( BoobRescueItem.EItemIdentifier.Capacity_5.ToString() + "_purchased", 0 ) > 0 )
			BoobRescueItem.Item().SetItemPurchased(  BoobRescueItem.EItemIdentifier.Capacity_5 );
		
		if( PlayerPrefs.GetInt ( BoobRescueItem.EItemIdentifier.Health_Up_1.ToString() + "_purchased", 0 ) > 0 )
			BoobRescueItem.Item().SetItemPurchased(  BoobRescueItem.EItemIdentifier.Health_Up_1 );

		if( PlayerPrefs.GetInt ( BoobRescueItem.EItemIdentifier.Health_Up_2.ToString() + "_purchased", 0 ) > 0 )
			BoobRescueItem.Item().SetItemPurchased(  BoobRescueItem.EItemIdentifier.Health_Up_2 );

		if( PlayerPrefs.GetInt ( BoobRescueItem.EItemIdentifier.Health_Up_3.ToString() + "_purchased", 0 ) > 0 )
			BoobRescueItem.Item().SetItemPurchased(  BoobRescueItem.EItemIdentifier.Health_Up_3 );
		if( PlayerPrefs.GetInt ( BoobRescueItem.EItemIdentifier.Bomb.ToString() + "_purchased", 0 ) > 0 )
			BoobRescueItem.Item().SetItemPurchased(  BoobRescueItem.EItemIdentifier.Bomb );

		
		// Boost availability uses the boost enum names with the _boostavailable suffix. Only the
		// three boosts listed here are read, matching the three that are saved.
		if( PlayerPrefs.GetInt ( BoobRescueItem.EBoostIdentifier.SlowTime.ToString() + "_boostavailable", 0 ) > 0 )
			BoobRescueItem.Item().SetBoostUnlocked( BoobRescueItem.EBoostIdentifier.SlowTime );
		
		if( PlayerPrefs.GetInt ( BoobRescueItem.EBoostIdentifier.DestroyColor.ToString() + "_boostavailable", 0 ) > 0 )
			BoobRescueItem.Item().SetBoostUnlocked( BoobRescueItem.EBoostIdentifier.DestroyColor );

		if( PlayerPrefs.GetInt ( BoobRescueItem.EBoostIdentifier.Bomb.ToString() + "_boostavailable", 0 ) > 0 )
			BoobRescueItem.Item().SetBoostUnlocked( BoobRescueItem.EBoostIdentifier.Bomb );

		// The value -1 can only come from a missing key, because saving always writes a number
		// from 0 to 4.
		int language = PlayerPrefs.GetInt( "gamelanguage", -1 );
		if( language == -1 ) // catch startup with no saved data, therefore guessing based on system language
		{
			// Any system language outside the five checked below stays at 0 and is shown as
			// english.
			language = 0;

			if (Application.systemLanguage == SystemLanguage.English)	// english
				language = 0;
			if (Application.systemLanguage == SystemLanguage.German)	// german
				language = 1;
			if (Application.systemLanguage == SystemLanguage.Portuguese)		// portuguese
				language = 2;
			if (Application.systemLanguage == SystemLanguage.Spanish)		// spanish
				language = 3;
			if (Application.systemLanguage == SystemLanguage.French)	// french
				language = 4;
		}
		
		// Turns the number into the lowercase name that SetLanguage expects. For example, a German
		// system with no saved value gives 1, then "german", which SetLanguage turns into
		// "German". Unknown numbers fall back to english.
		m_Language = "english";
		if( language == 1 )
			m_Language = "german";
		if( language == 2 )
			m_Language = "portoguese";
		if( language == 3 )
			m_Language = "spanish";
		if( language == 4 )
			m_Language = "french";
		
		SetLanguage( m_Language );
		
		// The world must be loaded before CalculateProceduralStats below, because the star total
		// is summed from the levels this step fills in.
		LoadBoobWorldState();
		
		// The tutorial system may not exist yet; in that case its preferences are not loaded here.
		if( TutorialSystem.m_Instance != null )
			TutorialSystem.m_Instance.LoadPreferences();
		
		// global stats
		m_PlayerStats.m_TotalGamesWon = PlayerPrefs.GetInt( "TotalGamesWon", 0 );
		m_PlayerStats.m_HighestScore = PlayerPrefs.GetInt( "HighestScore", 0 );
		m_PlayerStats.m_HighestLevel = PlayerPrefs.GetInt( "HighestLevel", 0 );
		m_PlayerStats.m_LongestChain = PlayerPrefs.GetInt( "LongestChain", 0 );
		
		// Runs after the level data has been restored, so the star total and the chapter check see
		// the saved stars.
		CalculateProceduralStats();
		
		// Kept last because SetAdFree saves the whole profile. Every field it writes must already
		// have been read, or the defaults would overwrite the stored values.
		SetAdFree( ( PlayerPrefs.GetInt( "adfree", 0 ) > 0 ) );
	}
	
	/// <summary>
	/// Restores unlock flags, high scores and stars for every object under the world that carries a
	/// save identifier. Objects without a stored key keep their scene values.
	/// </summary>
	void LoadBoobWorldState()
	{
		// loads all levels/chapters unlock status
		
		if( !BoobWorld.m_instance )
		{
			Debug.LogError( "Error - Boob World not initialized. Cannot load profile." );
		}
			
		// Finds every object under the world object that has a SaveIdentifierString; its
		// SaveIdentifier is the PlayerPrefs key for that chapter or level.
		SaveIdentifierString[] stringArray = BoobWorld.m_instance.gameObject.GetComponentsInChildren< SaveIdentifierString >();
		foreach( SaveIdentifierString idString in stringArray )
		{
			BoobRescueChapter c = idString.gameObject.GetComponent< BoobRescueChapter >();
			BoobRescueLevel l = idString.gameObject.GetComponent< BoobRescueLevel >();
			
			if( PlayerPrefs.HasKey( idString.SaveIdentifier ) )
			{
				if( c )
				{
					// Any nonzero stored value counts as unlocked. A chapter and a level on the
					// same object read the same key.
					c.m_Unlocked = PlayerPrefs.GetInt( idString.SaveIdentifier ) == 0 ? false : true;
				}
				
				if( l )
				{
					l.m_Unlocked = PlayerPrefs.GetInt( idString.SaveIdentifier ) == 0 ? false : true;				
					
					// These keys have no explicit default, so a level whose unlock key exists but
					// which has no score or star key gets 0 for both.
					l.SetHighScore( PlayerPrefs.GetInt( idString.SaveIdentifier + "_HIGHSCORE" ) );
					l.SetStars( PlayerPrefs.GetInt( idString.SaveIdentifier + "_STARS" ) );
				}
			}
		}
	}
	
	/// <summary>
	/// Writes the unlock flag of each chapter and level, plus each level's score and stars, under
	/// its SaveIdentifier key and the _HIGHSCORE and _STARS suffixes read by LoadBoobWorldState.
	/// </summary>
	void SaveBoobWorldState()
	{
		SaveIdentifierString[] stringArray = BoobWorld.m_instance.gameObject.GetComponentsInChildren< SaveIdentifierString >();
		foreach( SaveIdentifierString idString in stringArray )
		{
			BoobRescueChapter c = idString.gameObject.GetComponent< BoobRescueChapter >();
			if( c )
			{
				PlayerPrefs.SetInt( idString.SaveIdentifier, c.m_Unlocked ? 1 : 0 );
			}
			
			BoobRescueLevel l = idString.gameObject.GetComponent< BoobRescueLevel >();
			if( l )
			{
				// If one object is both a chapter and a level, this write comes second, so the
				// level's flag is the one stored.
				PlayerPrefs.SetInt( idString.SaveIdentifier, l.m_Unlocked ? 1 : 0 );
				PlayerPrefs.SetInt( idString.SaveIdentifier + "_HIGHSCORE", l.GetHighScore() );
				PlayerPrefs.SetInt( idString.SaveIdentifier + "_STARS", l.GetStars() );
			}
		}
	}
	
	/// <summary>
	/// Rebuilds values that are derived rather than stored, and is called at the start of both load
	/// and save. The total is reset to zero before summing, so repeated calls do not add up.
	/// </summary>
	void	CalculateProceduralStats()
	{
		//gather data
		m_TotalStarCount = 0;
		
		BoobRescueLevel[] levelArray = BoobWorld.m_instance.gameObject.GetComponentsInChildren< BoobRescueLevel >();
		foreach( BoobRescueLevel level in levelArray )
		{
			m_TotalStarCount += level.GetStars();
		}
		
		// Called only after the star total has been rebuilt.
		BoobWorld.m_instance.CheckChapterRequirementsAndCalculateUnlockableLevels();
	}

	//SAVE DATA	
	public void 	SavePlayerProfile()
	{	
		// Derived values are refreshed before anything is written.
		CalculateProceduralStats();
		
		// The long is stored as its decimal string, matching the Convert.ToInt64 call in
		// LoadPlayerProfile.
		PlayerPrefs.SetString( "boobiepoints", m_BoobiePoints.ToString() );
		
		// Upgrade keys are written only for held upgrades. A key already stored as 1 is not reset
		// when the upgrade is missing from the list.
		if( HasItem( PlayerUpgrade.UpgradeType.ENCYCLOPEDIA ) )
			PlayerPrefs.SetInt ( "upgrade_encyclopedia", 1 );
		
		if( HasItem( PlayerUpgrade.UpgradeType.CREDITCARD ) )
			PlayerPrefs.SetInt ( "upgrade_credit_card", 1 );
		
		if( HasItem(  PlayerUpgrade.UpgradeType.LAPTOP_AND_GLASSES ) )
			PlayerPrefs.SetInt ( "upgrade_laptop_and_glasses", 1 );
	
		if( HasItem(  PlayerUpgrade.UpgradeType.BRIEFCASE ) )
			PlayerPrefs.SetInt ( "upgrade_briefcase", 1 );
		
		if( HasItem(  PlayerUpgrade.UpgradeType.CHIHUAHUA ) )
			PlayerPrefs.SetInt ( "upgrade_chihuahua", 1 );
		
		if( HasItem(  PlayerUpgrade.UpgradeType.YOGAMAT ) )
			PlayerPrefs.SetInt ( "upgrade_yoga_mat", 1 );
		
		if( HasItem(  PlayerUpgrade.UpgradeType.SPRAYTAN_AND_TOWEL ) )
			PlayerPrefs.SetInt ( "upgrade_spray_tan_and_towel", 1 );
		
		if( HasItem(  PlayerUpgrade.UpgradeType.DIRECTORS_HAT ) )
			PlayerPrefs.SetInt ( "upgrade_directors_hat", 1 );
		
		if( HasItem(  PlayerUpgrade.UpgradeType.CHAMPAGNE ) )
			PlayerPrefs.SetInt ( "upgrade_champagne", 1 );

		
		PlayerPrefs.SetInt( "boostbutton_1_unlocked", m_BoostStatus[0].bUnlocked ? 1 : 0 );
		PlayerPrefs.SetInt( "boostbutton_2_unlocked", m_BoostStatus[1].bUnlocked ? 1 : 0 );
		PlayerPrefs.SetInt( "boostbutton_3_unlocked", m_BoostStatus[2].bUnlocked ? 1 : 0 );
		
		// The selected boost is stored as the integer value of its identifier. Load casts it back
		// and searches the catalogue for a match.
		PlayerPrefs.SetInt( "boostbutton_1_selectedboost", (int)m_BoostStatus[0].m_BoostDefinition.Identifier );
		PlayerPrefs.SetInt( "boostbutton_2_selectedboost", (int)m_BoostStatus[1].m_BoostDefinition.Identifier );
		PlayerPrefs.SetInt( "boostbutton_3_selectedboost", (int)m_BoostStatus[2].m_BoostDefinition.Identifier );
		
		PlayerPrefs.SetInt( "boostbutton_capacity", m_BoostButtonCapacity );

		PlayerPrefs.SetInt( "healthbar_segment_count", m_HealthBarSegmentCount );
			
		PlayerPrefs.SetInt( BoobRescueItem.EItemIdentifier.SlowTime.ToString() + "_unlocked", BoobRescueItem.Item().IsItemUnlocked( BoobRescueItem.EItemIdentifier.SlowTime ) ? 1 : 0 );
		PlayerPrefs.SetInt( BoobRescueItem.EItemIdentifier.DestroyColor.ToString() + "_unlocked",BoobRescueItem.Item().IsItemUnlocked( BoobRescueItem.EItemIdentifier.DestroyColor ) ? 1 : 0 );
		PlayerPrefs.SetInt( BoobRescueItem.EItemIdentifier.Capacity_2.ToString() + "_unlocked", BoobRescueItem.Item().IsItemUnlocked( BoobRescueItem.EItemIdentifier.Capacity_2 ) ? 1 : 0 );
		PlayerPrefs.SetInt( BoobRescueItem.EItemIdentifier.Capacity_3.ToString() + "_unlocked", BoobRescueItem.Item().IsItemUnlocked( BoobRescueItem.EItemIdentifier.Capacity_3 ) ? 1 : 0 );
		PlayerPrefs.SetInt( BoobRescueItem.EItemIdentifier.Capacity_4.ToString() + "_unlocked", BoobRescueItem.Item().IsItemUnlocked( BoobRescueItem.EItemIdentifier.Capacity_4 ) ? 1 : 0 );
		PlayerPrefs.SetInt( BoobRescueItem.EItemIdentifier.Capacity_5.ToString() + "_unlocked", BoobRescueItem.Item().IsItemUnlocked( BoobRescueItem.EItemIdentifier.Capacity_5 ) ? 1 : 0 );
		
		PlayerPrefs.SetInt( BoobRescueItem.EItemIdentifier.Health_Up_1.ToString() + "_unlocked", BoobRescueItem.Item().IsItemUnlocked( BoobRescueItem.EItemIdentifier.Health_Up_1 ) ? 1 : 0 );
		PlayerPrefs.SetInt( BoobRescueItem.EItemIdentifier.Health_Up_2.ToString() + "_unlocked", BoobRescueItem.Item().IsItemUnlocked( BoobRescueItem.EItemIdentifier.Health_Up_2 ) ? 1 : 0 );
		PlayerPrefs.SetInt( BoobRescueItem.EItemIdentifier.Health_Up_3.ToString() + "_unlocked", BoobRescueItem.Item().IsItemUnlocked( BoobRescueItem.EItemIdentifier.Health_Up_3 ) ? 1 : 0 );
		
		PlayerPrefs.SetInt( BoobRescueItem.EItemIdentifier.Bomb.ToString() + "_unlocked", BoobRescueItem.Item().IsItemUnlocked(  BoobRescueItem.EItemIdentifier.Bomb ) ? 1 : 0 );
			
		PlayerPrefs.SetInt( BoobRescueItem.EItemIdentifier.SlowTime.ToString() + "_purchased", BoobRescueItem.Item().IsItemPurchased( BoobRescueItem.EItemIdentifier.SlowTime ) ? 1 : 0 );
		PlayerPrefs.SetInt( BoobRescueItem.EItemIdentifier.DestroyColor.ToString() + "_purchased", BoobRescueItem.Item().IsItemPurchased( BoobRescueItem.EItemIdentifier.DestroyColor ) ? 1 : 0 );
		PlayerPrefs.SetInt( BoobRescueItem.EItemIdentifier.Capacity_2.ToString() + "_purchased", BoobRescueItem.Item().IsItemPurchased( BoobRescueItem.EItemIdentifier.Capacity_2 ) ? 1 : 0 );
		PlayerPrefs.SetInt( BoobRescueItem.EItemIdentifier.Capacity_3.ToString() + "_purchased", BoobRescueItem.Item().IsItemPurchased( BoobRescueItem.EItemIdentifier.Capacity_3 ) ? 1 : 0 );
		PlayerPrefs.SetInt( BoobRescueItem.EItemIdentifier.Capacity_4.ToString() + "_purchased", BoobRescueItem.Item().IsItemPurchased( BoobRescueItem.EItemIdentifier.Capacity_4 ) ? 1 : 0 );
		PlayerPrefs.SetInt( BoobRescueItem.EItemIdentifier.Capacity_5.ToString() + "_purchased", BoobRescueItem.Item().IsItemPurchased( BoobRescueItem.EItemIdentifier.Capacity_5 ) ? 1 : 0 );
		
		PlayerPrefs.SetInt( BoobRescueItem.EItemIdentifier.Health_Up_1.ToString() + "_purchased", BoobRescueItem.Item().IsItemPurchased( BoobRescueItem.EItemIdentifier.Health_Up_1 ) ? 1 : 0 );
		PlayerPrefs.SetInt( BoobRescueItem.EItemIdentifier.Health_Up_2.ToString() + "_purchased", BoobRescueItem.Item().IsItemPurchased( BoobRescueItem.EItemIdentifier.Health_Up_2 ) ? 1 : 0 );
		PlayerPrefs.SetInt( BoobRescueItem.EItemIdentifier.Health_Up_3.ToString() + "_purchased", BoobRescueItem.Item().IsItemPurchased( BoobRescueItem.EItemIdentifier.Health_Up_3 ) ? 1 : 0 );
		
		PlayerPrefs.SetInt( BoobRescueItem.EItemIdentifier.Bomb.ToString() + "_purchased", BoobRescueItem.Item().IsItemPurchased( BoobRescueItem.EItemIdentifier.Bomb ) ? 1 : 0 );
		
		PlayerPrefs.SetInt( BoobRescueItem.EBoostIdentifier.SlowTime.ToString() + "_boostavailable", BoobRescueItem.Item().IsBoostUnlocked( BoobRescueItem.EBoostIdentifier.SlowTime ) ? 1 : 0 );
		PlayerPrefs.SetInt( BoobRescueItem.EBoostIdentifier.DestroyColor.ToString() + "_boostavailable", BoobRescueItem.Item().IsBoostUnlocked( BoobRescueItem.EBoostIdentifier.DestroyColor ) ? 1 : 0 );
		PlayerPrefs.SetInt( BoobRescueItem.EBoostIdentifier.Bomb.ToString() + "_boostavailable", BoobRescueItem.Item().IsBoostUnlocked( BoobRescueItem.EBoostIdentifier.Bomb ) ? 1 : 0 );


		PlayerPrefs.SetInt( "music_enabled", m_MusicEnabled ? 1 : 0 );
		PlayerPrefs.SetInt( "sound_enabled", m_SoundEnabled ? 1 : 0 );
		
		// Uses the same number-to-name mapping as LoadPlayerProfile. A language name outside these
		// five writes nothing, so the previous value stays.
		if( m_Language == "english" )
			PlayerPrefs.SetInt( "gamelanguage", 0 );
		if( m_Language == "german" )
			PlayerPrefs.SetInt( "gamelanguage", 1 );
		if( m_Language == "portoguese" )
			PlayerPrefs.SetInt( "gamelanguage", 2 );
		if( m_Language == "spanish" )
			PlayerPrefs.SetInt( "gamelanguage", 3 );
		if( m_Language == "french" )
			PlayerPrefs.SetInt( "gamelanguage", 4 );
		
		SaveBoobWorldState();
		
		if( TutorialSystem.m_Instance != null )
			TutorialSystem.m_Instance.SavePreferences();
		
		// global stats
		PlayerPrefs.SetInt( "TotalGamesWon", m_PlayerStats.m_TotalGamesWon );
		PlayerPrefs.SetInt( "HighestScore", m_PlayerStats.m_HighestScore );
		PlayerPrefs.SetInt( "HighestLevel", m_PlayerStats.m_HighestLevel );
		PlayerPrefs.SetInt( "LongestChain", m_PlayerStats.m_LongestChain );
		
		PlayerPrefs.SetInt( "adfree", ( IsGameAdFree() ? 1 : 0 ) );
		
		// Flushes all the SetInt and SetString calls above to storage in one step at the end.
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Sound
	/// </summary>
	public void	EnableMusic( bool bEnable )
	{
		m_MusicEnabled = bEnable;
		
		// The flag and the music system are changed together, so IsMusicEnabled matches what is
		// playing.
		SoundSystem.EnableMusic( bEnable );
	}
	
	public bool	IsMusicEnabled()
	{
		return m_MusicEnabled;
	}
	
	/// <summary>
	/// Sound is switched by setting the NGUI sound volume to full or zero, not by a separate mute
	/// state.
	/// </summary>
	public void	EnableSound( bool bEnable )
	{
		if( bEnable )
			NGUITools.soundVolume = 1.0f;
		else
			NGUITools.soundVolume = 0.0f;
		
		m_SoundEnabled = bEnable;
	}
	
	public bool	IsSoundEnabled()
	{
		return m_SoundEnabled;
	}
	
	
	/// <summary>
	/// Localization
	/// </summary>
	public void	SetLanguage( string language )
	{
		m_Language = language;
		
		// Capitalizes the first letter and lowercases the rest, so "german" becomes "German"
		// before it is passed to Localization.language. An empty string would fail at index 0.
		string newlanguage = char.ToUpper(m_Language[0]) + m_Language.Substring( 1 ).ToLower(); 

		Localization.language = newlanguage;
	}
	
	public string	GetLanguage()
	{
		return m_Language;
	}
	
	/// <summary>
	/// Boobie Points
	/// </summary>
	public long	GetBoobiePoints()
	{
		return m_BoobiePoints;
	}
	
	/// <summary>
	/// Each change of the balance triggers a full profile save.
	/// </summary>
	public void	AddBoobiePoints( long add )
	{
		m_BoobiePoints += add;
		
		SavePlayerProfile();
	}
	
	public void	RemoveBoobiePoints( long points )
	{
		// The amount is subtracted with no check against the balance, so a cost larger than the
		// balance leaves a negative value, which is then saved.
		m_BoobiePoints -= points;
		
		SavePlayerProfile();
	}
	
	/// <summary>
	/// Shop / Upgrades
	/// </summary>
	public bool		AddItem( PlayerUpgrade.UpgradeType item )
	{
		// Duplicates are rejected with false, so each upgrade type is held at most once.
		if( m_UpgradeInventory.Contains( item ) )
		{
			return false;
		}
		
		m_UpgradeInventory.Add( item );
		
		return true;
	}
	
	/// <summary>
	/// Returns whether the upgrade was held and has now been removed. It does not save.
	/// </summary>
	public bool		RemoveItem( PlayerUpgrade.UpgradeType item )
	{
		if( m_UpgradeInventory.Contains( item ) )
		{
			m_UpgradeInventory.Remove( item );
			
			return true;
		}
		
		return false;
	}
	
	public bool 	HasItem( PlayerUpgrade.UpgradeType item )
	{
		for( int i=0; i<m_UpgradeInventory.size; ++i )
		{
			if( m_UpgradeInventory[ i ] == item )
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// After Release the list is empty. Nothing is saved, so the stored upgrade keys keep their
	/// values.
	/// </summary>
	public void		ClearInventory()
	{
		for( int i=0; i<m_UpgradeInventory.size; ++i )
		{
			m_UpgradeInventory.RemoveAt( i );
		}
		
		m_UpgradeInventory.Release();
	}

					
	/// <summary>
	/// Shop / Upgrades
	/// Shop Button Upgrade
	/// </summary>
	public void SetShopItemUnlocked()
	{
		SavePlayerProfile();
	}

	/// <summary>
	/// idx is 1-based, so 1 to 3 address the three slots. 0 or 4 fall outside the list built during
	/// load.
	/// </summary>
	public void	SetBoostButtonUnlocked( int idx, bool bUnlocked )
	{
		m_BoostStatus[ idx - 1 ].bUnlocked = bUnlocked;
		
		SavePlayerProfile();
	}
	
	public BoobRescueItem.BoostDefinition GetBoostButtonSelectedBoost( int idx )
	{
		return m_BoostStatus[ idx - 1 ].m_BoostDefinition;
	}
	
	/// <summary>
	/// Changes only memory; the choice is persisted the next time something calls
	/// SavePlayerProfile.
	/// </summary>
	public void SetBoostButtonSelectedBoost( int idx, BoobRescueItem.BoostDefinition boost )
	{
		m_BoostStatus[ idx - 1 ].m_BoostDefinition = boost;
	}
	
	public bool GetBoostButtonUnlocked( int idx )
	{
		return m_BoostStatus[ idx - 1 ].bUnlocked;
	}
	
	public void SetBoostButtonCapacity( int iCapacity )
	{
		m_BoostButtonCapacity = iCapacity;
	}

	public int GetBoostButtonCapacity()
	{
		return m_BoostButtonCapacity;
	}
	
	/// <summary>
	/// Applies every effect of a purchase and then saves. RemoveBoobiePoints already saves once,
	/// before the purchase flags change, so the final save is needed to store them. The capacity
	/// and health branches map fixed items to fixed values; for example, buying Capacity_3 sets the
	/// capacity to 3 and buying Health_Up_2 sets the health segments to 3.
	/// </summary>
	public void BuyItemFromShop( BoobRescueItem.ItemDefinition itemdef )
	{
		RemoveBoobiePoints( itemdef.iCost );
		
		BoobRescueItem.Item().SetItemPurchased( itemdef.Identifier );
		
		if( itemdef.BoostIdentifier != BoobRescueItem.EBoostIdentifier.None )
		{
			BoobRescueItem.Item().SetBoostUnlocked( itemdef.BoostIdentifier );
		}
		
		//set new capacity
		if( itemdef.Identifier == BoobRescueItem.EItemIdentifier.Capacity_2 )
		{
			SetBoostButtonCapacity( 2 );
		}
		
		if( itemdef.Identifier == BoobRescueItem.EItemIdentifier.Capacity_3 )
		{
			SetBoostButtonCapacity( 3 );
		}
		
		if( itemdef.Identifier == BoobRescueItem.EItemIdentifier.Capacity_4 )
		{
			SetBoostButtonCapacity( 4 );
		}
		
		if( itemdef.Identifier == BoobRescueItem.EItemIdentifier.Capacity_5 )
		{
			SetBoostButtonCapacity( 5 );
		}
		
		if( itemdef.Identifier == BoobRescueItem.EItemIdentifier.Health_Up_1 )
		{
			SetHealthSegmentCount( 2 );
		}
		
		if( itemdef.Identifier == BoobRescueItem.EItemIdentifier.Health_Up_2 )
		{
			SetHealthSegmentCount( 3 );
		}
		
		if( itemdef.Identifier == BoobRescueItem.EItemIdentifier.Health_Up_3 )
		{
			SetHealthSegmentCount( 4 );
		}
		
		// A purchase can unlock a further catalogue item, unless it names Nothing.
		if( itemdef.m_ItemToUnlock != BoobRescueItem.EItemIdentifier.Nothing )
		{
			BoobRescueItem.Item().UnlockItem( itemdef.m_ItemToUnlock );
		}
		
		GetPlayer().SavePlayerProfile();

	}

	public void SetAdFree( bool adfree )
	{
		// GoAdFree is called only when the flag switches from false to true and an ad system
		// instance exists. Reloading an already ad-free profile, or calling this before the ad
		// system exists, does not call it.
		if( AdSystem.m_instance != null &&
			m_AdFree == false &&
			adfree )
		{
			AdSystem.m_instance.GoAdFree();
		}
		
		m_AdFree = adfree;
		
		// Saves on every call, including the call at the end of LoadPlayerProfile.
		SavePlayerProfile();
	}
	
	public bool IsGameAdFree()
	{
		return m_AdFree;
	}
}
