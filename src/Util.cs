/*
 * Static helpers: number formatters that shorten large values with k, m or g suffixes for display,
 * a coroutine that runs an action after a delay, and a store launcher that only logs when running
 * in the Editor. The long overloads are extension methods, so they can be called on a value
 * directly.
 */
using System;
using UnityEngine;
using System.Collections;

public static class Util {

	/// <summary>
	/// Abs picks the branch while the signed value is printed. Below 10000 the full number gets
	/// group separators, so 9876 gives "9,876"; up to 9999999 it shows thousands with one decimal,
	/// so 12345 gives "12.3k"; anything larger shows millions. Math.Abs throws OverflowException
	/// for int.MinValue.
	/// </summary>
	public static string toString(int num) {
		int n = System.Math.Abs(num);
		if (n < 10000) 
		{
			return string.Format("{0:#,0}", num);
		} 
		else if (n < 10000000) 
		{
			return string.Format("{0:0.0}k", 1f * num / 1000);
		} 
		else 
		{
			return string.Format("{0:0.0}m", 1f * num / 1000000);
		}
	}
	
	/// <summary>
	/// Same thresholds as the int version plus a g tier from 10000000000, so 25000000000 gives
	/// "25.0g".
	/// </summary>
	public static string toString(this long num) {
		long n = System.Math.Abs(num);
		if (n < 10000) 
		{
			return string.Format("{0:#,0}", num);
		} 
		else if (n < 10000000) 
		{
			return string.Format("{0:0.0}k", 1f * num / 1000);
		} 
		else if (n < 10000000000) 
		{
			return string.Format("{0:0.0}m", 1f * num / 1000000);
		}
		else 
		{
			return string.Format("{0:0.0}g", 1f * num / 1000000000);
		}
	}
	
	/// <summary>
	/// Small values keep four decimals, so 3.14159f gives "3.1416"; from 100 up to 10000 one
	/// decimal; then the same k, m and g tiers.
	/// </summary>
	public static string toString(float num) {
		float n = Mathf.Abs(num);
		if (n < 100) 
		{
			return string.Format("{0:0.0000}", num);
		} 
		else if (n < 10000) 
		{
			return string.Format("{0:0.0}", num);
		} 
		else if (n < 10000000)
		{
			return string.Format("{0:0.0}k", 1f * num / 1000);
		} 
		else if (n < 10000000000) 
		{
			return string.Format("{0:0.0}m", 1f * num / 1000000);
		}
		else 
		{
			return string.Format("{0:0.0}g", 1f * num / 1000000000);
		}
	}


	/// <summary>
	/// Lower thresholds than toString: 1000 already gives "1.0k" and 1000000 gives "1.0m"; below
	/// 1000 the plain number is shown without separators.
	/// </summary>
	public static string toStringSimple(int num) {
		int n = System.Math.Abs(num);
		if (n < 1000) 
		{
			return string.Format("{0}", num);
		} 
		else if (n < 1000000) 
		{
			return string.Format("{0:0.0}k", 1f * num / 1000);
		} 
		else 
		{
			return string.Format("{0:0.0}m", 1f * num / 1000000);
		}
	}
	
	/// <summary>
	/// Here the g tier starts at 1000000000, so 2500000000 gives "2.5g".
	/// </summary>
	public static string toStringSimple(this long num) {
		long n = System.Math.Abs(num);
		if (n < 1000) 
		{
			return string.Format("{0}", num);
		} 
		else if (n < 1000000) 
		{
			return string.Format("{0:0.0}k", 1f * num / 1000);
		} 
		else if (n < 1000000000) 
		{
			return string.Format("{0:0.0}m", 1f * num / 1000000);
		}
		else 
		{
			return string.Format("{0:0.0}g", 1f * num / 1000000000);
		}
	}

	/// <summary>
	/// Needs StartCoroutine to run; WaitForSeconds uses scaled time, so with Time.timeScale at 0
	/// the action waits until time resumes.
	/// </summary>
	public static IEnumerator DelayAction(float seconds, Action action) {
		yield return new WaitForSeconds(seconds);
		action();
	}

	/// <summary>
	/// Outside the Editor it passes APP_ID_ANDROID to AppstoreHandler's openAppInStore; in the
	/// Editor it only logs.
	/// </summary>
	public static void ShowAppStore()
    {   
        if(Application.isEditor == false)
		{
            Singleton<AppstoreHandler>.Instance.openAppInStore(Const.APP_ID_ANDROID);
        }
        else
        {
            Debug.Log("AppstoreTestScene:: Cannot view app in Editor."); 
        }    
    }
}
