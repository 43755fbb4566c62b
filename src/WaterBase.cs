/*
 * Holds the water Material; the tests read the light direction that SpecularLighting on the same
 * object writes into it.
 */
using UnityEngine;

namespace VacuumShaders.CurvedWorld.Water
{
	[ExecuteInEditMode]
	[AddComponentMenu ("VacuumShaders/Curved World/Water/WaterBase")]
	public class WaterBase : MonoBehaviour
	{
		public Material sharedMaterial;
	}
}
