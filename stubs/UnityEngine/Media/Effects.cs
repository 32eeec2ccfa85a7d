// Engine stand-in (UnityEngine): ParticleSystem, Light and RenderSettings, state only, written from this game's calls.
namespace UnityEngine
{
	// Nothing is simulated: Play/Stop set isPlaying, Emit counts particles until Clear.
	public class ParticleSystem : Component
	{
		public bool playOnAwake { get; set; } = true;
		public bool isPlaying { get; private set; }
		public int particleCount { get; private set; }
		public float emissionRate { get; set; } = 10f;
		public bool enableEmission { get; set; } = true;
		public float startSpeed { get; set; } = 5f;
		public Color startColor { get; set; } = Color.white;

		void Awake() { if (playOnAwake) isPlaying = true; }
		/// <summary>
		/// Play only sets the flag here, so particleCount never grows on its own. In Unity, a
		/// playing system emits particles over time.
		/// </summary>
		public void Play(bool withChildren = true) { foreach (ParticleSystem p in Systems(withChildren)) p.isPlaying = true; }
		public void Stop(bool withChildren = true) { foreach (ParticleSystem p in Systems(withChildren)) p.isPlaying = false; }
		public void Clear(bool withChildren = true) { foreach (ParticleSystem p in Systems(withChildren)) p.particleCount = 0; }
		public void Emit(int count) { particleCount += count; }
		ParticleSystem[] Systems(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }
	}

	public class Light : Behaviour
	{
		public Color color { get; set; } = Color.white;
		public float range { get; set; } = 10f;
	}

	public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

	// A scene has a skybox material unless the host sets another.
	public static class RenderSettings
	{
		public static bool fog;
		public static float fogDensity;
		public static Color fogColor;
		public static FogMode fogMode;
		public static Color ambientLight;
		public static Material skybox;
		static RenderSettings() { Reset(); Engine.ResetHooks += Reset; }
		static void Reset()
		{
			fog = false; fogDensity = 0.01f; fogColor = Color.gray; fogMode = FogMode.ExponentialSquared;
			ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f); skybox = new Material(Shader.Find("RenderFX/Skybox")) { name = "Default-Skybox" };
		}
	}
}
