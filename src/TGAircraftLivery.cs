/*
 * A serializable record pairing a livery name with a texture name and a cargo flag.
 */
using System;

[Serializable]
public class TGAircraftLivery
{
	public string livery;
	public string texture;
	public bool cargo;
}
