/*
 * Keeps one lazily created ISocialNetwork for each SocialNetworkEnum value, FB and VK, plus the
 * current one, whose choice is saved in PlayerPrefs. CurrentSocial selects the saved network on
 * first use, with FB as the fallback. Switching to a different instance saves the choice and
 * raises SocialNetworkChanged, but only when it replaces an earlier selection.
 */
namespace ObreDor.Social
{
    using System;
    using UnityEngine;

    public class SocialNetworkManager : MonoBehaviour
    {
        public bool initOnStart;
        private static ISocialNetwork vkSocialNetwork;
        private static ISocialNetwork fbSocialNetwork;
        private static ISocialNetwork currentSocialNetwork;
        private const string DEFAULT_NETWORK = "default_social_network";

        public static event Action SocialNetworkChanged;

        public static ISocialNetwork CurrentSocial
        {
            get
            {
                if (currentSocialNetwork == null)
                {
                    ChooseDefault();
                }
                return currentSocialNetwork;
            }
        }

        private static void ChooseDefault()
        {
            // Enum.Parse throws if the stored string is not a member name of SocialNetworkEnum.
            SocialNetworkEnum networkType = (SocialNetworkEnum) Enum.Parse(typeof(SocialNetworkEnum), PlayerPrefs.GetString("default_social_network", SocialNetworkEnum.FB.ToString()));
            ChooseSocialNetwork(networkType);
        }

        public static void ChooseSocialNetwork(SocialNetworkEnum value)
        {
            if ((value == SocialNetworkEnum.FB) && (fbSocialNetwork == null))
            {
                fbSocialNetwork = new FBSocialNetwork();
            }
            if ((value == SocialNetworkEnum.VK) && (vkSocialNetwork == null))
            {
                vkSocialNetwork = new VKSocialNetwork();
            }
            // Any value other than FB selects the VK instance.
            ISocialNetwork network = (value == SocialNetworkEnum.FB) ? fbSocialNetwork : vkSocialNetwork;
            if (network != currentSocialNetwork)
            {
                PlayerPrefs.SetString("default_social_network", value.ToString());
                ISocialNetwork oldNetwork = currentSocialNetwork;
                currentSocialNetwork = network;
                // The first selection raises no event because no network was listening before it.
                if (oldNetwork != null)
                {
                    SocialNetworkChanged.CallCallback();
                }
            }
        }

        public static void RemoveDefaultSelection()
        {
            // Only the saved choice is removed; the current network stays until
            // currentSocialNetwork is null again, which then falls back to FB.
            if (PlayerPrefs.HasKey("default_social_network"))
            {
                PlayerPrefs.DeleteKey("default_social_network");
            }
        }

        private void Start()
        {
            if (this.initOnStart)
            {
                // Reading CurrentSocial here also picks the default network if none has been
                // chosen yet.
                CurrentSocial.Init();
            }
        }
    }
}
