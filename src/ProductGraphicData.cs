/// <summary>
/// Where the art of one product lives: its prefab (under Resources), its sprite in the UI atlases
/// and its shop textures in high and standard definition. Empty when the product has none.
/// </summary>
public class ProductGraphicData
{
	private string _prefabFolder;
	private string _prefabName;
	private string _spriteName;
	private string _texturePathHD;
	private string _texturePathSD;

	public ProductGraphicData(string aPrefabFolder, string aPrefabName, string aSpriteName, string aTexturePathHD, string aTexturePathSD)
	{
		_prefabFolder = aPrefabFolder;
		_prefabName = aPrefabName;
		_spriteName = aSpriteName;
		_texturePathHD = aTexturePathHD;
		_texturePathSD = aTexturePathSD;
	}

	public string PrefabFolder
	{
		get { return _prefabFolder; }
	}

	public string PrefabName
	{
		get { return _prefabName; }
	}

	public string PrefabNameWithPath
	{
		get { return string.IsNullOrEmpty(_prefabFolder) ? _prefabName : _prefabFolder + "/" + _prefabName; }
	}

	public string SpriteName
	{
		get { return _spriteName; }
	}

	public string TexturePathHD
	{
		get { return _texturePathHD; }
	}

	public string TexturePathSD
	{
		get { return _texturePathSD; }
	}

	public override string ToString()
	{
		return "[ProductGraphicData: prefab=" + PrefabNameWithPath + ", sprite=" + _spriteName + ", hd=" + _texturePathHD + ", sd=" + _texturePathSD + "]";
	}
}
