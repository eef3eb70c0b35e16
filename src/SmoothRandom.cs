/*
 * Produces slowly varying values from Time.time through one shared FractalNoise instance, which is
 * created on first use.
 */
using UnityEngine;

public class SmoothRandom
{
	private static FractalNoise		s_Noise;

	// Given a speed,
	// generate a smooth three dimensional random number
	static public Vector3 GetVector3 (float speed)
	{
		// At speed 1 the noise input grows by 0.01 per second; the three components differ only in
		// the second argument.
		float speedTime = Time.time * 0.01f * speed;
		return new Vector3 (
				Get().HybridMultifractal (speedTime, 15.73f, 0.58f),
				Get().HybridMultifractal (speedTime, 63.94f, 0.58f),
				Get().HybridMultifractal (speedTime, 0.2f, 0.58f)
			);
	}
	
	static public float Get (float speed)
	{
		float speedTime = Time.time * 0.01f * speed;
		return Get().HybridMultifractal (speedTime * 0.01f, 15.7f, 0.65f);
	}
	
	static FractalNoise Get ()
	{
		// Create local instance if one doesn't exist
		if (s_Noise == null) {
			s_Noise = new FractalNoise (1.27f, 2.04f, 8.36f);
		}

		return s_Noise;
	}
}
