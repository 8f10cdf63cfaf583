/*
 * Maps each shape enum value to a fixed array of hex-grid offsets that ShapeDefinition.MatchShape
 * compares with a player's chain. Matching anchors both sets at their minimum-x, then minimum-y
 * point, so where an array's points sit and the order they are listed in do not matter. Only their
 * relative layout and their count count. The shapes use four, five or six points, and a chain must
 * have exactly that many to match.
 */
using UnityEngine;

public class ShapeDefinitions
{
    /// <summary>
    /// ShapeDefinition.m_Shape stores these values. Each member has its own case in
    /// GetShapeDefinition, so a new member needs a new array and case, or the default branch takes
    /// over.
    /// </summary>
    public enum EShapeDefs
    {
		Circle,
        VerticalLine,
        LargeCircle,
		Slash,
		BackSlash,
		SmallerThan,
		P,
		d,
		Tree,
		H,
		b,
		InvP,
		C,
		InvC,
		LPRUp,
		LPRDown,
		LPLUp,
		LPLDown
	}

    // Circle shape..
    private static Vector2[] CircleShape     =  {new Vector2(0,0), new Vector2(1,-1), new Vector2(2,-1), new Vector2(1,0)};
	// Vertical line shape..
	private static Vector2[] VertLineShape    =  {new Vector2(0,0), new Vector2(0,-1), new Vector2(0,-2), new Vector2(0,-3)};
    // Large Circle shape..
    private static Vector2[] LargeCircleShape =  {new Vector2(0,0), new Vector2(-1,1), new Vector2(-1,2), new Vector2(0,2), new Vector2(1,1), new Vector2(1,0)};
	
	// P shape
	private static Vector2[] PShape = 			 {new Vector2(0,0), new Vector2(1,-1), new Vector2(0,-1), new Vector2(0,-2)};
	// Tree shape
	private static Vector2[] TreeShape = 		 {new Vector2(0,0), new Vector2(-1,0), new Vector2(1,-1), new Vector2(0,-1), new Vector2(0,-2)};
	// d shape
	private static Vector2[] dShape =			 {new Vector2(0,0), new Vector2(0,-1), new Vector2(-1,-1), new Vector2(0,-2)};
	// b shape
	private static Vector2[] bShape =			 {new Vector2(0,3), new Vector2(0,2), new Vector2(1,1), new Vector2(0,1)};
	// Inverted P shape
	private static Vector2[] InvPShape = 		 {new Vector2(0,3), new Vector2(-1,3), new Vector2(0,2), new Vector2(0,1)};
	
	// slash '\'
	private static Vector2[] SlashShape = 		 {new Vector2(0,0), new Vector2(1,0), new Vector2(2,0), new Vector2(3,0)};
	// backslash '/'
	private static Vector2[] BackSlashShape = 	 {new Vector2(0,3), new Vector2(1,2), new Vector2(2,1), new Vector2(3,0)};
	// C shape
	private static Vector2[] CShape = 			 {new Vector2(1,1), new Vector2(0,1), new Vector2(0,0), new Vector2(1,-1)};
	// inv C shape
	private static Vector2[] InvCShape = 		 {new Vector2(0,2), new Vector2(1,1), new Vector2(1,0), new Vector2(0,0)};
	// smaller-than shape
	private static Vector2[] SmallerThanShape =  {new Vector2(2,1), new Vector2(1,1), new Vector2(0,1), new Vector2(1,0), new Vector2(2,-1)};
	
	// H shape
	private static Vector2[] HShape = 		     {new Vector2(0,0), new Vector2(0,-1), new Vector2(1,-1), new Vector2(2,-1), new Vector2(2,-2)};
	// L Reversed Up shape
	private static Vector2[] LPRUpShape = 		{new Vector2(0,1), new Vector2(1,0), new Vector2(2,-1), new Vector2(2,0)};
	// L Reversed Down shape
	private static Vector2[] LPRDownShape = 	{new Vector2(0,0), new Vector2(1,0), new Vector2(2,0), new Vector2(2,-1)};
	// L Up shape
	private static Vector2[] LPLUpShape = 		{new Vector2(0,1), new Vector2(0,0), new Vector2(1,0), new Vector2(2,0)};
	// L Down shape
	private static Vector2[] LPLDownShape = 	{new Vector2(0,0), new Vector2(0,1), new Vector2(1,0), new Vector2(2,-1)};
	
	
	/// <summary>
	/// Returns the shared static array itself, not a copy, so any change a caller makes to it
	/// affects every later lookup of that shape.
	/// </summary>
	public static Vector2[] GetShapeDefinition(ShapeDefinitions.EShapeDefs shapeDef)
	{
		// Add new shapes here!
		switch(shapeDef)
		{
			// Only reached for a value outside the declared members, such as a cast integer. It
			// logs a warning and falls back to the circle points, so callers still get a usable
			// array.
			default:
			UnityEngine.Debug.LogWarning("Could not find shape!");
			return CircleShape;
			
			case EShapeDefs.Circle:
				return CircleShape;
				
			case EShapeDefs.VerticalLine:
				return VertLineShape;
				
			case EShapeDefs.LargeCircle:
				return LargeCircleShape;
				
			case EShapeDefs.Slash:
				return SlashShape;
				
			case EShapeDefs.BackSlash:
				return BackSlashShape;
				
			case EShapeDefs.SmallerThan:
				return SmallerThanShape;
				
			case EShapeDefs.P:
				return PShape;
				
			case EShapeDefs.d:
				return dShape;
				
			case EShapeDefs.Tree:
				return TreeShape;
				
			case EShapeDefs.H:
				return HShape;
				
			case EShapeDefs.b:
				return bShape;
				
			case EShapeDefs.InvP:
				return InvPShape;
				
			case EShapeDefs.C:
				return CShape;
			
			case EShapeDefs.InvC:
				return InvCShape;
				
			case EShapeDefs.LPRUp:
				return LPRUpShape;
				
			case EShapeDefs.LPRDown:
				return LPRDownShape;
				
			case EShapeDefs.LPLUp:
				return LPLUpShape;
				
			case EShapeDefs.LPLDown:
				return LPLDownShape;
		}
	}
}
