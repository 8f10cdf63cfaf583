using UnityEngine;
using System.Collections;

public class CFX_ShurikenThreadFix : MonoBehaviour
{
	
	ParticleSystem[] systems;

	/// <summary>
	/// Emission stays off until one frame after enabling, then all child systems restart together.
	/// </summary>
	void OnEnable()
	{
		systems = GetComponentsInChildren<ParticleSystem>();
		
		//Turn off emmissions so they doesnt overlap on Start-up
		foreach(ParticleSystem ps in systems) {
			ps.enableEmission = false;
		}
		StartCoroutine("WaitFrame");
	}
	
	IEnumerator WaitFrame ()
	{
		yield return null;
		//Turn emissions on and start new effect
		foreach(ParticleSystem ps in systems) {
			ps.enableEmission = true;
			ps.Play(true);
		}
	}
	
}
