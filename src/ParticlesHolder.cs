using UnityEngine;

/// <summary>
/// The weather's particle groups, one array per effect.
/// </summary>
public class ParticlesHolder : MonoBehaviour
{
	public ParticleSystem[] LightRainParticle;
	public ParticleSystem[] HeavyRainParticle;
	public ParticleSystem[] FogParticle;
	public ParticleSystem[] SnowParticle;
}
