/*
 * Draws lightning as a strip of quads from start to end, built on the first On and reshaped on
 * every Anim. Vertices come in pairs, one on each side of the line, offset along the direction
 * perpendicular to both the line and the view from the main camera, so the strip faces the camera.
 * Perlin noise moves each pair vertically and sets its width, and both effects fade near the ends.
 * Off only hides the renderer, so the mesh and its vertex count from the first On are kept.
 */
using UnityEngine;

public class boltFx2 : MonoBehaviour {	// per fer els llamps. Interessant no sols per aquest projecte, sinó com a plugin general

	private const float ampMin = 0.1f; 
	private const float ampMax = 0.6f;

	private const float scalPlus = 0.5f;
	private const float scalMult = 0.4f; 
	private const float scalMin = 0.05f; 

	private int zigs;
	private float fHelp;
	private Bounds boundsHelp; 
	private float timex = 0f;
	private float timey = 0f;
	private float timez = 0f;
	private float timeS; 
	private float dist; 
	private int i;
	private float porc, porcPos;

	/// <summary>
	/// One segment per 0.5 units of the first On's distance.
	/// </summary>
	private float oneZigEvery = 0.5f; 

	private bool flagMove = false; 
	private Vector3 posIni, posFi;
	private Vector3 posCenter, position, offset;
	private Vector3 posCam, lineDirection, vectorToCamera, perpendicular; 
	private float distCamPosIni, distCamPosFi;

	private Perlin noise;	
	private float oneOverZigs;
	private MeshFilter mesh_filter;
	private Mesh mesh;
	private MeshRenderer mesh_renderer;
	private Vector3[] vertices;
	private Vector3[] normals;
	private Vector2[] uv;
	private int[] triangles;

	private float speed = 3f;
	private float scale = 1;
	private float fade = 0.2f;

	public void Awake(){
		if (noise == null)   noise = new Perlin();	

// NOTE! Faig aquestes Initialitzacions en el Awake perquè la càrrega estava en una ordre diferent del que volíem...			
		mesh_filter = (MeshFilter)GetComponent(typeof(MeshFilter));
		// Starts hidden until On.
		Off (); 
	}

	public void On (Vector3 _posIni, Vector3 _posFi, bool _flagMove) {
		posIni = _posIni;
		// A new end point, as when a zap turns the beam, needs new bounds too.
		flagMove = _flagMove || posFi != _posFi;
		posFi = _posFi; 

		// Built only once; later calls with another distance reuse the same vertex count and
		// spacing.
		if (vertices==null) {
			// Distance 5 gives zigs 10, oneOverZigs 0.05 and num 22. Vertex index i maps to lerp
			// factor 0.05·i, so the last pair (i 20) sits at the end point.
			zigs = (int)Mathf.Round(Vector3.Distance(posIni, posFi) / oneZigEvery);
			oneOverZigs = 1f / zigs * 0.5f;	// * 0.5f perquè les línies són de 2 vértex


			// Two vertices per cross-section for zigs+1 cross-sections; each of the zigs quads has
			// 2 triangles of 3 indices.
			int num = zigs*2 + 2; 
			vertices = new Vector3[num];
			triangles = new int[zigs * 2 * 3];
			normals = new Vector3[num];
			uv = new Vector2[num];
			for (int i = 0; i < vertices.Length; i+=2) {
				vertices[i] = Vector3.Lerp (posIni, posFi, oneOverZigs * i);
				vertices[i+1] = Vector3.Lerp (posIni, posFi, oneOverZigs * i); 
				vertices[i+1].y += scalMult;	 // trick per a que l'altura d'una triangle cobreixi la de l'altre		
			}
			int hi;
			for (int i = 0; i < num-2; i+=4) {
				uv [i] = new Vector2 (0f, 0f); 
				uv [i+1] = new Vector2 (1f, 0f); 
				uv [i+2] = new Vector2 (0f, 1f);
				uv [i+3] = new Vector2 (1f, 1f); 
			}
			uv [uv.Length-2] = new Vector2 (0f, 0f); 
			uv [uv.Length-1] = new Vector2 (1f, 0f); 

			// hi is 2 per quad, so each quad joins two consecutive pairs. For i 6, hi is 2, giving
			// triangles (2,4,3) and (3,4,5).
			for(int i=0;i<triangles.Length;i+=6) {
				hi = i/3;
				triangles[i+0] = 0+hi;
				triangles[i+1] = 2+hi;
				triangles[i+2] = 1+hi;
				triangles[i+3] = 1+hi;
				triangles[i+4] = 2+hi;
				triangles[i+5] = 3+hi;
			}
	
			mesh_filter.mesh.vertices = vertices;
			mesh_filter.mesh.uv = uv;
			mesh_filter.mesh.triangles = triangles;

			mesh_filter.mesh.RecalculateNormals();
		}

		renderer.enabled = true; 
		Anim (_posIni, _posFi);
	}
	public void Off () {
		renderer.enabled = false;
	}

	public void Anim (Vector3 _posIni, Vector3 _posFi) {
		posIni = _posIni; 
		posFi = _posFi;
		timeS = Time.time * speed * 3.1f; 
		timey = Time.time * speed * 1.21688f;
		// perpendicular is the normalized cross product of the line and the vector to the camera,
		// so the strip spreads sideways as seen from the camera.
		posCam = Camera.main.transform.position; 	
		lineDirection = _posFi - _posIni;
		posCenter = Vector3.Lerp (posIni, posFi, 0.5f); 
		vectorToCamera = Camera.main.transform.position - posCenter; 
		perpendicular = Vector3.Cross (lineDirection, vectorToCamera).normalized;


		for (i = 0; i < vertices.Length; i+=2) {
			// The same lerp spacing as the build, so pair i/2 keeps its place along the line.
			position = Vector3.Lerp (posIni, posFi, oneOverZigs * i);	
			offset = new Vector3 (0f, noise.Noise(timey + position.x, timey + position.y, timey + position.z), 0f );

			scale = noise.Noise(timeS + position.x, timeS + position.y, timeS + position.z);
			// Width from noise: n 0 gives (0+0.5)·0.4+0.05, which is 0.25; n 0.5 gives 0.45.
			scale = (scale + scalPlus) * scalMult + scalMin;
			porc = 1;	
			// Goes from 0 at the first pair to 1 at the last; vertices.Length-2 is the index of
			// the last pair.
			porcPos = (float)i/(vertices.Length-2); // porque hi ha tantes linies!
			if (porcPos<fade) porc = porcPos/fade; 
			else if (porcPos>(1-fade)) porc = (1-porcPos)/fade; 
			// Toward the ends the width blends to scalMin; porc 0 gives exactly 0.05.
			scale = scale * porc + scalMin * (1f-porc);
			position += offset * porc;

			// The pair sits symmetrically around the noisy center point, so the strip's full width
			// is 2·scale.
			vertices[i] = position - perpendicular * scale;
			vertices[i+1] = position;
			vertices[i+1] = position + perpendicular * scale; 

			mesh_filter.mesh.vertices = vertices;
		}
		// Bounds are recomputed only when an end can move or the end point changed; otherwise the
		// bounds from the last change are kept for culling.
		if (flagMove) mesh_filter.mesh.RecalculateBounds();
	}
}
