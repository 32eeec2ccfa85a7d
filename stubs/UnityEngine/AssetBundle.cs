// Engine stand-in (UnityEngine): AssetBundle, a plain holder of its main asset, written from this game's calls.
namespace UnityEngine
{
	public sealed class AssetBundle : Object
	{
		public Object mainAsset { get; internal set; }
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects && mainAsset) DestroyImmediate(mainAsset);
			destroyed = true;
		}
	}
}
