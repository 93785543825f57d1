namespace CyneTor.Enum
{
	public enum AssetType
	{
		TEXT_ASSET = 1,
		PREFAB_ASSET,
		TEXTURE_ASSET,
		MATERIAL_ASSET,
		SPRITE_ASSET,
		OBJECT_ASSET,
	}
}
