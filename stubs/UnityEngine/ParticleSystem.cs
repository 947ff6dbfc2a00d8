// Stand-in for UnityEngine's ParticleSystem (engine not available here): its modules keep their settings.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		internal bool emissionEnabled = true;
		internal MinMaxGradient startColor = new MinMaxGradient(Color.white);

		public EmissionModule emission => new EmissionModule(this);
		public MainModule main => new MainModule(this);

		public struct EmissionModule
		{
			readonly ParticleSystem system;

			internal EmissionModule(ParticleSystem system) { this.system = system; }

			public bool enabled { get => system.emissionEnabled; set => system.emissionEnabled = value; }
		}

		public struct MainModule
		{
			readonly ParticleSystem system;

			internal MainModule(ParticleSystem system) { this.system = system; }

			public MinMaxGradient startColor { get => system.startColor; set => system.startColor = value; }
		}

		public struct MinMaxGradient
		{
			internal Color color;

			/// <summary>
			/// Unity's version also converts from Color implicitly, which this stub lacks.
			/// </summary>
			public MinMaxGradient(Color color) { this.color = color; }
		}
	}
}
