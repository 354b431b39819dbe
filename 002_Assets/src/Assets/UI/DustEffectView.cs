/*
 * Destroys its own game object once the attached particle system is no longer alive.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class DustEffectView : MonoBehaviour
{
	[HideInInspector]
	public ParticleSystem ps;

	public DustEffectView()
	{
	}

	public virtual void Start()
	{
		ps = (ParticleSystem)GetComponent(typeof(ParticleSystem));
	}

	public virtual void Update()
	{
		if (ps != null && !ps.IsAlive())
		{
			Object.Destroy(gameObject);
		}
	}

	public virtual void Main()
	{
	}
}
