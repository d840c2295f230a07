/*
 * Empty component with no fields or methods, so it has no behaviour.
 */
using UnityEngine;

public class MouseScript : MonoBehaviour 
{
	
}
