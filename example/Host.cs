// The host's part: the scenes and the prefabs that the Unity editor held, built in code, and blank
// placeholders for every other resource the scripts load. Art is a name only: nothing is drawn.
using System;
using UnityEngine;

public static class Host
{
	// Mass of the player's marble: Game's full shot (an impulse of 180) starts it at 4.5 m/s.
	public const float MarbleMass = 40f;

	// Registers the scenes, the prefabs and the placeholder maker with the engine stand-in.
	public static void Setup()
	{
		Engine.AddScene("inici", BuildInici);
		Engine.AddScene("menu", BuildMenu);
		Engine.AddScene("cub", BuildCub);
		Engine.SetFallbackScene(BuildLevel);
		Engine.SetAssetFallback(Placeholder);
		AddPrefabs();
	}

	// ---- scenes ----

	static void BuildInici()
	{
		inici i = Obj("inici", null, Vector3.zero).AddComponent<inici>();
		i.txInici = Tex("txInici");
		i.skin = Resources.Load("skCanicas") as GUISkin;
	}

	static void BuildCub()
	{
		GameObject cam = Obj("Main Camera", null, new Vector3(0, 0, -5));
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		GameObject cub = Shape("cub", null, Vector3.zero);
		Box(cub, Vector3.zero, Vector3.one, false);
		cub.AddComponent<cub_girant>().guiSkin = Resources.Load("skCanicas") as GUISkin;
	}

	// CameraMenu's poses (CameraMenu.cs): the 3D buttons stand in front of the one they belong to.
	static readonly Vector3 welcomePos = new Vector3(2.2f, 3.2f, -6.8f), welcomeRot = new Vector3(346, 342, 4);
	static readonly Vector3 fasesPos = new Vector3(30, 5.5f, -6.4f), fasesRot = new Vector3(346, 352, 4);
	static readonly Vector3 factoryPos = new Vector3(-33.4f, 12.7f, -13.6f), factoryRot = new Vector3(15.6f, -8.6f, 0);

	static void BuildMenu()
	{
		GameObject mc = Obj("MenuController", null, Vector3.zero);
		mc.AddComponent<MenuController>();
		mc.AddComponent<Factory>();

		// First camera: botoMenu takes Camera.allCameras[0] as the menu camera.
		GameObject cam = Obj("CameraMenu", null, new Vector3(6.5f, 20, -40));
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<CameraMenu>();

		Boto("pfBotoPlay", welcomePos, welcomeRot, 0.5f, 0.35f);
		Boto("pfBotoFactory", welcomePos, welcomeRot, 0.5f, 0.5f);
		Boto("pfBotoOptions", welcomePos, welcomeRot, 0.5f, 0.65f);
		Boto("pfBotoGetFull", welcomePos, welcomeRot, 0.8f, 0.85f);
		Shape("txtFree", null, InFront(welcomePos, welcomeRot, 0.8f, 0.15f));
		Boto("pfBotoGroup", fasesPos, fasesRot, 0.88f, 0.92f);
		Boto("pfBotoEnrrera", fasesPos, fasesRot, 0.12f, 0.92f);
		Boto("pfBotoEnrreraFactory", factoryPos, factoryRot, 0.88f, 0.92f);

		// The factory stage, seen by the second camera; the marble stands to the right of its view.
		GameObject cc = Obj("CameraCanica", null, new Vector3(-100, 0, 0));
		cc.AddComponent<Camera>();
		Vector3 p = new Vector3(-99, -0.2f, 3);
		GameObject canica = Obj("canica", null, p);
		Ball(canica, Vector3.zero, 0.5f, false);
		Shape("shape", canica.transform, Vector3.zero);
		Obj("canicaDust", null, p + new Vector3(0, -0.5f, 0)).AddComponent<ParticleEmitter>();
		Shape("pfFactoryTrail", null, p);
	}

	// Any other scene is a level (loaded by its catalogue key): one layout for all, start at the
	// origin looking +z; each element stands on its own bearing (degrees clockwise from +z).
	static void BuildLevel(string name)
	{
		// Game first: its Awake sets up the level before the others look for it.
		Obj("pfGAME", null, Vector3.zero).AddComponent<Game>();

		// Game swaps the materials of escenari's children for the theme's, by name.
		GameObject esc = Obj("escenari", null, Vector3.zero);
		GameObject terra = Shape("terra", esc.transform, new Vector3(0, -0.5f, 3.75f), "mtTerra");
		terra.layer = 9;
		// A grass ground: Green and Desert levels roll on it with the grass sound.
		Box(terra, Vector3.zero, new Vector3(18, 1, 20.5f), false).material = new PhysicMaterial("gespa");
		GameObject valla = Shape("valla", esc.transform, new Vector3(-6.5f, 2, 4), "mtValla");
		Box(valla, Vector3.zero, new Vector3(0.5f, 4, 11), false);

		GameObject canica = Obj("pfCanicaPlayer", null, new Vector3(0, 0.2f, 0));
		canica.tag = "canica";
		canica.AddComponent<Rigidbody>().mass = MarbleMass;
		Ball(canica, Vector3.zero, 0.2f, false);
		GameObject esfera = Obj("canicaEsfera", canica.transform, Vector3.zero);
		Shape("shape", esfera.transform, Vector3.zero);
		canica.AddComponent<CanicaScript>();

		// Behind the marble, where MouseOrbitKeyboard puts it (pitch 20, distance 8).
		GameObject cam = Obj("pfCanicaCamera", null, new Vector3(0, 3.64f, -7.52f));
		cam.transform.eulerAngles = new Vector3(20, 0, 0);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<MouseOrbitKeyboard>();

		// The hole, straight ahead.
		GameObject forat = Obj("forat", null, At(0, 10));
		GameObject bossa = Obj("bossa", forat.transform, Vector3.zero);
		bossa.tag = "bossaTrigger";
		Box(bossa, new Vector3(0, 0.25f, 0), new Vector3(1.2f, 0.5f, 1.2f), true);
		// A low lip behind it keeps a quick marble from rolling on.
		Box(Shape("vora", forat.transform, new Vector3(0, 0.15f, 0.9f)), Vector3.zero, new Vector3(1.6f, 0.3f, 0.2f), false);
		GameObject ps = Obj("Particle System", forat.transform, Vector3.zero);
		ps.AddComponent<ParticleEmitter>();
		Paint(ps.AddComponent<ParticleRenderer>(), "mtParticles");

		// 30: a booster pushing along its bearing.
		GameObject pr = Shape("propulsor1", null, At(30, 4));
		pr.tag = "propulsor";
		pr.transform.eulerAngles = new Vector3(0, 30, 0);
		Box(pr, new Vector3(0, 0.2f, 0), new Vector3(1, 0.4f, 2), true);
		Obj("fx", pr.transform, Vector3.zero).AddComponent<ParticleEmitter>();
		pr.AddComponent<propulsor>().Set("propulsor1", true, false, false, 0, false, 0, 0, 0);

		// 60: the switch that opens porta1.
		GameObject b = Obj("boto1", null, At(60, 4));
		Box(b, new Vector3(0, 0.25f, 0), new Vector3(1, 0.5f, 1), true);
		b.AddComponent<AudioSource>();
		Shape("botoGrf", b.transform, new Vector3(0, 0.1f, 0));
		b.AddComponent<boto>().Set("boto1", true, false, false, 0, "portal", "porta1");

		// 90: the gate porta1, closed, open for 15 s when switched; the second chance behind it.
		GameObject pt = Obj("porta1", null, At(90, 6));
		GameObject door = Shape("porta", pt.transform, new Vector3(0, 1, 0));
		door.tag = "porta";
		Box(door, Vector3.zero, new Vector3(0.4f, 2, 3), false);
		pt.AddComponent<portal>().Set("porta1", false, false, true, 15, false, 0, 0, 0, false, 1, 1);
		GameObject pl = Obj("plus", null, At(90, 8, 0.5f));
		Ball(pl, Vector3.zero, 0.5f, true);
		Shape("glow", pl.transform, Vector3.zero);
		Shape("simbol", pl.transform, Vector3.zero);
		pl.AddComponent<plus>();

		// 120: a gravity field pushing outwards.
		GameObject cp = Obj("camp1", null, At(120, 6));
		cp.tag = "camp";
		Ball(cp, Vector3.zero, 2, true);
		Shape("antena", cp.transform, new Vector3(0, 0.5f, 0));
		cp.AddComponent<camp>().Set("camp1", 300, 2, true, true, false, false, 0, false, 0, 0, 0);

		// 150: fire.
		GameObject f = Obj("foc1", null, At(150, 5));
		f.tag = "foc";
		Ball(f, new Vector3(0, 0.5f, 0), 0.6f, true);
		Obj("foc", f.transform, Vector3.zero).AddComponent<ParticleEmitter>();
		f.AddComponent<foc>().Set("foc1", true, false, false, 0, false, 0, 0, 0);

		// 180: an electric ray across the way, 8 s on and 2 s off.
		GameObject b1 = Shape("bolt1", null, new Vector3(-1.5f, 0, -5));
		GameObject b2 = Shape("bolt2", null, new Vector3(1.5f, 0, -5));
		b1.tag = b2.tag = "bolt";
		bolt e = b1.AddComponent<bolt>();
		e.nomDestination = "bolt2";
		e.Set("bolt1", true, false, false, 0, true, 8, 2, 0);
		b2.AddComponent<bolt>().Set("bolt2", true, false, false, 0, false, 0, 0, 0);

		// 210: a teleport whose partner stands 3 m right of the hole and lets the marble out towards it.
		Teleport("tel1", "tel2", At(210, 5), 90);
		Teleport("tel2", "tel1", new Vector3(3, 0, 10), 0);

		// 225: nothing, the floor's edge (a fall). 255: mud. 270: a bounce pad. 300: the wall.
		GameObject x = Shape("xarco1", null, At(255, 4));
		x.tag = "xarcoTrigger";
		Box(x, new Vector3(0, 0.2f, 0), new Vector3(1.2f, 0.4f, 1.2f), true);
		GameObject bo = Obj("bounce1", null, At(270, 5.5f));
		bo.tag = "bounce";
		Box(bo, new Vector3(0, 0.5f, 0), new Vector3(0.6f, 1, 2.5f), false);
		Shape("sub", bo.transform, new Vector3(0, 0.5f, 0));
		bo.AddComponent<bounce>();

		// Decorations, out of the way beyond the hole.
		GameObject s = Obj("satelitOrbit", null, new Vector3(6, 2, 12));
		Shape("satelit", s.transform, new Vector3(1.5f, 0, 0));
		s.AddComponent<Satelit>();
		GameObject bb = Obj("billboards", null, new Vector3(-5, 0, 12));
		Shape("arbre1", bb.transform, new Vector3(0, 1, 0));
		Shape("arbre2", bb.transform, new Vector3(1.5f, 1, 0));
		bb.AddComponent<BillboardChilds>();
		Obj("pfFadeTexture", null, Vector3.zero).AddComponent<FadeTexture>().theTexture = Tex("txFadeLevel");
	}

	static void Teleport(string nom, string destination, Vector3 pos, float yaw)
	{
		GameObject t = Shape(nom, null, pos);
		t.transform.eulerAngles = new Vector3(0, yaw, 0);
		// The marble comes out here, moving along the teleport's -right.
		Obj("posOut", t.transform, new Vector3(-1.2f, 0, 0));
		Obj("fx", t.transform, Vector3.zero).AddComponent<ParticleEmitter>();
		GameObject tr = Obj("teletransportTrigger", t.transform, Vector3.zero);
		tr.tag = "teletransportacioTrigger";
		Ball(tr, new Vector3(0, 0.3f, 0), 0.5f, true);
		tr.AddComponent<teletransportTrigger>();
		t.AddComponent<teletransport>().Set(nom, destination, true);
	}

	// A 3D menu button at screen point (u, v) (fractions, v down) of a camera pose, 10 m away,
	// facing that camera.
	static void Boto(string name, Vector3 camPos, Vector3 camRot, float u, float v)
	{
		GameObject go = Obj(name, null, InFront(camPos, camRot, u, v));
		go.transform.eulerAngles = camRot;
		Box(go, Vector3.zero, new Vector3(3, 1, 0.2f), false);
		Shape("botoFons", go.transform, new Vector3(0, 0, 0.1f));
		Shape("txt", go.transform, new Vector3(0, 0, -0.1f));
		go.AddComponent<botoMenu>();
	}

	static Vector3 InFront(Vector3 camPos, Vector3 camRot, float u, float v)
	{
		const float d = 10f;
		float h = d * (float)Math.Tan(30 * Math.PI / 180);
		float w = h * Screen.width / Screen.height;
		return camPos + Quaternion.Euler(camRot) * new Vector3((u - 0.5f) * 2 * w, (0.5f - v) * 2 * h, d);
	}

	// ---- prefabs (Resources) ----

	static void AddPrefabs()
	{
		Engine.AddAsset("pfAnell", Shape("pfAnell", null, Vector3.zero));
		Engine.AddAsset("pfAnellIn", Shape("pfAnellIn", null, Vector3.zero));
		Engine.AddAsset("pfCanicaGlow", Shape("pfCanicaGlow", null, Vector3.zero));
		Engine.AddAsset("pfCanicaTransparent", Shape("pfCanicaTransparent", null, Vector3.zero));
		Engine.AddAsset("pfFactoryTrail", Shape("pfFactoryTrail", null, Vector3.zero));
		Engine.AddAsset("pfExplo", Particles("pfExplo"));
		Engine.AddAsset("pfContactDetonator", Particles("pfContactDetonator"));
		Engine.AddAsset("pfParticlesLaser", Particles("pfParticlesLaser"));

		GameObject ombra = Obj("pfCanicaOmbra", null, Vector3.zero);
		ombra.AddComponent<Projector>();
		Engine.AddAsset("pfCanicaOmbra", ombra);

		// The arrow: tail and tip, each with a colour and a shadow material (Game.FletxaTint).
		GameObject fletxa = Obj("pfFletxa", null, Vector3.zero);
		Shape("fletxaCua", fletxa.transform, Vector3.zero, "mtFletxa", "mtFletxaOmbra");
		Shape("fletxaPunta", fletxa.transform, Vector3.zero, "mtFletxa", "mtFletxaOmbra");
		Engine.AddAsset("pfFletxa", fletxa);

		// Children before the scripts: a script's Awake may look them up at once.
		GameObject impuls = Obj("pfImpuls", null, Vector3.zero);
		GameObject wind = Particles("wind");
		wind.transform.parent = impuls.transform;
		wind.AddComponent<Animation>();
		impuls.AddComponent<impuls>();
		Engine.AddAsset("pfImpuls", impuls);

		GameObject shock = Obj("pfContactShock", null, Vector3.zero);
		Shape("shock", shock.transform, Vector3.zero);
		Shape("con", shock.transform, Vector3.zero);
		Shape("shock2", shock.transform, Vector3.zero).renderer.enabled = false;
		Shape("con2", shock.transform, Vector3.zero).renderer.enabled = false;
		shock.AddComponent<ContactShock>();
		Engine.AddAsset("pfContactShock", shock);

		GameObject bolt = Obj("pfBoltFx2", null, Vector3.zero);
		bolt.AddComponent<MeshFilter>();
		Paint(bolt.AddComponent<MeshRenderer>(), "mtBolt");
		bolt.AddComponent<boltFx2>();
		Engine.AddAsset("pfBoltFx2", bolt);
	}

	// Any other resource: a blank one of the kind its folder holds (the engine keeps it).
	static UnityEngine.Object Placeholder(string path)
	{
		string last = path.Substring(path.LastIndexOf('/') + 1);
		// A path that ends in a folder names no resource.
		if (last == "") return null;
		if (path.StartsWith("Textures/")) return Tex(last);
		if (path.StartsWith("Audios/")) {
			AudioClip clip = new AudioClip();
			clip.name = last;
			clip.length = path.StartsWith("Audios/Music/") ? 30 : 1;
			return clip;
		}
		if (path.StartsWith("Shaders/")) return Shader.Find(last);
		if (path == "skCanicas") {
			GUISkin skin = new GUISkin();
			skin.name = last;
			return skin;
		}
		if (path.StartsWith("Materials/") || last.StartsWith("mt")) return Mat(last);
		// Factory items: "nothing" is an empty object, dusts emit, the rest are shapes.
		if (last == "pfNothing") return Obj(last, null, Vector3.zero);
		if (path.ToLowerInvariant().Contains("dust")) return Particles(last);
		if (last.StartsWith("pf")) return Shape(last, null, Vector3.zero);
		return null;
	}

	// ---- helpers ----

	static Vector3 At(float bearing, float d, float y = 0)
	{
		double r = bearing * Math.PI / 180;
		return new Vector3((float)(d * Math.Sin(r)), y, (float)(d * Math.Cos(r)));
	}

	static GameObject Obj(string name, Transform parent, Vector3 localPos)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		go.transform.localPosition = localPos;
		return go;
	}

	// An object with a renderer (materials named as given, else after the object).
	static GameObject Shape(string name, Transform parent, Vector3 localPos, params string[] mats)
	{
		GameObject go = Obj(name, parent, localPos);
		Paint(go.AddComponent<MeshRenderer>(), mats.Length > 0 ? mats : new string[] { "mt" + name });
		return go;
	}

	static GameObject Particles(string name)
	{
		GameObject go = Obj(name, null, Vector3.zero);
		go.AddComponent<ParticleEmitter>();
		return go;
	}

	static void Paint(Renderer r, params string[] mats)
	{
		Material[] ms = new Material[mats.Length];
		for (int i = 0; i < mats.Length; i++) ms[i] = Mat(mats[i]);
		r.sharedMaterials = ms;
	}

	static Material Mat(string name)
	{
		Material m = new Material(Shader.Find("Diffuse"));
		m.name = name;
		return m;
	}

	static Texture2D Tex(string name)
	{
		Texture2D t = new Texture2D(64, 64);
		t.name = name;
		return t;
	}

	static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
	{
		BoxCollider c = go.AddComponent<BoxCollider>();
		c.center = center;
		c.size = size;
		c.isTrigger = trigger;
		return c;
	}

	static SphereCollider Ball(GameObject go, Vector3 center, float radius, bool trigger)
	{
		SphereCollider c = go.AddComponent<SphereCollider>();
		c.center = center;
		c.radius = radius;
		c.isTrigger = trigger;
		return c;
	}
}
