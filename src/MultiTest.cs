/*
 * Holds one PffmpManager in a static field reachable from any code.
 */
using UnityEngine;
using PffMultiPlay;

public class MultiTest
{
	/** static : マネージャ */
	public static PffmpManager multiManage;
}
