/*
 * Runs the end-of-level result window. Init stores the puzzle stats and screen system, hides the
 * reward widgets, stops the music and calls SetStars, which starts the lost or won coroutine
 * depending on the star count. The won path counts the score up, reveals the stars, then waits for
 * each star animation to report back through StarTweenDone before adding that star's points. A
 * bonus, if present, is applied in BonusTweenDone. Every path that credits points goes through
 * AddBoobiePoints and then enables the OK button, whose clicks either skip the count or show an
 * interstitial and return to the level screen.
 */
using UnityEngine;
using System.Collections;

public class GameEndWindow : MonoBehaviour 
{
	protected ScreenSystem m_ScreenSystem;
	/// <summary>
	/// Set by Init; its star count decides which result coroutine SetStars starts.
	/// </summary>
	private TumorGridBehaviour.STumorPuzzleStats m_GameStats;

	public GameObject m_BoobiePointsContainer;
	public UILabel m_BoobiePointsValue;
	public UILabel m_BonusBoobiePoints;

	public UILabel m_GameOverLabel;
	public UILabel m_GameWonLabel;
	public UILabel m_ScoreLabel;
	public UIButton m_OkButton;

	public UISprite m_Star1;
	public UISprite m_Star2;
	public UISprite m_Star3;

	public GameObject m_AnimStar1;
	public GameObject m_AnimStar2;
	public GameObject m_AnimStar3;

	public AudioSource m_BPAddingUp;
	public AudioSource m_StarCounting;
	public AudioSource m_BonusBP;
	public AudioSource m_PointCounting;

	/// <summary>
	/// True only while the won path is counting the score up; a click clears it so the loop exits
	/// early.
	/// </summary>
	private bool m_CountingPoints;

	/// <summary>
	/// Starts at the field default of zero and is only added to by the display coroutines and the
	/// bonus step.
	/// </summary>
	private int BoobiePoints;

	/// <summary>
	/// Handshake with StarTweenDone: set false before each star animation and polled every frame
	/// until it is set back to true.
	/// </summary>
	private bool canContinue = true;

	public void Init( TumorGridBehaviour.STumorPuzzleStats gameStats, ScreenSystem screensystem )
	{
		m_ScreenSystem = screensystem;
		m_GameStats = gameStats;

		m_BoobiePointsContainer.SetActive( false );
		m_AnimStar1.SetActive(false);
		m_AnimStar2.SetActive(false);
		m_AnimStar3.SetActive(false);
		m_BonusBoobiePoints.gameObject.SetActive( false );
		m_OkButton.gameObject.SetActive( false );

		SoundSystem.StopMusic ();
		SetStars ();
	}

	IEnumerator EnableOkButtonDelayed(float waitTime) 
	{
		yield return new WaitForSeconds(waitTime);
		m_OkButton.gameObject.SetActive(true);
	}

	public void SetStars()
	{
		NGUITools.SetActive(m_Star1.gameObject, false );
		NGUITools.SetActive(m_Star2.gameObject, false );
		NGUITools.SetActive(m_Star3.gameObject, false );

		NGUITools.SetActive(m_GameOverLabel.gameObject, false );
		NGUITools.SetActive(m_GameWonLabel.gameObject, false );

		// Zero stars means the level was lost; any positive count takes the won path.
		if(m_GameStats.stars == 0) 
		{ 
			NGUITools.SetActive(m_GameOverLabel.gameObject, true );
			StartCoroutine("DisplayGameLostStats");
		} 
		else 
		{
			NGUITools.SetActive(m_GameWonLabel.gameObject, true );
			StartCoroutine("DisplayGameWonStats");
		}

	}

	//this function is called when the game is lost
	IEnumerator DisplayGameLostStats()
	{
		m_ScoreLabel.text = m_GameStats.points.ToString();
		
		yield return new WaitForSeconds(0.5f);
		m_BoobiePointsContainer.SetActive( true );
		
		// Lost games still earn 2.5 per thousand points, truncated: 4000 points gives 10, but 399
		// points gives 0, so the OK button simply appears after 0.5 s.
		BoobiePoints = (int)(2.5f * (m_GameStats.points/1000f));
		m_BoobiePointsValue.text = BoobiePoints.ToString();
		SoundSystem.PlaySoundEffect( m_BPAddingUp );
		TweenHelper.PlayTweenOnObject(m_BoobiePointsValue.gameObject , 0);
		
		if(BoobiePoints > 0) 
		{
			// AddBoobiePoints credits the total and enables OK after a further 0.5 s.
			Invoke("AddBoobiePoints", 0.5f );
		} 
		else 
		{
			yield return new WaitForSeconds(0.5f);
			m_OkButton.gameObject.SetActive( true );
		}
	}

	
	#region DisplayStats
	IEnumerator DisplayGameWonStats() 
	{		
		// Count to points
		if( m_GameStats.stars > 0 )
		{
			int pointCounter = 0;
			// Points per second, so the count finishes in about 1.25 s: 5000 points gives 4000 per
			// second, about 66 per frame at 60 fps.
			float scale = m_GameStats.points / 1.25f; // Count to points in 1.25 seconds
			
			if( m_GameStats.points > 0 && m_GameStats.stars > 0) 
			{
				m_CountingPoints = true;
				if( BoobRescuePlayer.GetPlayer().IsSoundEnabled() )
				{
					m_PointCounting.loop = true;
					m_PointCounting.Play();
				}
				while(pointCounter < m_GameStats.points && m_CountingPoints) 
				{
					// Max keeps the count advancing by at least 1 per frame when the total or
					// frame time is small.
					pointCounter += Mathf.Max(1, (int)(scale * Time.deltaTime));
					
					// Clamp so the final step never overshoots the real score.
					if(pointCounter > m_GameStats.points) 
					{
						pointCounter = m_GameStats.points;
					}
					
					m_ScoreLabel.text = pointCounter.ToString();
					yield return null;
				}
			
				// Turning looping off lets the current clip finish instead of cutting it.
				m_PointCounting.loop = false;
			}
		}
		
		// Writes the exact total even if the count was cut short by OnClick.
		m_ScoreLabel.text = m_GameStats.points.ToString();
		m_ScoreLabel.gameObject.GetComponent<TweenHelper>().PlayTween(0);
		
		m_CountingPoints = false;
		
		// Show stars
		yield return new WaitForSeconds(0.5f);
		if(m_GameStats.stars > 0) 
		{
			if( m_GameStats.stars > 0 ) 
			{
				SoundSystem.PlaySoundEffect( m_StarCounting );
				NGUITools.SetActive(m_Star1.gameObject, true );
			}
			
			if( m_GameStats.stars > 1 ) 
			{
				yield return new WaitForSeconds(0.3f);
				SoundSystem.PlaySoundEffect( m_StarCounting );
				NGUITools.SetActive(m_Star2.gameObject, true );
			}
			
			if( m_GameStats.stars > 2 ) 
			{
				yield return new WaitForSeconds(0.3f);
				SoundSystem.PlaySoundEffect( m_StarCounting );
				NGUITools.SetActive(m_Star3.gameObject, true );
			}
			
			
			// Show BP
			yield return new WaitForSeconds(0.5f);
			m_BoobiePointsContainer.SetActive( true );
			
			if( m_GameStats.stars > 0 ) 
			{
				yield return new WaitForSeconds(0.25f);
				
				// Stays here, yielding each frame, until StarTweenDone sets canContinue back to
				// true; the star's points are added only afterwards.
				canContinue = false;
				m_AnimStar1.SetActive(true);
				while( !canContinue ) 
				{
					yield return null;
				}
				// Each star adds perStarBP, so 3 stars at 20 each total 60.
				BoobiePoints += m_GameStats.perStarBP;
				m_BoobiePointsValue.text = BoobiePoints.ToString();
				SoundSystem.PlaySoundEffect( m_BPAddingUp );
				TweenHelper.PlayTweenOnObject(m_BoobiePointsValue.gameObject , 0);

				yield return new WaitForSeconds(0.25f);
			}
			
			if( m_GameStats.stars > 1 ) 
			{
				canContinue = false;
				m_AnimStar2.SetActive(true);
				while( !canContinue ) 
				{
					yield return null;
				}
				BoobiePoints += m_GameStats.perStarBP;
				m_BoobiePointsValue.text = BoobiePoints.ToString();
				SoundSystem.PlaySoundEffect( m_BPAddingUp );
				TweenHelper.PlayTweenOnObject(m_BoobiePointsValue.gameObject , 0);
				
				yield return new WaitForSeconds(0.25f);
			}
			
			if( m_GameStats.stars > 2 ) 
			{
				canContinue = false;
				m_AnimStar3.SetActive(true);
				while( !canContinue ) 
				{
					yield return null;
				}
				BoobiePoints += m_GameStats.perStarBP;
				m_BoobiePointsValue.text = BoobiePoints.ToString();
				SoundSystem.PlaySoundEffect( m_BPAddingUp );
				TweenHelper.PlayTweenOnObject(m_BoobiePointsValue.gameObject , 0);
				
				yield return new WaitForSeconds(0.25f);
			}
		
			// Bonus BP
			if( GameScreen.BPBonus > 0 && m_GameStats.stars > 0) 
			{
				m_BonusBoobiePoints.text = "+" + GameScreen.BPBonus.ToString() + " %";
				SoundSystem.PlaySoundEffect( m_BonusBP, 1.5f );
				m_BonusBoobiePoints.gameObject.SetActive( true );
			}
			else if( BoobiePoints > 0 )
			{
				Invoke("AddBoobiePoints", 0.5f );
			}
			else
			{
				yield return new WaitForSeconds(0.5f);
				m_OkButton.gameObject.SetActive( true );
			}
		}
		else 
		{	
			m_OkButton.gameObject.SetActive( true );
		}

	}
	
	/// <summary>
	/// Releases the won coroutine waiting on the current star animation.
	/// </summary>
	public void StarTweenDone()
	{
		canContinue = true;
	}
	
	public void BonusTweenDone()
	{
		// Applies the percentage bonus with truncation: 60 points with a 25 bonus gives 60 × 1.25
		// = 75.
		BoobiePoints = (int)(BoobiePoints * ((100 + GameScreen.BPBonus)/100f));
		m_BoobiePointsValue.text = BoobiePoints.ToString();
		SoundSystem.PlaySoundEffect( m_BPAddingUp );
		TweenHelper.PlayTweenOnObject(m_BoobiePointsValue.gameObject , 0);
		
		Invoke("AddBoobiePoints", 0.5f );
	}
	#endregion
	
	private void AddBoobiePoints()
	{
		// Credits the whole accumulated total to the player once per window.
		BoobRescuePlayer.GetPlayer().AddBoobiePoints( BoobiePoints );
		Invoke("SetOKButtonActive", 0.5f);
	}
	
	private void SetOKButtonActive()
	{
		m_OkButton.gameObject.SetActive( true );
	}
	
	public void OnClick()
	{
		// A first click during counting only stops the count; later clicks leave the screen.
		if( m_CountingPoints )
		{
			m_CountingPoints = false;
		}
		else
		{
			// Disabling the button stops further clicks from requesting another interstitial.
			m_OkButton.isEnabled = false;
			m_ScreenSystem.m_AdSystem.ShowInterstitial( 1f, InterstitialFinished );
		}
	}
	
	public void InterstitialFinished()
	{
		// Switches screens before destroying this window's object.
		m_ScreenSystem.SwitchToScreen( ScreenSystem.ScreenId.Levels, null );
		
		NGUITools.Destroy(gameObject);
	}
}
