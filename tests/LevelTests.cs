// A level, reached from the menu and played as its user plays it (drags from the marble at the
// points of the example's level layout); then the rules that play rests on.
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts a fresh run through Play.Start, directly or through OpenLevel or
/// InLevelSavedTo, and drives it only by the input strings Play.Do takes ("click", "drag", "wait",
/// "key", "hold"), then reads Play.Screen, Play.Reports and PlayerPrefs.
/// </summary>
public class LevelTests
{
	// Drag points from the marble at 512 437 (example-readme's layout table).
	const string Hole = "drag 512 437 512 513 0.3";
	/// <summary>
	/// Ahead pulls the same way as Hole but 58 px instead of 76, so it is a weaker shot along the
	/// same line.
	/// </summary>
	const string Ahead = "drag 512 437 512 495 0.3";
	const string Booster = "drag 512 437 448 484 0.3";
	const string Switch = "drag 512 437 407 462 0.3";
	const string Gate = "drag 512 437 379 437 0.3";
	const string Field = "drag 512 437 406 412 0.3";
	const string Teleport = "drag 512 437 565 399 0.3";
	const string Mud = "drag 512 437 615 426 0.3";
	const string Bounce = "drag 512 437 645 437 0.3";

	// The free panel's Continue, Play, the grid; it opens on the last level's page, so on the first.
	static void OpenGrid()
	{
		Fases.SetIdFaseFoliShow(0);
		// Each wait lets the previous click's slide or fade finish before the next click lands on
		// a button that may not be there yet.
		Play.Do("wait 1", "click 512 488", "wait 1.5", "click pfBotoPlay", "wait 2");
	}

	// 1.Straight On, its opening message closed by a tap.
	static void OpenLevel()
	{
		Play.Start("menu");
		OpenGrid();
		// 244 212 is the centre of the first grid cell (160,120 168x184).
		// RayBlinksEightSecondsOnTwoOff counts its times from the level being 3 s old when this
		// returns.
		Play.Do("click 244 212", "wait 3", "click 100 100", "wait 1");
	}

	// The switch opens the gate, b steps back, then through the gate onto the second chance.
	static void TakeSecondChance()
	{
		// The 5 s waits let each shot play out before the next input.
		Play.Do(Switch, "wait 5", "key b", "wait 2", Gate, "wait 5");
	}

	static Vector3 Pos(string name)
	{
		// GameObject.Find returns null for a missing name, so a wrong name fails with a
		// NullReferenceException, not an assertion message.
		return GameObject.Find(name).transform.position;
	}

	static T Get<T>(string name) where T : Component
	{
		return GameObject.Find(name).GetComponent<T>();
	}

	static Rigidbody Marble()
	{
		return Get<Rigidbody>("pfCanicaPlayer");
	}

	// Waits that long, a frame at a time, and gives the largest value f took.
	static float Most(float seconds, Func<float> f)
	{
		// Starting from float.MinValue means a window that rounds to zero frames (under about
		// 0.0083 s) returns float.MinValue untouched.
		float m = float.MinValue;
		// Frames are counted at 60 a second and rounded: Most(2.5f, f) waits 150 frames of 0.0167
		// s.
		for (int i = 0; i < (int)Math.Round(seconds * 60); i++) {
			Play.Do("wait 0.0167");
			// f is sampled after each frame's wait, never before the first one.
			m = Mathf.Max(m, f());
		}
		// Callers that need a minimum pass the negated value and negate the bound, as
		// DeathShrinksMarbleBackToItsLastRest does with the sphere's scale.
		return m;
	}

	static int Count(string report)
	{
		// Only exact matches count, so "load: straight_on" never counts a longer report.
		return Play.Reports.FindAll(r => r == report).Count;
	}

	// ---- jobs ----

	[Fact]
	public void LevelStartsThemedWithHudFadeAndMessage()
	{
		Play.Start("menu");
		OpenGrid();
		Play.Do("click 244 212", "wait 1.3");
		Assert.Contains("load: straight_on", Play.Reports);
		Assert.Contains("sound: street1", Play.Reports);
		// At 1.3 s the fade from black is still running, at alpha 0.5 to 0.9; two seconds later
		// the black texture must be gone.
		Assert.Matches("tex=black alpha=0\\.[5-9]", Play.Screen());
		// The "Dia" decoration's sky, ambient light, ground material and glow colour must all have
		// been put on the scene.
		Decoracio dia = Fases.GetDeco("Dia");
		Assert.Same(dia.GetSky(), RenderSettings.skybox);
		Assert.Equal(dia.GetAmbient(), RenderSettings.ambientLight);
		Assert.Same(dia.GetMaterialStr("mtTerra"), GameObject.Find("terra").renderer.sharedMaterial);
		Color glow = GameObject.Find("pfCanicaGlow(Clone)").renderer.material.color;
		// Only the glow's green channel is compared, to 3 decimals.
		Assert.Equal(dia.GetGlowCanica().g, glow.g, 3);
		Play.Do("wait 2");
		string s = Play.Screen();
		Assert.Contains("\"Shots: 0\"", s);
		Assert.Contains("\"1.Straight On\" style=faseTitol", s);
		Assert.Contains("GOAL: get the HOLE", s);
		Assert.DoesNotContain("tex=black", s);
		Play.Do("click 100 100", "wait 1");
		Assert.DoesNotContain("GOAL", Play.Screen());
	}

	[Fact]
	public void DragShootsOppositeHarderTheLongerAndQuickOrRightClickCancels()
	{
		// Released too soon, then a right click while aiming: no shot.
		OpenLevel();
		Play.Do("drag 512 437 512 513 0.1", "wait 1");
		Play.Do("press 512 437", "move 512 475 0.3");
		// Half the pull (38 px) is measured first; the full 76 px must read more than 20
		// percentage points higher.
		int half = Power();
		Play.Do("move 512 513 0.3");
		Assert.True(Power() > half + 20);
		// A right click while the left button is held cancels the aim, so the later left release
		// shoots nothing.
		Play.Do("press right 512 513", "release right", "release", "wait 1");
		Assert.Contains("\"Shots: 0\"", Play.Screen());
		Assert.Equal(0f, Pos("pfCanicaPlayer").z, 2);
		Play.Do(Ahead, "wait 6");
		Vector3 p = Pos("pfCanicaPlayer");
		// The Ahead shot must end 3 to 8 units forward on z with x still near 0.
		Assert.InRange(p.z, 3f, 8f);
		Assert.Equal(0f, p.x, 1);
		Assert.Contains("\"Shots: 1\"", Play.Screen());
		Assert.Contains("tex=circleSelect", Play.Screen());
		Assert.Contains("sound: roll", Play.Reports);
		// Assert.DoesNotContain on the report list checks whole entries, so "sound: roll" and
		// "sound: roll_grass" are told apart.
		Assert.DoesNotContain("sound: roll_grass", Play.Reports);
	}

	static int Power()
	{
		// int.Parse throws on an empty group, so Power fails the test when no percent label with
		// style potencia is on screen.
		return int.Parse(Regex.Match(Play.Screen(), "\"(\\d+)%\" style=potencia").Groups[1].Value);
	}

	[Fact]
	public void GreenLevelShowsItsTextOnlyMessageAndRollsOnGrass()
	{
		// 35 marbles open 8.Hop: its message has no picture; the layout's floor is grass.
		Play.Start("menu");
		for (int i = 0; i < 7; i++) Win(i, 1);
		OpenGrid();
		// 772 400 is the centre of the fourth cell in the grid's second row (x 688 + 84, y 312 +
		// 88), index 7, which is 8.Hop.
		Play.Do("click 772 400", "wait 3");
		Assert.Contains("load: hop", Play.Reports);
		Assert.Contains("\"Use the ramp\\nto JUMP\"", Play.Screen());
		// An empty texture name would print "tex=" at a line's end; the text-only message must
		// show none.
		Assert.DoesNotContain("tex=\n", Play.Screen());
		Play.Do("click 100 100", "wait 1", Ahead, "wait 1");
		Assert.Contains("sound: roll_grass", Play.Reports);
		Assert.DoesNotContain("sound: roll", Play.Reports);
	}

	[Fact]
	public void ParabolicLevelsAngleButtonSwitchesBetweenHopAndRoll()
	{
		// 150 marbles open 24.Throw Up (147), last on the grid's second page.
		Play.Start("menu");
		for (int i = 0; i < 15; i++) Win(i, 1);
		OpenGrid();
		// 900 414 turns to the second page; 772 596 is the centre of its last cell (row 2 at y
		// 504, + 92), the twelfth on that page, 24.Throw Up.
		Play.Do("click 900 414", "wait 1", "click 772 596", "wait 3", "click 100 100", "wait 1");
		Assert.Contains("load: throw_up", Play.Reports);
		Assert.Contains("style=botoAngleDiagonal", Play.Screen());
		Play.Do(Hole);
		// The diagonal button's shot must lift the marble above y 0.25 within a second; after 918
		// 160 switches to the flat button, the same shot stays under 0.21.
		Assert.True(Most(1, () => Pos("pfCanicaPlayer").y) > 0.25f);
		Play.Do("wait 5", "click 918 160", "wait 0.5");
		Assert.Contains("style=botoAngle\n", Play.Screen());
		Play.Do(Hole);
		Assert.True(Most(1, () => Pos("pfCanicaPlayer").y) < 0.21f);
	}

	[Fact]
	public void CameraFollowsOrbitsZoomsAndFadesTheWallBetween()
	{
		OpenLevel();
		float z = Pos("pfCanicaCamera").z;
		Play.Do(Ahead, "wait 6");
		// The camera follows the marble forward, more than 4 units past where it began.
		Assert.True(Pos("pfCanicaCamera").z > z + 4);
		// A quarter turn puts the wall between camera and marble; back again.
		Play.Do("hold h 0.36", "wait 3");
		Assert.True(Pos("pfCanicaCamera").x < -7);
		Assert.Equal("TransparentZ", GameObject.Find("valla").renderer.material.shader.name);
		Play.Do("hold k 0.36", "wait 3");
		Assert.Equal("Diffuse", GameObject.Find("valla").renderer.material.shader.name);
		Play.Do("scroll 0.1");
		Assert.Contains("tex=zoom", Play.Screen());
		Play.Do("wait 2");
		// After a zoom step and 2 s the camera must sit within 4 units of the marble.
		Assert.True(Vector3.Distance(Pos("pfCanicaCamera"), Pos("pfCanicaPlayer")) < 4);
	}

	[Theory]
	[InlineData("drag 512 437 459 399 0.3", "DieFire")]
	[InlineData("drag 512 437 512 394 0.3", "DieBolt")]
	[InlineData("drag 512 437 619 393 0.3", "DieFall")]
	public void DeathShrinksMarbleBackToItsLastRest(string shot, string kind)
	{
		OpenLevel();
		Play.Do(shot);
		// A drag while the marble shrinks is no shot.
		for (int i = 0; i < 300 && GameObject.Find("canicaEsfera").transform.localScale.x > 0.9f; i++) Play.Do("wait 0.0167");
		Play.Do(Hole);
		// The negated scale makes this true when the sphere shrinks below 0.1 at some point within
		// 5 s.
		Assert.True(Most(5, () => -GameObject.Find("canicaEsfera").transform.localScale.x) > -0.1f);
		Play.Do("wait 2");
		// The marble must be back within 0.3 of the origin, its last rest before the fatal shot.
		Assert.True(Pos("pfCanicaPlayer").magnitude < 0.3f);
		Assert.Contains("\"Shots: 1\"", Play.Screen());
		// Each kind of death has its own counter besides the shared "Die" one.
		Assert.Equal(1, PlayerPrefs.GetInt(kind));
		Assert.Equal(1, PlayerPrefs.GetInt("Die"));
		Assert.Contains("tex=circleSelect", Play.Screen());
		// Stepping back with b from the first rest spot leaves the marble there.
		Play.Do("key b", "wait 2");
		Assert.True(Pos("pfCanicaPlayer").magnitude < 0.3f);
	}

	// The ray, moved across the start while off, comes on over the marble resting on its first spot.
	[Fact]
	public void DeathAtRestOnTheFirstSpotReturnsThere()
	{
		OpenLevel();
		// 5.5 s more makes the level about 8.5 s old, inside the ray's 8 to 10 s off phase, so the
		// bolts can be moved over the marble without killing it yet.
		Play.Do("wait 5.5");
		// Bolts at x -1.5 and 1.5 stretch the ray across the origin; when it comes on at 10 s the
		// marble dies where it rests.
		GameObject.Find("bolt1").transform.position = new Vector3(-1.5f, 0, 0);
		GameObject.Find("bolt2").transform.position = new Vector3(1.5f, 0, 0);
		Play.Do("wait 3");
		Assert.Equal(1, PlayerPrefs.GetInt("DieBolt"));
		Assert.DoesNotContain(Play.Reports, r => r.StartsWith("error:"));
		// Three seconds later the sphere must be full size again and the marble still at the
		// origin.
		Assert.True(GameObject.Find("canicaEsfera").transform.localScale.x > 0.9f);
		Assert.True(Pos("pfCanicaPlayer").magnitude < 0.3f);
	}

	[Fact]
	public void SwitchOpensGateWithToastAndTimerThenItCloses()
	{
		OpenLevel();
		Play.Do(Switch, "wait 5");
		// The gate rises to y 4 once the switch is hit, and sinks back to 1 within the next 14 s,
		// when the clock toast is gone.
		Assert.Equal(4f, Pos("porta").y, 1);
		string s = Play.Screen();
		Assert.Contains("tex=interruptorPortal", s);
		Assert.Contains("tex=interruptorUp", s);
		Assert.Contains("tex=clock", s);
		Assert.Equal(1, PlayerPrefs.GetInt("ButtonPressed"));
		Play.Do("wait 14");
		Assert.Equal(1f, Pos("porta").y, 1);
		Assert.Contains("tex=interruptorDown", Play.Screen());
		Assert.DoesNotContain("tex=clock", Play.Screen());
	}

	[Fact]
	public void RayBlinksEightSecondsOnTwoOff()
	{
		// The level is 3 s old here: on till 8 s, off till 10 s.
		OpenLevel();
		BoxCollider ray = Get<BoxCollider>("bolt1");
		// Waits: 4 s makes the level 7 s old (on), 2 s more makes 9 s (off, collider centre moved
		// below -1000), 2 s more makes 11 s (on again).
		Play.Do("wait 4");
		Assert.True(ray.center.y > 0);
		Play.Do("wait 2");
		Assert.True(ray.center.y < -1000);
		Play.Do("wait 2");
		Assert.True(ray.center.y > 0);
	}

	[Fact]
	public void BoosterSpeedsTheMarbleUp()
	{
		OpenLevel();
		Play.Do(Booster, "wait 0.5");
		// The speed half a second after the shot is the baseline; within the next 2 s it must rise
		// by more than 1.5.
		float v = Marble().velocity.magnitude;
		Assert.True(Most(2, () => Marble().velocity.magnitude) > v + 1.5f);
		Assert.Contains("sound: propulsor", Play.Reports);
	}

	[Fact]
	public void FieldPushesTheMarbleBack()
	{
		OpenLevel();
		// bearing is the direction from the origin, where the marble starts, to the field; a
		// negative dot product with it above 0.5 means the marble moves back toward the start.
		Vector3 bearing = Pos("camp1").normalized;
		Play.Do(Field);
		Assert.True(Most(4, () => -Vector3.Dot(Marble().velocity, bearing)) > 0.5f);
		Assert.True(Vector3.Distance(Pos("pfCanicaPlayer"), Pos("camp1")) > 2);
	}

	[Fact]
	public void MudSlowsTheMarbleToAStopInIt()
	{
		OpenLevel();
		Play.Do(Mud);
		// The marble's drag must reach exactly 5 in the mud, and it must then stop within 1.2 of
		// "xarco1".
		Assert.Equal(5f, Most(2, () => Marble().drag));
		Play.Do("wait 3");
		Assert.True(Vector3.Distance(Pos("pfCanicaPlayer"), Pos("xarco1")) < 1.2f);
		Assert.Contains("sound: fang", Play.Reports);
	}

	[Fact]
	public void BouncePadThrowsTheMarbleBack()
	{
		OpenLevel();
		Play.Do(Bounce);
		// The pad "sub" swells above scale 1.1 when hit; afterwards the marble must be back on the
		// x > -4.5 side.
		Assert.True(Most(4, () => GameObject.Find("sub").transform.localScale.x) > 1.1f);
		Play.Do("wait 3");
		Assert.True(Pos("pfCanicaPlayer").x > -4.5f);
	}

	[Fact]
	public void TeleportSendsTheMarbleOutOfItsPartnerMoving()
	{
		OpenLevel();
		Play.Do(Teleport);
		// The marble must show up beyond z 9.5, at the partner, and leave it moving toward
		// negative x at 1.5 to 2.5 units a second.
		Assert.True(Most(2.5f, () => Pos("pfCanicaPlayer").z) > 9.5f);
		Assert.InRange(Most(2, () => -Marble().velocity.x), 1.5f, 2.5f);
		Assert.Equal(1, PlayerPrefs.GetInt("Teletransport"));
		Play.Do("wait 4");
		Assert.Contains("sound: summary", Play.Reports);
	}

	[Fact]
	public void SecondChanceIsKeptAndItsButtonUndoesOneShot()
	{
		OpenLevel();
		TakeSecondChance();
		Assert.Contains("You Get the SECOND CHANCE!", Play.Screen());
		// The second chance is saved per level under "fase_straight_on_plus".
		Assert.Equal(1, PlayerPrefs.GetInt("fase_straight_on_plus"));
		// 959 160 is the second-chance button: it puts the marble back to x 0 and the shot count
		// to 0, and then disappears.
		Play.Do("click 100 100", "wait 1", "click 959 160", "wait 2");
		Assert.Equal(0f, Pos("pfCanicaPlayer").x, 1);
		Assert.Contains("\"Shots: 0\"", Play.Screen());
		Assert.DoesNotContain("botoPlus", Play.Screen());
		// 772 46 reloads the level; taking the second chance again only reports that it is already
		// kept.
		Play.Do("click 772 46", "wait 3", "click 100 100", "wait 1");
		TakeSecondChance();
		Assert.Contains("You don't need to get", Play.Screen());
	}

	[Fact]
	public void HoleEndsInSummaryWhoseNextSavesAndGoesOn()
	{
		OpenLevel();
		Play.Do(Hole);
		// While falling into the hole the camera rises above y 7.5.
		Assert.True(Most(5, () => Pos("pfCanicaCamera").y) > 7.5f);
		Play.Do("wait 11");
		string s = Play.Screen();
		Assert.Contains("\"You win 10 CANICAS\"", s);
		Assert.Contains("\"You get the best result!\"", s);
		Assert.Contains("tex=black alpha=0.30", s);
		Assert.Contains("tip=\"botoReload\"", s);
		Assert.Contains("tip=\"botoNext\"", s);
		// Past the street clip's end (30 s from the level's start) the menu music is not restarted.
		Play.Reports.Clear();
		Play.Do("wait 12");
		Assert.DoesNotContain("sound: menu", Play.Reports);
		// 667 474 is the summary's Next: it saves the level's shots as 1 and loads the next level.
		Play.Do("click 667 474", "wait 1");
		Assert.Equal(1, PlayerPrefs.GetInt("fase_straight_on_shots"));
		Assert.Contains("load: wake_up", Play.Reports);
		Assert.Equal(1, PlayerPrefs.GetInt("PartidaNextFase"));
	}

	[Fact]
	public void InGameMenuPausesAndReloadRestarts()
	{
		OpenLevel();
		Play.Do("click 918 46", "wait 1");
		Assert.Contains("\"Level Select\"", Play.Screen());
		// The in-game menu (918 46) pauses by setting Time.timeScale to 0; its Continue (512 256)
		// puts it back to 1.
		Assert.Equal(0f, Time.timeScale);
		Play.Do("click 512 256", "wait 1");
		Assert.Equal(1f, Time.timeScale);
		Assert.DoesNotContain("\"Level Select\"", Play.Screen());
		Play.Do(Ahead, "wait 5", "click 772 46", "wait 1");
		// The reload (772 46) is a second load of the same level, with the marble back at z 0.
		Assert.Equal(2, Count("load: straight_on"));
		Assert.Equal(0f, Pos("pfCanicaPlayer").z, 2);
		Assert.Equal(1, PlayerPrefs.GetInt("PartidaReload"));
		Play.Do("click 918 46", "wait 1", "click 512 324", "wait 1");
		// The in-game menu's Level Select (512 324) is the run's second load of the menu.
		Assert.Equal(2, Count("load: menu"));
	}

	// The first level, its game saved to a file as the example's --prefs does.
	static void InLevelSavedTo(Action<string> play)
	{
		// Path.GetTempFileName creates an empty file; the finally block deletes it even when an
		// assertion in play throws.
		string file = Path.GetTempFileName();
		try {
			Play.Start("menu");
			// Loading the file right after Play.Start, before any click, makes every save in the
			// run go to it; the clicks after it are those of OpenLevel.
			PlayerPrefs.Load(file);
			OpenGrid();
			Play.Do("click 244 212", "wait 3", "click 100 100", "wait 1");
			play(file);
		} finally {
			File.Delete(file);
		}
	}

	[Fact]
	public void StatsAreCountedAndWrittenAtTheGamesEnd()
	{
		InLevelSavedTo(file => {
			// A fire death, a holed shot, then 512 474 on the summary returns to the menu, which
			// writes the stats.
			Play.Do("drag 512 437 459 399 0.3", "wait 5", Hole, "wait 16", "click 512 474", "wait 1");
			Assert.Equal(2, Count("load: menu"));
			string saved = File.ReadAllText(file);
			foreach (string line in new string[] { "Shot\t2", "DieFire\t1", "Die\t1", "Gua\t1", "Partida\t1", "PartidaStartFromMenu\t1" }) {
				// The leading tab keeps "Die\t1" from matching inside the "DieFire\t1" line.
				Assert.Contains("\t" + line + "\n", saved);
			}
			Assert.InRange(PlayerPrefs.GetFloat("Distance"), 10f, 20f);
		});
	}

	[Fact]
	public void ProgressSurvivesARestart()
	{
		InLevelSavedTo(file => {
			TakeSecondChance();
			Play.Do("click 100 100", "wait 1", "click 959 160", "wait 2", Hole, "wait 16", "click 512 474", "wait 1");
			// Quit writes the file; a new run reads it back, and the stats panel shows it.
			Engine.Quit();
			Play.Start("menu");
			PlayerPrefs.Load(file);
			Assert.Equal(1, PlayerPrefs.GetInt("fase_straight_on_shots"));
			Assert.Equal(1, PlayerPrefs.GetInt("fase_straight_on_plus"));
			// Continue on the free panel, then the options button, then 512 264 for the stats
			// panel.
			Play.Do("wait 1", "click 512 488", "wait 1.5", "click pfBotoOptions", "wait 1", "click 512 264", "wait 1");
			// The stats panel shows 3 shots for the run, while the level's saved count is 1.
			Assert.Contains("\"Shots: 3\"", Play.Screen());
			Assert.Contains("\"In Hole: 1\"", Play.Screen());
		});
	}

	// ---- rules ----

	[Theory]
	[InlineData("straight_on", 0, 10)]
	[InlineData("straight_on", 40, 0)]
	[InlineData("scorch", 6, 3)]
	public void MarblesFallLinearlyFromBestToLosingShots(string level, int shots, int marbles)
	{
		Play.Start("menu");
		Fases.IdStrFase = level;
		// straight_on gives 10 at 0 shots and 0 at 40; scorch gives 3 at 6 shots.
		Assert.Equal(marbles, Fases.NumCanicas(shots));
	}

	static void Win(int id, int shots)
	{
		// Marbles are saved for whichever level Fases.IdFase names, so the id must be set first.
		Fases.IdFase = id;
		Fases.SetLevelCanicasAchieved(shots);
	}

	static bool NextFrom(int id)
	{
		Fases.IdFase = id;
		// On success Fases.IdFase moves to the next level; otherwise it stays at id.
		return Fases.isNextFasePosible();
	}

	[Fact]
	public void NextLevelOpensAtFivePerLevelPlusTwoBeyondTheEighth()
	{
		// 35 marbles open id 7; id 8 needs 42, not 40.
		Play.Start("menu");
		// Three one-shot wins and one two-shot win reach the 35 that opens id 7 (7 × 5); id 8
		// needs 8 × 5 + 2 = 42, so the win on id 5 still falls short and the win on id 6 reaches
		// it.
		Win(0, 1);
		Win(1, 1);
		Win(2, 1);
		Win(3, 2);
		Assert.True(NextFrom(6));
		Assert.Equal(7, Fases.IdFase);
		Assert.False(NextFrom(7));
		Win(5, 2);
		Assert.False(NextFrom(7));
		Win(6, 2);
		Assert.True(NextFrom(7));
	}

	[Fact]
	public void NextLevelStopsAtTheFreeEditionsEndAndTheLast()
	{
		// 200 marbles open id 30 (196), but the free edition ends before it.
		Play.Start("menu");
		for (int i = 0; i < 20; i++) Win(i, 1);
		Assert.True(NextFrom(Shared.numLevelsFree - 2));
		Assert.False(NextFrom(Shared.numLevelsFree - 1));
		Assert.Equal(Shared.numLevelsFree - 1, Fases.IdFase);
		try {
			// Version 1 lifts the free edition's limit for the rest of this block.
			Shared.version = 1;
			Assert.True(NextFrom(Shared.numLevelsFree - 1));
			// Level count = the total marble maximum over one level's maximum; from the last id
			// there is no next, and IdFase stays on it.
			int last = Fases.GetCanicasMax() / Fase.GetCanicasMax() - 1;
			Assert.False(NextFrom(last));
			Assert.Equal(last, Fases.IdFase);
		} finally {
			// Shared.version is static, so it is put back to 0 for the tests that run after this
			// one.
			Shared.version = 0;
		}
	}

	[Fact]
	public void TimedSwitchIgnoresPressesTillItRevertsPermanentStopsAtItsLimit()
	{
		// A timed element that starts on reverts to on; a press meanwhile is ignored.
		OpenLevel();
		foc fire = Get<foc>("foc1");
		fire.Set("foc1", true, false, true, 3);
		fire.Init();
		// The first press turns the fire off and starts its 3 s timer; the second press, during
		// the timer, is ignored.
		fire.Switch();
		fire.Switch();
		Assert.False(fire.flagActive);
		Play.Do("wait 3.1");
		// After 3.1 s, past the 3 s timer, the fire is back on.
		Assert.True(fire.flagActive);
		propulsor booster = Get<propulsor>("propulsor1");
		booster.Set("propulsor1", true, true, false, 0);
		booster.Init();
		booster.Switch();
		// The booster, set up differently, is also left off after two presses.
		booster.Switch();
		Assert.False(booster.flagActive);
	}

	[Fact]
	public void ToastShowsWhatWasSwitchedAndItsState()
	{
		// A switch switched off: its own toast, down; it then opens nothing.
		OpenLevel();
		// Switching the switch element directly shows its own toast in the down state; afterwards
		// the Switch shot no longer opens "porta1".
		Get<boto>("boto1").Switch();
		Play.Do("wait 0.1");
		Assert.Contains("tex=interruptorBoto", Play.Screen());
		Assert.Contains("tex=interruptorDown", Play.Screen());
		Get<foc>("foc1").Switch();
		Play.Do("wait 0.1");
		Assert.Contains("tex=interruptorFoc", Play.Screen());
		Assert.Contains("tex=interruptorCross", Play.Screen());
		// The fire's first switch shows the cross icon, the second the ok icon.
		Get<foc>("foc1").Switch();
		Play.Do("wait 0.1");
		Assert.Contains("tex=ok", Play.Screen());
		Play.Do(Switch, "wait 5");
		Assert.False(Get<portal>("porta1").flagActive);
	}

	[Fact]
	public void FieldForceFallsLinearlyToItsEdge()
	{
		OpenLevel();
		camp field = Get<camp>("camp1");
		Vector3 c = Pos("camp1");
		// 150 at 1 unit and 75 at 1.5 units fit f = 150 × (2 − d), so the force is 300 at the
		// centre and reaches 0 at 2 units, hence zero at 2.5.
		Assert.Equal(150f, field.GetForsa(c + Vector3.right).x, 1);
		Assert.Equal(75f, field.GetForsa(c + Vector3.back * 1.5f).magnitude, 1);
		Assert.Equal(Vector3.zero, field.GetForsa(c + Vector3.right * 2.5f));
		field.flagOut = false;
		// flagOut false turns the same force inward; switching the field off gives zero.
		Assert.Equal(-150f, field.GetForsa(c + Vector3.right).x, 1);
		field.Switch();
		Assert.Equal(Vector3.zero, field.GetForsa(c + Vector3.right));
	}
}
