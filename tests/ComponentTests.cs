/*
 * Loads whole scenes through the Host harness and checks single game components by their visible
 * effects: reward parsing in the ad library example, road tile splines and meshes, the armoured
 * truck, mesh sharing and combining, the decal pool, debug overlays, mesh snapshots and menu
 * panels. Most tests begin with Menu, which starts LoadScene, waits out the splash, presses Return
 * and can also start a run. Hold and Logged serve the tests that read log lines produced by held
 * keys. Each test builds on the state its scene leaves, and it advances frames or seconds between
 * an action and its assertion, so the order of calls inside a test matters.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class ComponentTests
{
	// The splash, then the main menu; with play, a run.
	static void Menu(bool play = false)
	{
		Scenes.Start("LoadScene", null);
		// Three seconds covers the splash, so Return is pressed only once the menu can take it;
		// the later waits let each step finish before the caller asserts.
		Host.RunSeconds(3);
		Host.Key(KeyCode.Return);
		Host.RunSeconds(2);
		// DoPlay is sent as a message to the object named Menu, and the extra second lets the run
		// get under way.
		if (play) { Host.Send("Menu", "DoPlay", null); Host.RunSeconds(1); }
	}

	static void Hold(KeyCode k)
	{
		// Presses k and advances one frame, 31 times in a row, so the key stays down over a span
		// of frames rather than for a single one.
		for (int i = 0; i < 31; i++) { Host.Key(k); Host.Frame(); }
	}

	/// <summary>
	/// This is a prefix match over every captured log line, so lines that carry counts or sizes
	/// after the prefix still match.
	/// </summary>
	static bool Logged(string start) { return Host.Logs.Any(l => l.StartsWith(start)); }

	[Fact]
	public void LibraryExampleHandsRewardsAndPromotionsToItsHandlers()
	{
		Scenes.Start("iOSAdLibExample", null);
		// The reward arrives as name;amount, and the handler is expected to log it as name
		// xamount, so coins;50 gives coins x50.
		Host.Send("PHManager", "_HandleReward", "coins;50");
		Host.Send("PHManager", "_HandleVGP", "sword");
		Assert.Contains("RewardHandler: coins x50", Host.Logs);
		Assert.Contains("VGPHandler: sword", Host.Logs);
	}

	/// <summary>
	/// Each case leaves something out: the whole string, the separator, the name, the amount, or a
	/// numeric amount. None of them may produce any RewardHandler log line.
	/// </summary>
	[Theory]
	[InlineData("")]
	[InlineData("coins")]
	[InlineData(";50")]
	[InlineData("coins;")]
	[InlineData("coins;lots")]
	public void BadRewardInputNeverReachesTheHandler(string input)
	{
		Scenes.Start("iOSAdLibExample", null);
		Host.Send("PHManager", "_HandleReward", input);
		Assert.False(Logged("RewardHandler"));
	}

	[Fact]
	public void RoadTilesLayTheirKnotsAlongXLoftTheMeshAndGoAheadOneAtATime()
	{
		// Menu(true) starts a run, so Tile0 is laid out. Its first spline's knots are expected 20
		// units apart along x from 0, so knot i sits at 20·i.
		Menu(true);
		CustomTile tile = GameObject.Find("Tile0").GetComponent<CustomTile>();
		var knots = tile.m_mShape.splines[0].knots;
		for (int i = 0; i < knots.Count; i++) Assert.Equal(20f * i, knots[i].p.x, 3);
		// The second knot must dip below the road line by between 1 and 3 units.
		Assert.InRange(knots[1].p.y, -3f, -1f);
		// Knot 2's out vector differs from its position, so that knot carries a tangent handle. In
		// KnotsFollowTheShapeAndVariation, knot 1's outvec equals its position.
		Assert.NotEqual(knots[2].p, knots[2].outvec);
		Mesh mesh = tile.GetComponent<MeshFilter>().sharedMesh;
		// The lofted mesh reaches x = 100, the far end of the tile.
		Assert.Equal(100f, mesh.bounds.max.x, 3);
		Assert.NotEqual(knots[1].p.y / 2f, mesh.vertices[4].y, 3);	// smoothed: the first segment is no straight line
		// The Mesh fetched above is reused after the rebuild. Its bounds must then reach down only
		// to 0 instead of the negative dip, so the rebuild has to update that same object rather
		// than assign a new one.
		tile.RebuildShape(CustomTile.ShapeType.Straight);
		Assert.All(knots, k => Assert.Equal(0f, k.p.y));
		Assert.Equal(0f, mesh.bounds.min.y, 3);
		Host.RunSeconds(15);	// the truck passes x = 200 in the first run
		// Tiles now read 200 then 100: the tile that sat at 0 has been moved ahead past the one at
		// 100, while that one stays put.
		Assert.Equal(new[] { 200f, 100f }, RoadTileManager.instance.tiles.Select(t => t.transform.position.x));
		// Lethal damage ends the run, and four seconds reach the screen where DefaultWorldButton
		// can be tapped.
		Truck.instance.TakeDamage(1000);
		Host.RunSeconds(4);
		Assert.True(Host.Tap("DefaultWorldButton"));
		Host.RunSeconds(3);	// a new run lays the road out again from the start
		Assert.Equal(new[] { 0f, 100f }, RoadTileManager.instance.tiles.Select(t => t.transform.position.x));
	}

	/// <summary>
	/// With variation (0.5, 0.5), StraightHilly gives heights -1.5, -1.5 and -2 for knots 1 to 3.
	/// Straight and CurveLeft stay at 0 in these cases.
	/// </summary>
	[Theory]
	[InlineData(CustomTile.ShapeType.StraightHilly, -1.5f, -1.5f, -2f)]
	[InlineData(CustomTile.ShapeType.Straight, 0f, 0f, 0f)]
	[InlineData(CustomTile.ShapeType.CurveLeft, 0f, 0f, 0f)]
	public void KnotsFollowTheShapeAndVariation(CustomTile.ShapeType shape, float y1, float y2, float y3)
	{
		Menu();
		CustomTile tile = GameObject.Find("Tile1").GetComponent<CustomTile>();
		tile.RebuildShape(shape, new Vector2(0.5f, 0.5f), false);
		var knots = tile.m_mShape.splines[0].knots;
		Assert.Equal(new Vector3(0f, 0f, 0f), knots[0].p);
		Assert.Equal(new Vector3(20f, y1, 0f), knots[1].p);
		Assert.Equal(new Vector3(40f, y2, 0f), knots[2].p);
		Assert.Equal(new Vector3(60f, y3, 0f), knots[3].p);
		// Knot 5 at x = 100 closes the tile at knot 3's height; knot 4 is not checked.
		Assert.Equal(new Vector3(100f, y3, 0f), knots[5].p);
		// Knot 1 has no handle here: its out vector equals its position.
		Assert.Equal(knots[1].p, knots[1].outvec);
	}

	[Fact]
	public void ArmouredTruckFollowsTheWorldTakesBlastsThroughItsPartsAndDeflectsAGrenadeOnce()
	{
		Menu();
		// The truck starts from the default prefab. SetScene("egypt") and UpdateArmoredTruck, then
		// two frames, replace it with the egypt variant.
		Assert.Equal("CoinGoblinRhinoTruck_default(Clone)", CoinGoblin.truckInstance.name);
		RoadTileManager.instance.SetScene("egypt");
		RhinoManager.instance.UpdateArmoredTruck();
		Host.RunFrames(2);
		CoinGoblin truck = CoinGoblin.truckInstance;
		Assert.Equal("CoinGoblinRhinoTruck_egypt(Clone)", truck.name);
		// Exactly one non-boss CoinGoblin remains, so the swap leaves no second truck behind.
		Assert.Single(Object.FindObjectsOfType<CoinGoblin>(), g => !g.isBoss);
		truck.Appear();
		// A boss nuke on a truck that has appeared brings its health to zero or below and clears
		// activeInstance.
		GrenadeManager.instance.LaunchNuke(GrenadeManager.GrenadeType.BossNuke);
		Assert.True(truck.health <= 0);
		Assert.Null(CoinGoblin.activeInstance);

		// A run is started so that the LaunchBombs button exists.
		Host.Send("Menu", "DoPlay", null);
		Host.RunSeconds(1);
		// No bear to aim at (bears chase the truck now), so the rock goes for the armoured truck.
		EnemyManager.instance.pauseBearSpawning = true;
		// Spawning is paused first, so the killed bears are not replaced before the rock is
		// launched.
		foreach (EnemyCharacter bear in EnemyManager.instance.Bears) bear.Kill(GrenadeManager.GrenadeType.None);
		truck.Appear();
		Assert.True(Host.Tap("LaunchBombs"));
		Host.RunFrames(2);
		// The rock exists two frames after the tap and is captured before the second in which it
		// meets the truck.
		Grenade rock = Object.FindObjectOfType<Grenade>();
		Host.RunSeconds(1);
		Assert.True(rock.deflectForceApplied);
		// A deflected rock moves at x velocity 3.5. The truck loses exactly one rock's upgrade
		// power from full hit points, although the rock stays in flight for a whole second.
		Assert.Equal(3.5f, rock.rigidbody.velocity.x);
		Assert.Equal(truck.hitPoints - GrenadeUpgradeManager.instance.GetPower(GrenadeManager.GrenadeType.Rock), truck.health);
	}

	[Fact]
	public void MeshesAreSharedByNameCombinedAndDecalsPlacedThenFreed()
	{
		Menu();
		// This single triangle, named Rock, is given to both objects as their sharedMesh.
		Mesh quad = new Mesh { name = "Rock", vertices = new[] { Vector3.zero, Vector3.right, Vector3.up }, triangles = new[] { 0, 1, 2 } };
		MeshManageObject[] rocks = new MeshManageObject[2];
		for (int i = 0; i < 2; i++)
		{
			GameObject go = new GameObject("Rock" + i);
			go.AddComponent<MeshFilter>().sharedMesh = quad;
			rocks[i] = go.AddComponent<MeshManageObject>();
			rocks[i].Init();
			rocks[i].Activate();
		}
		// Activation is expected to swap each filter's mesh for one cached instance, looked up as
		// the mesh name plus " Instance", and the same object for both.
		Mesh shared = MeshMemManager.instance.GetMeshReference("Rock Instance");
		Assert.Same(shared, rocks[0].filter.mesh);
		Assert.Same(shared, rocks[1].filter.mesh);
		// Deactivating one holder leaves the cache entry in place. Only once the other holder is
		// destroyed and a frame passes does the lookup return null.
		rocks[1].Deactivate();
		Host.Frame();
		Assert.True(MeshMemManager.instance.GetMeshReference("Rock Instance") != null);
		Object.Destroy(rocks[0].gameObject);
		Host.Frame();
		Assert.Null(MeshMemManager.instance.GetMeshReference("Rock Instance"));

		GameObject parent = new GameObject("Scenery");
		// There are two children at local x 0 and 1 under a parent at x 5, each with the triangle
		// and a material named Stone; adding MeshCombiner and running a frame merges them.
		parent.transform.position = new Vector3(5f, 0f, 0f);
		for (int i = 0; i < 2; i++)
		{
			GameObject part = new GameObject("Part" + i);
			part.transform.parent = parent.transform;
			part.transform.localPosition = new Vector3(i, 0f, 0f);
			part.AddComponent<MeshFilter>().sharedMesh = quad;
			part.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null) { name = "Stone" };
		}
		parent.AddComponent<MeshCombiner>();
		Host.Frame();
		Mesh combined = parent.GetComponent<MeshFilter>().mesh;
		// Two three-vertex triangles give 6 vertices. Vertex 3, Part1's origin vertex, lands at 6
		// = 5 + 1, its world position, so the parent's offset is not taken off.
		Assert.Equal(6, combined.vertexCount);
		Assert.Equal(new Vector3(6f, 0f, 0f), combined.vertices[3]);
		// The part keeps its place and only its renderer is turned off, leaving the parent to draw
		// with the Stone material.
		Assert.Equal(new Vector3(6f, 0f, 0f), GameObject.Find("Part1").transform.position);
		Assert.False(GameObject.Find("Part0").renderer.enabled);
		Assert.Equal("Stone", parent.renderer.sharedMaterial.name);

		// The decal keeps x and z but sits at height 0.05 whatever y is passed (here 9). The
		// second argument acts as a lifetime: 1 second here, so the decal is free after 1.1.
		DecalPool.instance.SetDecal(new Vector3(3f, 9f, 1f), 1f);
		Assert.Equal(new Vector3(3f, 0.05f, 1f), GameObject.Find("Decal0").transform.position);
		Assert.True(DecalPool.instance.decals[0].isUsed);
		Host.RunSeconds(1.1f);
		Assert.False(DecalPool.instance.decals[0].isUsed);
	}

	[Fact]
	public void DecalRequestsAreDroppedWhileEveryHolderIsInUse()
	{
		Menu();
		DecalPool pool = DecalPool.instance;
		// Every holder is filled with a 5-second decal. One more request, at x = 50, must not take
		// any holder.
		for (int i = 0; i < pool.decals.Length; i++) pool.SetDecal(new Vector3(i, 0f, 0f), 5f);
		pool.SetDecal(new Vector3(50f, 0f, 0f), 5f);
		Assert.DoesNotContain(pool.decals, d => d.holder.transform.position.x == 50f);
		// After 5.1 seconds all have expired, and the next request goes into holder 0.
		Host.RunSeconds(5.1f);
		pool.SetDecal(new Vector3(50f, 0f, 0f), 5f);
		Assert.Equal(50f, pool.decals[0].holder.transform.position.x);
	}

	[Fact]
	public void OverlaysShowTheFrameRateDumpMemoryAndSizeTheLabelBackground()
	{
		Menu();
		Assert.Contains("fps: 30", Host.Show());
		Host.Send("Menu", "DoPlay", null);
		Host.RunSeconds(1);
		// Tapping FPS during a run turns on the label, which reads 30 a second later.
		Assert.True(Host.Tap("FPS"));
		Host.RunSeconds(1);
		Assert.Contains("FPSLabel: 30", Host.Show());
		// Each held key yields its dump: visible counts, meshes found and per-sound sizes in kb.
		// Across the four holds, "count visible" is logged exactly twice.
		foreach (KeyCode k in new[] { KeyCode.P, KeyCode.S, KeyCode.M, KeyCode.O }) Hold(k);
		Assert.True(Logged("count visible = "));
		Assert.True(Logged("Meshes found: "));
		Assert.True(Logged("0kb, SndGUI_"));
		Assert.Equal(2, Host.Logs.Count(l => l.StartsWith("count visible")));

		UISlicedSprite bg = GameObject.Find("MultiplierBg").GetComponent<UISlicedSprite>();
		UILabel label = GameObject.Find("MultiplierLabel").GetComponent<UILabel>();
		// MultiExpires holds a tick count five minutes ahead. About a second later the label reads
		// 2X Expires and the background shows, scaled to the label's relative width × 34 + 3, so a
		// width of 4 gives 139.
		UtilScript.SaveLongPref("MultiExpires", DateTime.Now.AddMinutes(5).Ticks);
		Host.RunSeconds(1.1f);
		Assert.StartsWith("2X Expires", label.text);
		Assert.True(bg.enabled);
		Assert.Equal(label.relativeSize.x * 34f + 3f, bg.transform.localScale.x);
		// Writing 0 hides the background within a second, and a future time shows it again, so the
		// pref is re-read while the menu runs.
		UtilScript.SaveLongPref("MultiExpires", 0);
		Host.RunSeconds(1.1f);
		Assert.False(bg.enabled);
		UtilScript.SaveLongPref("MultiExpires", DateTime.Now.AddMinutes(5).Ticks);
		Host.RunSeconds(1.1f);
		Assert.True(bg.enabled);
	}

	[Fact]
	public void MeshSnapshotsReportNewNamesAndCountChangesOnly()
	{
		Menu();
		// Rock, with an empty MeshFilter, exists at the first hold. That hold logs neither message
		// and only records a snapshot.
		GameObject rock = new GameObject("Rock");
		rock.AddComponent<MeshFilter>();
		Hold(KeyCode.M);
		Assert.False(Logged("New mesh") || Logged("Mesh count change"));
		// A clone of Tile0 adds a new name, a second Tile1 raises that name's count from 1 to 2,
		// and Rock is removed. Exactly those first two are reported, so a vanished name logs
		// nothing.
		Object.Instantiate(GameObject.Find("Tile0"));
		new GameObject("Tile1").AddComponent<MeshFilter>();
		Object.Destroy(rock);
		Host.RunFrames(2);
		Hold(KeyCode.M);
		Assert.Contains("New mesh from last snapshot Tile0(Clone)", Host.Logs);
		Assert.Contains("Mesh count change for Tile1, was 1, is now 2", Host.Logs);
		Assert.Equal(2, Host.Logs.Count(l => l.StartsWith("New mesh") || l.StartsWith("Mesh count change")));
	}

	[Fact]
	public void PadHelpShowsOnceAndPanelsCrateAndBearDoTheirPart()
	{
		// Amazon is set only for startup and put back to Google in finally even if loading throws.
		// A joystick button is pressed before Return, and the pad help is expected afterwards.
		GamePlatform.app_platform = "Amazon";
		try
		{
			Scenes.Start("LoadScene", null);
			Host.RunSeconds(3);
			Host.Key(KeyCode.JoystickButton0);
			Host.Frame();
			Host.Key(KeyCode.Return);
			Host.RunSeconds(2);
		}
		finally { GamePlatform.app_platform = "Google"; }
		GamePadHelp pad = GamePadHelp.gpInstance;
		var shown = Host.Show();
		Assert.Contains("GamePadHelpTitle: Weapon Selection", shown);
		Assert.Contains("GamePadHelpOkLabel: SELECT", shown);
		Assert.Equal("controller", pad.uiTexture.mainTexture.name);
		Assert.True(Host.Tap("GamePadHelpOk"));
		// After OK the help is hidden, its texture is disabled, and Show returns false: it appears
		// only once.
		Assert.False(pad.IsShowing() || pad.uiTexture.enabled);
		Assert.False(pad.Show());

		// The toggle brings the slide panel to local 0, and Escape sends it back to y = -400 with
		// the logged message.
		Transform slide = GameObject.Find("SlidePanel").transform;
		Assert.True(Host.Tap("SlidePanelToggle"));
		Host.RunSeconds(0.5f);
		Assert.Equal(Vector3.zero, slide.localPosition);
		Host.Key(KeyCode.Escape);
		Host.RunSeconds(0.5f);
		Assert.Equal(-400f, slide.localPosition.y);
		Assert.Contains("BACK BUTTON - DISMISS MAIN MENU SLIDE PANEL", Host.Logs);
		// Two taps bring the mission panel in and out again, ending at -400.
		Host.Tap("MissionPanelToggle");
		Host.RunSeconds(0.5f);
		Host.Tap("MissionPanelToggle");
		Host.RunSeconds(0.5f);
		Assert.Equal(-400f, GameObject.Find("MissionPanel").transform.localPosition.y);

		PopupCrate crate = PopupCrate.instance;
		// Show turns on the whole crate's renderer. Explode hides it, plays the crate's audio and
		// spawns pieces. An award sound plays on SoundManager 0.6 s later, and the pieces are gone
		// 1.5 s after that.
		Host.Send("PopupCrate", "Show", null);
		Assert.True(crate.nonExplodeRenderer.enabled);
		Host.Send("PopupCrate", "Explode", null);
		Assert.False(crate.nonExplodeRenderer.enabled);
		Assert.True(crate.audio.isPlaying && GameObject.Find("CratePiece0") != null);
		Host.RunSeconds(0.6f);
		Assert.Contains(SoundManager.instance.GetComponents<AudioSource>(), s => s.isPlaying && s.clip.name == "SndGUI_crate_award");
		Host.RunSeconds(1.5f);
		Assert.Null(GameObject.Find("CratePiece0"));

		// A fresh bear from Resources answers OnWoohooAnimation. StartsWith lets the clip name
		// carry a suffix.
		GameObject bear = (GameObject)Object.Instantiate(Resources.Load("BearPrefabs/bear_default", typeof(GameObject)));
		Host.Send(bear.name, "OnWoohooAnimation", null);
		Assert.StartsWith("SndGame_bear_woohoo", bear.audio.clip.name);
		Assert.True(bear.audio.isPlaying);
	}
}
