/*
 * Swaps the materials of every renderer under m_model between day and night versions. Start reads
 * each material's name, loads a night material named with m_suffixeMaterialNight from Resources,
 * and fills three name-keyed tables: day name to night material, night name to day material, and
 * both together. ChangeMaterial then replaces each material slot with its table match by name,
 * keeping slots that have no match.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TimeOfDayController : MonoBehaviour {

	public GameObject m_model;
	public bool m_enabled;

	Hashtable m_dayMaterials;
	Hashtable m_nightMaterials;
	Hashtable m_both;
	Renderer[] m_renderers;

	public string m_dayMaterialsFolder = "Assets/";
	public string m_nightMaterialsFolder = "Assets/Resources/";
	public string m_nightTexturesFolder = "Assets/Resources/";
	public string m_suffixeMaterialNight = "_nuit";
	public string m_suffixeTextureNight = string.Empty;

	void Start ()
	{
		// When off, the component disables itself and the tables stay null, so the change methods
		// need Start to have run with m_enabled set.
		if(!m_enabled)
		{
			enabled = false;
			return;
		}

		m_dayMaterials = new Hashtable();
		m_nightMaterials = new Hashtable();
		m_both = new Hashtable();
		m_renderers = m_model.GetComponentsInChildren<Renderer>();

		// The folder must contain "Resources/", and the part after it becomes the Resources.Load
		// prefix. "Assets/Resources/" gives "", which is kept as is because LastIndexOf gives -1,
		// equal to Length - 1. "Assets/Resources/Night" becomes "Night/".
		string resourcesPath = m_nightMaterialsFolder.Split(new string[]{"Resources/"}, StringSplitOptions.None)[1];
		resourcesPath = resourcesPath.LastIndexOf('/') == resourcesPath.Length - 1 ? resourcesPath : resourcesPath + "/";

		Material nightMaterial;
		string nightName, dayName;
		foreach(Renderer rend in m_renderers)
		{
			foreach(Material mat in rend.materials)
			{
				// Materials read through rend.materials are instances whose names end in "
				// (Instance)", so that suffix is cut before building keys.
				nightName = mat.name.Split(new string[]{" (Instance)"}, StringSplitOptions.None)[0] + m_suffixeMaterialNight;
				dayName = mat.name.Split(new string[]{" (Instance)"}, StringSplitOptions.None)[0];
				nightMaterial = Resources.Load<Material>(resourcesPath + nightName);

				if(!m_dayMaterials.ContainsKey(dayName))
					m_dayMaterials.Add(dayName, nightMaterial);

				if(!m_nightMaterials.ContainsKey(nightName))
					m_nightMaterials.Add(nightName, mat);

				if(!m_both.ContainsKey(dayName))
					m_both.Add(dayName, nightMaterial);

				if(!m_both.ContainsKey(nightName))
					m_both.Add(nightName, mat);
			}
		}
	}

	[ContextMenu("ChangeMaterialToDay")]
	public void ChangeMaterialToDay()
	{
		Debug.Log("ChangeMaterialToDay");
		ChangeMaterial(m_nightMaterials);
	}

	[ContextMenu("ChangeDayMaterialToNight")]
	public void ChangeDayMaterialToNight()
	{
		Debug.Log("ChangeDayMaterialToNight");
		ChangeMaterial(m_dayMaterials);
	}

	[ContextMenu("ToggleMaterial")]
	public void ToggleMaterial()
	{
		Debug.Log("ToggleMaterial");
		ChangeMaterial(m_both);
	}

	void ChangeMaterial(Hashtable p_target)
	{
		string materialName;
		Material target;
		List<Material> newMaterials;
		foreach(Renderer rend in m_renderers)
		{
			newMaterials = new List<Material>();
			for(int i = 0; i < rend.materials.Length; i++)
			{
				materialName = rend.materials[i].name.Split(new string[]{" (Instance)"}, StringSplitOptions.None)[0];
				// Hashtable gives null for a missing key, and a night material that failed to load
				// is stored as null; either way that slot keeps its material.
				target = (Material)p_target[materialName];
				if(target == null)
					target = rend.materials[i];

				Debug.Log("change material : " + materialName);
				Debug.Log(" to : " + target.name);
				newMaterials.Add(target);
			}

			if(newMaterials.Count > 0)
				rend.materials = newMaterials.ToArray();
		}
	}
}
