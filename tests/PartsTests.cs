// The other parts: the fade texture, the decorations, the old gate, the particle bolt,
// SmoothRandom and the level XML writer; then XMLTrunyoWriter's rules.
using System.Globalization;
using System.Xml;
using UnityEngine;
using Xunit;

public class PartsTests
{
	// The fade draws full-screen from each level load and its object goes 3 s after it.
	[Fact]
	public void FadeTextureFadesOutAfterLoadThenGoes()
	{
		Play.Start("straight_on");
		Play.Do("wait 0.5");
		Assert.Contains("Texture  (0,0 1024x768) tex=txFadeLevel alpha=0.50", Play.Screen());
		Play.Do("wait 1");
		Assert.Contains("tex=txFadeLevel alpha=0.00", Play.Screen());
		Play.Do("wait 1.4");
		Assert.NotNull(GameObject.Find("pfFadeTexture"));
		Play.Do("wait 0.2");
		Assert.Null(GameObject.Find("pfFadeTexture"));
		Assert.DoesNotContain("txFadeLevel", Play.Screen());

		// Reload (the HUD button): the timing counts from the new load, not from the game's start.
		Play.Reports.Clear();
		Play.Do("click 772 46", "wait 0.1");
		Assert.Contains("load: straight_on", Play.Reports);
		Play.Do("wait 0.4");
		Assert.Contains("tex=txFadeLevel alpha=0.5", Play.Screen());
	}

	// The satellite turns at 360/periode degrees a second with its child's facing held;
	// the billboards face the camera, all alike, and follow it when it orbits.
	[Fact]
	public void SatelliteSpinsAndBillboardsFaceTheCamera()
	{
		Play.Start("straight_on");
		Play.Do("wait 0.5");
		Transform orbit = GameObject.Find("satelitOrbit").transform;
		Transform moon = orbit.Find("satelit");
		Vector3 f0 = orbit.forward, m0 = moon.position;
		Play.Do("wait 1");
		Assert.InRange(Vector3.Angle(f0, orbit.forward), 360 / 27.321f - 0.3f, 360 / 27.321f + 0.3f);
		Assert.Equal(0, Vector3.Angle(Vector3.up, orbit.up), 2);
		Assert.True(Vector3.Distance(m0, moon.position) > 0.3f);
		Assert.Equal(1.5f, Vector3.Distance(orbit.position, moon.position), 3);
		Assert.Equal(0, Vector3.Angle(Vector3.forward, moon.forward), 2);
		Assert.Equal(0, Vector3.Angle(Vector3.up, moon.up), 2);

		// A tilted one without the child spins round its own up.
		GameObject tilted = new GameObject("tilted");
		tilted.transform.rotation = Quaternion.Euler(30, 0, 0);
		tilted.AddComponent<Satelit>();
		Vector3 up = tilted.transform.up, forward = tilted.transform.forward;
		Play.Do("wait 1");
		Assert.True(Vector3.Angle(up, tilted.transform.up) < 0.5f);
		Assert.True(Vector3.Angle(forward, tilted.transform.forward) > 10);
		Assert.DoesNotContain(Play.Reports, r => r.StartsWith("error:"));

		Transform a1 = GameObject.Find("arbre1").transform, a2 = GameObject.Find("arbre2").transform;
		Vector3 t0 = a1.forward;
		Play.Do("hold h 1", "wait 1");
		Assert.True(Vector3.Angle(t0, a1.forward) > 5, "turned with the orbiting camera");
		Assert.True(Vector3.Angle(Camera.main.transform.position - a1.position, a1.forward) < 0.5f);
		Assert.Equal(0, Vector3.Angle(a1.forward, a2.forward), 3);
	}

	// Scene "cub": a horizontal drag spins the cube round the world's up, friction slows it;
	// the Hola button prints Hola.
	[Fact]
	public void CubeSpinsOnDragAndSaysHola()
	{
		Play.Start("cub");
		Transform cub = GameObject.Find("cub").transform;
		Play.Do("drag 412 384 612 384 0.3");
		Vector3 f = cub.forward;
		Play.Do("wait 0.1");
		float early = Vector3.Angle(f, cub.forward);
		Assert.True(early > 1, "spins on after the release: " + early);
		Assert.Equal(0, Vector3.Angle(Vector3.up, cub.up), 2);
		Play.Do("wait 3");
		f = cub.forward;
		Play.Do("wait 0.1");
		Assert.True(Vector3.Angle(f, cub.forward) < early / 5, "friction slows it");

		Play.Do("click 100 40");
		Assert.Contains("print: Hola", Play.Reports);
	}

	// The old gate's door rises on fOpen, falls timeOpened after fClose unless permanent,
	// and opens on collision only when set to.
	[Fact]
	public void OldGateOpensClosesAfterCountdownUnlessPermanent()
	{
		Play.Start("cub");
		portal_old gate = OldGate();
		Transform door = gate.transform.Find("porta");
		gate.fOpen();
		Play.Do("wait 1.1");
		Assert.Equal(4, door.position.y, 3);
		gate.fClose();
		Play.Do("wait 1.9");
		Assert.Equal(4, door.position.y, 3);
		Play.Do("wait 1.2");
		Assert.Equal(1, door.position.y, 3);

		gate.flagPermanent = true;
		gate.fOpen();
		gate.fClose();
		Play.Do("wait 4");
		Assert.Equal(4, door.position.y, 3);

		portal_old other = OldGate();
		Transform door2 = other.transform.Find("porta");
		other.fOpenColisio();
		Play.Do("wait 1.1");
		Assert.Equal(1, door2.position.y, 3);
		other.flagOpenOnCollision = true;
		other.fOpenColisio();
		Play.Do("wait 1.1");
		Assert.Equal(4, door2.position.y, 3);
	}

	// A gate with its door 1 m up; opens and closes in 1 s, stays open 2 s.
	static portal_old OldGate()
	{
		GameObject g = new GameObject("gateOld");
		GameObject door = new GameObject("porta");
		door.transform.parent = g.transform;
		door.transform.localPosition = new Vector3(0, 1, 0);
		portal_old p = g.AddComponent<portal_old>();
		p.timeAnimationOpen = 1;
		p.timeAnimationClose = 1;
		p.timeOpened = 2;
		return p;
	}

	// boltFx: On emits 100 particles from the start towards the end, shifted up or down only;
	// Anim reshapes them as time goes and for new ends; Off clears them, the next On emits anew.
	[Fact]
	public void BoltEmitsBetweenPointsReshapesAndClears()
	{
		Play.Start("cub");
		Play.Do("wait 1");
		GameObject go = new GameObject("bolt");
		ParticleEmitter pe = go.AddComponent<ParticleEmitter>();
		boltFx fx = go.AddComponent<boltFx>();

		Vector3 a = new Vector3(0, 1, 0), b = new Vector3(10, 1, 0);
		fx.On(a, b);
		Particle[] ps = pe.particles;
		Assert.Equal(100, ps.Length);
		Assert.Equal(a, ps[0].position);
		Assert.Equal(5, ps[50].position.x, 4);
		Assert.Equal(0, ps[50].position.z, 4);
		Assert.True(System.Math.Abs(ps[99].position.y - 1) < 0.1f, "the ends stay near the line");
		bool bent = false;
		foreach (Particle p in ps) bent |= System.Math.Abs(p.position.y - 1) > 0.01f;
		Assert.True(bent, "the noise bends the middle");

		Play.Do("wait 0.5");
		fx.Anim(a, b);
		Assert.NotEqual(ps[50].position.y, pe.particles[50].position.y);
		Vector3 c = new Vector3(0, 1, 4);
		fx.Anim(a, c);
		ps = pe.particles;
		Assert.Equal(100, ps.Length);
		Assert.Equal(2, ps[50].position.z, 4);
		Assert.Equal(0, ps[50].position.x, 4);

		fx.Off();
		Assert.Empty(pe.particles);
		fx.On(a, b);
		Assert.Equal(100, pe.particles.Length);
	}

	// SmoothRandom: the values are the same within a frame, change a little a frame and more over
	// seconds; the three components differ, and a double speed runs the same path twice as fast.
	[Fact]
	public void SmoothRandomDriftsWithTime()
	{
		Play.Start("cub");
		Play.Do("wait 1");
		Vector3 v0 = SmoothRandom.GetVector3(1);
		float g0 = SmoothRandom.Get(50);
		Vector3 fast = SmoothRandom.GetVector3(2);
		Assert.Equal(v0, SmoothRandom.GetVector3(1));
		Assert.NotEqual(v0.x, v0.y);
		Assert.NotEqual(v0.y, v0.z);
		Play.Do("wait " + Time.time.ToString(CultureInfo.InvariantCulture));
		Vector3 v1 = SmoothRandom.GetVector3(1);
		Assert.True((v1 - fast).magnitude < 0.001f, "speed 2 at t = speed 1 at 2t");
		Play.Do("wait 0.0167");
		float step = (SmoothRandom.GetVector3(1) - v1).magnitude;
		Play.Do("wait 10");
		float far = (SmoothRandom.GetVector3(1) - v1).magnitude;
		Assert.True(step > 0 && step < far / 20, "smooth: " + step + " a frame, " + far + " in 10 s");
		Assert.NotEqual(g0, SmoothRandom.Get(50));
	}

	// The level's pieces written as one XML text, read back by an XML parser.
	[Fact]
	public void XmlWriterWritesTheLevelPieces()
	{
		Play.Start("straight_on");
		Play.Do("wait 0.5");
		Light light = new GameObject("llum").AddComponent<Light>();
		light.type = LightType.Spot;
		light.transform.position = new Vector3(1.25f, 2.36f, -0.34f);
		light.transform.eulerAngles = new Vector3(50, 30, 0);
		light.color = new Color(1, 0.5f, 0.25f);

		XmlDocument doc = Invariant(() => {
			XMLTrunyoWriter w = new XMLTrunyoWriter();
			w.nodeOpen("fase");
			w.nodeLight(light);
			w.nodeBoto(GameObject.Find("boto1").GetComponent<boto>());
			w.nodePortal(GameObject.Find("porta1").GetComponent<portal>());
			w.nodeTeletransport(GameObject.Find("tel1").GetComponent<teletransport>());
			w.nodeCamp(GameObject.Find("camp1").GetComponent<camp>());
			w.nodePiece("pfValla", GameObject.Find("valla").transform, true);
			w.nodeClose("fase");
			XmlDocument d = new XmlDocument();
			d.LoadXml(w.getXml());
			return d;
		});
		XmlNodeList n = doc.DocumentElement.ChildNodes;
		Assert.Equal(6, n.Count);
		Assert.Equal("llum", n[0].Name);
		Assert.Equal("Spot 1.2 2.4 -0.3 50 30 0 1 0.5 0.25 1 10 30", Attrs(n[0], "type", "x", "y", "z", "qx", "qy", "qz", "r", "g", "b", "intensity", "range", "spotAngle"));
		Assert.Equal("pfBoto boto1 portal porta1 False True", Attrs(n[1], "type", "nom", "ObjectTypeToActivate", "nomObjectToActivate", "flagPermanent", "flagActive"));
		Assert.Equal(3.4641016f, float.Parse(Attrs(n[1], "x"), CultureInfo.InvariantCulture), 5);
		Assert.Equal("pfPortal porta1 1 1 15 False False False", Attrs(n[2], "type", "nom", "timeAnimationOpen", "timeAnimationClose", "timeOpened", "flagPermanent", "flagOpenOnCollision", "flagActive"));
		Assert.Equal("pfTeletransport tel1 tel2 True 90", Attrs(n[3], "type", "nom", "nomDestination", "flagActive", "qy"));
		Assert.Equal("pfCamp camp1 300 2 True True", Attrs(n[4], "type", "nom", "forsaMax", "radi", "flagOut", "flagActive"));
		Assert.Equal("piece pfValla -6.5 2 4 0 0 0", n[5].Name + " " + Attrs(n[5], "type", "x", "y", "z", "qx", "qy", "qz"));
	}

	// XMLTrunyoWriter's rules: rounding to one decimal sends halves to even (nodePosition always
	// rounds and writes zero angles); inline attributes; open with content; CDATA or not; getXml
	// keeps everything written.
	[Fact]
	public void XmlWriterRoundsHalvesToEvenAndWritesAttributesAndContent()
	{
		Play.Start("cub");
		string xml = Invariant(() => {
			XMLTrunyoWriter w = new XMLTrunyoWriter();
			w.nodePosition("p", "t", new Vector3(0.25f, 0.35f, -2.36f));
			w.nodePositionRotation("q", "t", new Vector3(0.25f, 1.04f, 0), new Vector3(0, 90, 0), false);
			w.nodeOpenAttribute("a");
			w.nodeAddAttribute("s", "x y");
			w.nodeAddAttribute("f", 0.25f);
			w.nodeCloseAttribute();
			w.nodeOpen("b", "text\n");
			w.nodeOpen("c", null);
			w.nodeCreate("d", "1 < 2", true);
			w.nodeCreate("e", "<i/>", false);
			w.nodeClose("c");
			string first = w.getXml();
			Assert.Equal(first, w.getXml());
			return first;
		});
		Assert.Equal(
			"<p type=\"t\" x=\"0.2\" y=\"0.4\" z=\"-2.4\" qx=\"0\" qy=\"0\" qz=\"0\"></p>\n"
			+ "<q type=\"t\" x=\"0.25\" y=\"1.04\" z=\"0\" qx=\"0\" qy=\"90\" qz=\"0\"></q>\n"
			+ "<a s=\"x y\" f=\"0.25\">\n"
			+ "<b>\ntext\n"
			+ "<c>\n"
			+ "<d><![CDATA[1 < 2]]></d>\n"
			+ "<e><i/></e>\n"
			+ "</c>\n", xml);
	}

	// The writer formats numbers in the current culture: run it in the invariant one.
	static T Invariant<T>(System.Func<T> f)
	{
		CultureInfo c = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		try
		{
			return f();
		}
		finally
		{
			CultureInfo.CurrentCulture = c;
		}
	}

	static string Attrs(XmlNode n, params string[] names)
	{
		string[] v = new string[names.Length];
		for (int i = 0; i < names.Length; i++) v[i] = n.Attributes[names[i]].Value;
		return string.Join(" ", v);
	}
}
