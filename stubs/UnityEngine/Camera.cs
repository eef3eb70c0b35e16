// Stand-in for the Unity engine (UnityEngine): Camera, a perspective camera that maps between the world
// and the screen (pixels, y up) as Unity does. Plain: nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;

		public Camera() { }

		// Width over height of the screen.
		public float aspect { get { return Screen.width / (float)Screen.height; } }

		// First enabled camera tagged "MainCamera", or null.
		public static Camera main
		{
			get
			{
				foreach (Camera c in Object.FindObjectsOfType(typeof(Camera)))
					if (c.enabled && c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}

		// Every enabled camera, in creation order.
		public static Camera[] allCameras
		{
			get
			{
				List<Camera> l = new List<Camera>();
				foreach (Camera c in Object.FindObjectsOfType(typeof(Camera)))
					if (c.enabled) l.Add(c);
				return l.ToArray();
			}
		}

		float TanHalf { get { return (float)Math.Tan(fieldOfView * Math.PI / 360.0); } }

		// 0..1 across the view (y up); z is the distance in front of the camera along its forward.
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float t = TanHalf;
			return new Vector3(
				0.5f + 0.5f * v.x / (v.z * t * aspect),
				0.5f + 0.5f * v.y / (v.z * t),
				v.z);
		}

		// Pixels from the bottom-left corner; z is the distance in front of the camera along its forward.
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		// The ray through a screen pixel (y up), starting on the near plane.
		public Ray ScreenPointToRay(Vector3 pos)
		{
			float t = TanHalf;
			Vector3 d = new Vector3(
				(2f * pos.x / Screen.width - 1f) * t * aspect,
				(2f * pos.y / Screen.height - 1f) * t,
				1f);
			Quaternion r = transform.rotation;
			return new Ray(transform.position + r * (d * nearClipPlane), r * d);
		}
	}
}
