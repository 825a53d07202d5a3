/*
 * Collects ISerializableObjectJson components from its children and from
 * additionalSerizableObjects in Awake. Saving writes them as one JSON object keyed by each
 * component's type name, and loading hands each component its matching entry. Components that
 * share a type name share one key.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniJson;
public class JsonSaveLoadManager : SingletonObject<JsonSaveLoadManager> {
	public GameObject[] additionalSerizableObjects;
	protected ISerializableObjectJson[] serizableObjects;

	protected override void Awake () {
		base.Awake();

		var serizable = new List<ISerializableObjectJson>();

		serizable.AddRange(GetComponentsInChildren<ISerializableObjectJson>());
		foreach (var additionalObject in additionalSerizableObjects)
		{
			var serizableObject = additionalObject.GetComponent<ISerializableObjectJson>();
			if(serizableObject != null)
				serizable.Add(serizableObject);
		}
		serizableObjects = serizable.ToArray();
	}	
	
	public virtual bool LoadDataFromJson(string json)
	{
		if(!string.IsNullOrEmpty(json))
		{
			var fromJson = Json.Deserialize(json) as Dictionary<string, object>;
			// Returns false when the text is not a JSON object; components without a matching key
			// are left unchanged.
			if(fromJson == null)
				return false;
			foreach (var serizableObject in serizableObjects)
			{
				if(fromJson.ContainsKey(serizableObject.GetType().Name))
					serizableObject.LoadDataFromJson(fromJson[serizableObject.GetType().Name] as string);
			}
			return true;
		}
		else Debug.LogError("Json data is empty or null. Skip load");
		return false;
	}
	
	public virtual string GetDataInJson()
	{
		var toJson = new Dictionary<string, object>();
		foreach (var serizableObject in serizableObjects)
		{
			// Each value is the component's own JSON string, so the result nests JSON inside
			// string fields.
			toJson[serizableObject.GetType().Name] = serizableObject.GetDataInJson();
		}
		return Json.Serialize(toJson);
	}
}
