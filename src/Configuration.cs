/*
 * Holds one app build's settings, meaning identifiers and service keys, plus a list of
 * per-platform ad IDs, as serializable data for Unity to store. GetPlatformConfig looks up a
 * platform's entry and adds an empty one when it is missing, so lookups can grow the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class Configuration{
  
  #region Поля
  
  public string name;
  public string bundleID;
  
  public string googleConsoleID;
  public string oneSignalId;
  
  public string unibillKey;
  public string appMetrica;
  public int vkId;
  public string vkSecret;
  public string appodealKey;
  
  public List<PlatformConfiguration> platformConfigs = new List<PlatformConfiguration> ();
  
  #endregion
  
  #region Публичные методы
  
  /// <summary>
  /// The first entry with a matching platform wins. If none matches, a new entry with only the
  /// platform set is appended, so later calls return that same object.
  /// </summary>
  public PlatformConfiguration GetPlatformConfig (RuntimePlatform platform)
  {
    var config =
      platformConfigs.FirstOrDefault (configuration => configuration.platform == platform);

    if (config == null) {
      config = new PlatformConfiguration () { platform = platform };

      platformConfigs.Add (config);
    }
        
    return config;
  }
  
  #endregion
}

[Serializable]
public class PlatformConfiguration
{
  public RuntimePlatform platform;

  public string unityAdsID;
	
  public string supersonicId;
	
  public string admobId;
  public string admobBannerId;
}
