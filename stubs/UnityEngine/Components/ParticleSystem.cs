// Stands in for UnityEngine.ParticleSystem: emits nothing; keeps its emission rate, set through the emission module.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public MinMaxCurve emissionRateOverTime = 10f;

		public EmissionModule emission { get { return new EmissionModule(this); } }

		/// <summary>
		/// Does nothing here, unlike Unity, where Clear removes the system's particles.
		/// </summary>
		public void Clear() { }

		public struct EmissionModule
		{
			readonly ParticleSystem system;

			public EmissionModule(ParticleSystem system) { this.system = system; }

			public MinMaxCurve rateOverTime
			{
				get { return system.emissionRateOverTime; }
				set { system.emissionRateOverTime = value; }
			}
		}

		public struct MinMaxCurve
		{
			public float constant;

			public MinMaxCurve(float constant) { this.constant = constant; }

			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}
	}
}
