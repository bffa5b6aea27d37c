/*
 * Holds two serializable alpha levels: one for the idle state and one for the pressed state.
 */
using System;
using UnityEngine;

[Serializable]
public		class		AlphaControll		{
	public				float				idleAlpha = 0.5f;
	public				float				pressedAlpha = 1f;

	public						AlphaControll	()							{}
}
