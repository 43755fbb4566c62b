/*
 * Reuses the base keyword toggling unchanged, under its own menu entry.
 */
using UnityEngine;

namespace VacuumShaders.CurvedWorld.Water
{
	[ExecuteInEditMode]
	[RequireComponent (typeof(WaterBase))]
	[AddComponentMenu ("VacuumShaders/Curved World/Water/GerstnerDisplace")]
	public class GerstnerDisplace : Displace
	{
	}
}
