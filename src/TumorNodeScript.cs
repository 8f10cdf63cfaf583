/*
 * Drives one grid node's look and timed state. Bomb, infection, ice, diamond, multiplier, colour
 * changer, turret, blocker and backside variants are shown by toggling child objects, tweens and
 * particle effects. Spawn resets the node and plays its spawn tween. A destroy or explode call
 * marks the node once, waits, then plays the fade, effects, sound and score popup, and
 * DestructionTweenEnd hands the node back to TumorNodePool. Update, gated by Pause, counts down
 * the infection and ice timers. Sound sources and the score popup prefab come from
 * TumorGridBehaviour.instance.
 */
using UnityEngine;
using System.Collections;

public class TumorNodeScript : MonoBehaviour {
	
	public UISprite SpriteCircle;
	public UISprite SpriteBomb;
	public UISprite SpriteBlocker;
	public GameObject Diamond;
	public GameObject SpriteSkull;
	public ParticleSystem DiamondSparkle;
	public GameObject Multiplier2X;
	public GameObject Backside;
	public GameObject FX_BombFire;
	public GameObject FX_Infected;
	
	public GameObject Cell_Red;
	public GameObject Cell_Blue;
	public GameObject Cell_Green;
	
	public GameObject ColorChangerGO;
	
	public GameObject Turret;
	public GameObject TurretIceFX;
	public GameObject TurretFireFX;
	
	public GameObject Icing;
	
	public GameObject Reflect;
	
	public TweenScale m_TweenHighlight;
	public TweenScale m_TweenSpawn; 
	public TweenAlpha m_TweenDestroy; 
	public TweenScale m_TweenDestroyScale; 
	public TweenScale m_TweenMoveScale;
	public TweenScale m_TweenNodeSquish;
	public UITweener  m_TweenColorChange1;
	public UITweener  m_TweenColorChange2;
	public GameObject m_ParticleDestroy;
	public GameObject m_ParticleExplode;
		
	/// <summary>
	/// Set true by every reset and cleared on the first running Update, so it marks a node that has
	/// not ticked yet; TurnToBlocker and ReturnToPool read it.
	/// </summary>
	public bool  m_JustSpawned = true;
	/// <summary>
	/// Score shown in the popup when the node is destroyed; at zero, ShowPoints draws nothing.
	/// </summary>
	int  myPoints = 0;
	
	Color  m_Color = Color.white;
	/// <summary>
	/// Makes the first ExplodeNode or DestroyNode call win and later calls do nothing, until
	/// ResetTumorNode clears it.
	/// </summary>
	bool   markedForDestruction = false;
	
	bool   IsBomb = false;
	bool   IsInfected = false;
	bool   IsMultiplier2X = false;
	bool   IsColorChanger = false;
	
	bool   IsHealthBlocker = false;
	
	bool   IsIced = false;
	
	bool   IsDiamond = false;
	
	
	/// <summary>
	/// False while paused; Update then does nothing, so neither timer advances and m_JustSpawned
	/// keeps its value.
	/// </summary>
	bool	IsRunning = true;
	
	/// <summary>
	/// Seconds of unfrozen infection left before ShouldInfectionSpread reports true; from 10
	/// seconds at 60 frames per second, that is about 600 unfrozen frames.
	/// </summary>
	float  infectionTimer = 10.0f;
	/// <summary>
	/// Seconds of ice left; -1 when not iced, set to 7 by StartIce.
	/// </summary>
	float  IcedTimer = -1.0f;
	
	
	// Use this for initialization
	void Start () {
	}

	public void Pause(bool isPause)
	{
		// Only the infection effect is hidden while paused; every other effect keeps its state.
		IsRunning = !isPause;
		
		if (IsInfected)
		{
			if (isPause)
			{
				FX_Infected.SetActive(false);
				
			}
			else
			{
				FX_Infected.SetActive(true);
				
			}
			
		}
	}
	
	/// <summary>
	/// Puts every flag, timer and child object back to the plain-node state; both the pool on
	/// return and Spawn call it, so a reused node carries nothing from its previous use.
	/// </summary>
	public void ResetTumorNode()
	{
		IsBomb = false;
		IsInfected = false;
		IsMultiplier2X = false;
		IsColorChanger = false;
		IsHealthBlocker = false;
		IsIced = false;
		IsDiamond = false;

		myPoints = 0;
		markedForDestruction = false;
		
		infectionTimer = 10.0f;
		IcedTimer = -1.0f;
		
		SpriteCircle.enabled = true;
		SpriteCircle.alpha = 1.0f;
		
		// Reset Highlight
		ResetTweenHelper(m_TweenHighlight);
       
        transform.rotation = Quaternion.identity;
        transform.localScale = new Vector3(1,1,1);
		
		ResetTweenHelper(m_TweenDestroy);
		
		// The emission rate goes back to 25 because TurnToBlocker sets it to 0.
		ResetParticleHelper(FX_Infected);
		ParticleSystem part = FX_Infected.GetComponent<ParticleSystem>();
		part.emissionRate = 25;
		
		ResetParticleHelper(m_ParticleDestroy);
		ResetParticleHelper(m_ParticleExplode);
		
		SpriteBomb.gameObject.SetActive(false);
		SpriteBlocker.enabled = true;
		Diamond.SetActive (false);
		DiamondSparkle.Play ();
		Reflect.SetActive (true);
		
		SpriteSkull.SetActive(false);
		Multiplier2X.SetActive(false);
		FX_BombFire.SetActive(false);
		Cell_Red.SetActive(false);
		Cell_Blue.SetActive(false);
		Cell_Green.SetActive(false);
		
		ColorChangerGO.SetActive(false);
		
		Turret.SetActive(false);
		TurretIceFX.SetActive(false);
		TurretFireFX.SetActive(false);
		
		Icing.SetActive(false);
		
		Backside.SetActive(false);
		
		m_JustSpawned = true;
		IsRunning = true;
		
		SpriteCircle.enabled = true;
		SpriteCircle.alpha = 1.0f;
	}
	
	/// <summary>
	/// Rewinds a tween to its start and disables it, so it stays still until something enables it
	/// again.
	/// </summary>
	void ResetTweenHelper(UITweener tweener)
	{
		tweener.ResetToBeginning();
		tweener.enabled = false;	
	}
	
	/// <summary>
	/// Stopping and then playing restarts the system from its beginning, and deactivating the
	/// object means it starts fresh the next time it is set active.
	/// </summary>
	void ResetParticleHelper(GameObject particleGO)
	{
		ParticleSystem part;
		part = particleGO.GetComponent<ParticleSystem>();
		part.Stop();
		part.Play();
		particleGO.SetActive(false);
	}
	
	public void MakeBomb(bool isBomb)
	{
		IsBomb=isBomb;
		SpriteBomb.gameObject.SetActive(isBomb);
	}
	
	public bool GetIsBomb()
	{
		return IsBomb;
	}
	
	/// <summary>
	/// Freezes the node for 7 seconds; while iced, Update holds the infection countdown, and when
	/// IcedTimer drops below zero the icing's tween at index 1 plays.
	/// </summary>
	public void StartIce()
	{
		IsIced = true;
		Icing.SetActive (true);
		TweenHelper.PlayTweenOnObject(Icing, 0);
		SoundSystem.PlaySoundEffect(TumorGridBehaviour.instance.m_SFXFreeze);
		IcedTimer = 7.0f;
	}
	
	public bool GetIsIced()
	{
		return IsIced;
	}
	
	public void MakeDiamond()
	{
		// Additional scale factor added to accommodate wide screen resolutions. 
		// Without a TumorGridBehaviour instance the scale factor falls back to 1.
		float additionalScaleFactor = TumorGridBehaviour.instance != null ? TumorGridBehaviour.instance.additionalScaleForScreenRes : 1; 
		// With a scale factor of 1.5 the sparkle start size becomes 0.3.
		DiamondSparkle.startSize = 0.2f * additionalScaleFactor;
		Diamond.SetActive(true);
		IsDiamond = true;
	}
	
	public void MakeColorChanger()
	{
		IsColorChanger = true;
		ColorChangerGO.SetActive(true);
	}
	
	public bool GetIsColorChanger()
	{
		return IsColorChanger;
	}

	/// <summary>
	/// Both tweens are rewound before playing forward, so a repeated call restarts the animation.
	/// </summary>
	public void ChangeColor()
	{
		m_TweenColorChange1.enabled = true;
		m_TweenColorChange1.ResetToBeginning();
		m_TweenColorChange1.PlayForward();
		
		m_TweenColorChange2.enabled = true;
		m_TweenColorChange2.ResetToBeginning();
		m_TweenColorChange2.PlayForward();
	}
	
	/// <summary>
	/// Clears bomb, multiplier, diamond, colour changer and infection before showing the turret
	/// with its ice effect; TurnToTurretFire does the same with the fire effect.
	/// </summary>
	public void TurnToTurretIce()
	{
		MakeBomb(false);
		
		MakeMultiplier2X (false);
		
		Diamond.SetActive(false);
		IsDiamond = false;
		
		ColorChangerGO.SetActive(false);
		IsColorChanger = false;
		
		IsInfected = false;
		FX_Infected.SetActive(false);
		
		Turret.SetActive(true);
		TurretIceFX.SetActive(true);
	}
	
	public void TurnToTurretFire()
	{
		MakeBomb(false);
		MakeMultiplier2X (false);
		
		Diamond.SetActive(false);
		IsDiamond = false;
		
		ColorChangerGO.SetActive(false);
		IsColorChanger = false;
		
		IsInfected = false;
		FX_Infected.SetActive(false);
		
		Turret.SetActive(true);
		TurretFireFX.SetActive(true);
	}
	
	public GameObject GetTurretGO()
	{
		return Turret;
	}
	
	public void TurnToBlocker()
	{
		MakeBomb(false);
		MakeMultiplier2X (false);
		
		Diamond.SetActive(false);
		
		ColorChangerGO.SetActive(false);
		
		IsInfected = false;
		// Infection is stopped by zeroing the emission rate rather than hiding the effect;
		// ResetTumorNode restores the rate.
		ParticleSystem part = FX_Infected.GetComponent<ParticleSystem>();
		part.emissionRate = 0;
		
		Turret.SetActive(false);
		
		Icing.SetActive (false);
		
		// A node that has not ticked yet hides its circle and reflection at once, so only the
		// squish and the blocker sprite show.
		if (m_JustSpawned)
		{
			SpriteCircle.enabled = false;
			Reflect.SetActive(false);
		}
		// start node squish
		m_TweenNodeSquish.enabled = true;
		m_TweenNodeSquish.ResetToBeginning();
		m_TweenNodeSquish.PlayForward();
		
		// delayed enable the block sprite
		StartCoroutine("EnableBlockerSpriteAfterTime", (m_TweenNodeSquish.duration * 0.5f)); 
		
        TweenHelper theTweenHelper = SpriteBlocker.gameObject.GetComponent<TweenHelper>();
        theTweenHelper.PlayTween(0);
	}
	
	IEnumerator EnableBlockerSpriteAfterTime(float timeInSecs)
	{
		yield return new WaitForSeconds(timeInSecs);
		SpriteBlocker.enabled = true;
	}
	
	
	public void TurnToBackside()
	{
		MakeBomb(false);
		MakeMultiplier2X (false);
		
		Diamond.SetActive(false);
		
		ColorChangerGO.SetActive(false);
		
		IsInfected = false;
		FX_Infected.SetActive(false);
		
		Turret.SetActive(false);
		
		Icing.SetActive (false);
		
		// start node squish
		m_TweenNodeSquish.enabled = true;
		m_TweenNodeSquish.ResetToBeginning();
		m_TweenNodeSquish.PlayForward();
		
		// delayed enable the backside
		StartCoroutine("EnableBacksideSpriteAfterTime", (m_TweenNodeSquish.duration * 0.5f));
		
        TweenHelper theTweenHelper = Backside.GetComponent<TweenHelper>();
        theTweenHelper.PlayTween(0);
	}
	
	IEnumerator EnableBacksideSpriteAfterTime(float timeInSecs)
	{
		yield return new WaitForSeconds(timeInSecs);
		Backside.SetActive(true);
	}

	public void MakeMultiplier2X(bool enabled)
	{
		// The label tint lies 80% of the way from white to the node colour, so pure red (1,0,0)
		// gives (1,0.2,0.2); m_Color comes from the last SetColor call.
		Color newColor = Color.Lerp (Color.white, m_Color, 0.8f);
		Multiplier2X.GetComponent<UILabel>().color = newColor;
		
		// The first child label, when present, gets the same tint.
		if (Multiplier2X.transform.GetChild(0))
		{
				Multiplier2X.transform.GetChild(0).gameObject.GetComponent<UILabel>().color = newColor;
		}
		
		Multiplier2X.SetActive(enabled);
		IsMultiplier2X = enabled;
	}
	
	public bool GetIsMultiplier2X()
	{
		return IsMultiplier2X;
	}
	
	/// <summary>
	/// Removes bomb and multiplier and hides the colour changer object; the countdown runs from
	/// whatever infectionTimer holds, which is 10 seconds after a reset.
	/// </summary>
	public void StartInfection()
	{
		MakeBomb(false);
		MakeMultiplier2X (false);
		
		ColorChangerGO.SetActive(false);
		
		IsInfected = true;
		FX_Infected.SetActive(true);
	}
	
	public bool GetIsInfected()
	{
		return IsInfected;
	}
	
	public bool ShouldInfectionSpread()
	{
			// Turns true once the unfrozen countdown passes zero; the timer is not reset here, so
			// later calls stay true as well.
			return IsInfected && infectionTimer < 0;
	}
	
	/// <summary>
	/// Rewinds the node fully before the spawn tween and leaves the blocker sprite off until
	/// TurnToBlocker enables it again.
	/// </summary>
	public void Spawn()
	{
		// Reset the node to its initial state.
		ResetTumorNode();
		
		// Setup spawing tween.
		m_TweenSpawn.enabled = true;
		m_TweenSpawn.ResetToBeginning();
		m_TweenSpawn.Play(true);

		SpriteBlocker.enabled = false;
	}
	
	public void Highlight(bool enabled)
	{	
		if (IsBomb)
		{
			FX_BombFire.SetActive(enabled);
		}
	}
	
	/// <summary>
	/// ColorIdx 1, 2 and 3 pick the green, blue and red cell objects and hide the circle; any other
	/// index, such as 0 or 4, shows the circle tinted with newColor. m_Color is stored in both
	/// cases for the multiplier and popup tints.
	/// </summary>
	public void SetColor(Color newColor, int ColorIdx)
	{	
		m_Color = newColor;
		
		Cell_Green.SetActive(false);
		Cell_Red.SetActive(false);
		Cell_Blue.SetActive(false);
		
		if (ColorIdx > 0 && ColorIdx < 4)
		{
			SpriteCircle.enabled = false;
			
			if (ColorIdx == 1)
			{
				Cell_Green.SetActive(true);
				
			}
			
			if (ColorIdx == 2)
			{
				Cell_Blue.SetActive(true);
				
			}
			
			if (ColorIdx == 3)
			{
				Cell_Red.SetActive(true);
				
			}
		}
		else 
		{
			
			SpriteCircle.enabled = true;
			
			Cell_Green.SetActive(false);
			Cell_Red.SetActive(false);
			Cell_Blue.SetActive(false);
			
			SpriteCircle.color = newColor;
		}	
	}
	
	/// <summary>
	/// Hides the circle and shows the bomb fire whatever IsBomb holds.
	/// </summary>
	public void PrimeBomb()
	{
		SpriteCircle.enabled = false;
			FX_BombFire.SetActive(true);
	}
	
	/// <summary>
	/// Stores the score and starts the delayed explosion; thanks to the flag, a second explode or
	/// destroy call on the same node is ignored.
	/// </summary>
	public void ExplodeNode(float waitTimeinSeconds, int pointsWorth)
	{
		if (markedForDestruction)
			return;
		
		myPoints = pointsWorth;
		markedForDestruction = true;
		
		ColorChangerGO.SetActive(false);
		
		StartCoroutine("ExplodeNodeAfterTime", waitTimeinSeconds); 
	}
	
	IEnumerator ExplodeNodeAfterTime(float waitTimeInSeconds)
	{
		yield return new WaitForSeconds(waitTimeInSeconds);
		
		// Checked again after the wait, since ResetTumorNode can clear the flag in the meantime;
		// in that case nothing plays.
		if (!markedForDestruction)
		{
			yield break;
		}
				
		m_TweenDestroy.enabled = true;
		m_TweenDestroy.ResetToBeginning();
		m_TweenDestroy.Play(true);
		
		m_TweenDestroyScale.enabled = true;
		m_TweenDestroyScale.ResetToBeginning();
		m_TweenDestroyScale.Play(true);
		
		ParticleSystem part;
		part = FX_Infected.GetComponent<ParticleSystem>();
		part.Stop();
		
		DiamondSparkle.Stop();
		
		m_ParticleExplode.SetActive(true);
		
		if (IsDiamond)
			SoundSystem.PlaySoundEffect(TumorGridBehaviour.instance.m_SFXDestroyDiamond);
		else
			SoundSystem.PlaySoundEffect(TumorGridBehaviour.instance.m_SFXDestroyNode);
			
		ShowPoints();
	}
	
	/// <summary>
	/// Works like ExplodeNode but shows the destroy particle and randomises the destroy sound's
	/// pitch.
	/// </summary>
	public void DestroyNode(float waitTimeinSeconds, int pointsWorth)
	{
		if (markedForDestruction)
			return;
		
		myPoints = pointsWorth;
		markedForDestruction = true;
		
		ColorChangerGO.SetActive(false);
		
		StartCoroutine("DestroyNodeAfterTime", waitTimeinSeconds); // delay time in seconds
	}
	
	IEnumerator DestroyNodeAfterTime(float waitTimeInSeconds)
	{
		yield return new WaitForSeconds(waitTimeInSeconds);
		
		if (!markedForDestruction)
		{
			yield break;
		}
				
		m_TweenDestroy.enabled = true;
		m_TweenDestroy.ResetToBeginning();
		m_TweenDestroy.Play(true);
		
		m_TweenDestroyScale.enabled = true;
		m_TweenDestroyScale.ResetToBeginning();
		m_TweenDestroyScale.Play(true);
		
		ParticleSystem part;
		part = FX_Infected.GetComponent<ParticleSystem>();
		part.Stop();
		
		DiamondSparkle.Stop();
			
		m_ParticleDestroy.SetActive(true);
		
		// The pitch, picked between 0.5 and 1.5, is set on the shared destroy sound object, so
		// later plays from ExplodeNodeAfterTime use it too.
		TumorGridBehaviour.instance.m_SFXDestroyNode.pitch = UnityEngine.Random.Range(0.5f, 1.5f);
		
		if (IsDiamond)
			SoundSystem.PlaySoundEffect(TumorGridBehaviour.instance.m_SFXDestroyDiamond);
		else
			SoundSystem.PlaySoundEffect(TumorGridBehaviour.instance.m_SFXDestroyNode);
			
		ShowPoints();
	}
	
	void ShowPoints()
	{
		if (myPoints > 0)
		{   
			// The popup is created under the grid object and then moved to this node's world
			// position.
			GameObject hudTextGO = NGUITools.AddChild(TumorGridBehaviour.instance.gameObject, TumorGridBehaviour.instance.m_ScorePopup);
			hudTextGO.transform.position = gameObject.transform.position;
			// The popup colour is the mean of the node colour and white, alpha included, so red
			// (1,0,0,1) gives (1,0.5,0.5,1).
			Color textColor = (m_Color + Color.white) * 0.5f;
			hudTextGO.GetComponent<HUDText>().Add(myPoints.ToString(), textColor, 3f);
		}
	}
	
	public void MakeHealthBlocker()
	{
		IsHealthBlocker = true;
		SpriteSkull.SetActive(true);
	}
	public bool GetIsHealthBlocker()
	{
		return IsHealthBlocker;
	}

	void Update () {
		
		if (!IsRunning)
		{
			return;
		}

		// m_JustSpawned is cleared on the first unpaused frame after a reset.
		m_JustSpawned = false;
		
		if (IsInfected && !IsIced)
		{
			infectionTimer -= Time.deltaTime;
			
			//infectionTimer only counts down while infected and not iced
			
			if (IsBomb && infectionTimer < 0)
			{
				MakeBomb(false);
			}
		}
		
		if (IsIced)
		{
			IcedTimer -= Time.deltaTime;
			
			if (IcedTimer < 0)
			{
				IsIced = false;
				// The icing's tween at index 1 plays on thaw and the one at index 0 on freeze.
				TweenHelper.PlayTweenOnObject(Icing, 1);
			}
		}
	}
	
	public void PlayHighlightTween()
	{
		m_TweenHighlight.enabled = true;
		m_TweenHighlight.ResetToBeginning();
		m_TweenHighlight.Play(true);
	}
	public void HighlightTweenEnd()
	{
		m_TweenHighlight.enabled = false;
	}

	public void SpawningTweenEnd()
	{
		m_TweenSpawn.enabled = false;	
	}
	
	/// <summary>
	/// Runs when the destroy tween ends; the pool return here also resets the node.
	/// </summary>
	public void DestructionTweenEnd()
	{
		m_TweenDestroy.enabled = false;	
		TumorNodePool.instance.ReturnTumorToPool(gameObject);
	}

	public void ReturnToPool()
	{
		// Nodes that have not ticked since their last reset are kept out of the pool.
		if(!m_JustSpawned)
		{
			TumorNodePool.instance.ReturnTumorToPool(gameObject);
		}
	}
	
	public void AnimateMove()
	{
		// Rewound before being enabled, so each move replays the scale from its start.
		m_TweenMoveScale.ResetToBeginning();
		m_TweenMoveScale.enabled = true;
		m_TweenMoveScale.PlayForward();
	}
	
	public void AnimateMoveEnd()
	{
		m_TweenMoveScale.enabled = false;
	}
}
