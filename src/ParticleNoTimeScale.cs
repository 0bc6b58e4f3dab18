using UnityEngine;

public class ParticleNoTimeScale : MonoBehaviour
{
	private ParticleSystem particle;
	private ParticleSystemRenderer psRenderer;

	void Awake()
	{
		particle = GetComponent<ParticleSystem>();
		psRenderer = GetComponent<ParticleSystemRenderer>();
		psRenderer.sortingOrder = 1;
	}

	void Update()
	{
		// Below 0.01 the game counts as paused, so the system is stepped by real time to keep
		// particles moving.
		if (Time.timeScale < 0.01F)
		{
			particle.Simulate(Time.unscaledDeltaTime, true, false);
		}
	}

}
