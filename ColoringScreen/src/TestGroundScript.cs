/*
 * Spawns 400 random models on Start and one more per Space key press, using either a random model
 * or the one picked in the inspector dropdown. Each spawn clones the first model whose name starts
 * with the chosen name and gives its Animator the first controller whose name contains that name.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TestGroundScript : MonoBehaviour
{
	public List<GameObject> models;
	public List<RuntimeAnimatorController> animators;
	private Vector3 spawn = new Vector3(-10f, -10f, -10f);

	public List<Transform> SpawnPoints;
	public List<Transform> SpawnPoints2;

	public PhysicMaterial material;

	[DropdownAttribute("GetDropdowns")]
	public string priority = "Random";

	private int currentSpawnPoint;
	private int currentSpawnPoint2;

	private void Start()
	{
		for (int i = 0; i < 400; i++)
		{
			SpawnModel(GetModels().name);
		}
	}
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Space))
		{
			if (!priority.Equals("Random"))
			{
				SpawnModel(priority);
			}
			else
			{
				SpawnModel(GetModels().name);
			}
		}
	}

	private void SpawnModel(string model)
	{
		StartCoroutine(C_SpawnModel(model));
	}

	private IEnumerator C_SpawnModel(string model)
	{
		// StartsWith ignores case, so a dropdown entry with "_model" removed still matches the
		// full model name.
		var obj = Instantiate(models.Where(w => w.name.StartsWith(model, System.StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault());
		obj.transform.position = spawn;

		// Contains is case-sensitive here, unlike the model lookup above; if nothing matches, null
		// is assigned.
		obj.GetComponent<Animator>().runtimeAnimatorController = animators.Where(w => w.name.Contains(model)).FirstOrDefault();
		yield return new WaitForSeconds(0.1f);
	}

	private DropdownList<string> GetDropdowns()
	{
		var list = new DropdownList<string>();
		list.Add("Random", "Random");
		foreach (var model in models)
		{
			// Strips "_model" so dropdown names are the prefixes that C_SpawnModel matches.
			var name = model.name.Replace("_model", "");
			list.Add(name, name);
		}

		return list;
	}

	private Transform GetSpawnPoint()
	{
		// Increments before reading, so the first call returns index 1 when there are two or more
		// points, then wraps to 0 on reaching Count.
		currentSpawnPoint++;
		if (currentSpawnPoint >= SpawnPoints.Count)
		{
			currentSpawnPoint = 0;
		}
		return SpawnPoints[currentSpawnPoint];
	}

	private Transform GetSpawnPoint2()
	{
		currentSpawnPoint2++;
		if (currentSpawnPoint2 >= SpawnPoints2.Count)
		{
			currentSpawnPoint2 = 0;
		}
		return SpawnPoints2[currentSpawnPoint2];
	}

	private GameObject GetModels()
	{
		return models[Random.Range(0, models.Count)];
	}

	public string FirstCharToUpper(string input)
	{
		var firstChar = input.First();
		return firstChar.ToString().ToUpper() + input.Substring(1);
	}

	/// <summary>
	/// Tries Type.GetType first, then each loaded assembly in turn, and returns null if none of
	/// them knows the name.
	/// </summary>
	public static System.Type GetAssemblyType(string typeName)
	{
		var type = System.Type.GetType(typeName);
		if (type != null)
		{
			return type;
		}

		foreach (var assembly in System.AppDomain.CurrentDomain.GetAssemblies())
		{
			type = assembly.GetType(typeName);
			if (type != null)
			{
				return type;
			}
		}

		return null;
	}
}
