/*
 * Static helpers that find the UI canvas tagged MainCanvas and its named children, and create
 * objects from Resources prefabs. The canvas transform is cached after the first successful
 * lookup; while no tagged object exists, the getter returns null and searches again on the next
 * access. Child lookups are not cached, so each access searches by name.
 */
using UnityEngine;

public static class GameMethod
{
	private static UnityAdsHelper adsGameObj;
	private static  	Transform 		uguiCanvas ;	//获取UI框架画布
	public static	Transform		 UguiCanvas{
		get{
			
			if(uguiCanvas == null){
				
				GameObject GO = GameObject.FindWithTag("MainCanvas");
				
				if(GO!=null)
				{
					uguiCanvas = GO.transform ;
				}
			}
			return uguiCanvas ;
		}
	}

	//其他脚本要引用该UI物体的位置
	//当其他脚本要用到该物体作为参考UI位置时要重新获取定位
	public static  Transform	CanvasMain{
		get{
			return (UguiCanvas.Find("Main"));
		}
	}

	public static  Transform	CanvasGame{
			get{
				return (UguiCanvas.Find("Game(Clone)"));
			}
	}

	public static Transform CanvasReady
	{
		get{
			return (UguiCanvas.Find("Ready(Clone)"));
		}
	}


	public static UnityAdsHelper AdsGameObj
	{
		get{
			// The ads helper is built from its prefab on first access and the same component is
			// returned afterwards.
			if(adsGameObj == null)
			{
				createAdsGameObj("Prefab/Common/UnityAdsHelper");
				
			}
			return adsGameObj;
		}
	}


	public static GameObject creatMainPanel(string path)
	{
		return creatMainPanel (path, Vector3.zero, Vector3.one);
	}

	public static void createAdsGameObj(string path)
	{
		GameObject prefab = Resources.Load (path) as GameObject; 
		
		GameObject gameObj = GameObject.Instantiate<GameObject>(prefab);
		gameObj.name = prefab.name;
		adsGameObj = gameObj.transform.GetComponent<UnityAdsHelper>();
	}

	public static GameObject creatMainPanel(string path, Vector3 initPosition, Vector3 initSize)
	{
		GameObject prefab = Resources.Load (path) as GameObject; 
		
		GameObject gameObj = GameObject.Instantiate<GameObject>(prefab);
		
		gameObj.name = prefab.name;
		// Parents the panel under the Main child, then zeroes both RectTransform offsets so its
		// edges sit exactly on its anchors.
		gameObj.transform.SetParent (CanvasMain);
		gameObj.transform.localScale = initSize;
		gameObj.transform.localPosition = initPosition;
		gameObj.GetComponent<RectTransform>().offsetMin = Vector2.zero;
		gameObj.GetComponent<RectTransform>().offsetMax = Vector2.zero;

		return gameObj;
	}

	public static ShareScript getShareScript
	{
		get{
			return GameObject.Find("Main").GetComponent<ShareScript>();
		}
	}
}
