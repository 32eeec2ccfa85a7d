// Engine stand-in (UnityEngine): Camera (Camera.main, field of view, ScreenPointToRay as a pinhole), written from this game's calls.
using System;
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		float[] cullDistances = new float[32];
		float aspectSet;

		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float depth { get; set; }
		public RenderTexture targetTexture { get; set; }
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public Rect pixelRect { get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); } }
		// Width over height of the camera's part of the screen unless set.
		public float aspect { get { Rect p = pixelRect; return aspectSet > 0f ? aspectSet : p.width / p.height; } set { aspectSet = value; } }
		// A copy, as in Unity: changing the returned array does nothing until it is assigned back.
		public float[] layerCullDistances
		{
			get { return (float[])cullDistances.Clone(); }
			set { cullDistances = new float[32]; Array.Copy(value, cullDistances, Math.Min(32, value.Length)); }
		}

		// The first enabled camera on an active object tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.SceneObjects())
					if (go.activeInHierarchy && go.CompareTag("MainCamera"))
						foreach (Camera c in go.GetComponents<Camera>()) if (c.enabled) return c;
				return null;
			}
		}

		// Nothing is drawn; each frame the camera's image passes through its image effects (OnRenderImage) in order.
		internal void RenderEffects()
		{
			RenderTexture frame = RenderTexture.GetTemporary(Screen.width, Screen.height, 24);
			var effects = gameObject.GetComponents<MonoBehaviour>().Where(b => b.enabled && Engine.FindMethod(b.GetType(), "OnRenderImage", 2) != null).ToList();
			for (int i = 0; i < effects.Count; i++)
			{
				RenderTexture next = i == effects.Count - 1 ? targetTexture : RenderTexture.GetTemporary(Screen.width, Screen.height, 0);
				Engine.Invoke(effects[i], Engine.FindMethod(effects[i].GetType(), "OnRenderImage", 2), frame, next);
				frame = next;
			}
		}

		// A pinhole at the transform looking along its forward axis; the screen point is in pixels, origin bottom left.
		// The ray starts on the near plane.
		public Ray ScreenPointToRay(Vector3 position)
		{
			Rect p = pixelRect;
			float nx = (position.x - p.x) / p.width * 2f - 1f, ny = (position.y - p.y) / p.height * 2f - 1f;
			float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			Vector3 local = new Vector3(nx * t * aspect, ny * t, 1f);
			Quaternion rot = transform.rotation;
			return new Ray(transform.position + rot * (local * nearClipPlane), rot * local);
		}
	}
}
