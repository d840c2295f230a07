/*
 * Declares an empty behaviour with no fields, messages or state.
 */
using UnityEngine;

public class WorldActivationScript : MonoBehaviour {
}
