/*
 * An IgniterScript2 that adds nothing and behaves exactly as its base.
 */
using UnityEngine;

public class NonIgniter : IgniterScript2
{

}
