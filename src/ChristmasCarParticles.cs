/*
 * Plays the listed particle systems when a session starts or a continue is used, and stops them on
 * a crash, by listening to GameplayManager's static events.
 */
using UnityEngine;

public class ChristmasCarParticles : MonoBehaviour
{
	[SerializeField]
	private ParticleSystem[] particles;

	private void OnEnable()
	{
		GameplayManager.OnSessionStarted += TurnOnParticles;
		GameplayManager.OnPlayerCrash += TurnOffParticles;
		GameplayManager.OnContinueUsed += TurnOnParticles;
	}

	/// <summary>
	/// Unsubscribing here keeps the static events from calling this component while it is disabled.
	/// </summary>
	private void OnDisable()
	{
		GameplayManager.OnSessionStarted -= TurnOnParticles;
		GameplayManager.OnPlayerCrash -= TurnOffParticles;
		GameplayManager.OnContinueUsed -= TurnOnParticles;
	}

	private void TurnOnParticles()
	{
		foreach (var particle in particles)
			particle.Play();
	}

	private void TurnOffParticles()
	{
		foreach (var particle in particles)
			particle.Stop();
	}
}
