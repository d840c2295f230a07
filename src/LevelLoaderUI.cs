/*
 * Declares a behaviour holding one static flag, shared by all instances and false until set.
 */
using UnityEngine;

public class LevelLoaderUI : MonoBehaviour {

	public static bool startedLoading;
}
