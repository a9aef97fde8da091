using System.IO;
using UnityEngine;

namespace ObreDor.Constants
{
    public static class Prefs
    {
        /// <summary>The list of downloaded garage item ids, one a line.</summary>
        public static string ASSETS_FILE_PATH
        {
            get { return Path.Combine(Application.persistentDataPath, "assets.txt"); }
        }
    }

    public static class Scenes
    {
        public const string GARAGE = "Garage";
        public const string RACE = "Race";

        /// <summary>Whether the car shop (garage) scene is the loaded level.</summary>
        public static bool IsInCarShop()
        {
            return Application.loadedLevelName == GARAGE;
        }
    }

    public static class Translations
    {
        /// <summary>Localisation key of an item type's title: Engine gives "EngineKey".</summary>
        public static string KeyForItemType(BuyableItemType type)
        {
            return type + "Key";
        }
    }
}
