// Plain stand-in of a service: the appC Cloud SDK (ads, item store). No store and no ads are
// reached: item counts are kept in PlayerPrefs, the store answers unpaid, the ad view only logs.
using UnityEngine;

public class AppCCloud
{
    public enum API { CCollab }
    public enum Horizon { CENTER }
    public enum Vertical { BOTTOM }

    public readonly PurchaseAPI Purchase = new PurchaseAPI();
    public readonly AdAPI Ad = new AdAPI();

    public AppCCloud SetMK_iOS(string mediaKey)
    {
        Debug.Log("AppCCloud: media key " + mediaKey);
        return this;
    }

    public AppCCloud On(API api)
    {
        Debug.Log("AppCCloud: on " + api);
        return this;
    }

    public AppCCloud Start()
    {
        Debug.Log("AppCCloud: started");
        return this;
    }

    public class PurchaseAPI
    {
        const string KEY_PREFIX = "AppCCloud.Item.";

        /// <summary>Keeps the count on this device, saved at once so it survives a restart.</summary>
        public void SetItemCount(string name, int count)
        {
            PlayerPrefs.SetInt(KEY_PREFIX + name, count);
            PlayerPrefs.Save();
        }

        /// <summary>The count last set, 0 for an item never set.</summary>
        public int GetItemCount(string name)
        {
            return PlayerPrefs.GetInt(KEY_PREFIX + name, 0);
        }

        /// <summary>Opens no store and completes no purchase: nothing is added.</summary>
        public void OpenPurchaseView()
        {
            Debug.Log("AppCCloud: purchase view asked; no store here, unpaid, nothing added");
        }
    }

    public class AdAPI
    {
        public void ShowMatchAppView(Horizon horizon, Vertical vertical)
        {
            Debug.Log("AppCCloud: match app view at " + horizon + " " + vertical);
        }

        public void HideMatchAppView()
        {
            Debug.Log("AppCCloud: match app view hidden");
        }
    }
}
