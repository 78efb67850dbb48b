/*
 * Generic lazy accessor that finds the first loaded object of type T and caches it; when none
 * exists it logs an error, returns null and searches again on the next access.
 */
using UnityEngine;

/**
 * staticで貯める
 */
public class SingletonMonoBehaviour<T> : MonoBehaviour
	where T: MonoBehaviour {	
	private static T instance;
    public static T Instance{
		get{
			//本来GetComponentをつかった方がいいけど
			// ビルド後に不具合が起こるみたいなので
			//FindObjectOfTypeを使う
			if(instance == null  ){
				Debug.Log ("instance null = " + typeof(T));
				instance = (T)FindObjectOfType(typeof(T));
				if(instance == null){
					Debug.LogError(typeof(T) + "is nothing");
				}
			}
			return instance;
		}
	}
}			
