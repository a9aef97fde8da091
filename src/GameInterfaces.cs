using System;

/// <summary>
/// An object kept in InstancePool, one per runtime type.
/// </summary>
public interface IInstance
{
}

/// <summary>
/// A full-screen ad provider; Show calls back once the ad was shown.
/// </summary>
public interface IInterstitialAds
{
    bool CanShow();
    void Show(Action callback);
}
