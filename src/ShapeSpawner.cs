using System;
using System.Collections.Generic;
using UnityEngine;
using Gamelogic;
using Gamelogic.Grids;

/// <summary>
/// Cycles through a start delay, then a live shape on an expiry timer, then a wait before the next
/// spawn; only one timer counts down per frame.
/// </summary>
public class ShapeSpawner : MonoBehaviour
{
    public delegate void NewShape(ShapeDefinition newShape);
    public delegate void ShapeExpired();

    public GameObject[] m_AvailableShapes;

    // Make public just for debug purposes
    // Link to the shape previewer
    [HideInInspector]
    public ShapePreviewer m_ShapePreviewer;

    // Callbacks
    public NewShape NewShapeCallback;
    public ShapeExpired ShapeExpiredCallback;

    // The current shape
    public ShapeDefinition m_CurrentShape;

    /// <summary>
    /// One instance per prefab, kept alive for the whole game; spawning only picks from these and
    /// never instantiates again.
    /// </summary>
    private List<ShapeDefinition> m_InstantiatedShapeDefs = new List<ShapeDefinition>();
    public float InitialSpawnDelay = 1.5f;

	/// <summary>
	/// Can be replaced with SetExpiryTimer; only shapes spawned after the change use the new value.
	/// </summary>
	private float ShapeExpiryInSecs = 9.0f;
	private float ShapeFadeOutInSecs = 1.0f;
	private float WaitTimeBetweenShapesInSecs = 2.0f;

	public bool IsEnabled = true;
    // Zero means spawn now, -1 means no timer used
    public float m_ShapeSpawnTimer = -1.0f;

    /// <summary>
    /// Positive while a shape is live; -1 means no shape is counting down.
    /// </summary>
    public float m_ShapeExpiryTimer = -1.0f;

    // Use this for initialization
    void Start()
    {
        // Create shape containers of each possible shape
        for (int i = 0; i < m_AvailableShapes.Length; ++i)
        {
            GameObject newGo =
                Instantiate(m_AvailableShapes[i]) as GameObject;

            newGo.transform.parent = this.gameObject.transform;

            ShapeDefinition shapeDef = newGo.GetComponent<ShapeDefinition>();

            // Store a reference for later..
            m_InstantiatedShapeDefs.Add(shapeDef);
        }
    }


    /// <summary>
    /// Takes effect from the next SpawnShape, not for the shape already running.
    /// </summary>
    public void SetExpiryTimer(float expiryTime)
    {
        ShapeExpiryInSecs = expiryTime;
    }

    public ShapeDefinition GetCurrentShape()
    {
        return m_CurrentShape;
    }

    // Update is called once per frame
    void Update()
    {
		// Disabling freezes every timer where it stands rather than resetting it.
		if(!IsEnabled)
			return;

        // Let start initial game delay to not confuse the player too soon..
        if (InitialSpawnDelay > 0.0f)
        {
            InitialSpawnDelay -= Time.deltaTime;
            // Keeps the spawn timer armed so the first shape appears about 0.1 s after the delay
            // ends.
            m_ShapeSpawnTimer = 0.1f;
            return;
        }

        // No current shape and a spawn timer is running..
        if (m_ShapeSpawnTimer > 0.0f)
        {
            // While waiting the expiry timer is skipped, so the two never run together.
            m_ShapeSpawnTimer -= Time.deltaTime;

            if (m_ShapeSpawnTimer <= 0.0f)
            {
                // Time to start a shape up again..
                SpawnShape();
            }

            return;
        }

        // if there is an expiry timer running..
        if (m_ShapeExpiryTimer > 0.0f)
        {
            // Make m_ShapeExpiryTimer ride down..
            m_ShapeExpiryTimer -= Time.deltaTime;

            if (m_ShapeExpiryTimer <= 0.0f)
            {
                // Cleared before the callbacks so listeners already see no current shape.
                m_CurrentShape = null;
                m_ShapePreviewer.ShapeExpired();

                // Call expiry callback
                if (ShapeExpiredCallback != null)
                    ShapeExpiredCallback.Invoke();

                // wait for a new shape..
                m_ShapeSpawnTimer = WaitTimeBetweenShapesInSecs;
            }

            return;
        }
    }


    /// <summary>
    /// Stops the expiry timer; on a won game no spawn timer is set, so no further shape appears.
    /// </summary>
    public void CurrentShapeSolved(int points, bool GameWon)
    {
        m_CurrentShape = null;
        m_ShapePreviewer.ShapeSolved(points);

        m_ShapeExpiryTimer = -1.0f;

		if(!GameWon)
			m_ShapeSpawnTimer = WaitTimeBetweenShapesInSecs;
    }


    void SpawnShape()
    {
    	if(m_AvailableShapes.Length == 0)
			return;
        // Pick a random shape..
        int shapeToSpawnIdx = (int)UnityEngine.Random.Range(0.0f, m_AvailableShapes.Length - 0.01f);

        // Relies on Start having filled the list in the same order as m_AvailableShapes.
        m_CurrentShape = m_InstantiatedShapeDefs[shapeToSpawnIdx];
        m_ShapeExpiryTimer = ShapeExpiryInSecs;
        m_ShapePreviewer.StartNewShapePreview(m_CurrentShape);

        // Also trigger a callback
        if (NewShapeCallback != null)
            NewShapeCallback.Invoke(m_CurrentShape);
    }
}
