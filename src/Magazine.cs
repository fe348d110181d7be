/*
 * Holds an ammo type and a bullet count that every write clamps to maxBullets.
 */
using System;
using UnityEngine;

[Serializable]
public class Magazine
{
	public AmmoData ammo;
	public int maxBullets;
	private int _numBullets;

	public int numBullets
	{
		get
		{
			return _numBullets;
		}
		set
		{
			_numBullets = Mathf.Min(value, maxBullets);
		}
	}
}
