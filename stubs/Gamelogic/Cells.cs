// Stand-in for the Gamelogic Grids library: the cell behaviours placed on grid points, and the inspector description attribute.
using System;
using UnityEngine;

namespace Gamelogic.Grids
{
	public class TileCell : MonoBehaviour
	{
		public Vector2 Dimensions = new Vector2(69, 80);
		public Color Color = Color.white;
	}

	public class SpriteCell : TileCell
	{
	}

	[AttributeUsage(AttributeTargets.All)]
	public class DescriptionAttribute : Attribute
	{
		public DescriptionAttribute(string description)
		{
			Description = description;
		}

		public string Description { get; private set; }
	}
}
