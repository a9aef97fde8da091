/*
 * Opens a support email through a mailto link, prefilled with a localized subject. The body is
 * filled with the player UID, bundle version, device model and operating system.
 */
using System;
using UnityEngine;

public class SendMailButton : MonoBehaviour
{
    public void OnClick()
    {
        ClickHandler();
    }

    public static void ClickHandler()
    {
        String operatingSystem = SystemInfo.operatingSystem;
        String deviceModel = SystemInfo.deviceModel;     
        
        string uid = PlayerInfo.UID;

        String version = BundleUtilities.BundleVersion;

        string subject = Localization.Get("EmailSubjectKey");
        string body1 = Localization.Get("EmailBodyKey1");
        // The localized template takes {0} as uid, {1} as version, {2} as device model and {3} as
        // operating system.
        body1 = string.Format(body1, uid, version, deviceModel, operatingSystem);

        string body2 = Localization.Get("EmailBodyKey2");

        string body = body1 + body2;

        SendMail("support@studio.example", subject, body);
    }

	public static void SendMail(string email, string subject, string body)
	{
		string s = "mailto:" + email + "?subject=" + WWW.EscapeURL(subject) + "&body=" + WWW.EscapeURL(body);
		// EscapeURL turns spaces into plus signs, which mail clients may show literally, so they
		// become %20; literal pluses were already escaped as %2B.
		s = s.Replace("+", "%20");
        GameAnalyticsEvents.SendMail();
		Application.OpenURL(s);
	}
}
