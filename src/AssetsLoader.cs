using UnityEngine;
using System;
using System.Linq;

public class AssetsLoader{
	
	public static void Unload(){
		// Releases assets that nothing references any more, then forces a garbage collection so
		// the freed memory is reclaimed at once.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	
	public static void Load<T>(string id, Action<T> callback) where T : Component {
		// The id also serves as the file name, so "CarDodge" resolves through the "Car" directory
		// to "Garage/Car/CarDodge".
		Load(id, id, callback);
	}
	
	public static void Load<T>(string id, string fileName, Action<T> callback) where T : Component{
		var path = GetFileName(fileName, GetItemDirectory(id));
		LoadComponent(id, path, callback, fileName);
	}
	
	public static void LoadObj<T>(string id, string fileName, Action<T> callback) where T : UnityEngine.Object{
		var path = GetFileName(fileName, GetItemDirectory(id));
		LoadObject(id, path, callback, fileName);
	}
		
	private static void LoadComponent<T>(string id, string fileName, Action<T> callback, string bundleName = null) where T : Component {
		var elem = LoadFromResource<T>( fileName );
		if( elem == null ){
			// An empty or missing bundle name falls back to the id, so the bundle entry is looked
			// up under the same key as the stored path.
			LoadFromFile<T>(id, String.IsNullOrEmpty(bundleName) ? id : bundleName, callback);
		} else {
			callback.CallCallback( elem );
		}
	}
	

	private static void LoadObject<T>(string id, string fileName, Action<T> callback, string bundleName = null) where T : UnityEngine.Object {
		var elem = LoadFromResource<T>( fileName );
		if( elem == null ){
			LoadObjFromFile<T>(id, String.IsNullOrEmpty(bundleName) ? id : bundleName, callback);
		} else {
			callback.CallCallback( elem );
		}
	}
	
	public static T LoadFromResource<T>(string fileName) where T : UnityEngine.Object {
		T elem = Resources.Load <T> ( fileName );
		return elem;
	}
	
	private static void LoadObjFromFile<T>(string id, string bundleName, Action<T> callback) where T : UnityEngine.Object{
		var path = PlayerPrefs.GetString( id );
		if( String.IsNullOrEmpty(path) ) {
			// With no stored bundle path the callback still runs, with null, so callers must
			// handle a missing asset.
			callback.CallCallback( null );
			return;
		}
		AssetBundleManager.Load( path, delegate(AssetBundle bundle) {
			// The "as" cast gives the callback null when the bundle entry is not of type T.
			var elem = bundle.Load(bundleName) as T;
			callback.CallCallback( elem );
		}, 1);
	}
	
	private static void LoadFromFile<T>(string id, string bundleName, Action<T> callback) where T : Component{
		var path = PlayerPrefs.GetString( id );
		if( String.IsNullOrEmpty(path) ) {
			callback.CallCallback( null );
			return;
		}
		AssetBundleManager.Load( path, delegate(AssetBundle bundle) {
			// Component assets are stored in bundles as GameObjects, and the callback receives the
			// T component taken from that object.
			var go = bundle.Load (bundleName) as GameObject;
			callback.CallCallback( go.GetComponent<T>() );
		}, 1);
	}
	
	public static string GetIdFromUrl(string url){
		// Returns the text between the first '_' and the next '.', so "bundle_CarVaz.dat" becomes
		// "CarVaz.dat" here and then "CarVaz".
		var afterUnderscore = url.Substring(url.IndexOf( '_' ) + 1);
		return afterUnderscore.Substring(0, afterUnderscore.IndexOf( '.' ));
	}
	
	public static string GetFileName(string id, string directory){
		return "Garage/" + directory + "/" + id;
	}
	
	public static string GetItemDirectory( string id ){
		// Returns the first BuyableItemType name the id starts with, or null when none matches; a
		// null directory joins as empty text in GetFileName.
		var names = System.Enum.GetNames( typeof(BuyableItemType) );
		return names.FirstOrDefault( id.StartsWith );
	}
}
