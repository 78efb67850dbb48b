// Plain stand-in of a service: the app store page opener, reached through Singleton<AppstoreHandler>.
// No store is opened; it logs the app asked for.
using UnityEngine;

public class Singleton<T> where T : class, new()
{
    static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null) instance = new T();
            return instance;
        }
    }
}

public class AppstoreHandler
{
    public void openAppInStore(string appId)
    {
        Debug.Log("AppstoreHandler: store page of " + appId);
    }
}
