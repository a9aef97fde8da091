/*
 * Extends a ghost result with optional PVP data, read from the same Parse fields as the base plus
 * an optional "data" map.
 */
using System.Collections.Generic;
using Parse;

public class GhostTimeExtended : GhostTime {

    public PVPData pvpData;

    new public static GhostTimeExtended DataFromDictionary(ParseObject obj) {
        var result = new GhostTimeExtended {
            userId = obj.Get<string>("userId"),
            time = obj.Get<float>("time"),
            seed = obj.Get<int>("seed"),
            finished = obj.Get<bool>("finished"),
            rating = obj.Get<int>("rating")
        };

        // When "data" is absent or null, pvpData stays null, so readers must check it before use.
        if (obj.ContainsKey("data")) {
            Dictionary<string, object> dictData = obj.Get<Dictionary<string, object>>("data");
            if (dictData != null) {
                result.pvpData = PVPData.DataFromDictionary(dictData);
            }
        }
        return result;
    }
}
