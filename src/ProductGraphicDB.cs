using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The art of each product, read from the table Resources/productgraphics: one product a line,
/// "id,prefab folder,prefab name,sprite name,texture HD,texture SD"; lines starting with # are
/// comments. A product is also found by its prefab name, since spawned gear is named after it.
/// </summary>
public class ProductGraphicDB
{
	private const string TABLE_PATH = "productgraphics";

	private static ProductGraphicDB _instance;

	private Dictionary<string, ProductGraphicData> _byID = new Dictionary<string, ProductGraphicData>();
	private Dictionary<string, ProductGraphicData> _byPrefabName = new Dictionary<string, ProductGraphicData>();

	private ProductGraphicDB()
	{
		TextAsset table = Resources.Load<TextAsset>(TABLE_PATH);
		if (table == null)
		{
			Debug.LogError("ProductGraphicDB: no table at Resources/" + TABLE_PATH);
			return;
		}
		foreach (string rawLine in table.text.Split('\n'))
		{
			string line = rawLine.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
			{
				continue;
			}
			string[] fields = line.Split(',');
			if (fields.Length < 6)
			{
				Debug.LogWarning("ProductGraphicDB: skipped line \"" + line + "\"");
				continue;
			}
			ProductGraphicData data = new ProductGraphicData(fields[1].Trim(), fields[2].Trim(), fields[3].Trim(), fields[4].Trim(), fields[5].Trim());
			_byID[fields[0].Trim()] = data;
			if (data.PrefabName.Length > 0)
			{
				_byPrefabName[data.PrefabName] = data;
			}
		}
	}

	public static ProductGraphicDB Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new ProductGraphicDB();
			}
			return _instance;
		}
	}

	/// <summary>
	/// By product id or prefab name. An unknown name gets a warning and data naming a prefab of
	/// that name with no folder, sprite or textures.
	/// </summary>
	public ProductGraphicData Get(string aProductID)
	{
		ProductGraphicData data;
		if (_byID.TryGetValue(aProductID, out data) || _byPrefabName.TryGetValue(aProductID, out data))
		{
			return data;
		}
		Debug.LogWarning("ProductGraphicDB: no graphics for " + aProductID);
		return new ProductGraphicData(string.Empty, aProductID, string.Empty, string.Empty, string.Empty);
	}

	public ProductGraphicData Get(BBProduct aProduct)
	{
		return Get(aProduct.productID);
	}
}
