/*
 * Holds one currency's type, icon, amount and flags, and turns the amount to and from a one-key
 * JSON object or dictionary. The type and icon are not part of that data: CurrencyManager keys
 * each saved entry by the type's name and sets the type itself. The amount is kept in an
 * ObscuredInt and kept non-negative by the Value setter.
 */
using System;
using MiniJson;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class Currency : ISerializableObjectJson
{
	private const string ValueKey = "value";

	public CurrencyType type;
	public UnityEngine.Sprite icon;
	public ObscuredInt value;
	public float hardConvertCource;
	public bool isFake;

	public Currency(CurrencyType type, int value)
	{
		this.type = type;
		Value = value;
	}

	public Currency(string jsonData)
	{
		LoadDataFromJson(jsonData);
	}

	public Currency(object data)
	{
		LoadData(data);
	}

	public ObscuredInt Value
	{
		set
		{
			// Clamps to 0..Int32.MaxValue, so setting -5 stores 0; this is how overspending ends
			// at zero.
			this.value = UnityEngine.Mathf.Clamp((int)value, 0, Int32.MaxValue);
		}

		get
		{
			return value;
		}
	}

	public virtual string GetDataInJson()
	{
		// Same dictionary as GetData, but serialized to a string.
		var jsonData = new System.Collections.Generic.Dictionary<string, object>()
		{
			{ValueKey, Value}
		};

		return Json.Serialize(jsonData);
	}
	public virtual void LoadDataFromJson(string jsonData)
	{
		var dict = Json.Deserialize(jsonData) as System.Collections.Generic.Dictionary<string, object>;

		// If the key is missing, the amount keeps its current value.
		if (dict.ContainsKey(ValueKey))
		{
			value = Convert.ToInt32(dict[ValueKey]);
		}
	}

	public object GetData()
	{
		var jsonData = new System.Collections.Generic.Dictionary<string, object>()
		{
			{ValueKey, Value}
		};

		return jsonData;
	}

	public void LoadData(object data)
	{
		var jsonData = data as System.Collections.Generic.Dictionary<string, object>;
		if (jsonData.ContainsKey(ValueKey))
		{
			value = Convert.ToInt32(jsonData[ValueKey]);
		}
	}
}
