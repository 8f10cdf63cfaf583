/*
 * Runs a hex-grid puzzle in which tumour cells grow outward from a start cell, the player drags
 * across adjacent cells of one colour to clear chains, and a health value drains until it drops
 * below the amount held back by health-blocker cells. Start reads level data and builds the cells
 * on a flat hex map. StartPuzzle, optionally after a tutorial, spawns the shape spawner, turrets,
 * blocked cells and eight tumour cells, and only then sets GameInProgress. While in progress, each
 * Update drives chain input, the board-clear bonus, colour changers, growth, the inward pull,
 * boosts, health, levelling and turret shots. A released chain of three or more is scored, may
 * match the spawner's current shape and sets off any bombs in it; GameEnd rates the result and
 * plays the end sequence before GameFinishedCallback fires.
 */
#region Using Directives

using Gamelogic.Grids;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

#endregion

/// <summary>
/// The active board is published through the static instance field, which Start assigns.
/// </summary>
public class TumorGridBehaviour : MonoBehaviour {
    public static string anna = "LICENSE_KEY_PLACEHOLDER";
    #region Prefabs

    public GameObject				ShapeSpawnerGO;
	public GameObject cellPrefab;
	public GameObject root;

	public ShapePreviewer			m_ShapePreviewer;

	public AudioSource				m_SFXDestroyNode;
	public AudioSource				m_SFXHighlightNode;
	public AudioSource				m_SFXDestroyDiamond;
	public AudioSource				m_SFXBombExploded;
	public AudioSource				m_SFXBombPlaced;
	public AudioSource				m_SFXFreeze;
	public AudioSource				m_SFXIceTurretShoot;
	public AudioSource				m_SFXColorChanger;
	public AudioSource				m_SFXSlowTimeStart;
	public AudioSource				m_SFXSlowTimeEnd;
	public AudioSource				m_SFXHealthBlockerSpawn;
	public AudioSource				m_SFXLongChain;
	public AudioSource				m_SFXFireTurret;

	public GameObject				m_ScorePopup;
	public GameScreen				m_GameScreen;

	public Texture2D lineTex;


	/// <summary>
	/// Set once the board-clear bonus has been paid so it is not paid every frame; CreateTumorCell
	/// resets it, so the board must gain a cell before another clear can pay again.
	/// </summary>
	private bool m_PauseBoardClearCheck = false;
	#endregion

	#region MayBe Debug
	public GameObject DEBUG_PREFAB;
	public GameObject DEBUG_PREFABMOUSE;
	private GameObject DebugMouseGO;
	#endregion

	public GameObject TumorNodePrefab;
	public GameObject BombPrefab;
	/// <summary>
	/// Every use of GameHUD is null-checked, so the board also runs with no HUD attached.
	/// </summary>
	[HideInInspector]
	public GameHUD GameHUD;

	/// <summary>
	/// Gates Update and infection spread; set true at the end of StartPuzzleInternal, toggled by
	/// Pause and set false by GameEnd.
	/// </summary>
	[HideInInspector]
	public bool GameInProgress = false;

	public static TumorGridBehaviour instance = null;

	#region Stats Types

	/// <summary>
	/// End-of-game summary filled by GameEnd. stars stays -1 until rated; GameEnd sets 0 when too
	/// few shapes were matched and 1 to 3 by point thresholds otherwise.
	/// </summary>
	public class STumorPuzzleStats {
		public int					points;
		public float				timeInSeconds;
		public int					highestLevel;
		public int					longestChain;
		public int					cellsDestroyed;
		public int					shapesMatched;
		public int					shapesMissed;
		public int					perStarBP;
		public int					stars = -1;
	};

	public delegate void ChainCleared( int count );
	public ChainCleared ChainClearedCallback;

	public delegate void ChainExtended( int chainLength );
	public ChainExtended ChainExtendedCallback;

	public delegate void ChainTooShort();
	public ChainTooShort ChainTooShortCallback;

	/// <summary>
	/// The points passed in already include the chain's multiplier.
	/// </summary>
	public delegate void PatternCleared( ShapeDefinition shapeDef, int points );
	public PatternCleared PatternClearedCallback;

	public delegate void GameFinished( STumorPuzzleStats gameStats );
	public GameFinished GameFinishedCallback;

	public delegate void BoardCleard();
	public BoardCleard BoardClearedCallback;

	/// <summary>
	/// Reports a boost's outcome to whoever triggered it; BoostCallback invokes it at most once.
	/// </summary>
	public delegate void GenericCallBackFunction( bool success );

	public delegate void LevelChange( int newLevel );
	public LevelChange LevelChangeCallback;

	public delegate void NewShape( ShapeDefinition newShape );
	public NewShape NewShapeCallbacks;

	/// <summary>
	/// CreateTumorCell raises this with false on every new cell, and GrowTumor raises it with true
	/// when no free cell remains, so subscribers may get repeated calls with the same value.
	/// </summary>
	public delegate void ExtraFastHealthLoss( bool enabled );
	public ExtraFastHealthLoss ExtraFastHealthLossCallback;

	public delegate void PuzzleStartedFunc();
	public PuzzleStartedFunc PuzzleStartedCallback;

	#endregion

	#region Gameplay

	/// <summary>
	/// Base value per cleared cell; a chain whose first cell is a diamond scores diamondPoints as
	/// its base instead.
	/// </summary>
	private const int			nodePoints = 10;
	private const int			diamondPoints = 100;
	/// <summary>
	/// Seconds between growth waves; replaced from level data and cut by LevelChangeSpawnRate at
	/// each level-up.
	/// </summary>
	private float				TumorGrowSeconds = 1.5f;
	public int					tumorGrowCells = 1;
	
	private int					ShapesToWin = 5;
	
	private int					nodesDestroyed = 0;
	
	int longestChain = 0;

	int points = 0;

	int shapesMatched = 0;

	int shapesMissed = 0;

	/// <summary>
	/// Counts cells cleared by chains; UpdateLevel subtracts CellsToNextLevel and keeps the
	/// remainder.
	/// </summary>
	int cellsSinceLastLevel = 0;

	float timeInSeconds = 0;

	/// <summary>
	/// Sum of healthBlockedPerBlocker for each live health blocker; health falling below it ends
	/// the game.
	/// </summary>
	float blockedHealth = 0;


	public float				RateOfLifeLoss = 0.008f;
	
	private const float			healthBlockedPerBlocker = 0.1f;

	/// <summary>
	/// Percent chances from 0 to 100, each compared with Random.Range(0, 100) in CreateTumorCell.
	/// </summary>
	private int					BombSpawnProbability;
	private int					DiamondSpawnProbability;
	private int					InfectionSpawnProbability;
	private int					Multiplier2XProbability;
	private int					ColorChangerSpawnProbability;
	private int					SkullSpawnProbability;

	/// <summary>
	/// Grid coordinates stored as Vector2 and truncated to ints when placed in StartPuzzleInternal.
	/// </summary>
	private List<Vector2>		InitiallyBlockedCells = new List<Vector2>();
	private List<Vector2>		FireTurrets = new List<Vector2>();
	private List<Vector2>		IceTurrets = new List<Vector2>();
	/// <summary>
	/// No shown code changes colorCount, so tumour colours range from 1 to 3.
	/// </summary>
	int colorCount = 3;
	int CellsToNextLevel = 30;
	int blockedPiecesCount = 5;
	int CurrentLevel = 1;
	float ColorChangeTime = 5;
    #endregion

	#region Grid

	private ShapeSpawner			m_ShapeSpawner;

	/// <summary>
	/// Recomputed from the parent widget's size in BuildGrid; these values only apply until then.
	/// </summary>
	private Vector2 HexDimensions = new Vector2 (239, 206);

    /// <summary>
    /// Growth and the inward pull both centre on this cell, and random blocking never picks it.
    /// </summary>
    public Vector2				tumorStart = new Vector2(5, 0);

	// DemoScene is much bigger with this grid than other one
	public Vector2				gridDimensions = new Vector2(11, 8);

	/// <summary>
	/// Same cells as grid, viewed as TumorCell; InitGrid creates this view and most code works
	/// through it.
	/// </summary>
	private FlatHexGrid<TumorCell> hexGrid;

	/// <summary>
	/// Built in BuildGrid with each entry set to the TumorCell component of its cell object.
	/// </summary>
	private FlatHexGrid<Gamelogic.Grids.SpriteCell> grid;

	private IMap<FlatHexPoint> map;

	/// <summary>
	/// A negative value makes the next UpdateTumorGrowth grow at once and restart the countdown.
	/// </summary>
	private float tumorGrowTimer = -1;
	/// <summary>
	/// Set by growth, chain clears and bombs; PullInward does nothing until it is set and clears it
	/// when done.
	/// </summary>
	private bool m_GridNeedsUpdate = false;
	private float LevelChangeScale = 0.25f;

	/// <summary>
	/// Both stay -1 until GetLevelData derives them from the level's growth period and drain rate.
	/// </summary>
	private float LevelChangeHealthLoss = -1;
	private float LevelChangeSpawnRate = -1;

	private float m_destroyTimerDefault = 0.5f;
	/// <summary>
	/// How long new chains stay blocked after a clear; reset to the default at each clear, raised
	/// for long chains and by bomb delays.
	/// </summary>
	private float m_destroyTimer = 0.5f; // try to ensure the entire board destroyed with X nodes left to destroy...

	public float PullAnimTime = 1.6f;

	public float additionalScaleForScreenRes = 1;
	#endregion
	#region Chain Logic

	private bool m_ChainInProgress = false;
	/// <summary>
	/// Cells in drag order; kept until release so ExplodeBombs can skip them and UpdatePoints can
	/// score them by position.
	/// </summary>
	private PointList<FlatHexPoint> m_CurrentChain = new PointList<FlatHexPoint>();
	/// <summary>
	/// -1 while no chain is held; otherwise the colour every added cell must share.
	/// </summary>
	private int m_ChainColor = -1;
	/// <summary>
	/// Counts down after a clear; Update skips the rest of its frame work until it passes zero, and
	/// no new chain can start.
	/// </summary>
	private float m_waitPullInTimer = 0;
	private bool m_CanStartChain = true;
	#endregion

	#region Rate Of Health Loss


	public float BoobHealthLossScale = 1.0f;
	/// <summary>
	/// Drains in UpdateBoobHealth, is raised by cleared chains and shapes, and is capped at
	/// maxBoobHealth.
	/// </summary>
	public float boobieHealth = 1.0f;
	public float maxBoobHealth = 1.0f;


	#endregion

	/// <summary>
	/// Scaled by seconds per grown cell in StartPuzzleInternal: with 1.5 s and one cell per wave,
	/// shapes expire after 30 × 1.5 / 1 = 45 s.
	/// </summary>
	private float m_ShapeExpiryBase = 30.0f;

	#region Bombs

	private float m_ColorChangeTimer = -1;

	/// <summary>
	/// Bombs waiting to go off; ExplodeBombs drains it from the front and pushes newly reached
	/// bombs to the front.
	/// </summary>
	private PointList<FlatHexPoint> m_BombList = new PointList<FlatHexPoint>();

	#endregion
	#region Boosts
	public ParticleSystem	m_FXSlowTimeParticle;

	/// <summary>
	/// Positive while a boost runs and -1 when idle. Slow time counts real time, so the slowed time
	/// scale does not stretch it; invincibility counts scaled time.
	/// </summary>
	private float m_SlowTimeTimer = -1;
	private float m_InvincibilityTimer = -1;

	/// <summary>
	/// Which boost, if any, handles the next mouse-down on the board.
	/// </summary>
	private enum EBoostClickRecipients {
		ENone,
		EDestroyColor,
		EBomb
	}

	private EBoostClickRecipients m_CurrentBoostWaitsForClick = EBoostClickRecipients.ENone;

	private GenericCallBackFunction m_BoostCallbackFunc = null;

	/// <summary>
	/// Each turret waits a random time in this range, in seconds, between shots.
	/// </summary>
	public static float		TURRET_MIN_TIMER = 3.5f;
	public static float		TURRET_MAX_TIMER = 6.5f;

	/// <summary>
	/// Highest share of the parent widget's height the board may take before BuildGrid shrinks it.
	/// </summary>
	private static float	MAX_HEIGHT_PERCENT = 0.905f;

	/// <summary>
	/// Pooled projectiles: a ball is moved to the Used list while flying and back here by
	/// EnableFireballs or EnableIceballs.
	/// </summary>
	public List<GameObject> FireBalls = new List<GameObject>();
	private List<GameObject> FireBallsUsed = new List<GameObject>();
	public List<GameObject> Iceballs = new List<GameObject>();
	private List<GameObject> IceballsUsed = new List<GameObject>();

	/// <summary>
	/// Any callback still pending from an earlier boost is resolved as failed first, and its wait
	/// for a click on the board is dropped. Slow time and invincibility succeed at once. Destroy
	/// colour and bomb report later, after the next click on the board.
	/// </summary>
	public void Boost_Trigger( BoobRescueItem.EBoostIdentifier boost, GenericCallBackFunction callbackFunc ){
		BoostCallback( false );
		m_CurrentBoostWaitsForClick = EBoostClickRecipients.ENone;
		
		// Stored before the switch so the immediate BoostCallback(true) calls reach this caller;
		// BoostCallback then clears it, so the later click handlers find nothing left to report.
		m_BoostCallbackFunc = callbackFunc;

		switch( boost ){
		case BoobRescueItem.EBoostIdentifier.SlowTime:{
			BoostCallback( true );
			Boost_SlowTime();
		}break;

		case BoobRescueItem.EBoostIdentifier.DestroyColor:{
			Boost_DestroyColor();
		}break;

		case BoobRescueItem.EBoostIdentifier.Bomb:{
			Boost_Bomb();
		}break;

		case BoobRescueItem.EBoostIdentifier.Invincibility:{
			BoostCallback( true );
			Boost_Invincibility();
		} break;

		// An unhandled boost reports failure straight away.
		default:{
			BoostCallback( false );
		} break;
		}
	}

	/// <summary>
	/// Uses the cell under the mouse at the moment of the click. Success is reported before the
	/// bomb goes off, and a point outside the grid fails the boost.
	/// </summary>
	private void BoostBomb_OnClick(){
		FlatHexPoint point = GetCellUnderMouse();
		if( hexGrid.IsOutside( point ) ){
			BoostCallback( false );
			return;
		}
		BoostCallback( true );
		StartCoroutine ("ExplodeBombAfterTime", point);
	}

	/// <summary>
	/// Shows the bomb sprite, waits 0.8 s of scaled time, then queues the cell as a bomb so
	/// ExplodeBombs clears it together with its neighbours.
	/// </summary>
	System.Collections.IEnumerator ExplodeBombAfterTime(FlatHexPoint hexPoint){
		SoundSystem.PlaySoundEffect (m_SFXBombPlaced);
		hexGrid[hexPoint].SpawnSingleBombSprite ();
		yield return new WaitForSeconds(0.8f);
		m_BombList.Add( hexPoint );
		// Resetting first makes the pull-in wait the default plus the bomb delay: one bomb gives
		// 0.5 + 0.1 × 2 = 0.7 s.
		m_destroyTimer = m_destroyTimerDefault;
		int newPoints = ExplodeBombs( 0.0f, 1 ); // Bomb clicks not eligable for pickups
		AddPoints( newPoints );
	}

	private void Boost_Bomb(){
		m_CurrentBoostWaitsForClick = EBoostClickRecipients.EBomb;
	}

	/// <summary>
	/// Refills health and pauses the drain for the boost's cooldown; UpdateBoobHealth counts the
	/// timer down and turns the HUD flag off.
	/// </summary>
	private void Boost_Invincibility(){
		boobieHealth = maxBoobHealth;
		m_InvincibilityTimer = BoobRescueItem.Item().GetBoostDefinition( BoobRescueItem.EBoostIdentifier.Invincibility ).CoolDown;
		if(GameHUD){
			GameHUD.SetInvincibility(true);
		}
	}

	/// <summary>
	/// Fails when the clicked cell is not a tumour. The point value is taken once from the clicked
	/// cell, so every cell cleared scores 100 if that cell is a diamond and 10 otherwise: six cells
	/// give 60 or 600.
	/// </summary>
	private void BoostDestroyColor_OnClick(){
		FlatHexPoint point = GetCellUnderMouse();
		if( !IsTumorCell(point) ){
			BoostCallback(false);
			return;
		}
		BoostCallback(true);

		int points = nodePoints;
		if( hexGrid[point].IsDiamond() ){
			points = diamondPoints;
		}

		int colorTypeToKill = hexGrid[point].ColorIndex;
		int numKilled = 0;
		// Every grid cell whose ColorIndex equals the clicked one is cleared; these cells do not
		// add to nodesDestroyed or to level progress.
		foreach( FlatHexPoint p in hexGrid ){
			if( hexGrid[p].ColorIndex == colorTypeToKill ){
				numKilled++;
				hexGrid[p].lastPoints = points;
				ClearTumor(p, 0); // Count for destruction boosts
			}
		}
		AddPoints( numKilled * points );
		// With room on the board, extra-fast drain is switched off and the growth countdown
		// restarts at half a period.
		if( numKilled > 0 ){
			EnableFastHealthLoss( false );
			tumorGrowTimer = TumorGrowSeconds * 0.5f;
		}
	}

	/// <summary>
	/// Blocked health is reduced before the cell is cleared, while the cell still reports whether
	/// it is a health blocker.
	/// </summary>
	private void ClearTumor(FlatHexPoint point, float delay){
		ReduceBlockedHealth( point );
		hexGrid[point].ClearTumor( delay );
	}

	private void ReduceBlockedHealth(FlatHexPoint point){
		if( !hexGrid[point].IsHealthBlocker() ){
			return;
		}
		blockedHealth -= healthBlockedPerBlocker;
		// Clamps to zero so float leftovers from repeated adds and subtracts of 0.1 cannot keep
		// health blocked.
		if( blockedHealth < 0.0001f ){
			blockedHealth = 0;
		}
		if( GameHUD ){
			GameHUD.SetBlockerValue(blockedHealth);
		}
	}

	/// <summary>
	/// Same bookkeeping as ClearTumor, but the cell is removed through its explode path.
	/// </summary>
	private void ExplodeTumor( FlatHexPoint point, float delay ){
		ReduceBlockedHealth( point );
		hexGrid[point].ExplodeTumor( delay );
	}

	private void Boost_DestroyColor(){
		m_CurrentBoostWaitsForClick = EBoostClickRecipients.EDestroyColor;
	}

	/// <summary>
	/// Invokes the pending callback, if any, and forgets it, so each boost reports one result.
	/// </summary>
	private void BoostCallback(bool val){
		if( m_BoostCallbackFunc != null ){
			m_BoostCallbackFunc( val );
		}
		m_BoostCallbackFunc = null;
	}

	/// <summary>
	/// Runs the game at 0.4 speed. The timer runs on real time, so the boost lasts its full
	/// cooldown in seconds even though everything else slows.
	/// </summary>
	private void Boost_SlowTime(){
		m_SlowTimeTimer = BoobRescueItem.Item().GetBoostDefinition( BoobRescueItem.EBoostIdentifier.SlowTime ).CoolDown;
		Time.timeScale = 0.4f;
		SoundSystem.PlaySoundEffect(m_SFXSlowTimeStart);
		SoundSystem.SlowDownMusic(0.85f);
		m_FXSlowTimeParticle.Play();
	}

	private void UpdateBoost_SlowTime(){
		if( m_SlowTimeTimer > 0 ){
			// Real time is used here; Time.deltaTime would be scaled by 0.4 and make the boost
			// last 2.5 times as long.
			m_SlowTimeTimer -= RealTime.deltaTime;
			if( m_SlowTimeTimer < 0 ){
				Time.timeScale = 1.0f;
				SoundSystem.PlaySoundEffect(m_SFXSlowTimeEnd);
				SoundSystem.SlowDownMusic(1.0f);
				m_FXSlowTimeParticle.Stop();
			}
		}
	}

	/// <summary>
	/// Restores normal speed and music and stops both boosts; Start calls it to reset any state a
	/// previous game left behind.
	/// </summary>
	private void EndAllBoosts(){
		Time.timeScale = 1.0f;
		SoundSystem.SlowDownMusic(1.0f);
		m_SlowTimeTimer = -1;
		m_InvincibilityTimer = -1;
		if (GameHUD){
			GameHUD.SetInvincibility(false);
		}
		m_FXSlowTimeParticle.Stop();
	}


	#endregion

	/// <summary>
	/// Strictly greater: with 30 needed, a count of 34 levels up and keeps 4, while exactly 30
	/// waits. Only one level is gained per call.
	/// </summary>
	private void UpdateLevel(){
		if( cellsSinceLastLevel > CellsToNextLevel ){
			cellsSinceLastLevel -= CellsToNextLevel;
			CurrentLevel++;
			if( LevelChangeCallback != null ){
				LevelChangeCallback( CurrentLevel );
			}
			// From GetLevelData, with 1.5 s growth the period shrinks by 1.5 × 0.25 × 0.35 × 0.5 ≈
			// 0.066 s per level, and a 0.008 drain grows by 0.002.
			TumorGrowSeconds -= LevelChangeSpawnRate;
			RateOfLifeLoss += LevelChangeHealthLoss;
		}
	}

	#region UpdateOnCallbacks

	/// <summary>
	/// Forwards the spawner's new-shape event to this board's subscribers.
	/// </summary>
	public void NewShapeCallback( ShapeDefinition newShape ){
		if( NewShapeCallbacks != null ){
			NewShapeCallbacks( newShape );
		}
	}

	/// <summary>
	/// Hooked to the spawner's expiry event; only counted for the end-of-game stats.
	/// </summary>
	public void ShapeExpired(){
		shapesMissed++;
	}

	#endregion

	#region Grid Code

	private void BuildGrid()
	{
		// The grid shape is fixed at 11 by 8; gridDimensions is read only for ring counts in
		// growth and pull-in.
		grid = FlatHexGrid<SpriteCell>.FatRectangle( 11, 8 );
		GameObject gameRoot = this.gameObject.transform.parent.gameObject;
		UIWidget widget = gameRoot.GetComponent<UIWidget>();
		UIWidget rootWidget = (gameRoot.transform.parent.gameObject).GetComponent<UIWidget>();
		// Cell spacing follows the parent widget: a 1000 × 800 widget gives 237.5 × 240.
		HexDimensions.x = widget.width * 0.2375f;
		HexDimensions.y = widget.height * 0.3f;

		//Scale to fit?
		if( (float)widget.height / (float)rootWidget.height > MAX_HEIGHT_PERCENT){
			additionalScaleForScreenRes = rootWidget.height * MAX_HEIGHT_PERCENT / (float)widget.height;
			HexDimensions.x = HexDimensions.x * additionalScaleForScreenRes;
			HexDimensions.y = HexDimensions.y * additionalScaleForScreenRes;

		}

		// Size on the screen in world units
		// This is the distance between the top and the bottom points of the
		// cell, and the distance between the the left and right points of the
		// cell
		// See
		// http://gamelogic.co.za/2013/06/perfect-hex-grids-flat-tops-and-channels/
		map = new FlatHexMap(HexDimensions)
			// Position the cells so that the center of cell point (1,0) and the
			// point (1, 1) are on the true middle of the grid
			
			.AnchorCellMiddleCenter()
			            
			// Adds a clip rectangle of the size of the entire screen
			// We could have just omitted this line since this is the default window
			.WithWindow(ExampleUtils.ScreenRect)
			            
			// If the grid is smaller than the screen, this will align it in the center
			// of the screen.
			.AlignMiddleCenter(grid);

		// Create a game object to hold debug info
		GameObject debugRoot = null;
		if( DEBUG_PREFAB != null ){
			debugRoot = new GameObject();
			debugRoot.name = "DebugGrid";
		}

		// Create a game object to hold debug info
		if( DEBUG_PREFABMOUSE != null ){
			DebugMouseGO = Instantiate(DEBUG_PREFABMOUSE) as GameObject;
		}

		// One cell object per grid point, a child of this object, placed from the map and scaled
		// by panel width / 1000 times the fit factor (1.0 for a 1000-wide panel).
		foreach (FlatHexPoint p in grid)
		{
			GameObject newCellObject = NGUITools.AddChild(this.gameObject, cellPrefab);

			Vector3 position = (Vector3)map[p];
            float scaleFactor = GetPanelWidth() / 1000f;
			newCellObject.transform.localScale = new Vector3( scaleFactor * additionalScaleForScreenRes, scaleFactor * additionalScaleForScreenRes, 1.0f );
			newCellObject.transform.localPosition = position;
			newCellObject.name = p.ToString();

			TumorCell spriteCell = newCellObject.GetComponent<TumorCell>();
			spriteCell.Init(p);

			// Stored in the sprite-cell grid; InitGrid later casts the grid so these cells can be
			// reached as TumorCell.
			grid[p] = spriteCell;
			if( grid[p] == null ) {
				Debug.LogError("No SpriteCell component found on Tumor Cell Prefab");
			}

			if( DEBUG_PREFAB != null ){
				Vector2 pos = map.GridToWorld( p );

				GameObject g = Instantiate( DEBUG_PREFAB ) as GameObject;
				g.transform.position = new Vector3 (pos.x, pos.y, 500);
				g.transform.parent = debugRoot.transform;
			}
		}
	}

	/// <summary>
	/// With no world instance the field defaults stay and only health and the level-change steps
	/// are set. The step values must be computed last, from the level's growth period and drain
	/// rate.
	/// </summary>
	private void GetLevelData()
	{
		BoobRescueLevel levelData = null;
		if (BoobWorld.m_instance) {
			levelData = BoobWorld.m_instance.m_CurrentLevel;
			blockedPiecesCount = levelData.m_RandomBlockedCellCount;
			InitiallyBlockedCells = levelData.m_ManualBlockedCells;
			FireTurrets = levelData.m_FireTurrets;
			IceTurrets = levelData.m_IceTurrets;

			// Booleans & Stuff
			BombSpawnProbability = levelData.m_BombSpawnProbability;
			InfectionSpawnProbability = levelData.m_InfectionSpawnProbability;
			Multiplier2XProbability = levelData.m_Multiplier2XProbability;
			DiamondSpawnProbability = levelData.m_DiamondSpawnProbability;

			ColorChangerSpawnProbability = levelData.m_ColorChangerSpawnProbability;
			ColorChangeTime = levelData.m_ColorChangeTime;
			m_ColorChangeTimer = ColorChangeTime;
			SkullSpawnProbability = levelData.m_SkullSpawnProbability;

			ShapesToWin = levelData.m_ShapesNeededToWin;

			if (levelData.m_ShapeSpawnerPrefab == null) {
				Debug.LogError ("No Shape Spawner assigned to level " + levelData.name + ". Please fix the prefab.");
			} else {
				ShapeSpawnerGO = levelData.m_ShapeSpawnerPrefab;
			}

			TumorGrowSeconds = levelData.m_TumorSpawnTimer;
			tumorGrowCells = levelData.m_TumorSpawnCount;
			RateOfLifeLoss = levelData.m_RateOfLifeLoss;

			// Each health segment is worth 0.25, so four segments give a maximum of 1.0.
			maxBoobHealth = BoobRescuePlayer.GetPlayer().GetHealthSegmentCount() * 0.25f;
		}
		boobieHealth = maxBoobHealth;
		LevelChangeSpawnRate = TumorGrowSeconds * LevelChangeScale * 0.35f * 0.5f;
		LevelChangeHealthLoss = RateOfLifeLoss * LevelChangeScale;
	}

	/// <summary>
	/// Spreads infection from a cell that became a blocker: each neighbouring tumour cell is
	/// infected on a roll under 30 out of 100. Nothing spreads while the game is not in progress.
	/// </summary>
	public void InfectedCellTurnedToBlocker( FlatHexPoint centerPoint ){
		if( !GameInProgress ){
			return;
		}

		for (int i = 0; i < 7; ++i) {
			FlatHexPoint p = GetDirectionalPoint (i, centerPoint);
			bool isOutside = hexGrid.IsOutside(p);
			if( isOutside || !IsTumorCell (p) ){
				continue;
			}

			if(  UnityEngine.Random.Range(0,100) < 30){
				hexGrid[p].Infect();
			}
		}
	}

	/// <summary>
	/// Must run after BuildGrid. Creates the TumorCell view of the grid, empties every cell and
	/// gives each one the node and bomb prefabs.
	/// </summary>
	public void InitGrid()
	{
		hexGrid = (FlatHexGrid<TumorCell>) grid.CastValues<TumorCell, FlatHexPoint>();
		foreach (var p in hexGrid)
		{
			hexGrid[p].ClearTumor(0);
			hexGrid[p].TumorNodePrefab = TumorNodePrefab;
			hexGrid[p].BombPrefab = BombPrefab;
		}
	}


	public void SetBlockedPiecesCount( int piecesToBlock){
		blockedPiecesCount = piecesToBlock;
	}

	/// <summary>
	/// Draws random storage points until one is inside the grid, is not the start cell and is
	/// neither blocked nor a tumour, then blocks it.
	/// </summary>
	private void BlockRandomCell(){
		int numCells = hexGrid.GetStoragePoints().Count();
		FlatHexPoint exclusionPoint = new FlatHexPoint( (int)tumorStart.x, (int)tumorStart.y); //This is hardcoded and this is bad...
		
		while(true){
			int i = Random.Range (0, numCells);
			FlatHexPoint p = hexGrid.GetStoragePoints().ElementAt(i);
			if( grid.IsOutside( p ) || p == exclusionPoint || hexGrid[p].IsBlocked || hexGrid[p].IsTumor ){
				continue;
			}
			hexGrid[p].SetBlocked();
			break;
		}

	}

	#endregion

#region Callbacks

	/// Called when the application starts.
	public void Start()
	{
        instance = this;
		// Order matters: level data sets health and timers, EndAllBoosts resets time scale and
		// music, and InitGrid casts the grid that BuildGrid fills.
		GetLevelData ();
		EndAllBoosts ();
		BuildGrid();
		InitGrid();
		if(GameHUD){
			GameHUD.SetBoobHealthDirect(boobieHealth);
		}
    }

	// State based Start
	public void StartPuzzle () {
		// Nothing starts without a current level; a level with a tutorial starts through
		// TutorialDone once the tutorial completes.
		if (BoobWorld.m_instance != null && BoobWorld.m_instance.m_CurrentLevel != null) {
			BoobRescueLevel levelData = BoobWorld.m_instance.m_CurrentLevel;
			if (levelData.TriggerPuzzleTutorial != TutorialSystem.ETutorial.None) {
				StartCoroutine("TriggerTutorial", levelData);
			}
			else {
				StartCoroutine("StartPuzzleInternal");
			}
		}
	}

	/// <summary>
	/// Waits 0.5 s, then sets the board up. GameInProgress is set last so Update stays idle until
	/// setup is done.
	/// </summary>
	System.Collections.IEnumerator StartPuzzleInternal () {
		yield return new WaitForSeconds(0.5f);

		GameObject newSpawner = Instantiate(ShapeSpawnerGO) as GameObject;
		m_ShapeSpawner = newSpawner.GetComponent<ShapeSpawner>();
		m_ShapeSpawner.m_ShapePreviewer = m_ShapePreviewer;
		
		// The spawner reports new and expired shapes back to this board through these two
		// handlers.
		m_ShapeSpawner.NewShapeCallback += new ShapeSpawner.NewShape(NewShapeCallback);
		m_ShapeSpawner.ShapeExpiredCallback += new ShapeSpawner.ShapeExpired(ShapeExpired);
		newSpawner.transform.parent = this.gameObject.transform;
		
		// Shape lifetime scales with seconds per grown cell, so faster-growing levels give less
		// time per shape.
		m_ShapeSpawner.SetExpiryTimer(m_ShapeExpiryBase * TumorGrowSeconds / tumorGrowCells);
		for (int i = 0; i < FireTurrets.Count; ++i) {
			FlatHexPoint point = new FlatHexPoint((int)FireTurrets[i].x, (int)FireTurrets[i].y);
			hexGrid[point].SetTurretFire();
			hexGrid[point].SetTurretTimer( UnityEngine.Random.Range( TURRET_MIN_TIMER, TURRET_MAX_TIMER )  );
		}
		for (int i = 0; i < IceTurrets.Count; ++i) {
			FlatHexPoint point = new FlatHexPoint((int)IceTurrets[i].x, (int)IceTurrets[i].y);
			hexGrid[point].SetTurretIce();
			hexGrid[point].SetTurretTimer( UnityEngine.Random.Range( TURRET_MIN_TIMER, TURRET_MAX_TIMER ) );
		}
		
		// Manual blocks go in before random ones so BlockRandomCell skips them; the initial tumour
		// grows after both so it fills around them.
		for (int i = 0; i < InitiallyBlockedCells.Count; ++i) {
			FlatHexPoint point = new FlatHexPoint((int)InitiallyBlockedCells[i].x, (int)InitiallyBlockedCells[i].y);
			hexGrid[point].SetBlocked();
		}
		
		for (int i = 0; i < blockedPiecesCount; ++i) {
			BlockRandomCell();
		}
		
		// Eight growth steps, each adding one cell at the nearest free spot to the start cell.
		for (int i = 0; i < 8; ++i) {
			GrowTumor();
		}
		if (PuzzleStartedCallback != null) {
			PuzzleStartedCallback();
		}
		GameInProgress = true;
	}

	/// <summary>
	/// Passes TutorialDone as the completion hook, which starts the puzzle.
	/// </summary>
	System.Collections.IEnumerator TriggerTutorial (BoobRescueLevel levelData) {
		yield return new WaitForSeconds(0.5f);
		TutorialSystem.m_Instance.TutorialHookTriggered(levelData.TriggerPuzzleTutorial, TutorialDone);
	}

	public void TutorialDone () {
		StartCoroutine("StartPuzzleInternal");
	}


	/// <summary>
	/// Cells outside the grid are ignored. The colour comes from Random.Range(1.0, colorCount +
	/// 0.99) truncated, so with three colours it is 1, 2 or 3.
	/// </summary>
	private void CreateTumorCell(FlatHexPoint point)
	{
		if( grid.IsOutside( point ) ){
			return;
		}

		int colorTypeToCreate = (int)Random.Range (1.0f, colorCount + 0.99f);
		bool bIsBomb = false;
		// Bomb and infection are rolled independently. Multiplier needs neither, diamond needs
		// none of the three, and a colour changer excludes only diamond and infection, so it can
		// be combined with a bomb or a multiplier.
		if( BombSpawnProbability > 0 && Random.Range(0, 100) < BombSpawnProbability ){
			bIsBomb = true;
		}

		bool bIsInfected = false;
		if( InfectionSpawnProbability > 0 && Random.Range(0, 100) < InfectionSpawnProbability ){
			bIsInfected = true;
		}

		bool bIsMultiplier = false;
		if( !bIsInfected && !bIsBomb && Random.Range(0, 100) < Multiplier2XProbability ){
			bIsMultiplier = true;
		}

		bool bIsDiamond = false;
		if( !bIsMultiplier && !bIsInfected && !bIsBomb && Random.Range(0, 100) < DiamondSpawnProbability){
			bIsDiamond = true;
		}

		bool bIsColorChanger = false;
		if( !bIsDiamond && !bIsInfected && Random.Range(0, 100) < ColorChangerSpawnProbability){
			bIsColorChanger = true;
		}

		bool isHealthBlocker = false;
		// A health blocker needs every other roll to have failed, so its real rate is below
		// SkullSpawnProbability.
		if( !bIsColorChanger && !bIsDiamond && !bIsMultiplier && !bIsInfected && !bIsBomb && Random.Range(0, 100) < SkullSpawnProbability){
			isHealthBlocker = true;
		}

		hexGrid[point].MakeTumor( colorTypeToCreate, bIsBomb );

		// Infection, multiplier, diamond and health blocker are applied in that order, so a cell
		// gets at most one of them.
		if( bIsInfected ){
			hexGrid[point].Infect();
		} else if( bIsMultiplier ){
			hexGrid[point].MakeMultiplier2X();
		} else if( bIsDiamond ){
			hexGrid[point].MakeDiamond();
		} else if( isHealthBlocker ){
			hexGrid[point].MakeHealthBlocker();
			SoundSystem.PlaySoundEffect(m_SFXHealthBlockerSpawn);
			blockedHealth += healthBlockedPerBlocker;
			if(GameHUD){
				GameHUD.SetBlockerValue(blockedHealth);
			}
		}

		if( bIsColorChanger ){
			hexGrid[point].MakeColorChanger();
		}
		// A new cell means the board had room and is no longer clear, so fast drain is turned off
		// and the clear bonus is available again.
		EnableFastHealthLoss(false);
		m_PauseBoardClearCheck = false;
	}

	private void CreateTumorCell(int x, int y){
		CreateTumorCell( new FlatHexPoint( x, y) );
	}

	/// <summary>
	/// Stops Update and the spawner, hides the shape preview and pauses every cell.
	/// </summary>
	public void Pause( bool isPaused ){
		GameInProgress = ! isPaused;
		if (m_ShapeSpawner) {
			m_ShapeSpawner.IsEnabled = !isPaused;
		}
		m_ShapePreviewer.gameObject.SetActive( !isPaused );
		foreach (var p in hexGrid)
		{
			hexGrid[p].Pause( isPaused );
		}
	}

	private void Update()
	{
		if( !GameInProgress ){
			return;
		}
		// Play time counts real time, so slow time does not shorten the recorded time.
		timeInSeconds += RealTime.deltaTime;
		// A new mouse-down starts a chain only when none is being dragged.
		if( m_ChainInProgress ){
			UpdateChain();
		}
		else if (Input.GetMouseButtonDown (0)) {
			FlatHexPoint p = GetCellUnderMouse();
			OnLeftClick(p);
		}

		// While the pull-in wait runs, nothing below here happens (growth, drain, boosts,
		// turrets). On the frame it runs out, chains are allowed again and the frame continues.
		if( m_waitPullInTimer > 0 ){
			m_CanStartChain = false;
			m_waitPullInTimer -= Time.deltaTime;
			if( m_waitPullInTimer < 0 ){
				m_CanStartChain = true;
			}
			else{
				return;
			}
		}

		// Pays 500 once each time the board becomes free of tumour cells.
		if( !m_PauseBoardClearCheck ){
			if( CheckIfBoardWasCleared() ){
				if( BoardClearedCallback != null ){
					BoardClearedCallback();
				}
				m_GameScreen.PopUpText( Localization.Get("BoardCleared") + "!\n+500", Color.white);
				AddPoints( 500 );
				m_PauseBoardClearCheck = true;
			}
		}

		// Every ColorChangeTime seconds, each colour-changer cell is recoloured among colorCount
		// colours, with one sound for the whole batch.
		if( ColorChangerSpawnProbability > 0 ){
			
			m_ColorChangeTimer -= Time.deltaTime;
			if (m_ColorChangeTimer < 0) {
				m_ColorChangeTimer = ColorChangeTime;
				
				bool isAColorChanger = false;
				foreach (var p in hexGrid) {
					if( hexGrid[p].IsColorChanger() ){
						isAColorChanger = true;
						hexGrid[p].ChangeColor( colorCount );
					}
				}

				if( isAColorChanger ){
					SoundSystem.PlaySoundEffect(m_SFXColorChanger);
				}
			}
		}

		UpdateTumorGrowth();

		PullInward();

		UpdateBoosts ();

		UpdateBoobHealth();

		UpdateLevel ();

		// Update Fireballz
		// GetNumCells
		int numCells = hexGrid.GetStoragePoints().Count ();
		int randomCell = 0;
		FlatHexPoint randomPoint;

		for( int i = 0; i < FireTurrets.Count && FireBalls.Count > 0; i++) {
			FlatHexPoint sourcePoint = new FlatHexPoint ((int)(FireTurrets [i].x), (int)(FireTurrets [i].y));

			if( hexGrid[sourcePoint].ShouldTurretFire() ){
				randomCell = Random.Range (0, numCells);
				randomPoint = hexGrid.GetStoragePoints ().ElementAt (randomCell);
				bool outside = hexGrid.IsOutside (randomPoint);
				if (outside || hexGrid[randomPoint].IsTurret) {
					continue;
				}
				hexGrid[sourcePoint].SetTurretTimer( UnityEngine.Random.Range( TURRET_MIN_TIMER, TURRET_MAX_TIMER )  );
				ShootFireBall (sourcePoint, randomPoint);
			}
		}
		for (int i = 0; i < IceTurrets.Count && Iceballs.Count > 0; i++) {
			FlatHexPoint sourcePoint = new FlatHexPoint((int)(IceTurrets[i].x), (int)(IceTurrets[i].y));

			if( hexGrid[sourcePoint].ShouldTurretFire() ){
				randomCell = Random.Range (0, numCells);
				randomPoint = hexGrid.GetStoragePoints ().ElementAt (randomCell);
				bool outside = hexGrid.IsOutside (randomPoint);
				if (outside || hexGrid[randomPoint].IsTurret) {
					continue;
				}
				hexGrid[sourcePoint].SetTurretTimer( UnityEngine.Random.Range( TURRET_MIN_TIMER, TURRET_MAX_TIMER )  );
				ShootIceBall (sourcePoint, randomPoint);
			}
		}
	}

	/// <summary>
	/// Maps both cells into the local space of root's parent with the same scale used by
	/// GetCellUnderMouse, flies the first pooled fireball between them and clears the target one
	/// second later.
	/// </summary>
	private void ShootFireBall(FlatHexPoint sourcePoint, FlatHexPoint targetPoint){
		Vector3 from = hexGrid[sourcePoint].gameObject.transform.position;
		from = root.gameObject.transform.parent.worldToLocalMatrix.MultiplyPoint3x4(from);
		from.z = -175;
		from.Scale(new Vector3(2.175f, 2.8f, 1.0f));
		Vector3 to = hexGrid[targetPoint].gameObject.transform.position;
		to = root.gameObject.transform.parent.worldToLocalMatrix.MultiplyPoint3x4(to);
		to.z = -175;
		to.Scale( new Vector3( 2.175f,2.8f,1 ));
		GameObject ball = FireBalls[0];
		FireBalls.RemoveAt(0);
		FireBallsUsed.Add (ball);
		RenderQueueModifier rendqMod = ball.GetComponent<RenderQueueModifier>();
		TweenPosition ballPos = ball.GetComponent<TweenPosition> ();
		rendqMod.m_target = hexGrid[sourcePoint].GetTurretGO().GetComponent<UIWidget>();
		rendqMod.Init ();
		ballPos.from = from;
		ballPos.to = to;
		ballPos.enabled = true;
		ballPos.ResetToBeginning ();
		ball.SetActive (true);
		ballPos.PlayForward ();
		ParticleSystem particle = ball.GetComponent<ParticleSystem>();
		particle.Play (true);
		SoundSystem.PlaySoundEffect (m_SFXFireTurret);
		StartCoroutine ("DestroyTumorNodeAfterTime", targetPoint);

	}
	/// <summary>
	/// Same flight as ShootFireBall using the ice pool; the target is frozen one second later
	/// instead of cleared.
	/// </summary>
	private void ShootIceBall(FlatHexPoint sourcePoint, FlatHexPoint targetPoint){
		Vector3 from = hexGrid[sourcePoint].gameObject.transform.position;
		from = root.gameObject.transform.parent.worldToLocalMatrix.MultiplyPoint3x4(from);
		from.z = -175;
		from.Scale(new Vector3(2.175f, 2.8f, 1.0f));
		Vector3 to = hexGrid[targetPoint].gameObject.transform.position;
		to = root.gameObject.transform.parent.worldToLocalMatrix.MultiplyPoint3x4(to);
		to.z = -175;
		to.Scale(new Vector3( 2.175f,2.8f,1 ));
		GameObject ball = Iceballs[0];
		Iceballs.RemoveAt(0);
		IceballsUsed.Add (ball);
		RenderQueueModifier rendqMod = ball.GetComponent<RenderQueueModifier>();
		TweenPosition ballPos = ball.GetComponent<TweenPosition> ();
		rendqMod.m_target = hexGrid[sourcePoint].GetTurretGO().GetComponent<UIWidget>();
		rendqMod.Init ();
		ballPos.from = from;
		ballPos.to = to;
		ballPos.enabled = true;
		ballPos.ResetToBeginning ();
		ball.SetActive (true);
		ballPos.PlayForward ();
		ParticleSystem particle = ball.GetComponent<ParticleSystem>();
		particle.Play (true);
		SoundSystem.PlaySoundEffect (m_SFXIceTurretShoot);
		StartCoroutine ("FreezeTumorNodeAfterTime", targetPoint);
	}

	/// <summary>
	/// Freezes the target only if it is still occupied when the ball lands.
	/// </summary>
	System.Collections.IEnumerator FreezeTumorNodeAfterTime(FlatHexPoint targetPoint){
		yield return new WaitForSeconds(1.0f);
		if (!IsCellFree (targetPoint)) {
			hexGrid [targetPoint].StartIce ();
		}
	}

	/// <summary>
	/// Scores nothing and is not counted as destroyed; growth restarts at half a period.
	/// </summary>
	System.Collections.IEnumerator DestroyTumorNodeAfterTime(FlatHexPoint targetPoint){
		yield return new WaitForSeconds(1.0f);
		hexGrid[targetPoint].lastPoints = 0;
		ClearTumor(targetPoint, 0);
		tumorGrowTimer = TumorGrowSeconds * 0.5f;
	}

	/// <summary>
	/// Returns a landed ball to the pool so its turret can fire it again.
	/// </summary>
	public void EnableFireballs(GameObject sender){
		FireBallsUsed.Remove (sender);
		FireBalls.Add (sender);
	}
	public void EnableIceballs(GameObject sender){
		IceballsUsed.Remove (sender);
		Iceballs.Add (sender);
	}

	/// <summary>
	/// Runs on scaled time, so slow time also slows growth; each wave adds tumorGrowCells cells.
	/// </summary>
	private void UpdateTumorGrowth(){
		if( tumorGrowTimer < 0 ){
			tumorGrowTimer = TumorGrowSeconds;
			for (int i = 0; i < tumorGrowCells; ++i) {
				GrowTumor();
			}
		}
		else{
			tumorGrowTimer -= Time.deltaTime;
		}
	}


	/// <summary>
	/// Drain per second is RateOfLifeLoss × BoobHealthLossScale: 0.008 × 1.2 = 0.0096 with a full
	/// board, so 1.0 health lasts about 104 s instead of 125 s.
	/// </summary>
	private void UpdateBoobHealth(){
		if (m_InvincibilityTimer <= 0) {
			boobieHealth -= Time.deltaTime * RateOfLifeLoss * BoobHealthLossScale;
		} else {
			m_InvincibilityTimer -= Time.deltaTime;
			if(m_InvincibilityTimer < 0 && GameHUD){
				GameHUD.SetInvincibility(false);
			}
		}
		// The game ends once health drops below blocked health: two health blockers (0.2) end it
		// while 0.2 is still left.
		if (boobieHealth < blockedHealth) {
			boobieHealth = 0;
			if(GameHUD){
				GameHUD.SetBoobHealthDirect(boobieHealth);
			}
			GameEnd();
		}
		if(GameHUD){
			GameHUD.SetBoobHealth(boobieHealth);
		}
	}

	private void UpdateBoosts(){
		UpdateBoost_SlowTime();
		// A waiting boost takes the next mouse-down on any frame that reaches this point. The wait
		// is dropped after that click whether or not the boost succeeded.
		if( Input.GetMouseButtonDown( 0 ) && m_CurrentBoostWaitsForClick != EBoostClickRecipients.ENone ){
			switch( m_CurrentBoostWaitsForClick ){
			case EBoostClickRecipients.EDestroyColor:{
				BoostDestroyColor_OnClick();
			}
				break;
			case EBoostClickRecipients.EBomb:{
				BoostBomb_OnClick();
			}
				break;
			default:
				break;
			}
			m_CurrentBoostWaitsForClick = EBoostClickRecipients.ENone;
		}
	}

	/// <summary>
	/// Adds to the score and refreshes the HUD with the current counters.
	/// </summary>
	private void AddPoints(int newPoints){
		points += newPoints;
		if( GameHUD ){
			GameHUD.UpdateStats( points, nodesDestroyed, shapesMatched );
		}
	}

	/// <summary>
	/// Returns fixed stats worth two stars for the current level; it needs a world instance with a
	/// current level.
	/// </summary>
	static public STumorPuzzleStats GetFakeStats()
	{
		BoobRescueLevel levelData = BoobWorld.m_instance.m_CurrentLevel;
		TumorGridBehaviour.STumorPuzzleStats gameStats = new TumorGridBehaviour.STumorPuzzleStats ();
		gameStats.points = 550;
		gameStats.shapesMatched = 2;
		gameStats.shapesMissed = 0;
		gameStats.cellsDestroyed = 66;
		gameStats.highestLevel = 2;
		gameStats.longestChain = 5;
		gameStats.timeInSeconds = 20.0f;
		gameStats.stars = 2;

		gameStats.perStarBP = levelData.GetPerStarBoobiePoints ();
		levelData.SetLevelScroll ();
		return gameStats;
	}

	/// <summary>
	/// Marks the target shapes as matched and sets the score to 100 above the two-star threshold,
	/// so the next GameEnd rates at least two stars.
	/// </summary>
	public void FakeWin(){
		BoobRescueLevel levelData =  BoobWorld.m_instance.m_CurrentLevel;
		shapesMatched = levelData.m_ShapesNeededToWin;
		this.points = levelData.m_TwoStarPoints + diamondPoints;
	}

	public void GameEnd(){
		// Stops play and the boosts before rating, so nothing changes the stats while the end
		// sequence runs.
		m_GameScreen.m_ScreenSystem.m_AdSystem.LoadInterstitial ();
		GameInProgress = false;
		EndAllBoosts ();
		if (m_ShapeSpawner != null) {
			m_ShapeSpawner.IsEnabled = false;
		}
		BoobRescueLevel levelData = BoobWorld.m_instance.m_CurrentLevel;
		
		STumorPuzzleStats gameStats = new STumorPuzzleStats ();
		gameStats.points = points;
		gameStats.shapesMatched = shapesMatched;
		gameStats.shapesMissed = shapesMissed;
		gameStats.cellsDestroyed = nodesDestroyed;
		gameStats.highestLevel = CurrentLevel;
		gameStats.longestChain = longestChain;
		gameStats.timeInSeconds = timeInSeconds;
		gameStats.perStarBP = levelData.GetPerStarBoobiePoints();

		// Too few shapes gives zero stars whatever the score. Otherwise, with thresholds of 1000
		// for two stars and 1500 for three, 1200 points gives two stars.
		if (ShapesToWin > shapesMatched) {
			gameStats.stars = 0;
		}
		else {
			if (points >= levelData.m_ThreeStarPoints) {
				gameStats.stars = 3;
			}
			else if (points >= levelData.m_TwoStarPoints) {
				gameStats.stars = 2;
			}
			else {
				gameStats.stars = 1;
			}
		}
		if( GameHUD ){
			GameHUD.SetScoreDirect(points);
		}


		StartCoroutine("EndScreenEffect", gameStats);
		// Disable Shape
		if (gameStats.stars == 0) {
			m_ShapePreviewer.gameObject.SetActive( false );
		}
		m_GameScreen.DisableBoostButtons ();
	}

	/// <summary>
	/// After 0.8 s, plays the win or loss sound, flips every cell with a tiny pause between each,
	/// and waits 1.25 s before notifying. Level and player stats are saved only when at least one
	/// star was earned.
	/// </summary>
	private System.Collections.IEnumerator EndScreenEffect(STumorPuzzleStats gameStats){
		yield return new WaitForSeconds (0.8f);
		AudioSource EndGameSFX = this.gameObject.AddComponent<AudioSource>();
		if (gameStats.stars > 0) { 
			EndGameSFX.clip = Resources.Load ("Audio/game_won") as AudioClip;
		} else {
			EndGameSFX.clip = Resources.Load ("Audio/game_lost") as AudioClip;
		}
		EndGameSFX.volume = 0.5f;
		SoundSystem.PlaySoundEffect (EndGameSFX);

		foreach (var p in hexGrid) {
			hexGrid[p].SetBackside();
			yield return new WaitForSeconds (0.002f);
		}
		yield return new WaitForSeconds (1.25f);

		if (GameFinishedCallback != null){
			GameFinishedCallback (gameStats);
		}
		
		if( GameHUD ){
			GameHUD.GameFinished();
		}
		
		if (gameStats.stars > 0) { 
			BoobRescueLevel levelData = BoobWorld.m_instance.m_CurrentLevel;
			levelData.UpdateLevelStats (gameStats);
			BoobRescuePlayer.GetPlayer ().UpdateStats( gameStats );
		}
		else{
			BoobWorld.m_instance.m_CurrentLevel.SetLevelScroll ();
		}			
	}

	/// <summary>
	/// True when no in-grid cell holds a tumour; blocked cells do not count.
	/// </summary>
	private bool CheckIfBoardWasCleared(){
		bool cleared = true;
		foreach (var p in hexGrid) {
			if( IsTumorCell( p ) ){
				cleared = false;
			}	
		}
		return cleared;
	}

	/// <summary>
	/// Repeats full passes until one moves nothing. Each pass first fills an empty start cell from
	/// its first non-iced tumour neighbour, then walks rings outward clockwise from north, moving
	/// one cell one step inward into each free ring cell. Iced cells never move but still fill
	/// space.
	/// </summary>
	private void PullInward(){
		if( !m_GridNeedsUpdate ){
			return;
		}
		bool moved = false;

		// The 11 by 8 default gives max(11, 8) / 2 + 1 = 6 rings.
		int maxRingCount = Mathf.Max( (int)gridDimensions.x, (int)gridDimensions.y )/ 2 + 1;
		do{
			moved = false;
			FlatHexPoint center = new FlatHexPoint( (int)tumorStart.x, (int)tumorStart.y ); //This is hardcoded and this is bad...
			if( IsCellFree(center) )
			{
				for (int i = 0; i < 6; ++i) {
					FlatHexPoint p = GetDirectionalPoint (i%6, center);
					if( IsTumorCell(p) && !hexGrid[p].IsIced()){
						MoveCell( p, center);
						moved = true;
						break;
					}
				}
			}

			for (int i = 0; i < maxRingCount; ++i) {
				FlatHexPoint outerCell = center;
				for (int j = 0; j < i+1; ++j) {
					outerCell = GetDirectionalPoint (0, outerCell);
				}

				// Go Up Right
				for (int side = 2; side < 8; ++side) {
					for (int j = 0; j < i+1; ++j) {
						if( !hexGrid.IsOutside( outerCell ) ){
							if( IsCellFree(outerCell) ){
								// Checks the neighbours in directions side-3 to side-1;
								// GetDirectionalPoint maps -1, 6 and 7 back onto the six
								// directions.
								for (int k = -3; k < 0; ++k) {
									FlatHexPoint p = GetDirectionalPoint (side + k, outerCell);
									if( IsTumorCell(p) && !hexGrid[p].IsIced()){
										MoveCell( p, outerCell);
										moved = true;
										break;
									}
								}
							}
						}
						outerCell = GetDirectionalPoint (side, outerCell);
					}
				}
			}
		} while(moved);

		m_GridNeedsUpdate = false;
	}

	/// <summary>
	/// Needs a chain of at least three and a spawned shape spawner. The first three cells score the
	/// base value each and every later cell one base more than the one before: five plain cells
	/// give 10 + 10 + 10 + 20 + 30 = 80, or 160 with one 2X cell.
	/// </summary>
	private int UpdatePoints(int nodesInChain, int multiplier){
		int newpoints = 0;
		bool matchedShape = false;
		ShapeDefinition shapeDef = m_ShapeSpawner.GetCurrentShape ();
		if( shapeDef){
			matchedShape = ShapeDefinition.MatchShape (
				ShapeDefinitions.GetShapeDefinition (shapeDef.m_Shape),
				m_CurrentChain);
		}
		int pointValue = nodePoints;
		// Only the first cell decides whether the chain scores on the diamond base of 100.
		if( hexGrid[m_CurrentChain[0]].IsDiamond() ){
			pointValue = diamondPoints;
		}
		int pointValueByIndex = pointValue;

		newpoints += pointValue * 3 * multiplier;
		hexGrid[m_CurrentChain[0]].lastPoints = pointValue * multiplier;
		hexGrid[m_CurrentChain[1]].lastPoints = pointValue * multiplier;
		hexGrid[m_CurrentChain[2]].lastPoints = pointValue * multiplier;

		int remainingNodes = nodesInChain;
		remainingNodes -= 3;
		pointValueByIndex += pointValue;
		int index = 3;
		while( remainingNodes > 0 ){
			newpoints += pointValueByIndex * multiplier;
			hexGrid[m_CurrentChain[index]].lastPoints = pointValueByIndex * multiplier;
			index++;
			remainingNodes--;
			pointValueByIndex += pointValue;
		}

		// A matched shape adds its value times the multiplier, counts towards the win and gives at
		// least one second without drain.
		if( matchedShape ){
			newpoints += shapeDef.m_PointsValue * multiplier;
			shapesMatched++;
			m_ShapeSpawner.CurrentShapeSolved( shapeDef.m_PointsValue * multiplier, shapesMatched >= ShapesToWin);
			if( m_InvincibilityTimer < 1 ){
				m_InvincibilityTimer = 1;
			}
			if( PatternClearedCallback != null ){
				PatternClearedCallback( shapeDef, shapeDef.m_PointsValue * multiplier );
			}
		}
		else if( ChainClearedCallback != null ){
			ChainClearedCallback( nodesInChain );
		}

		// Big Bonus for pattern / Little Bonus for chain
		if (matchedShape) {
			boobieHealth += 0.5f * maxBoobHealth;
		} else {
			boobieHealth += nodesInChain * 0.015f;
		}
		if (boobieHealth > maxBoobHealth) {
			boobieHealth = maxBoobHealth;
		}


		if(GameHUD){
			GameHUD.SetBoobHealth(boobieHealth);
		}

		return newpoints;
	}

	private void MoveCell( FlatHexPoint sourceCell, FlatHexPoint targetCell ){
		TumorCell cell = hexGrid[sourceCell];
		cell.MoveTumor( hexGrid[targetCell] );
	}

	/// <summary>
	/// While the button is held, the cell under the mouse is offered to the chain each frame. On
	/// release, a chain of three or more is scored and cleared, and anything shorter only raises
	/// ChainTooShortCallback.
	/// </summary>
	private void UpdateChain(){
		if( Input.GetMouseButton(0) ){
			FlatHexPoint newPoint = GetCellUnderMouse();
			AddPointToCurrentChain(newPoint);
		}

		int currentLength = m_CurrentChain.Count;
		int newpoints = 0;
		if( Input.GetMouseButtonUp(0) ){
			if( currentLength >= 3 )
			{
				EnableFastHealthLoss( false );
				// Doubles for each 2X cell, so two of them make four times the points.
				int multiplier = 1;
				foreach (FlatHexPoint point in m_CurrentChain) {
					if( hexGrid[point].IsMultiplier2X() ){
						multiplier *= 2;
					}
				}

				nodesDestroyed += currentLength;
				cellsSinceLastLevel += currentLength;
				if( currentLength > longestChain ){
					longestChain = currentLength;
				}
				newpoints += UpdatePoints( currentLength, multiplier );
				int chainCount = 0;
				m_destroyTimer = m_destroyTimerDefault;
				// Per-cell delay is 0.4 s spread over the chain and clamped to 0.03 to 0.05 s.
				// Five cells give 0.08, clamped to 0.05; twenty give 0.02, raised to 0.03, and the
				// block time grows to 0.03 × 20 / 0.8 + 0.1 = 0.85 s.
				float maxTimePerCell = m_destroyTimer * 0.8f / currentLength;
				if (maxTimePerCell > 0.05f) {
					maxTimePerCell = 0.05f;
				}
				if (maxTimePerCell < 0.03f) {
					maxTimePerCell = 0.03f;
					m_destroyTimer = maxTimePerCell*currentLength/0.8f + healthBlockedPerBlocker;
				}
				// Bombs go off only after the whole staggered clear has finished.
				float initialDelay = maxTimePerCell * currentLength;
				foreach (FlatHexPoint point in m_CurrentChain) {
					// Bomb cells are primed and left to ExplodeBombs instead of being cleared
					// here; only the other cells advance the stagger.
					if( hexGrid[point].IsBomb() ){
						m_BombList.Add( point );
						hexGrid[point].PrimeBomb();
					} else {
						chainCount++;
						ClearTumor(point, chainCount*maxTimePerCell);
					}
				}
				// The chain list is still filled at this point, which is how ExplodeBombs avoids
				// scoring chain cells twice.
				newpoints += ExplodeBombs( initialDelay, multiplier );
				m_GridNeedsUpdate = true;
				m_waitPullInTimer = m_destroyTimer;
				m_CanStartChain = false;

				Color popColor = TumorCell.GetColorByIndex(m_ChainColor);
				// Only one popup shows: the multiplier bonus first, then ultra (over 20 cells),
				// then mega (over 15).
				if( multiplier > 1 ){
					m_GameScreen.PopUpText( Localization.Get("Bonus") + "\n" + multiplier.ToString() + "x", Color.white);
				}
				else if( currentLength > 20 ){
					SoundSystem.PlaySoundEffect( m_SFXLongChain );
					m_GameScreen.PopUpText( Localization.Get("UltraChain") + "!", popColor);
				}
				else if( currentLength > 15 ){
					SoundSystem.PlaySoundEffect( m_SFXLongChain );
					m_GameScreen.PopUpText( Localization.Get("MegaChain") + "!", popColor);
				}
				points += newpoints;
				if( GameHUD ){
					GameHUD.UpdateStats( points, nodesDestroyed, shapesMatched );
				}
			}
			else{
				if (ChainTooShortCallback != null) {
					ChainTooShortCallback ();
				}
			}
			// The highlights and the chain are always cleared on release, and the win check
			// follows every release.
			ClearChainList();
			m_ChainInProgress = false;

			if( ShapesToWin <= shapesMatched ){
				GameEnd();
			}
		}
	}

	/// <summary>
	/// Each bomb in turn is cleared and explodes its in-grid, occupied neighbours that are not in
	/// the current chain. Delays grow by 0.1 per bomb (0.2 s for the first, 0.3 s for the second),
	/// and the explosion sound plays once.
	/// </summary>
	private int ExplodeBombs( float initialDelay, int multiplier ){
		int newpoints = 0;
		bool hasExploded = false;
		int bombCount = 0;
		float bombDelay = 0;
		while(m_BombList.Count > 0) {
			bombCount++;
			bombDelay = healthBlockedPerBlocker * (bombCount+1);
			FlatHexPoint bomb = m_BombList [0];
			ClearTumor (bomb, initialDelay + bombDelay);
			nodesDestroyed++;
			m_BombList.RemoveAt(0);
			if( !hasExploded ){
				SoundSystem.PlaySoundEffect(m_SFXBombExploded, initialDelay + bombDelay);
				hasExploded = true;
			}
			for (int i = 0; i < 7; ++i) {
				FlatHexPoint p = GetDirectionalPoint (i, bomb);
				bool isOutside = hexGrid.IsOutside (p);
				if (isOutside || IsCellFree (p) || m_CurrentChain.Contains (p)) {
					continue;
				}

				// A bomb reached by a blast goes to the front of the list, so chained blasts are
				// handled before the remaining queued bombs.
				if (hexGrid [p].IsBomb () && !m_BombList.Contains (p)) {
					m_BombList.Insert (0, p);
				}
				int pointValue = nodePoints;
				if (hexGrid [p].IsDiamond ()) {
					pointValue = diamondPoints;
				}
				hexGrid [p].lastPoints = pointValue * multiplier;
				newpoints += pointValue * multiplier;
				ExplodeTumor (p, initialDelay + bombDelay);
				nodesDestroyed++;
			}
		}
		// The block time grows by the last bomb's delay. Even with no bombs, a pull-in is
		// scheduled and new chains wait.
		m_destroyTimer += bombDelay;
		m_GridNeedsUpdate = true;
		m_waitPullInTimer = m_destroyTimer;
		m_CanStartChain = false;
		return newpoints;
	}

	/// <summary>
	/// Uses the same local-space mapping and scale as the turret shots; the point returned can lie
	/// outside the grid, which callers check.
	/// </summary>
	private FlatHexPoint GetCellUnderMouse()
	{
		Vector3 mousePosAsWorld = NGUITools.FindCameraForLayer (this.root.gameObject.transform.parent.gameObject.layer).ScreenToWorldPoint( Input.mousePosition );
		mousePosAsWorld = root.gameObject.transform.parent.worldToLocalMatrix.MultiplyPoint3x4(mousePosAsWorld);
		mousePosAsWorld.z = 499;
		mousePosAsWorld.Scale (new Vector3(2.175f, 2.8f, 1.0f));

		if (DebugMouseGO != null) {
			DebugMouseGO.transform.position = mousePosAsWorld;
		}

		return map.RawWorldToGrid(mousePosAsWorld);
	}


	/// <summary>
	/// Adds at most one cell per call: the start cell if it is free, else the first free cell ring
	/// by ring clockwise from north, else any free cell. When none is left, health drains faster.
	/// </summary>
	private void GrowTumor()
	{

		int maxRingCount = Mathf.Max( (int)gridDimensions.x, (int)gridDimensions.y )/ 2 + 1;

		FlatHexPoint center = new FlatHexPoint( (int)tumorStart.x, (int)tumorStart.y ); //This is hardcoded and this is bad...
		if( IsCellFree(center) )
		{
			CreateTumorCell(center);
			m_GridNeedsUpdate = true;
			return;
		}

		for (int i = 0; i < maxRingCount; ++i) {
			FlatHexPoint outerCell = center;
			for (int j = 0; j < i+1; ++j) {
				outerCell = GetDirectionalPoint (0, outerCell);
			}

			// Go Up Right
			for (int side = 2; side < 8; ++side) {
				// Go Around the hexagon at the corner gotten
				for (int j = 0; j < i+1; ++j) {
					if( !hexGrid.IsOutside( outerCell ) ){
						if( IsCellFree(outerCell) ){
							CreateTumorCell(outerCell);
							m_GridNeedsUpdate = true;
							return;
						}
					}
					outerCell = GetDirectionalPoint (side , outerCell);
				}
			}
		}
		foreach (FlatHexPoint point in hexGrid) {
			if ( IsCellFree (point)) {
				CreateTumorCell (point);
				m_GridNeedsUpdate = true;
				return;
			}
		}

		// Boobie Health will tick faster as time goes by...
		EnableFastHealthLoss( true );
	}


	/// Handles a click on a cell.
	public void OnLeftClick(FlatHexPoint point)
	{
		// No chain can start during the pull-in wait.
		if( !m_CanStartChain ){
			return;
		}
		ClearChainList();
		// The chain is marked as in progress even when the press misses a tumour, so dragging onto
		// a tumour later still starts one, and its colour comes from that first cell.
		m_ChainInProgress = true;
		if( !IsTumorCell(point) ){
			return;
		}
		m_ChainColor = hexGrid[point].ColorIndex;
		AddPointToCurrentChain(point);
	}

	private void ClearChainList(){

		foreach (FlatHexPoint point in m_CurrentChain) {
			hexGrid[point].HighlightCell( false );
		}
		m_ChainColor = -1;
		m_CurrentChain.Clear();
	}

	/// <summary>
	/// A cell is accepted only if it is an un-iced tumour inside the grid and, once a chain exists,
	/// matches its colour, is not already in it and is a direct neighbour of the last cell. Going
	/// back over a cell does not remove it.
	/// </summary>
	private bool AddPointToCurrentChain(FlatHexPoint point){
		if( hexGrid.IsOutside( point ) ){
			return false;
		}

		if( !IsTumorCell(point) ){
			return false;
		}

		if( hexGrid[point].IsIced() ){
			return false;
		}

		if( m_CurrentChain.Count > 0 ){
			if( hexGrid[point].ColorIndex != m_ChainColor ){
				return false;
			}

			if( m_CurrentChain.Contains( point ) ){
				return false;
			}

			FlatHexPoint lastPoint = m_CurrentChain[ m_CurrentChain.Count - 1 ];
			if( point.DistanceFrom( lastPoint) > 1 )
			{
				return false;
			}
		}
		else{
			m_ChainColor = hexGrid[point].ColorIndex;
		}

		m_CurrentChain.Add( point );
		hexGrid[point].HighlightCell( true );
		
		if( ChainExtendedCallback != null ){
			ChainExtendedCallback( m_CurrentChain.Count );
		}

		return true;
	}

	private FlatHexPoint GetRandomDirection( FlatHexPoint startPoint ){
		return GetDirectionalPoint(Random.Range(0, 6), startPoint);
	}

	// Returns the neighbouring point in the given direction
	private FlatHexPoint GetDirectionalPoint( int direction, FlatHexPoint basePoint ){
		FlatHexPoint delta = basePoint;
		switch(direction){
		case 0:
		case 6:{
			delta = basePoint + FlatHexPoint.North;
		}
		break;
		case 1:
		case 7:{
			delta = basePoint + FlatHexPoint.NorthEast;
		}
			break;
		case 2:{
			delta = basePoint + FlatHexPoint.SouthEast;
		}
			break;
		case 3:{
			delta = basePoint + FlatHexPoint.South;
		}
			break;
		case 4:{
			delta = basePoint + FlatHexPoint.SouthWest;
		}
			break;
		case -1:
		case 5:{
			 delta = basePoint + FlatHexPoint.NorthWest;
		}
			break;
		default:
			Debug.LogError("undefined direction");
			break;
		}
		return delta;
	}

	private bool IsTumorCell(FlatHexPoint pointToTest){
		if( hexGrid.IsOutside( pointToTest ) ){
			return false;
		}
		return hexGrid[pointToTest].IsTumor;
	}

	/// <summary>
	/// Cells outside the grid count as neither free nor tumour, so growth and the pull-in never
	/// leave the board.
	/// </summary>
	private bool IsCellFree(FlatHexPoint pointToTest){
		if( hexGrid.IsOutside( pointToTest ) ){
			return false;
		}
		return !hexGrid[pointToTest].IsBlocked && !hexGrid[pointToTest].IsTumor;
	}

	private void EnableFastHealthLoss(bool enable){

		// A full board multiplies the drain by 1.2.
		BoobHealthLossScale = enable?1.2f:1.0f;

		if( ExtraFastHealthLossCallback != null ){
			ExtraFastHealthLossCallback( enable );
		}
	}

	/// <summary>
	/// Width of the parent widget; BuildGrid divides it by 1000 to scale each cell.
	/// </summary>
	private float GetPanelWidth(){
        GameObject gameRoot = this.gameObject.transform.parent.gameObject;
        UIWidget widget = gameRoot.GetComponent<UIWidget>();
        return widget.width;
    }

#endregion
	/// <summary>
	/// Hands every cell back through its ReturnToPool when the game screen closes.
	/// </summary>
	public void OnGameScreenClose(){
		foreach (FlatHexPoint point in hexGrid) {
			hexGrid[point].ReturnToPool();
		}
	}



}
