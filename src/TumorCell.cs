/*
 * A hex-grid cell that can own one pooled TumorNodeScript and tracks whether it is a tumor,
 * blocked or a turret. Set, Make and Clear calls change these flags and pass the visual work on to
 * the node. Init must run first, because nearly every state change calls HighlightCell, which uses
 * the sprite Init finds. Each frame Update turns a cell whose infection is ready to spread into a
 * blocker and reports it to the grid, counts down the turret timer, and slides a node that
 * MoveTumor handed over into place.
 */
using System;
using Gamelogic.Grids;
using UnityEngine;


public class TumorCell : SpriteCell
{
	/// <summary>
	/// -1 means no colour; ClearTumor and ExplodeTumor reset to it. DIAMOND_COL marks a diamond.
	/// </summary>
	public int					ColorIndex = -1;
	public bool 				IsTumor = false;
	public bool 				IsBlocked = false;
	
	private const int 			DIAMOND_COL = 7;
	public 	bool 				IsTurret = false;
	
	private UISprite				highlightSprite;
	
	public GameObject TumorNodePrefab;
	public GameObject BombPrefab;
	
	public TumorNodeScript		m_TumorNode;
	
	public int					lastPoints;
	private bool 				m_IsAnimating = false;
	
	/// <summary>
	/// Set by Init and sent to the grid when infection turns this cell into a blocker.
	/// </summary>
	FlatHexPoint 				myCoordinates = new FlatHexPoint(0, 0);
	
	/// <summary>
	/// Pause sets this; while it is false, Update skips infection, turret countdown and move
	/// animation.
	/// </summary>
	private bool 				IsRunning = true;
	
	/// <summary>
	/// Only counts down while IsTurret is set. ShouldTurretFire reports true once it drops below
	/// zero, and callers rearm it through SetTurretTimer.
	/// </summary>
	private float 				TurretTimer = 5.0f;
	
	public void Init(FlatHexPoint point)
	{
		myCoordinates = point;
		// The cell prefab's second child must carry a UISprite; it starts hidden.
		highlightSprite = this.gameObject.transform.GetChild(1).GetComponent<UISprite>();
		NGUITools.SetActive(highlightSprite.gameObject, false);
	}
	
	
	public void ReturnToPool()
	{
		if(m_TumorNode)
			m_TumorNode.ReturnToPool();
	}

	// called when collide with a blocker..	
	// Blocker blocks health.
	public void MakeHealthBlocker()
	{
		if(m_TumorNode)
			m_TumorNode.MakeHealthBlocker();
	}

	public bool IsHealthBlocker()
	{
		if(m_TumorNode)
			return m_TumorNode.GetIsHealthBlocker();
		
		return false;
	}



	/// <summary>
	/// Health blockers and colour changers are left alone. The cell only becomes a blocker later,
	/// in Update, once the node says the infection should spread.
	/// </summary>
	public void Infect()
	{
		if (IsTumor == false)
			return;

		// don't change if is changer.
		if (m_TumorNode.GetIsColorChanger())
			return;

		// don't change if is healthblocker.
		if(m_TumorNode.GetIsHealthBlocker())
			return;


		if (m_TumorNode)
		{
			m_TumorNode.StartInfection();
		}
	}

	/// <summary>
	/// Reuses an existing node if there is one; otherwise a pooled node is fetched before being
	/// turned into a blocker.
	/// </summary>
	public void SetBlocked()
	{
		HighlightCell(false);
		
		IsBlocked = true;
		IsTumor = false;
		
		CreateTumorNode();
		
		m_TumorNode.TurnToBlocker();
	}

	public void SetBackside()
	{
		HighlightCell(false);

		IsBlocked = true;
		IsTumor = false;

		CreateTumorNode();
		
		m_TumorNode.TurnToBackside();
	}
	
	/// <summary>
	/// Does nothing when a node already exists, so repeated calls keep the same node. A new node
	/// comes from the pool, is parented to this cell and is centred on it.
	/// </summary>
	private void CreateTumorNode()
	{
		if (m_TumorNode == null)
		{
			GameObject instance = TumorNodePool.instance.GetTumorFromPool();
			instance.transform.parent = this.gameObject.transform;

			instance.transform.position = this.gameObject.transform.position;

			m_TumorNode = instance.GetComponent<TumorNodeScript>();
			
			m_TumorNode.Spawn();
		}
	}
	
	/// <summary>
	/// With IsTurret set, ClearTumor and ExplodeTumor return at once, so a turret cell keeps its
	/// node and flags.
	/// </summary>
	private void MakeTurret()
	{
		HighlightCell(false);
		
		IsBlocked = true;
		IsTumor = false;
		IsTurret = true;

		CreateTumorNode();
	}
	
	
	public void SetTurretIce()
	{
		MakeTurret();
		
		m_TumorNode.TurnToTurretIce();
	}
	
	public void SetTurretFire()
	{
		MakeTurret();
		
		m_TumorNode.TurnToTurretFire();
	}
	
	public GameObject GetTurretGO()
	{
		return m_TumorNode.GetTurretGO();
	}
	
	public bool ShouldTurretFire()
	{
		return TurretTimer < 0.0f;
	}
	
	public void SetTurretTimer(float timer)
	{
		TurretTimer = timer;
	}
		
	public void SpawnSingleBombSprite()
	{
		// Create the bomb..
		GameObject newObject = NGUITools.AddChild(this.gameObject, BombPrefab);
		newObject.transform.position = this.gameObject.transform.position;
	}

	public void MakeMultiplier2X()
	{
		if (IsTumor == false)
			return;

		if (m_TumorNode)
		{
			m_TumorNode.MakeMultiplier2X(true);
		}
	}

	public bool IsBomb()
	{
		if(!m_TumorNode)
			return false;
		
		if(IsBlocked)
			return false;
		
		return m_TumorNode.GetIsBomb();
	}

	public bool IsMultiplier2X()
	{
		if(!m_TumorNode || IsBlocked)
			return false;

		return m_TumorNode.GetIsMultiplier2X();
	}
	
	public void MakeTumor(int colorIdx, bool isBomb)
	{
		IsTumor = true;
		m_IsAnimating = false;

		// create tumor node
		CreateTumorNode();

		// SetColor does nothing without a node, so CreateTumorNode has to come first.
		SetColor(colorIdx);
		m_TumorNode.MakeBomb(isBomb);
	}

	void UpdateColor()
	{
		SetColor(ColorIndex);
	}
	
	void SetColor(int colorIdx)
	{
		if(!m_TumorNode)
			return;

		ColorIndex = colorIdx;
	
		Color color = GetColorByIndex(colorIdx);
		m_TumorNode.SetColor(color, colorIdx);
	}
	
	/// <summary>
	/// Any index other than 2 to 7, including -1 and 1, gives green; for example, DIAMOND_COL 7
	/// gives yellow.
	/// </summary>
	public static Color GetColorByIndex(int colorIdx)
	{
		Color color = Color.green;
		
		if(colorIdx == 2)
			color = Color.blue;
		
		if(colorIdx == 3)
			color = Color.red;
		
		if(colorIdx == 4)
			color = Color.magenta;

		if(colorIdx == 5)
			color = Color.white;

		if(colorIdx == 6)
			color = Color.cyan;

		if(colorIdx == 7)
			color = Color.yellow;
		
		return color;
	}

	// used to move a tumor node from a cell to another
	void SetTumorNode(TumorNodeScript tumorNode)
	{
		
		// Any node this cell already holds goes back to the pool before the incoming one replaces
		// it.
		if(m_TumorNode != null)
		{
			ReturnToPool();
		}
		
		m_TumorNode = tumorNode;

		// parent new tumor node..
		tumorNode.gameObject.transform.parent = this.gameObject.transform;
						
		// A just-spawned node snaps into place; otherwise Update slides it here at PullAnimTime
		// units per second.
		if(tumorNode.m_JustSpawned)
			tumorNode.gameObject.transform.position = this.gameObject.transform.position;
		else
		{
			tumorNode.AnimateMove();
			m_IsAnimating = true;
		}
	}
	
	public void MoveTumor(TumorCell targetCell)
	{
		// move members from myself to targetCell
		targetCell.ColorIndex = this.ColorIndex;
		targetCell.IsTumor = this.IsTumor;

		targetCell.SetTumorNode(m_TumorNode);

		// Reset own tumor node, but don't delete it..
		m_TumorNode = null;

		// m_TumorNode was nulled above, so this only resets this cell's flags, colour and
		// highlight and does not destroy the node now owned by targetCell.
		ClearTumor(0.0f);
	}
	
	public void MakeDiamond()
	{
		if(!m_TumorNode)
			return;

		// IsDiamond checks only this index, so the colour index alone is what identifies a
		// diamond.
		ColorIndex = DIAMOND_COL;
		m_TumorNode.MakeDiamond();
		m_TumorNode.SetColor(GetColorByIndex(DIAMOND_COL), DIAMOND_COL);
	}
	
	public bool IsDiamond()
	{
		if(IsBlocked)
			return false;
		
		return (ColorIndex == DIAMOND_COL);
	}
	
	public bool IsColorChanger()
	{
		if(!m_TumorNode)
			return false;

		return m_TumorNode.GetIsColorChanger();
	}
	
	public void ChangeColor(int maxColor)
	{
		if(!m_TumorNode || IsBlocked)
			return;
		
		if(m_TumorNode.GetIsColorChanger() == false)
			return;

		m_TumorNode.ChangeColor();
		
		int oldColor = this.ColorIndex;
		// Float Range then truncation gives 1 to maxColor; for example, maxColor 4 uses Range(1,
		// 4.99), which yields 1 to 4. It retries until the index differs from the old one.
		while(oldColor == this.ColorIndex)
			this.ColorIndex = (int)UnityEngine.Random.Range(1.0f,((float)maxColor) + 0.99f);

		// ColorIndex changes at once, but the node gets the new colour 0.25 s later through
		// UpdateColor.
		Invoke("UpdateColor", 0.25f);
	}
	
	public void MakeColorChanger()
	{
		m_TumorNode.MakeColorChanger();
	}


	public void Pause(bool isPause)
	{
		IsRunning = !isPause;
		
		if(m_TumorNode)
			m_TumorNode.Pause(isPause);
	}

	// Update is called once per frame
	void Update()
	{
		if (!IsRunning)
			return;

		// tick infection..
		if (IsBlocked == false && m_TumorNode && m_TumorNode.GetIsInfected() && m_TumorNode.ShouldInfectionSpread())
		{
			IsBlocked = true;
			IsTumor = false;

			m_TumorNode.TurnToBlocker();

			TumorGridBehaviour.instance.InfectedCellTurnedToBlocker(myCoordinates);
		}

		if (IsTurret == true)
		{
			TurretTimer -= Time.deltaTime;

		}

		if (m_IsAnimating)
		{
			if (!m_TumorNode)
			{
				m_IsAnimating = false;
			}
			else
			{
				// MoveTowards never overshoots, so the position eventually equals the cell's
				// exactly and the equality test below ends the animation.
				float step = TumorGridBehaviour.instance.PullAnimTime * RealTime.deltaTime;
				
				m_TumorNode.gameObject.transform.position = Vector3.MoveTowards(m_TumorNode.gameObject.transform.position, this.gameObject.transform.position, step);
				
				if (m_TumorNode.gameObject.transform.position == this.gameObject.transform.position)
				{
					m_IsAnimating = false;
				}
			}
		}
	}


	/// <summary>
	/// The node handles its own removal after the wait and receives lastPoints; the field is
	/// dropped at once, so later calls on this cell see no node.
	/// </summary>
	public void ClearTumor(float waitTimeInSeconds)
	{
		if (IsTurret == true)
		{
			return;
		}

		IsTumor = false;
		IsBlocked = false;

		ColorIndex = -1;


		if (m_TumorNode != null)
		{
			// Make the tumor take care of its own deletion..
			m_TumorNode.DestroyNode(waitTimeInSeconds, lastPoints);
			m_TumorNode = null;
		}


		HighlightCell(false);

		m_IsAnimating = false;
	}


	public void StartIce()
	{
		if (m_TumorNode)
		{
			m_TumorNode.StartIce();
		}
	}

	public bool IsIced()
	{
		if (m_TumorNode)
		{
			return m_TumorNode.GetIsIced();
		}
		
		return false;
	}

	public void PrimeBomb()
	{
		if(m_TumorNode)
			m_TumorNode.PrimeBomb();
	}

	/// <summary>
	/// Same reset as ClearTumor, except that the node is told to explode instead of simply being
	/// destroyed.
	/// </summary>
	public void ExplodeTumor(float waitTimeInSeconds)
	{
		if (IsTurret == true)
		{
			return;
		}

		HighlightCell(false);

		IsTumor = false;
		IsBlocked = false;
		ColorIndex = -1;

		if (m_TumorNode != null)
		{
			// Make the tumor take care of its own deletion..
			m_TumorNode.ExplodeNode(waitTimeInSeconds, lastPoints);
			m_TumorNode = null;
		}		

		m_IsAnimating = false;
	}
	
	/// <summary>
	/// The tween plays only when highlighting is turned on, while the node's Highlight state
	/// follows both on and off.
	/// </summary>
	public void HighlightCell(bool highlight)
	{
		if(highlight)
		{
			if(m_TumorNode)
				m_TumorNode.GetComponent<TumorNodeScript>().PlayHighlightTween();
			NGUITools.SetActive(this.highlightSprite.gameObject, true);
		}
		else
		{
			NGUITools.SetActive(this.highlightSprite.gameObject, false);
		}
		
		if(m_TumorNode)
			m_TumorNode.Highlight(highlight);
	}
}
