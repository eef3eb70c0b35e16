// Stand-in for the Perlin and FractalNoise classes of a procedural-examples pack (the noise behind
// the lightning effects and SmoothRandom). A small own replacement: 3D gradient noise over a
// permutation table with a fixed seed, and a hybrid multifractal sum of it.
using System;

public class Perlin
{
	// The lattice hash: a shuffled 0..255 written twice so index sums need no wrap.
	private int[] perm = new int[512];

	public Perlin()
	{
		int[] p = new int[256];
		for (int i = 0; i < 256; i++) p[i] = i;
		// Fisher-Yates with a fixed linear congruential sequence: the same table on every run.
		uint s = 20240601u;
		for (int i = 255; i > 0; i--) {
			s = s * 1664525u + 1013904223u;
			int j = (int)((s >> 8) % (uint)(i + 1));
			int t = p[i]; p[i] = p[j]; p[j] = t;
		}
		for (int i = 0; i < 512; i++) perm[i] = p[i & 255];
	}

	// Smooth noise in about -1..1, zero on the integer lattice.
	public float Noise(float x, float y, float z)
	{
		float fx = (float)Math.Floor(x), fy = (float)Math.Floor(y), fz = (float)Math.Floor(z);
		int X = (int)fx & 255, Y = (int)fy & 255, Z = (int)fz & 255;
		x -= fx; y -= fy; z -= fz;
		float u = Fade(x), v = Fade(y), w = Fade(z);

		int a = perm[X] + Y, aa = perm[a] + Z, ab = perm[a + 1] + Z;
		int b = perm[X + 1] + Y, ba = perm[b] + Z, bb = perm[b + 1] + Z;

		float x0 = Lerp(u, Grad(perm[aa], x, y, z), Grad(perm[ba], x - 1, y, z));
		float x1 = Lerp(u, Grad(perm[ab], x, y - 1, z), Grad(perm[bb], x - 1, y - 1, z));
		float x2 = Lerp(u, Grad(perm[aa + 1], x, y, z - 1), Grad(perm[ba + 1], x - 1, y, z - 1));
		float x3 = Lerp(u, Grad(perm[ab + 1], x, y - 1, z - 1), Grad(perm[bb + 1], x - 1, y - 1, z - 1));
		return Lerp(w, Lerp(v, x0, x1), Lerp(v, x2, x3));
	}

	// 6t^5 - 15t^4 + 10t^3: flat first and second derivatives at the lattice.
	private static float Fade(float t)
	{
		return t * t * t * (t * (t * 6f - 15f) + 10f);
	}

	private static float Lerp(float t, float a, float b)
	{
		return a + t * (b - a);
	}

	// Dot product with one of the 12 cube-edge directions picked by the hash.
	private static float Grad(int h, float x, float y, float z)
	{
		switch (h % 12) {
		case 0: return x + y;
		case 1: return -x + y;
		case 2: return x - y;
		case 3: return -x - y;
		case 4: return x + z;
		case 5: return -x + z;
		case 6: return x - z;
		case 7: return -x - z;
		case 8: return y + z;
		case 9: return -y + z;
		case 10: return y - z;
		default: return -y - z;
		}
	}
}

public class FractalNoise
{
	private Perlin noise = new Perlin();
	private float lacunarity;
	private float octaves;
	// Weight of each octave: frequency^-h.
	private float[] weights;

	public FractalNoise(float h, float lacunarity, float octaves)
	{
		this.lacunarity = lacunarity;
		this.octaves = octaves;
		weights = new float[(int)octaves + 1];
		float frequency = 1f;
		for (int i = 0; i < weights.Length; i++) {
			weights[i] = (float)Math.Pow(frequency, -h);
			frequency *= lacunarity;
		}
	}

	// Hybrid multifractal: each octave is added scaled by the running product of the previous
	// ones (capped at 1), so rough detail grows only where the signal is already high.
	public float HybridMultifractal(float x, float y, float offset)
	{
		float result = (noise.Noise(x, y, 0f) + offset) * weights[0];
		float weight = result;
		x *= lacunarity;
		y *= lacunarity;
		int i;
		for (i = 1; i < (int)octaves; i++) {
			if (weight > 1f) weight = 1f;
			float signal = (noise.Noise(x, y, 0f) + offset) * weights[i];
			result += weight * signal;
			weight *= signal;
			x *= lacunarity;
			y *= lacunarity;
		}
		// The fractional part of octaves adds a part of one more octave.
		float rest = octaves - (int)octaves;
		if (rest > 0f) result += rest * noise.Noise(x, y, 0f) * weights[i];
		return result;
	}
}
