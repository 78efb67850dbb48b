// Plain stand-in of a service: the SocialConnector share sheet. Nothing is posted; it logs what it was asked.
using UnityEngine;

public static class SocialConnector
{
    public static void Share(string text, string url, string imagePath)
    {
        Debug.Log("SocialConnector: share \"" + text + "\" " + url + " " + imagePath);
    }
}
