/*
 * Downloads an asset bundle in a coroutine run on the caller's MonoBehaviour and caches its logo
 * atlas in a static field. GetUinfo_Logo returns null until such a download has finished.
 */
using UnityEngine;
using System.Collections;

public class HallResHelper : MonoBehaviour {
	
	public static UIAtlas LogoAssetAtlas = null;
	

	public static TextAsset LoadTexgAsset(string path){
		TextAsset ta =  (TextAsset)Resources.Load (path);
		if (ta == null){
			Debug.LogError (" load "+path+"  false");
		}
		return ta;
	}
		
	
	public static void DownLoadRes(string url, MonoBehaviour mon, DownLoadCallBack callback)
	{
		mon.StartCoroutine(IE_DownLoadRes(url, mon, callback));
	}
	
	private static IEnumerator IE_DownLoadRes(string url, MonoBehaviour mon, DownLoadCallBack callback)
	{
		WWW www = new WWW(url);
		yield return www;		

		
		// With no bundle, the earlier cached atlas stays, and the callback still runs.
		if (www.assetBundle != null)
		{
			try
			{
				LogoAssetAtlas = www.assetBundle.Load("UILogoAtlas", typeof(UIAtlas)) as UIAtlas;
				
			}
			catch (System.Exception)
			{
				LogoAssetAtlas = null;
			}
		}
		
		if (callback != null)
			callback(www);
	}

	
	
	public static UIAtlas.Sprite GetUinfo_Logo(int type,ref UIAtlas Atlas)
	{
		if(LogoAssetAtlas == null)
		{
			return null;
		}
		else
		{
			Atlas = LogoAssetAtlas;
			// Sprite names are the type as text, so type 3 looks up "3".
			return LogoAssetAtlas.GetSprite(type.ToString());
		}
	}
	
	
}
