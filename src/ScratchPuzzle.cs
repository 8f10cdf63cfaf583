/*
 * Runs a two-stage scratch-off puzzle on an NGUI texture. In stage 1 the player drags to erase
 * alpha from a cloned cover texture, and every 0.3 s the code measures how much of the area over
 * each spawned tumor is cleared. Once every tumor passes 91 percent, stage 2 keeps picking a
 * random tumor to tap. TumorMood reports taps back through the static m_instance, and each tap
 * adds more progress the sooner it lands. When progress passes 1.0, Update stops, the tumors are
 * destroyed one after another and the win goes to XRayScreen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScratchPuzzle : MonoBehaviour
{
	/// <summary>
	/// Fraction of a tumor's pixels that must be cleared; it both wakes a tumor and gates the
	/// switch to stage 2.
	/// </summary>
	const float MinPercentageVisible = 0.91f;
	
	public static ScratchPuzzle m_instance;
	
	public static string betty = "jnW8wB3zhpu0849lS+dZUqL5EqLSvvsqdlsvrOImHGNJK8qc+ggnl7zkcP0r0V9EshTOd4Z";
	
	public UITexture m_Texture;
	public Texture2D m_TextureToUse;
	
	public UIWidget m_TumorArea;
	public GameObject m_TumorPrefab;
	[HideInInspector]
	public bool m_IsRunning = true;
	
	Texture2D m_WorkingTexture;
	
	public void EnableGameObject()
	{
		gameObject.SetActive(true);
	}
	
	int m_PuzzleStage;
    
	List<UITexture> m_Tumors = new List<UITexture>();
	/// <summary>
	/// Index into m_Tumors of the tumor awaiting a tap in stage 2; -1 means a new one is picked on
	/// the next frame.
	/// </summary>
	int m_NextTumor = -1;
	float m_TumorTapTime;
	/// <summary>
	/// Stage-2 progress; above 1 wins, and it decays by 0.05 per second.
	/// </summary>
	float m_TumorDestructionLevel;
	float TimeToTapTumor = 1.5f;
	float PerTapProgress = 0.25f;
	
	void Start()
	{
		m_instance = this;
		
		//set up the texture. We will be changing pixels so clone and use the instance
		m_WorkingTexture = Texture2D.Instantiate(m_TextureToUse) as Texture2D;
		m_Texture.mainTexture = m_WorkingTexture;
		// PuzzleEnded frees the cloned texture when XRayScreen ends the game.
		XRayScreen.m_instance.GameEndCallback += new XRayScreen.GameEndCallbackFunc(PuzzleEnded);
		
		// Radius grows from 20 pixels at 130 dpi to 25 at 320, e.g. 225 dpi gives 20+(int)2.5 =
		// 22; without a reported dpi the default 16 stays.
		if(Screen.dpi != 0)
		{
			m_ScratchRadius = 20+(int)(((Screen.dpi - 130)/(320-130))*5);
		}
		// Keeps a stroke's centre at least one radius inside the texture so the perpendicular band
		// stays in range.
		borderMinY = m_ScratchRadius;
		borderMinX = m_ScratchRadius;
		borderMaxY = m_WorkingTexture.height - m_ScratchRadius;
		borderMaxX = m_WorkingTexture.width - m_ScratchRadius;
		
		
		m_LastMousePos = Input.mousePosition;
		
		
		TweenHelper.PlayTweenOnObject(gameObject, 0);
		if(BoobWorld.m_instance != null && BoobWorld.m_instance.m_CurrentLevel != null)
		{
			BoobRescueLevel level = BoobWorld.m_instance.m_CurrentLevel;
			
			// A tap landing at once adds the whole PerTapProgress, so difficulty 4 gives at most
			// 0.25 per tap and more than four taps are needed to pass 1.
			PerTapProgress = 1f/level.m_ScratchPuzzleDifficulty;
		}
		
	}
	
	/// <summary>
	/// If the level names a scratch tutorial, the XRay screen stays paused until TutorialDone is
	/// called back.
	/// </summary>
	public void IntroTweenDone()
	{
		StartPuzzle();
		if(BoobWorld.m_instance != null && BoobWorld.m_instance.m_CurrentLevel != null)
		{
			BoobRescueLevel level = BoobWorld.m_instance.m_CurrentLevel;
			
			if(level.TriggerScratchTutorial != TutorialSystem.TutorialMessageType.eNoMessage)
			{
				if(XRayScreen.m_instance != null)
				{
					XRayScreen.m_instance.Pause(true);
				}
			
				TutorialSystem.m_Instance.TutorialHookTriggered(level.TriggerScratchTutorial, TutorialDone);
			}
		}
	}
	
	public void TutorialDone()
	{
		if(XRayScreen.m_instance != null)
		{
			XRayScreen.m_instance.Pause(false);
		}
	}
	
	/// <summary>
	/// Spawns the level's tumor count, or 3 without a current level.
	/// </summary>
	public void CreateTumors()
	{
		int tumorCount = 3;
		if(BoobWorld.m_instance != null && BoobWorld.m_instance.m_CurrentLevel != null)
		{
			BoobRescueLevel level = BoobWorld.m_instance.m_CurrentLevel;
			
			tumorCount = level.m_ScratchTumorCount;
			
		}
		
		for(int ii=0;ii<tumorCount;++ii)
		{
			CreateTumor();
		}
	}
	
	public void StartPuzzle()
	{
		m_IsRunning = true;
		m_PuzzleStage = 1;
		
		if(XRayScreen.m_instance != null)
		{
			XRayScreen.m_instance.OnPuzzleStarted();
		}
	}
	
	/// <summary>
	/// Tries up to 10 random positions inside m_TumorArea and rejects any closer than four times
	/// the tumor's width ratio to a placed tumor; if every try clashes, the last position is kept.
	/// </summary>
	void CreateTumor()
	{
		
		GameObject go = NGUITools.AddChild(this.gameObject, m_TumorPrefab);
  		UITexture tumorTexture = go.GetComponent<UITexture>();
		
		float tumorRelativeSize = (float)tumorTexture.width / (float)m_Texture.width;
		
		
		//search for a place where there is no tumor nearby
		int tries = 10;
		bool tumorSpaceFree = true;
		do
		{
			tries--;
		Vector3 tumorPos = new Vector3(Random.Range(0, m_TumorArea.width),
										Random.Range(0, m_TumorArea.height),
										0);
		
		
		
		
		// The random offset is relative to the area, so the area's position is added in local
		// space and the sum is mapped back to world space.
		tumorPos += this.transform.worldToLocalMatrix.MultiplyPoint3x4
					(m_TumorArea.gameObject.transform.position);
		
		
		tumorPos = this.transform.worldToLocalMatrix.inverse.MultiplyPoint3x4
					(tumorPos);
		
		go.transform.position = tumorPos;
			tumorSpaceFree = true;
			foreach (UITexture tumor in m_Tumors) 
			{
				
				if((tumor.gameObject.transform.position - tumorPos).magnitude < tumorRelativeSize*4)
				{
					tumorSpaceFree = false;
					break;
				}
			}
		
		
		} while(tries > 0 && !tumorSpaceFree);
		
		//add
		m_Tumors.Add(tumorTexture);
	}

	public void PuzzleEnded()
	{
		if(m_WorkingTexture)
		{
			Destroy(m_WorkingTexture);
		}		
	}
	
	
	/// <summary>
	/// m_PuzzleStage starts at 0, so nothing happens here until StartPuzzle sets stage 1.
	/// </summary>
	void Update()
	{
		if(!m_IsRunning)
		{
			return;
		}
		
		if(m_PuzzleStage == 1)
		{
			UpdateScratching();
			
			UpdateTumorVisibility();
			
			//iterate through the tumors
			bool switchToNextPhase = true;
			// With no tumors the flag stays true and stage 2 begins at once.
			foreach (UITexture tumor in m_Tumors) 
			{
				var mood = tumor.gameObject.GetComponent<TumorMood>();
				if(mood.tumorVisibility < MinPercentageVisible)
				{
					switchToNextPhase = false;
				}
			}
			if(switchToNextPhase)
			{
				// The coroutine runs to its first yield immediately, so the stage is already 2 on
				// the next Update and this is not repeated.
				StartCoroutine("TransitionState", 2);
			}
			
		}
		else if(m_PuzzleStage == 2)
		{
			if(m_NextTumor < 0)
			{
				// Float Random.Range can return its maximum, e.g. 3.0 for three tumors, which
				// casts to 3, hence the clamp to the last index.
				m_NextTumor = (int)Random.Range(0f, (float)m_Tumors.Count);
				if(m_NextTumor > m_Tumors.Count - 1) m_NextTumor = m_Tumors.Count - 1;
				
				var mood = m_Tumors[m_NextTumor].gameObject.GetComponent<TumorMood>();
				
				mood.WaitForClick();
				
				// The window starts full and shrinks only on later frames, through the else
				// branch.
				m_TumorTapTime = TimeToTapTumor;
				
			}
			else
			{
				var mood = m_Tumors[m_NextTumor].gameObject.GetComponent<TumorMood>();
				mood.ReassureWaitForClick();
				
				m_TumorTapTime -= Time.deltaTime;
			}
			if(XRayScreen.m_instance != null)
			{
				XRayScreen.m_instance.SetTumorTapDisplay(m_TumorDestructionLevel);
			}
			m_TumorDestructionLevel -= Time.deltaTime * 0.05f;
			if(m_TumorDestructionLevel < 0)
			{
				m_TumorDestructionLevel = 0;
			}
			
		}
	}
	
	/// <summary>
	/// Called by TumorMood on an accepted tap. The remaining window, floored at 0.1 s, scales the
	/// gain: with 0.75 of 1.5 s left and PerTapProgress 0.25 it adds 0.125.
	/// </summary>
	public void TumorTapped()
	{
		if(m_TumorTapTime < 0.1f)
		{
			m_TumorTapTime = 0.1f;
		}
		m_TumorDestructionLevel += (m_TumorTapTime/TimeToTapTumor) * PerTapProgress;
		
		if(m_TumorDestructionLevel > 1)
		{
			m_IsRunning = false;
			
			
			// Each tumor's destruction starts 0.15 s after the previous one.
			float delay = 0.0f;
			foreach (UITexture tumor in m_Tumors) 
			{
				var mood = tumor.gameObject.GetComponent<TumorMood>();
				
				delay += 0.15f;
				mood.PlayDestroyDelayed(delay);
			}
			
			if(XRayScreen.m_instance != null)
			{
				XRayScreen.m_instance.SetTumorTapDisplay(1);
				XRayScreen.m_instance.WinPuzzle();
			}


			
		}
		else
		{
			// The next stage-2 Update then picks a tumor again, possibly the same one.
			ResetNextTumor();
		}
		
		
	}
	
	void ResetNextTumor()
	{
		m_NextTumor = -1;
	}
	
	IEnumerator TransitionState(int targetState)
	{
		m_PuzzleStage = -1;
		
		m_PuzzleStage = targetState;
		
		if(targetState == 2)
		{
			if(XRayScreen.m_instance != null)
			{
				XRayScreen.m_instance.StartPuzzleSecondStage();
			}
		}
		yield return null;
	}
	
	#region Vision checks
	
	float m_TumorCheckTimer = -1;
	/// <summary>
	/// Pixel reads happen at most once per 0.3 s of NGUI real time; the timer starts at -1, so the
	/// first call checks at once.
	/// </summary>
	void UpdateTumorVisibility()
	{
		m_TumorCheckTimer -= RealTime.deltaTime;
		
		if(m_TumorCheckTimer < 0)
		{
			m_TumorCheckTimer = 0.3f;
			//iterate through the tumors
			foreach (UITexture tumor in m_Tumors) 
			{
				CheckTumorVisibility(tumor);
			}
		}
		
	}
	
	#endregion
	
	#region Scratching

	float m_ScratchRadius = 16;
	
	Vector2 m_LastMousePos = new Vector2();	//to check if we have moved the mouse to be able to scratch 
	Vector2 m_LastScratchPos	= new Vector2();

	/// <summary>
	/// Moves under about 2.6 pixels (squared distance 7) are ignored. The first sample after a
	/// press only records the point, and releasing clears m_ScratchActive so a new stroke doesn't
	/// join the old one.
	/// </summary>
	void UpdateScratching()
	{
		if (Input.GetMouseButton(0)) 
		{
			Vector2 mousePos = Input.mousePosition;
			if((mousePos - m_LastMousePos).SqrMagnitude() > 7)
			{
				Camera cam = NGUITools.FindCameraForLayer(gameObject.layer);
				
				Vector3 pos = cam.ScreenToWorldPoint(mousePos); //just moves it onto the right layer
				//convert to the texture space
				Vector3 texPos = transform.worldToLocalMatrix.MultiplyPoint3x4(pos);
				// Only x is shifted by half the width, so the local origin is taken as the
				// widget's bottom-centre; after dividing, 0..1 spans the widget.
				texPos.x += m_Texture.width*0.5f;
				texPos.x = texPos.x/m_Texture.width;
				texPos.y = texPos.y/m_Texture.height;
				
				
				bool validPosition = true;
				
				if(texPos.x < 0) validPosition = false;
				if(texPos.x > 1) validPosition = false;
				
				if(texPos.y < 0) validPosition = false;
				if(texPos.y > 1) validPosition = false;
				
				
				// Points outside the widget draw nothing and leave m_LastScratchPos alone, though
				// m_LastMousePos still advances.
				if(validPosition)
				{
					texPos.x = texPos.x*m_WorkingTexture.width;
					texPos.y = texPos.y*m_WorkingTexture.height;
					
					if(texPos.x < borderMinX) texPos.x = borderMinX;
					if(texPos.x > borderMaxX) texPos.x = borderMaxX;
					
					if(texPos.y < borderMinY) texPos.y = borderMinY;
					if(texPos.y > borderMaxY) texPos.y = borderMaxY;
					
					Vector2 scratchPos = new Vector2(texPos.x, texPos.y);

					if(m_ScratchActive)
					{
						Color32[] colors = m_WorkingTexture.GetPixels32();
						
						Vector2 relativeScratchPos = scratchPos - m_LastScratchPos;
						// One step per pixel of segment length; a segment under one pixel draws
						// nothing but still moves m_LastScratchPos.
						int frames = (int)relativeScratchPos.magnitude;
						
						relativeScratchPos.Normalize();
						
						Vector2 orthogonalPos = new Vector2(relativeScratchPos.y, -relativeScratchPos.x);
						
						int realScratchWidth = m_WorkingTexture.width;
						
						for(int frame = 0; frame < frames; ++frame)
						{
							Vector2 scratchFrame = m_LastScratchPos + (float)frame*relativeScratchPos;
							// At each step a line perpendicular to the stroke is written on both
							// sides. Alpha stays 0 in the inner 20 percent of the radius and then
							// rises toward 255: with radius 20, offset 12 gives 255*8/16 = 127.
							for(int offset = 0; offset < m_ScratchRadius;++offset)
							{
								byte alpha = 0;//do not change to 1
								
								float minSoftEdge = m_ScratchRadius*0.2f;
								if(offset > minSoftEdge)
								{
									alpha = (byte)(255f*(offset-minSoftEdge)/(m_ScratchRadius-minSoftEdge));
								}
								
								Vector2 orthogonalOffset = scratchFrame+ (orthogonalPos*offset);
								int selectedPos = (int)orthogonalOffset.y*realScratchWidth + (int)orthogonalOffset.x;
								
								// Alpha is only lowered, so overlapping strokes never restore
								// cover.
								if(colors[selectedPos].a > alpha)
								{
									
									colors[selectedPos].a = alpha;
								}
								// Offset 0 is the centre pixel, written once.
								if(offset == 0) continue;
								orthogonalOffset = scratchFrame-(orthogonalPos*offset);
								selectedPos = (int)orthogonalOffset.y*realScratchWidth + (int)orthogonalOffset.x;
								
								
								if(colors[selectedPos].a > alpha)
								{
									
									colors[selectedPos].a = alpha;
								}
							}
						}
						
						// The whole texture is read and written back on every drawn move;
						// Apply(false) skips rebuilding mipmaps.
						m_WorkingTexture.SetPixels32(colors);
						
						m_WorkingTexture.Apply(false);
					}
					m_LastScratchPos = scratchPos;
					m_ScratchActive = true;
				}
				
				m_LastMousePos = mousePos;
			}
		}
		else
		{
			m_ScratchActive = false;
		}
		
	}

	float borderMinX;
	float borderMaxX;
	
	float borderMinY;
	float borderMaxY;
	
	bool m_ScratchActive = false;	//to check if we have lifted the mouse to restart the line
	
	#endregion
	
	/// <summary>
	/// Maps the tumor centre into texture pixels the same way scratching does, reads a rectangle of
	/// the tumor's scaled size and stores the share with alpha under 0.3; e.g. 920 clear of 1000
	/// gives 0.92 and wakes the tumor.
	/// </summary>
	void CheckTumorVisibility(UITexture tumorTexture)
	{
		//the start will crash without this check
		if(tumorTexture == null)
		{
			return;
		}
		
		var mood = tumorTexture.gameObject.GetComponent<TumorMood>();
		
		if(mood.isDestroyed) return;
		
		
		Vector3 tumorPos = tumorTexture.gameObject.transform.position;
		tumorPos = transform.worldToLocalMatrix.MultiplyPoint3x4(tumorPos);
		tumorPos.x = (tumorPos.x/m_Texture.width + 0.5f)*m_WorkingTexture.width;
		tumorPos.y = tumorPos.y/m_Texture.height*m_WorkingTexture.height;
		
		float sizeInTextureX = (float)(tumorTexture.width*m_WorkingTexture.width)/(float)m_Texture.width;
		float sizeInTextureY = (float)(tumorTexture.height*m_WorkingTexture.height)/(float)m_Texture.height;
		
		Color[] colors = m_WorkingTexture.GetPixels((int)(tumorPos.x - sizeInTextureX*0.5f),
													(int)(tumorPos.y - sizeInTextureY*0.5f),
													(int)sizeInTextureX, (int)sizeInTextureY);
		
		int clearedCount = 0;
		for(int ii=0;ii<colors.Length;++ii)
		{
			if(colors[ii].a < 0.3f)
			{
				clearedCount++;
			}
		}
		
		float visibility = ((float)clearedCount/(float)colors.Length);
		mood.tumorVisibility = visibility;
		if(visibility > MinPercentageVisible)
		{
			mood.SetConfused();
		}
	}
}
