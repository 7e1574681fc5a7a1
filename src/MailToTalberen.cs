using UnityEngine;
using System;

/// <summary>
/// Debug panel helper: opens the mail app with a report of this player's state (level,
/// progression, currencies, selected robot) addressed to the developer named in
/// "debug_mail_address", via a mailto: URL.
/// </summary>
public class MailToTalberen
{
	public static void SendMail()
	{
		string address = MenuBaseScreen.GetTextByTextID("debug_mail_address");
		string subject = "Player report " + DateTime.Now.ToString("yyyy-MM-dd HH:mm");
		string body = "level: " + XPManager.Instance.CurrentLevel
			+ "\nprogression: " + PlayerProgression.Instance.CurrentProgressionLevel
			+ "\ngold: " + PlayerCurrency.Instance.Gold
			+ "\ngems: " + PlayerCurrency.Instance.Gems
			+ "\nrobot: " + UserData.Instance.SelectedRobotName;

		Application.OpenURL("mailto:" + address + "?subject=" + Uri.EscapeDataString(subject) + "&body=" + Uri.EscapeDataString(body));
	}
}
