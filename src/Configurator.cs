/*
 * A scene component, found through a lazily cached FindObjectOfType, that picks the Configuration
 * for the current bundle identifier from its serialized list. An unmatched identifier creates and
 * stores a new configuration with empty Android and iPhone entries, so lookups never return null.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class Configurator:MonoBehaviour {
  private static Configurator instance;
  public static Configurator Instance {
    get {
      return instance ?? (instance = FindObjectOfType<Configurator>());
    }
  }

	public Configuration CurrentConfiguration {
		get {
			return GetConfiguration(BundleUtilities.BundleIdentifier);
		}
	}

  public List<Configuration> configurations;

	public Configuration GetConfiguration(string bundleId) {
		foreach (var conf in configurations) {
			// A stored ID also matches with underscores removed; for example, stored "com.my_game"
			// matches "com.mygame".
			if (bundleId == conf.bundleID || bundleId == conf.bundleID.Replace("_",string.Empty)) {
				return conf;
			}
		}
		return CreateConfiguration(bundleId);
	}

	Configuration CreateConfiguration(string bundleId) {
		var newConfiguration = new Configuration { bundleID = bundleId, platformConfigs = new List<PlatformConfiguration>()};
    newConfiguration.platformConfigs.Add(new PlatformConfiguration { platform = RuntimePlatform.Android });
    newConfiguration.platformConfigs.Add(new PlatformConfiguration { platform = RuntimePlatform.IPhonePlayer });
		configurations.Add(newConfiguration);
		return newConfiguration;
	}

  /// <summary>
  /// Going through CurrentConfiguration, this may also append a missing platform entry.
  /// </summary>
  public PlatformConfiguration PlatformConfiguration {
    get {
      return CurrentConfiguration.GetPlatformConfig(UnityExtensions.platform);
    }
  }
}
