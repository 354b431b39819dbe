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
		ps = (ParticleSystem)(object)((Component)this).GetComponent(typeof(ParticleSystem));
	}

	public virtual void Update()
	{
		if (ps != null && !ps.IsAlive())
		{
			Object.Destroy((Object)((Component)this).gameObject);
		}
	}

	public virtual void Main()
	{
	}
}
