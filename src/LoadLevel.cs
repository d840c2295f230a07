/*
 * Declares a behaviour holding one static flag, shared by all instances and false until set.
 */
using UnityEngine;

public class LoadLevel : MonoBehaviour {

	public static bool isLoading;
}
