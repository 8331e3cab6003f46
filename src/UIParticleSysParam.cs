/*
 * Restarts the sibling ParticleSystem with a new start size: either the given value or the
 * configured particleSysSize.
 */
using UnityEngine;

public class UIParticleSysParam : MonoBehaviour
{
	public float particleSysSize = 0.1f;
	
	public void ApplyUIParam()
	{
		SetParticleSysSize(particleSysSize);
	}

	public void SetParticleSysSize(float f)
	{
		ParticleSystem ParticleSys =  gameObject.GetComponent<ParticleSystem>();
		ParticleSys.Stop();
		ParticleSys.startSize = f;
		ParticleSys.Play();
	}
}
