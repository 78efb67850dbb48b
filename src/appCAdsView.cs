/*
 * Shows the match-app ad centered at the screen bottom on Start and hides it when this object is
 * destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class appCAdsView : MonoBehaviour {

    public appCAdsView()
    {
    }

	void Start () {
		GameManager.Instance.AppCCloud.Ad.ShowMatchAppView(AppCCloud.Horizon.CENTER, AppCCloud.Vertical.BOTTOM);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnDestroy(){
		GameManager.Instance.AppCCloud.Ad.HideMatchAppView();
	}
}
