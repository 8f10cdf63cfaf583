/*
 * Holds a shape choice and its point value, and tests whether a chain of hex points forms that
 * shape anywhere on the grid. MatchShape anchors both point sets at their minimum-x, then
 * minimum-y point, shifts the shape onto the chain by that offset, and checks that every shifted
 * point is in the chain.
 */
using UnityEngine;
using Gamelogic.Grids;

public class ShapeDefinition : MonoBehaviour {

	public ShapeDefinitions.EShapeDefs m_Shape;
	public int m_PointsValue = 10;
	
	public static bool MatchShape(Vector2[] shapeDef, PointList<FlatHexPoint> nodeChain)
	{
		// Equal counts are required, so a chain with extra or missing points never matches.
		if (nodeChain.Count != shapeDef.Length)
			return false;
			
		int shapeDefSize = shapeDef.Length;

		Vector2 shapeDef_upLeftMost = shapeDef[0];
		FlatHexPoint nodeChain_upLeftMost = nodeChain[0];

		// calc upLeftMost..
		for(int i = 1; i < shapeDefSize; ++i)
		{
			Vector2 shape2Vec = shapeDef[i];

			if(shape2Vec.x < shapeDef_upLeftMost.x)
				shapeDef_upLeftMost = shape2Vec;

			// This runs after the x test on purpose: a point that has just become the new minimum
			// x is compared again here, but only on y.
			if(shape2Vec.x == shapeDef_upLeftMost.x)
			if(shape2Vec.y < shapeDef_upLeftMost.y)
				shapeDef_upLeftMost = shape2Vec;

			FlatHexPoint node = nodeChain[i];

			if(node.X < nodeChain_upLeftMost.X)
				nodeChain_upLeftMost = node;

			if(node.X == nodeChain_upLeftMost.X)
			if(node.Y < nodeChain_upLeftMost.Y)
				nodeChain_upLeftMost = node;
		}

		// make origin..
		FlatHexPoint nodeChainOrigin = new FlatHexPoint((int)(nodeChain_upLeftMost.X - shapeDef_upLeftMost.x), (int)(nodeChain_upLeftMost.Y - shapeDef_upLeftMost.y));

		// Example: shape (0,0),(1,-1),(2,-1),(1,0) and chain (5,3),(6,2),(7,2),(6,3) anchor at
		// (0,0) and (5,3). The origin is (5,3), every shifted point is found, and the result is
		// true in any chain order.
		for(int i = 0; i < shapeDefSize; ++i)
		{
			FlatHexPoint p = nodeChainOrigin + new FlatHexPoint((int)shapeDef[i].x,(int)shapeDef[i].y);

			bool weFoundP = false;

			for(int j = 0; j < shapeDefSize; ++j)
			{
				if(nodeChain[j] == p)
					weFoundP = true;
			}

			if(weFoundP == false)
				return false;
		}

		return true;
	}
}
