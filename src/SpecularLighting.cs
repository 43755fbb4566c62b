/*
 * Each frame, passes the forward direction of an assigned light into the water's shared material
 * as _WorldLightDir.
 */
using UnityEngine;

namespace VacuumShaders.CurvedWorld.Water
{
	[ExecuteInEditMode]
	[RequireComponent (typeof(WaterBase))]
	[AddComponentMenu ("VacuumShaders/Curved World/Water/SpecularLighting")]

	public class SpecularLighting : MonoBehaviour
	{
		public Transform specularLight;
		WaterBase m_WaterBase;
//-----------------------------------------------------------------------------------------
			public void Start ()
			{
				m_WaterBase = (WaterBase)gameObject.GetComponent (typeof(WaterBase));	
			}
			
		
//-----------------------------------------------------------------------------------------
			public void Update ()
			{
				// Looks the WaterBase up again when the cached reference is missing, so Update
				// still works if Start has not filled it.
				if (!m_WaterBase)
					m_WaterBase = (WaterBase)gameObject.GetComponent (typeof(WaterBase));

				// Skips the write when no light is assigned or the material is missing.
				if (specularLight && m_WaterBase.sharedMaterial)
					m_WaterBase.sharedMaterial.SetVector ("_WorldLightDir", specularLight.transform.forward);
			}													
	}
}
