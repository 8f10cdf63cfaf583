using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ChainTests : GameTest
{
	[Fact]
	public void AChainOfThreeClearsItsCellsAndScoresThirty()
	{
		StartRound(Level(1, 1));
		List<TumorCell> chain = FindChain(3);
		Assert.NotNull(chain);

		Drag(Positions(chain));

		Assert.All(chain, cell => Assert.False(cell.IsTumor));
		Assert.Equal("30", Label("m_ScoreLabel"));
		Assert.Equal("3", Label("m_CellsLabel"));
	}
}
