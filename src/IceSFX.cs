/*
 * Ice effect that caches its particle and feet-ice children and hides all children at Start. Cast
 * shows the children and plays the particle at a given height, and Finish hides them again.
 */
using UnityEngine;
using System.Collections;

public class IceSFX : SFXBase 
{
	private GameObject _particle;
	private GameObject _feetIce;
	
	// Use this for initialization
	private void Start () 
	{
		BuildObjReference();
		InactiveAllChildren();
	}
	
	public void BuildObjReference()
	{
		_particle = transform.FindChild("Sfx_IceEffect").gameObject;
		_feetIce = transform.FindChild("Ice_Feet").gameObject;
	}
	
	public override void Cast(System.Collections.Hashtable paramTable)
	{
		ActiveAllChildren();
		
		
		// The Y entry must be a boxed float; a missing key or any other type makes the cast throw.
		float Yposition = (float)paramTable["Y"];
		
		Debug.Log("Cast ice: " + Yposition);
		_particle.transform.position = new Vector3(_particle.transform.position.x, Yposition, _particle.transform.position.z);
		
		_particle.GetComponent<ParticleSystem>().Play();
	}
	
	public override void Finish()
	{
		InactiveAllChildren();
	}
}
