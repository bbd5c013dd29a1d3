/*
 * Each frame pushes shader tweak values onto the materials of every Renderer in the scene,
 * choosing materials by a part of their shader name. It also recolours road and stripe materials
 * that use Unlit/Color. A config entry named "ALL" can overwrite chosen fields of every entry
 * first.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class TweakSinCity : MonoBehaviour
{
	public List<Vars> config;

	[System.Serializable]
	public class Vars
	{
		public string shaderNamePart;

		public float Bright;
		public bool ISSephia;
		public float SephiaFactor;
        public float C1 = 1, C2 = 1, C3 = 1;


	}

	// Update is called once per frame
	void Update()
	{
		ChangeMatVals();
	}

	void ChangeMatVals()
	{
		var renders = FindObjectsOfType<Renderer>().ToList();
		List<Material> allMats = new List<Material>();

		renders.ForEach(v => allMats.AddRange(v.materials.ToList()));

		// Each updateAll flag copies that field from the ALL entry into every entry, the ALL entry
		// included. The copied value replaces the entry's own.
		if (config.Any(v => v.shaderNamePart.Equals("ALL")))
		{
			var allConf = config.First(v => v.shaderNamePart.Equals("ALL"));

			config.ForEach(v =>
			{
				v.Bright = updateAllBr ? allConf.Bright : v.Bright;
				v.C1 = updateAllC1 ? allConf.C1 : v.C1;
				v.C2 = updateAllC2 ? allConf.C2 : v.C2;
				v.C3 = updateAllC3 ? allConf.C3 : v.C3;
				v.ISSephia = updateAllISSephia ? allConf.ISSephia : v.ISSephia;
				v.SephiaFactor = updateAllSephiaFactor ? allConf.SephiaFactor : v.SephiaFactor;
			});
		}

		config.ForEach(conf =>
		{
			// The match ignores case and is a substring match, so "ALL" also matches a shader
			// named "Custom/Wall". A material matched by several entries keeps the values of the
			// last entry in list order.
			var matsToChange = allMats.Where(mat => mat.shader.name.ToUpper().Contains(conf.shaderNamePart.ToUpper())).ToList();
			if (matsToChange.Count == 0 && !conf.shaderNamePart.Equals("ALL"))
			{
			}
			matsToChange.ForEach(v =>
			{
				v.SetFloat("_Bright", conf.Bright);
				v.SetFloat("_C1", conf.C1);
				v.SetFloat("_C2", conf.C2);
				v.SetFloat("_C3", conf.C3);
				v.SetFloat("_ISSephia", conf.ISSephia ? 1 : 0);
				v.SetFloat("_SephiaFact", conf.SephiaFactor);
			});

		});

		// "RoadStripe" contains STRIPE, so it gets roadStripsColor, not roadColor.
		allMats.Where(v => v.name.ToUpper().Contains("ROAD") && !v.name.ToUpper().Contains("STRIPE") && v.shader.name.Equals("Unlit/Color")).ToList().ForEach(v =>
		{
			v.color = roadColor;
		});
		allMats.Where(v => v.name.ToUpper().Contains("STRIPE") && v.shader.name.Equals("Unlit/Color")).ToList().ForEach(v =>
		{
			v.color = roadStripsColor;
		});


	}

	/// <summary>
	/// These choose which fields the ALL entry copies into the others.
	/// </summary>
	[Header("Only use for quick tweak")]
	public bool updateAllBr;
	public bool updateAllC1;
	public bool updateAllC2;
	public bool updateAllC3;
	public bool updateAllISSephia;
	public bool updateAllSephiaFactor;

	public Color roadColor = Color.black;
	public Color roadStripsColor = Color.white;

	bool paused;
}
