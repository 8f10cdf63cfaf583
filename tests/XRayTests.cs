// The X-ray scratch puzzle through the XRay screen built from the prefabs, driven by
// mouse strokes and taps.
using System.Linq;
using UnityEngine;
using Xunit;

public class XRayTests : GameTest
{
	// Level 1-1: two tumours, 25 s, difficulty 4, the scratch tutorial.
	void Open(float wait = 2.2f)
	{
		Click("PlayButton");
		Current<LevelsScreen>().PlayLevel(Level(1, 1));
		// The default 2.2 s is enough for the tumours to appear, while 1.8 s stops before they
		// exist.
		Frames(wait);
	}

	/// <summary>
	/// Passing true includes inactive tumours.
	/// </summary>
	static TumorMood[] Tumors() { return ScratchPuzzle.m_instance.GetComponentsInChildren<TumorMood>(true); }

	/// <summary>
	/// Drags along row y from x0 through the midpoint to x1.
	/// </summary>
	static void Stroke(float y, float x0, float x1) { Drag(new Vector3(x0, y), new Vector3((x0 + x1) / 2, y), new Vector3(x1, y)); }

	// The cover spans screen x 240..1040, y 60..660 over a 400 x 300 texture.
	static void ScratchAll()
	{
		// Rows 12 screen pixels apart, that is 6 texture rows, from 70 to 658, each running from
		// 250 to 1030 and so staying inside the cover; the 0.4 s of frames lets the uncovering be
		// evaluated.
		for (float y = 70; y < 660; y += 12)
			Stroke(y, 250, 1030);
		Frames(0.4f);
	}

	static byte Alpha(float x, float y)
	{
		Texture2D tex = (Texture2D)ScratchPuzzle.m_instance.m_Texture.mainTexture;
		// Two screen pixels map to one texel, row-major with 400 texels per row: (300, 90) gives
		// column 30, row 15, index 15 * 400 + 30 = 6030. An alpha of 255 means covered and 0 means
		// cleared.
		return tex.GetPixels32()[(int)((y - 60) / 2) * 400 + (int)((x - 240) / 2)].a;
	}

	/// <summary>
	/// Fill is read from the main bar's green channel: green 1 gives 0, green 0 gives 1.
	/// </summary>
	static float Bar() { return 1 - XRayScreen.m_instance.m_TapProgressBar.m_MainBar.color.g; }

	/// <summary>
	/// Single throws unless exactly one tumour is waiting for a tap.
	/// </summary>
	static TumorMood Prompted() { return Tumors().Single(m => m.waitingForClick); }

	/// <summary>
	/// The end is detected by the status label appearing.
	/// </summary>
	static bool Ended() { return GameObject.Find("m_GameStatusLabel") != null; }

	static void TapToWin()
	{
		while (!Ended())
			Tap(Prompted().transform.position);
	}

	[Fact]
	public void ScratchingAndTappingWinsAndHandsTheBonusToTheGameScreen()
	{
		Open(1.8f);
		Assert.Empty(Tumors());
		Frames(0.4f);
		Assert.True(GameObject.Find("GoalTumor2") != null && GameObject.Find("GoalTumor3") == null && GameObject.Find("GoalTumor4") == null);
		Assert.Equal("0:25", Label("ScratchTime"));
		Assert.Equal(2, Tumors().Length);
		// The timer stays at 0:25 while the tutorial is open and counts down only after it is
		// closed.
		Frames(3f);
		Assert.Equal("0:25", Label("m_TimerLabel"));
		Click("CloseTutorialButton");
		Frames(2f);
		Assert.Equal("0:23", Label("m_TimerLabel"));
		Assert.False(XRayScreen.m_instance.m_TapBar.activeSelf);
		ScratchAll();
		Assert.Equal("2 / 0", Label("m_TumorCountLabel"));
		Assert.True(XRayScreen.m_instance.m_TapBar.activeSelf);
		TapToWin();
		Frames(3.2f);
		Assert.Equal("Success!", Label("m_GameStatusLabel"));
		string time = Label("m_TimerVal");
		string bonus = Label("m_BonusLabel");
		// The bonus percentage equals the seconds left: "0:14" gives Substring(2) "14" and "+14%".
		Assert.Equal("+" + int.Parse(time.Substring(2)) + "%", bonus);
		Assert.True(Tumors().All(m => m.isDestroyed));
		Click("m_OkButton");
		Assert.NotNull(Current<GameScreen>());
		Assert.Equal(int.Parse(time.Substring(2)), GameScreen.BPBonus);
	}

	[Fact]
	public void ScratchingClearsOnlyUnderEachStrokeAndUncoversPast91Percent()
	{
		Open();
		CloseTutorialIfShown();
		// Rows 700 and 30 lie outside the cover's 60..660, so nothing is cleared there.
		Stroke(700, 250, 1030);
		Stroke(30, 250, 1030);
		Assert.True(Alpha(300, 90) == 255 && Alpha(300, 630) == 255);
		Stroke(200, 300, 500);
		Stroke(400, 300, 500);
		Assert.Equal(0, Alpha(400, 200));
		Assert.Equal(0, Alpha(310, 400));
		// Only the stroked band is cleared: a point left of the stroke start and points 40 pixels
		// off the stroke row stay covered.
		Assert.Equal(255, Alpha(290, 200));
		Assert.Equal(255, Alpha(400, 240));
		Assert.Equal(255, Alpha(400, 300));

		// Each stroke clears 15 rows of the tumour's 40; 36 rows stay below 91%, 37 pass it.
		TumorMood t = Tumors()[0];
		Vector3 p = t.transform.position;
		// Texel row of the tumour's top edge: a centre at y 360 gives (360 - 60) / 2 - 20 = 130,
		// and row 7 is then stroked at screen y 60 + 2 * 137 = 334.
		int top = (int)((p.y - 60) / 2 - 20);
		foreach (int row in new[] { 7, 21, 28 })
			Stroke(60 + 2 * (top + row), p.x - 60, p.x + 60);
		Frames(0.4f);
		Assert.Equal(0.9f, t.tumorVisibility, 3);
		Assert.False(t.isClickable);
		Assert.Equal("0 / 0", Label("m_TumorCountLabel"));
		Stroke(60 + 2 * (top + 29), p.x - 60, p.x + 60);
		Frames(0.4f);
		Assert.True(t.isClickable);
		UITweener[] tweens = t.GetComponents<UITweener>();
		// The first and third tweens have started and the fourth has not.
		Assert.True(tweens[0].tweenFactor > 0 && tweens[2].tweenFactor > 0 && tweens[3].tweenFactor == 0);
		Assert.Equal("1 / 0", Label("m_TumorCountLabel"));
		// The tap bar stays hidden while the other tumour is still covered.
		Assert.False(XRayScreen.m_instance.m_TapBar.activeSelf);
		Assert.False(Tumors()[1].isClickable);
	}

	[Fact]
	public void TapStageCountsOnlyThePromptedTumourAndWinsPastOne()
	{
		Open();
		CloseTutorialIfShown();
		ScratchAll();
		TumorMood prompted = Prompted();
		TumorMood other = Tumors().Single(m => m != prompted);
		// Neither tapping the tumour that is not prompted nor tapping empty cover fills the bar.
		Tap(other.transform.position);
		Tap(new Vector3(300, 100));
		Assert.Equal(0, Bar());
		// A tap later than 1.5 s after the prompt adds 0.1 / 1.5 of a quick one's 0.25.
		Frames(2f);
		Tap(prompted.transform.position);
		// 0.25 * 0.1 / 1.5 is about 0.017.
		Assert.Equal(0.25f * 0.1f / 1.5f, Bar(), 2);
		for (int i = 0; i < 4; i++)
			Tap(Prompted().transform.position);
		Assert.InRange(Bar(), 0.95f, 1f);
		Assert.False(Ended());
		float full = Bar();
		Frames(2f);
		// Two idle seconds drain 0.1 of the bar.
		Assert.Equal(full - 0.1f, Bar(), 2);
		Tap(Prompted().transform.position);
		Tap(Prompted().transform.position);
		// The fill has to pass 1 before the game ends.
		Assert.True(Ended());
		Frames(0.2f);
		// The tumours are destroyed one after the other: one within 0.2 s, both within 0.35 s.
		Assert.Equal(1, Tumors().Count(m => m.isDestroyed));
		Frames(0.15f);
		Assert.Equal(2, Tumors().Count(m => m.isDestroyed));
	}

	[Fact]
	public void TimeOutPaysNoBonusAndASeenTutorialStaysClosedAfterARestart()
	{
		Open();
		CloseTutorialIfShown();
		ScratchAll();
		TapToWin();
		Frames(3.2f);
		Click("m_OkButton");
		Assert.True(GameScreen.BPBonus > 0);
		Restart();
		Open();
		// Having seen the tutorial is remembered across the restart.
		Assert.Null(GameObject.Find("CloseTutorialButton"));
		ScratchAll();
		// Nearly full when the time runs out; a tap on the waiting tumour after it wins nothing.
		while (Label("m_TimerLabel") != "0:01")
			Frames(Program.FrameTime);
		for (int i = 0; i < 5; i++)
			Tap(Prompted().transform.position);
		Assert.False(Ended());
		Frames(1f);
		Assert.True(Ended());
		// A tap after the timeout does not change the result.
		Tap(Prompted().transform.position);
		Frames(3.2f);
		Assert.Single(XRayScreen.m_instance.GetComponentsInChildren<ScratchEndWindow>());
		Assert.Equal("Time ran out!", Label("m_GameStatusLabel"));
		Assert.Equal("0:00", Label("m_TimerVal"));
		Assert.Equal("+0%", Label("m_BonusLabel"));
		Click("m_OkButton");
		Assert.NotNull(Current<GameScreen>());
		Assert.Equal(0, GameScreen.BPBonus);
	}
}
