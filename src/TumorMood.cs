/*
 * Controls one tumor's reactions in the scratch puzzle. Each enabled tumor receives every
 * EasyTouch touch start, and it ignores touches outside its widget bounds or while it is not both
 * clickable and waiting. ScratchPuzzle sets those flags through SetConfused in stage 1 and through
 * WaitForClick in stage 2. An accepted tap goes to ScratchPuzzle.TumorTapped and plays a sound on
 * a new AudioSource, which Update destroys once it stops.
 */
using UnityEngine;

public class TumorMood : MonoBehaviour 
{
	public UITexture TumorBody;
	public GameObject Destroyed;
	
	public float tumorVisibility;
	public bool isDestroyed;
	public bool isClickable;
	
	public bool waitingForClick;
	
	public AudioSource RevealedSound;
	
	public void OnEnable()
	{
		EasyTouch.On_TouchStart += OnTumorTouched;
	}

	public void OnDisable()
	{
		EasyTouch.On_TouchStart -= OnTumorTouched;
	}	
	// Use this for initialization
	void Start () 
	{
		AllOff();
	}
	
	public float tumorScale = 1;
	
	public void AllOff()
	{
	}
	
	public void SetConfused()
	{
		// Runs once per tumor because isClickable stays set. Waking alone accepts no taps, since
		// waitingForClick is still false.
		if(isClickable) return;
		if(isDestroyed) return;
		AllOff();
		PlayWakeupEffect();
		isClickable = true;
		
		if(XRayScreen.m_instance != null)
			{
				XRayScreen.m_instance.OnTumorUncovered();
		}

	}
	
	public void PlayWakeupEffect()
	{
		TweenHelper.PlayTweenOnObject(gameObject, 0);
		TweenHelper.PlayTweenOnObject(gameObject, 1);
		TweenHelper.PlayTweenOnObject(gameObject, 2);
		SoundSystem.PlaySoundEffect(RevealedSound);
	}
	
	void SetDestroyed()
	{
		AllOff();
		TumorBody.enabled = false;
		Destroyed.SetActive(true);
		isDestroyed = true;
		isClickable = false;
		
		if(XRayScreen.m_instance != null)
		{
			XRayScreen.m_instance.OnTumorDestroyed();
		}
	}
	
	void Update()
	{
		//remove non playing sounds
		foreach(AudioSource sound in m_TapSounds)
		{
			if(!sound.isPlaying)
			{
				m_TapSounds.Remove(sound);
				Destroy(sound);
			}
		}
	}
	
	void UpdateTumorScale()
	{
		Vector3 tumorScaleVector = transform.localScale;
		tumorScaleVector.x = tumorScale;
		tumorScaleVector.y = tumorScale;
		transform.localScale = tumorScaleVector;
		
		if(XRayScreen.m_instance != null)
		{
			// Scale 1 shows an empty tap display, and the display rises linearly as the tumor
			// grows.
			XRayScreen.m_instance.SetTumorTapDisplay((tumorScale-1)*1.2121212f);
		}
	}
	
	public void WaitForClick()
	{
		waitingForClick = true;
		isClickable = true;
		
		// Stops the tap-reaction tween 5 and starts the prompt tweens 3, 4 and 6, the reverse of
		// what an accepted tap does.
		TweenHelper.StopTweenOnObject(this.gameObject, 5);
		
		TweenHelper.PlayTweenOnObject(this.gameObject, 3);
		TweenHelper.PlayTweenOnObject(this.gameObject, 4);
		TweenHelper.PlayTweenOnObject(this.gameObject, 6);
	}
	
	public void ReassureWaitForClick()
	{
		waitingForClick = true;
		isClickable = true;
	}
	
	public void OnTumorTouched(Gesture gesture)
	{
		//check to see if tumor was touched
		Bounds bounds = NGUIMath.CalculateAbsoluteWidgetBounds(transform);
			
			Vector3 gesturePos = NGUITools.FindCameraForLayer(gameObject.layer).ScreenToWorldPoint(gesture.position);//just moves it
			
			bool checkOK = bounds.Contains(gesturePos);
			
		if(!checkOK)
		{
			return;
		}
		
		if(!isClickable)
		{
			return;
		}
		
		if(!waitingForClick)
		{
			return;
		}
		
		// Cleared so that another touch can't count before ScratchPuzzle selects the next tumor.
		waitingForClick = false;
		//killing any idle tweens
		TweenHelper.StopTweenOnObject(this.gameObject, 3);
		TweenHelper.StopTweenOnObject(this.gameObject, 4);
		TweenHelper.StopTweenOnObject(this.gameObject, 6);

		ScratchPuzzle.m_instance.TumorTapped();
		TweenHelper.PlayTweenOnObject(this.gameObject, 5);
		TumorBody.color = Color.white;
		PlayTapSFX();
	}
	
	public void PlayDestroyDelayed(float delayTime)
	{
		Invoke("PlayDestroy", delayTime);
	}
	
	/// <summary>
	/// Same end state as SetDestroyed, but it plays the destroyed sound and does not notify
	/// XRayScreen.
	/// </summary>
	public void PlayDestroy()
	{
		PlayTapSFX(true);
		AllOff();
		TumorBody.enabled = false;
		Destroyed.SetActive(true);
		isDestroyed = true;
		isClickable = false;
	}
	
	public BetterList<AudioSource> m_TapSounds = new BetterList<AudioSource>();
	public void PlayTapSFX(bool destroyed = false)
	{
		if(!BoobRescuePlayer.GetPlayer().IsSoundEnabled()) return;
		
		AudioSource source = gameObject.AddComponent<AudioSource>();
		
		if(destroyed)
		{
			source.clip = Resources.Load("Audio/tumor_destroyed") as AudioClip;
			source.time = 0.1f;
		}
		else
		{
			source.clip = Resources.Load("Audio/tap_tumor") as AudioClip;
			// Integer Random.Range excludes its maximum, so tapRand is -2 to 1 and the pitch
			// ranges from 0.8 to 1.1.
			int tapRand =  Random.Range(-2, 2);
			source.pitch = (float)(1+0.1*tapRand);
			source.time = 0.1f;
		}
		source.Play();
		m_TapSounds.Add(source);
	}
}
