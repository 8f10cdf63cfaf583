/*
 * Shows the current shape's sprite with a countdown that Update reads from the shape's spawner
 * each frame. Both hide when the shape expires or is solved, and a solved shape first shows a
 * points popup.
 */
using UnityEngine;

/// <summary>
/// Shows the shape to match and the seconds before it expires, and the points a solved shape gave.
/// </summary>
public class ShapePreviewer : MonoBehaviour
{
	public UISprite m_ShapeSprite;
	public UILabel m_ExpiryLabel;
	public HUDText m_PointsText;

	ShapeSpawner m_Spawner = null;

	void Update()
	{
		if (m_Spawner != null && m_Spawner.m_ShapeExpiryTimer > 0)
		{
			// Rounds up, so 2.1 seconds left shows as 3.
			m_ExpiryLabel.text = Mathf.CeilToInt(m_Spawner.m_ShapeExpiryTimer).ToString();
		}
	}

	public void StartNewShapePreview(ShapeDefinition shape)
	{
		// The shape must be a child of a ShapeSpawner, whose timer drives the countdown.
		m_Spawner = shape.transform.parent.GetComponent<ShapeSpawner>();
		m_ShapeSprite.spriteName = "shape_" + shape.m_Shape.ToString();
		m_ExpiryLabel.text = Mathf.CeilToInt(m_Spawner.m_ShapeExpiryTimer).ToString();
		NGUITools.SetActive(m_ShapeSprite.gameObject, true);
		NGUITools.SetActive(m_ExpiryLabel.gameObject, true);
	}

	public void ShapeExpired()
	{
		HideShape();
	}

	public void ShapeSolved(int points)
	{
		m_PointsText.Add("+" + points.ToString(), Color.white, 1.5f);
		HideShape();
	}

	void HideShape()
	{
		// Clearing the spawner stops Update from writing the label.
		m_Spawner = null;
		NGUITools.SetActive(m_ShapeSprite.gameObject, false);
		NGUITools.SetActive(m_ExpiryLabel.gameObject, false);
	}
}
