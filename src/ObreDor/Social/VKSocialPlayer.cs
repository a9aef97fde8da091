using System.Collections.Generic;

namespace ObreDor.Social {
	/// <summary>
	/// VK player with ids prefixed "vk" so they stay apart from other networks' ids.
	/// </summary>
	public class VKSocialPlayer : SocialPlayer {

		public override string Id {
			get {
				return "vk" + id;
			}
		}

		/// <summary>
		/// Reads a users.get entry: id, first_name, last_name and photo_100.
		/// </summary>
		public static VKSocialPlayer DeserializeJson(Dictionary<string, object> dict) {
			return new VKSocialPlayer {
				id = dict["id"].ToString(),
				name = dict["first_name"].ToString(),
				surname = dict["last_name"].ToString(),
				textureUrl = dict["photo_100"].ToString()
			};
		}
	}
}
