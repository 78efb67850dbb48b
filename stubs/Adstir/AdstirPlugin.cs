// Plain stand-in of a service: the AdStir banner plugin. No banner is shown; it logs what it was asked.
using UnityEngine;

public class AdstirPlugin
{
    public void OnEnable()
    {
        Debug.Log("AdstirPlugin: banner shown");
    }

    public void OnDisable()
    {
        Debug.Log("AdstirPlugin: banner hidden");
    }
}
