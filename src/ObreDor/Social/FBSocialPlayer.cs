/*
 * Builds a Facebook player from a JSON dictionary and exposes its id with an "fb" prefix.
 */
using System.Collections.Generic;

using UnityEngine;


namespace ObreDor.Social {
	public class FBSocialPlayer : SocialPlayer {

		public override string Id {
			get {
				// A raw id of "123" becomes "fb123".
				return "fb" + id;
			}
		}

        public static FBSocialPlayer DeserializeJson(Dictionary<string, object> dict) {
            // The avatar URL sits nested under picture, then data, then url.
            var picture = dict["picture"] as Dictionary<string, object>;
            var data = picture["data"] as Dictionary<string, object>;
            return new FBSocialPlayer {
                id = dict["id"].ToString(),
                name = dict["first_name"].ToString(),
                surname = dict["last_name"].ToString(),
                textureUrl = data["url"].ToString()
            };
        }
	}
}
