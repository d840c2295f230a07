/*
 * Holds the bundle version string as a static read-only field, readable without an instance.
 */
using UnityEngine;

public static class CurrentBundleVersion 
{
	public static readonly string version = "0.9.0";
}
