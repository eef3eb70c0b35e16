// The menu (opening panel, 3D buttons, options, sound switches, level grid, factory)
// and the rules they rest on (MenuController start states, Skin, GridGroup, Slide).
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests that set static state (Shared.version, Fases.IdFase) put it back in finally blocks; every
/// test but GridGroupLaysCellsOutPageByPage starts with Play.Start("menu").
/// </summary>
public class MenuTests
{
	/// <summary>
	/// The reports expected from the full and free store buttons; the two differ only in their id.
	/// </summary>
	const string urlFull = "url: market://details?id=com.example.full";
	const string urlFree = "url: market://details?id=com.example.free";
	// The free panel's Continue; the 3D menu after it.
	static readonly string[] toIntro = { "wait 1", "click 512 488", "wait 1.5" };

	// ---- jobs ----

	[Fact]
	public void FreePanelLinksToStoresAndContinuesToIntro()
	{
		Play.Start("menu");
		Play.Do("wait 1");
		Assert.Contains("\"Get Canica Full\"", Play.Screen());
		// 512 128 and 512 376 are the free panel's two store buttons, each adding its url report.
		Play.Do("click 512 128", "click 512 376");
		Assert.Contains(urlFull, Play.Reports);
		Assert.Contains(urlFree, Play.Reports);
		Play.Do("click 512 488", "wait 1.5");
		Assert.DoesNotContain("\"Continue\"", Play.Screen());
		// (2.2, 3.2, -6.8) is the camera's spot for the 3D menu, checked again after the group
		// button and after the end messages.
		AssertNear(new Vector3(2.2f, 3.2f, -6.8f), GameObject.Find("CameraMenu").transform.position);
	}

	[Fact]
	public void MenuButtonsLiftShakeAndMoveTheCamera()
	{
		Play.Start("menu");
		Play.Do(toIntro);
		Transform fons = GameObject.Find("pfBotoFactory").transform.Find("botoFons");
		Color normal = fons.renderer.material.color;
		float z = fons.position.z;
		Play.Reports.Clear();
		// Hovering the factory button at the screen's centre plays the hover sound, lifts its
		// background 1 unit toward negative z and recolours it; moving off restores both.
		Play.Do("move 512 384 0.2", "wait 0.3");
		Assert.Contains("sound: boto_over3D", Play.Reports);
		Assert.Equal(z - 1, fons.position.z, 2);
		Assert.NotEqual(normal, fons.renderer.material.color);
		Play.Do("move 60 60 0.2", "wait 0.3");
		Assert.Equal(z, fons.position.z, 2);
		Assert.Equal(normal, fons.renderer.material.color);

		Transform play = GameObject.Find("pfBotoPlay").transform;
		Quaternion rest = play.rotation;
		Play.Do("click pfBotoPlay", "wait 0.1");
		// A click shakes the play button; 2 s later it is back at rest with the grid shown.
		Assert.NotEqual(rest, play.rotation);
		Play.Do("wait 2");
		Assert.Equal(rest, play.rotation);
		Assert.Contains("\"1.Straight On\"", Play.Screen());
		// The group button slides the grid in again and leaves the other buttons working.
		Play.Do("click pfBotoGroup", "wait 2", "click pfBotoEnrrera", "wait 2");
		Assert.DoesNotContain("Straight On", Play.Screen());
		AssertNear(new Vector3(2.2f, 3.2f, -6.8f), GameObject.Find("CameraMenu").transform.position);
		Play.Do("click pfBotoGetFull", "wait 1");
		Assert.Contains(urlFull, Play.Reports);
	}

	[Fact]
	public void OptionsShowCreditsStatsAndResetTheGame()
	{
		Play.Start("menu");
		// One shot, one fire death, a one-shot win and a skin purchase give the stats and the
		// reset something to show and clear.
		Stats.AddShot();
		Stats.AddDieFire();
		Fases.IdFase = 0;
		Fases.SetLevelCanicasAchieved(1);
		Factory.arSkins["glass_green"].Buy();
		Play.Do(toIntro);
		Play.Do("click pfBotoOptions", "wait 1.5", "click 512 196", "wait 1");
		Assert.Contains("\"Alex Sample\"", Play.Screen());
		// 512 408 closes the credits; 512 264 opens the stats.
		Play.Do("click 512 408", "wait 1.5", "click pfBotoOptions", "wait 1.5", "click 512 264", "wait 1");
		string s = Play.Screen();
		Assert.Contains("\"Shots: 1\"", s);
		Assert.Contains("\"Total Deads: 1\"", s);
		Assert.Contains("\"  -Fire Deads: 1\"", s);
		Play.Do("click 512 660", "wait 1.5", "click pfBotoOptions", "wait 1.5", "click 512 332", "wait 1");
		Assert.Contains("Are You Sure?", Play.Screen());
		// 512 300 declines the reset, so the shot count stays 1; the second time 512 232 confirms
		// it.
		Play.Do("click 512 300", "wait 1.5");
		Assert.Equal(1, Stats.GetStatInt("Shot"));
		Play.Do("click pfBotoOptions", "wait 1.5", "click 512 332", "wait 1", "click 512 232", "wait 1");
		Assert.Contains("Game data erased", Play.Screen());
		Assert.Equal(0, Stats.GetStatInt("Shot"));
		Assert.Equal(0, Fase.GetCanicasTotals());
		// The reset clears the stats, the levels' marbles, the bought skin and the spent total.
		Assert.Equal(0, PlayerPrefs.GetInt("skin_skin_glass_green", 0));
		Assert.Equal(0, Skin.GetCanicasBuyTotal());
		// The erase notice is still up 2 s later and gone after 4 s.
		Play.Do("wait 2");
		Assert.Contains("Game data erased", Play.Screen());
		Play.Do("wait 2");
		Assert.DoesNotContain("Game data erased", Play.Screen());
		Play.Do("click pfBotoOptions", "wait 1.5", "click 512 128", "wait 1.5");
		Assert.DoesNotContain("\"Back\"", Play.Screen());
	}

	[Fact]
	public void SoundAndMusicSwitchesToggleAndAreSaved()
	{
		// Level 1's menu: Continue 512 256, effects 488 468, music 616 468.
		Play.Start("menu");
		Play.Do(toIntro);
		// The same clicks as entering level 1 from the grid, with its opening message closed.
		Play.Do("click pfBotoPlay", "wait 2", "click 244 212", "wait 3", "click 100 100", "wait 1");
		// 918 46 opens the in-game menu; both switches are clicked off.
		Play.Do("click 918 46", "wait 1", "click 488 468", "click 616 468");
		string s = Play.Screen();
		Assert.Contains("(500,476 64x64) tex=ko", s);
		Assert.Contains("(628,476 64x64) tex=ko", s);
		// Reading with a default of 1 proves the 0 was written.
		Assert.Equal(0, PlayerPrefs.GetInt("flagAudio", 1));
		Assert.Equal(0, PlayerPrefs.GetInt("flagMusic", 1));
		Assert.DoesNotContain(Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>(), a => a.isPlaying);
		Play.Reports.Clear();
		// Continuing and reopening the menu while both are off must report no sound at all.
		Play.Do("click 512 256", "wait 0.5", "click 918 46", "wait 1");
		Assert.DoesNotContain(Play.Reports, r => r.StartsWith("sound:"));
		Play.Do("click 488 468", "click 616 468");
		// Turning the music back on restarts the level's street1 track.
		Assert.Contains("sound: street1", Play.Reports);
		Assert.Contains("(500,476 64x64) tex=ok", Play.Screen());
		Assert.Equal(1, PlayerPrefs.GetInt("flagAudio", 0));
		Assert.Equal(1, PlayerPrefs.GetInt("flagMusic", 0));
		Play.Do("click 512 256");
		Assert.Contains("sound: boto_down", Play.Reports);
	}

	[Fact]
	public void LevelGridPagesShowLocksAndLoadALevel()
	{
		Play.Start("menu");
		Fases.SetIdFaseFoliShow(0);
		Fases.IdFase = 0;
		Fases.SetLevelCanicasAchieved(1);	// 10 marbles: levels 2 and 3 open (5, 10)
		Play.Do(toIntro);
		Play.Do("click pfBotoPlay", "wait 2");
		string s = Play.Screen();
		// Cells sit 176 px apart across, so the third cell starts at x 512 and the fourth at 688.
		Assert.Contains("Button   (160,120 168x184) \"1.Straight On\" style=botoGrid", s);
		// The n10 badge shows the 10 marbles won; the txFaseNow frame, 2 px larger on every side,
		// marks the current level.
		Assert.Contains("Texture  (160,184 168x105) tex=n10", s);
		Assert.Contains("Texture  (158,118 172x188) tex=txFaseNow", s);
		Assert.Contains("Texture  (269,245 64x64) tex=Dia", s);
		Assert.Contains("Button   (512,120 168x184) \"3.Avoid\"", s);
		// 4.Corner, needing 15, is a locked label with the lock texture over it.
		Assert.Contains("Texture  (688,120 168x184) tex=lock", s);
		Assert.Contains("Label    (688,120 168x184) \"4.Corner\" style=botoGridInactive", s);
		Assert.DoesNotContain("botoPrev", s);
		// Next, then a leftward drag, reaches the third page: 30 is locked by marbles, 31 also
		// carries the full-edition note.
		Play.Do("click 900 414", "wait 1", "drag 800 400 500 400 0.3", "wait 1");
		s = Play.Screen();
		Assert.Contains("\"31.Drilled Lash\\n\\n*get FULL v. to UNLOCK\" style=botoGridInactive", s);
		Assert.Contains("\"30.Light Beams\" style=botoGridInactive", s);
		Play.Do("click 124 414", "wait 1", "click 124 414", "wait 1");
		Assert.Contains("\"1.Straight On\" style=botoGrid", Play.Screen());
		// The level loads between 0.5 s and 1.5 s after its cell is clicked.
		Play.Do("click 244 212", "wait 0.5");
		Assert.DoesNotContain("load: straight_on", Play.Reports);
		Play.Do("wait 1");
		Assert.Contains("load: straight_on", Play.Reports);
	}

	[Fact]
	public void FactoryBuysAppliesAndRefusesItems()
	{
		Play.Start("menu");
		Fases.IdFase = 0;
		Fases.SetLevelCanicasAchieved(1);	// 10 marbles to spend
		Play.Do(toIntro);
		Play.Do("click pfBotoFactory", "wait 2");
		// All 10 marbles are free to spend.
		Assert.Contains("\"10/10\"", Play.Screen());
		Transform canica = GameObject.Find("canica").transform;
		// Dragging over the shown marble turns it and hides the hand hint.
		Play.Do("drag 734 374 834 374 0.2", "wait 2");
		Assert.NotEqual(Quaternion.identity, canica.rotation);
		Assert.Contains("tex=circleSelectHand alpha=0.0", Play.Screen());

		Play.Do("click 92 128", "wait 1.5", "click 268 164", "wait 1");
		Assert.Contains("Click Confirm to buy", Play.Screen());
		// 640 177 confirms the purchase: 8 of the 10 marbles are spent and the skin is assigned
		// and saved.
		Play.Do("click 640 177", "wait 1");
		string s = Play.Screen();
		Assert.Contains("\"2/10\"", s);
		Assert.Contains("Skin Asigned.", s);
		Assert.Equal("glass_green", PlayerPrefs.GetString("skinId", ""));
		Play.Do("click 92 356", "wait 1");
		Assert.Contains("Not enough CANICAS", Play.Screen());
		// 92 548 is a full-edition item; 640 145 then adds the full store report.
		Play.Do("click 92 548", "wait 1");
		Assert.Contains("This item comes with\\nthe FULL version.", Play.Screen());
		Play.Do("click 640 145", "wait 0.5");
		Assert.Contains(urlFull, Play.Reports);
		Play.Do("click 404 612", "wait 1");
		Assert.Contains("Button   (8,72 168x184) \"Yellow/Green Ceramic\"", Play.Screen());
		// Dragging the list downward scrolls it so "Glass" is first instead of "Yellow/Green
		// Ceramic".
		Play.Do("drag 180 300 180 600 0.3", "wait 1");
		Assert.Contains("Button   (8,72 168x184) \"Glass\"", Play.Screen());
		Play.Do("click 44 36", "wait 1.5");
		Assert.Contains("\"Trails\"", Play.Screen());

		Play.Do("click pfBotoEnrreraFactory", "wait 2", "click pfBotoPlay", "wait 2", "click 244 212", "wait 2");
		Transform esfera = GameObject.Find("canicaEsfera").transform;
		// Back in level 1, a child of the sphere uses the bought skin's material.
		Assert.Contains(esfera.Cast<Transform>(), t => t.renderer != null && t.renderer.material.name.Contains("mtGlassGreen"));
	}

	// ---- MenuController: the opening panel for each start state ----

	[Fact]
	public void BackFromLevelSelectPanelContinuesToTheGrid()
	{
		Play.Start("menu");
		Fases.SetEstatMenuOnStart(1);	// what the level's Level Select leaves
		Play.Do("wait 1");
		Assert.Contains("\"Get Canica Full\"", Play.Screen());
		Play.Do("click 512 488", "wait 2");
		Assert.Contains("\"1.Straight On\"", Play.Screen());
		// (30, 5.5, -6.4) is the camera's spot in front of the level grid.
		AssertNear(new Vector3(30, 5.5f, -6.4f), GameObject.Find("CameraMenu").transform.position);
	}

	[Theory]
	[InlineData(false, "You Finished All The Levels!", "gameFinished", 296)]
	[InlineData(true, "You Completed The Game!", "gameCompleted", 352)]
	public void AllLevelsHoledOrWonShowTheirMessageOnce(bool won, string message, string key, int continueY)
	{
		Play.Start("menu");
		try {
			// Every level is marked holed; in the won case each also gets a one-shot win.
			for (int i = 0; i < Fases.GetCanicasMax() / Fase.GetCanicasMax(); i++) {
				Fases.IdFase = i;
				Fases.SetGua();
				if (won) Fases.SetLevelCanicasAchieved(1);
			}
			Play.Do("wait 1");
			Assert.Contains("\"" + message + "\"", Play.Screen());
			Assert.Equal(1, PlayerPrefs.GetInt(key, 0));
			// The Continue button sits at a different height in each message.
			Play.Do("click 512 " + continueY, "wait 1.5");
			Assert.DoesNotContain(message, Play.Screen());
			AssertNear(new Vector3(2.2f, 3.2f, -6.8f), GameObject.Find("CameraMenu").transform.position);
			Fases.SetEstatMenuOnStart(0);
			// A fresh menu load with start state 0 must not show the message again, since its key
			// is saved.
			Application.LoadLevel("menu");
			Play.Do("wait 1");
			Assert.DoesNotContain(message, Play.Screen());
		} finally {
			Fases.IdFase = 0;
		}
	}

	[Theory]
	[InlineData(240, 1)]	// Rate 5 Stars
	[InlineData(404, 1)]	// not ask anymore
	[InlineData(472, 0)]	// Continue: asked again later
	public void FullEditionAsksToRateEveryFourthLoadUntilAnswered(int answerY, int hidden)
	{
		Play.Start("menu");
		Shared.version = 1;
		try {
			// Four menu loads ask to rate exactly once.
			Assert.Equal(1, RateLoads(4, answerY));
			Assert.Null(GameObject.Find("pfBotoGetFull"));
			Assert.Equal(hidden, PlayerPrefs.GetInt("flagHideRate", 0));
			// Only "Rate 5 Stars" opens the full store.
			Assert.Equal(answerY == 240, Play.Reports.Contains(urlFull));
			Application.LoadLevel("menu");
			// Once answered for good, four more loads ask nothing; after Continue they ask once
			// again.
			Assert.Equal(1 - hidden, RateLoads(4, 472));
		} finally {
			Shared.version = 0;
		}
	}

	// Menu loads (the first is already loading): how many asked to rate, answered at answerY.
	static int RateLoads(int loads, int answerY)
	{
		int asked = 0;
		for (int n = 0; n < loads; n++) {
			// The first load is the one Play.Start began.
			if (n > 0) Application.LoadLevel("menu");
			Play.Do("wait 1");
			if (!Play.Screen().Contains("\"Enjoying?\"")) continue;
			asked++;
			Play.Do("click 512 " + answerY, "wait 1");
			Assert.DoesNotContain("Enjoying?", Play.Screen());
		}
		return asked;
	}

	// ---- Skin ----

	[Fact]
	public void SkinTotalFollowsBuyAndResetAndFullItemsLockInFree()
	{
		Play.Start("menu");
		Skin green = Factory.arSkins["glass_green"];
		int spent = Skin.GetCanicasBuyTotal();
		green.Buy();
		green.Buy();
		// Two Buy calls count once: the total rises by the skin's 8 only.
		Assert.Equal(spent + 8, Skin.GetCanicasBuyTotal());
		Assert.Equal(1, PlayerPrefs.GetInt("skin_skin_glass_green", 0));
		green.ResetPlayerPref();
		green.ResetPlayerPref();
		// Two resets return the total to where it was.
		Assert.Equal(spent, Skin.GetCanicasBuyTotal());
		Assert.Equal(0, PlayerPrefs.GetInt("skin_skin_glass_green", 1));
		// The same id in two catalogues is two items.
		Factory.arShapes["diamond"].Buy();
		Assert.Equal(Shared.FALSE, Factory.arSkins["diamond"].GetFlagHave());

		// "agate" is locked in the free edition and open in the full one; "glass_green" is open in
		// both.
		Assert.True(Factory.arSkins["agate"].isLockedByFree());
		Assert.False(green.isLockedByFree());
		Shared.version = 1;
		try {
			Assert.False(Factory.arSkins["agate"].isLockedByFree());
		} finally {
			Shared.version = 0;
		}
	}

	// ---- GridGroup ----

	[Fact]
	public void GridGroupLaysCellsOutPageByPage()
	{
		// Cells 168 x 184, 8 apart (176 x 192 strides), pages 12 apart.
		GridGroup hor = new GridGroup(true, 30, 4, 3, 168, 184);
		// 30 cells at 4 × 3 = 12 a page make 3 pages; a page is 4 × 176 = 704 wide.
		Assert.Equal(3, hor.GetNumFolis());
		Assert.Equal(704, hor.GetFoliW());
		// Cell 5 is column 1, row 1 of page 0: (176, 192).
		Assert.Equal((176f, 192f), (hor.GetCellPosX(5), hor.GetCellPosY(5)));
		// Cell 12 opens page 1: 704 + 12 = 716 across.
		Assert.Equal((716f, 0f), (hor.GetCellPosX(12), hor.GetCellPosY(12)));
		// Cell 29 is cell 5 of page 2: 2 × 716 + 176 = 1608 across, 192 down.
		Assert.Equal((1608f, 192f), (hor.GetCellPosX(29), hor.GetCellPosY(29)));
		GridGroup ver = new GridGroup(false, 13, 2, 3, 168, 184);
		Assert.Equal(3, ver.GetNumFolis());
		// Vertical pages of 2 × 3 = 6 cells stack downward, 3 × 192 = 576 long; cell 7 is cell 1
		// of page 1: x 176, y 576 + 12 = 588.
		Assert.Equal((176f, 588f), (ver.GetCellPosX(7), ver.GetCellPosY(7)));
		Assert.Equal(576, ver.GetFoliLong());
		// No cells make no pages.
		Assert.Equal(0, new GridGroup(true, 0, 4, 3, 168, 184).GetNumFolis());
		// Drawn: the page shown and its neighbours, never past the last cell.
		Slide sli = new Slide(true, 3, new Rect(0, 0, 704, 576));
		// On page 0, cells 0 to 24 are drawn (pages 0 and 1); on page 2, cells 12 to 30, where 30
		// is the cell count.
		Assert.Equal((0, 24), (hor.CellToDrawFirst(sli), hor.CellToDrawLast(sli)));
		sli.IdFoliShow = 2;
		Assert.Equal((12, 30), (hor.CellToDrawFirst(sli), hor.CellToDrawLast(sli)));
	}

	// ---- Slide, through the level grid (4 x 3 levels a page, 9 pages) and the factory lists ----

	[Fact]
	public void PagesTurnByButtonsAndDragsWithinTheEnds()
	{
		Play.Start("menu");
		Fases.SetIdFaseFoliShow(0);
		Play.Do(toIntro);
		// Before the first page the strip does not follow the finger; a short drag turns nothing.
		Play.Do("click pfBotoPlay", "wait 2", "press 300 400", "move 700 400 0.3");
		Assert.Contains("Label    (160,120 168x184) \"1.Straight On\"", Play.Screen());
		// A 30 px drag turns no page, and the cell is a button again.
		Play.Do("release", "drag 500 400 470 400 0.3", "wait 1");
		Assert.Contains("Button   (160,120 168x184) \"1.Straight On\"", Play.Screen());
		// While dragging the cells are not buttons; a drag begun on a level loads nothing.
		Play.Do("press 244 212", "move 150 212 0.2");
		Assert.Contains("\"1.Straight On\" style=botoGrid", Play.Screen());
		Assert.DoesNotContain(Play.Screen().Split('\n'), l => l.StartsWith("Button") && l.Contains("botoGrid"));
		Play.Do("release", "wait 1.5");
		Assert.DoesNotContain("load: straight_on", Play.Reports);
		Assert.Contains("Label    (160,120 168x184) \"13.Newbie\"", Play.Screen());
		// Eight next clicks from the second page plus a drag would pass the ninth page; the grid
		// stops on it (97 onward) with no next button, and previous goes to 85.
		for (int i = 0; i < 8; i++) Play.Do("click 900 414", "wait 0.5");
		Play.Do("drag 800 400 300 400 0.3", "wait 1");
		string s = Play.Screen();
		Assert.Contains("(160,120 168x184) \"97.", s);
		Assert.DoesNotContain("botoNext", s);
		Play.Do("click 124 414", "wait 1");
		Assert.Contains("(160,120 168x184) \"85.", Play.Screen());
	}

	// ---- helpers ----

	static void AssertNear(Vector3 want, Vector3 got)
	{
		// 0.01 units of tolerance; the message prints both vectors.
		Assert.True(Vector3.Distance(want, got) < 0.01f, "want " + want + ", got " + got);
	}
}
