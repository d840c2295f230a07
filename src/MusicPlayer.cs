/*
 * Declares no members; everything it does is inherited from UnitySingleton.
 */
using UnityEngine;

public class MusicPlayer : UnitySingleton
{
}
