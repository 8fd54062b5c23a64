// Stand-in for the ad plug-in's manager (not its code): it shows no ad and prints one line for each call.
using UnityEngine;

public class ManagerGoogle : MonoBehaviour
{
    public static ManagerGoogle Instance;

    void Awake()
    {
        Instance = this;
    }

    public void ShowSmallBanner()
    {
        print("Ad stand-in: small banner");
    }

    public void ShowFullscreenBanner()
    {
        print("Ad stand-in: full-screen banner");
    }
}
