// Stand-in for the game's ad service (AdManager): an ad is always ready; showing one prints it and reports it watched to the end one frame later.
using System;
using UnityEngine;

public class AdManager : MonoBehaviour
{
    public static AdManager instance;

    void Awake()
    {
        instance = this;
    }

    public bool AdIsReady()
    {
        return true;
    }

    public void ShowAdWithCallback(Action callback)
    {
        Host.Log.Write("[ad] shown");
        Host.Engine.NextFrame(callback);
    }
}
