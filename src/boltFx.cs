/*
 * Particle-based lightning that emits 100 legacy particles once and, on each Anim call, places
 * them evenly from start to end. Each particle is shifted vertically by Perlin noise that scrolls
 * with time. The shift fades to zero over the first and last 20% so the ends stay fixed. Off
 * clears the particles so the next On emits a fresh set.
 */
using UnityEngine;

public class boltFx : MonoBehaviour {	// per fer els llamps. Interessant no sols per aquest projecte, sinó com a plugin general

	private float timex = 0f;
	private float timey = 0f;
	private float timez = 0f;
	private float dist; 
	private int i;
	private float porc, porcPos;

	private Vector3 posIni, posFi, position, offset;
	private Perlin noise;	
	private float oneOverZigs;
	private Particle[] particles;
	private MeshFilter mesh_filter;
	private MeshRenderer mesh_renderer;
	private Vector3[] vertices;
	private Vector3[] normals;
	private Vector2[] uv;
	private int[] triangles;

	private int zigs = 100;
	private float speed = 3f;
	private float scale = 1;
	private float fade = 0.2f;


	public void Awake(){
		if (noise == null)   noise = new Perlin();	
		oneOverZigs = 1f / zigs;		
		// Automatic emission is off, so particles come only from the explicit Emit in On.
		particleEmitter.emit = false;		
		Off (); 
	}

	public void On (Vector3 _posIni, Vector3 _posFi) {
		if (particles == null) {
			particleEmitter.emit = false;
			// Particles are emitted and fetched once; Anim reuses this array until Off discards
			// it.
			particleEmitter.Emit (zigs);
			particles = particleEmitter.particles;
		}
		Anim (_posIni, _posFi);
	}
	public void Off () {
		particleEmitter.ClearParticles ();
		particles = null; 	
	}

	public void Anim (Vector3 _posIni, Vector3 _posFi) {
		posIni = _posIni; 
		posFi = _posFi;
		timey = Time.time * speed * 1.21688f;

		for (i = 0; i < zigs; i++) {
			position = Vector3.Lerp (posIni, posFi, oneOverZigs * i);	
			// The noise input is shifted by Time.time·speed·1.21688, so the shape changes every
			// frame; the offset is only vertical.
			offset = new Vector3 (0f, noise.Noise(timey + position.x, timey + position.y, timey + position.z), 0f );
			porc = 1;	
			porcPos = (float)i/zigs;
			// With fade 0.2: i 5 gives porcPos 0.05 and porc 0.25; i 90 gives 0.1/0.2, which is
			// 0.5; between 20% and 80% porc stays 1.
			if (porcPos<fade) porc = porcPos/fade; 
			else if (porcPos>(1-fade)) porc = (1-porcPos)/fade; 

			position += offset * scale * porc;

			particles[i].position = position;		
			particles[i].color = Color.white; 
			particles[i].energy = 1; 
		}
		// The edited copy must be assigned back for the emitter to show the new positions.
		particleEmitter.particles = particles; 
	}
}
