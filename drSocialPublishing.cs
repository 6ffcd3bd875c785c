/*
 * Passes social posts and invites to JavaScript functions in the hosting web page through
 * Application.ExternalCall. The shorter Publish overloads fill the missing target and action-link
 * arguments with null. SendCurrencyGiftPublish first asks the server to create a currency gift,
 * then publishes a post whose action link is the value the server returned.
 */
using UnityEngine;
using System.Collections;

public class drSocialPublishing
{
	public static void Publish(string title, string description, string titleLink, ArrayList icons, ArrayList iconLinks, string userMessage)
	{
		drSocialPublishing.Publish(title, description, titleLink, icons, iconLinks, userMessage, null);
	}

	public static void Publish(string title, string description, string titleLink, ArrayList icons, ArrayList iconLinks,  string userMessage, string targetId)
	{
		drSocialPublishing.Publish(title, description, titleLink, icons, iconLinks, userMessage, targetId, null, null);
	}

	public static void Publish(string title, string description, string titleLink, ArrayList icons, ArrayList iconLinks, string userMessage, string targetId, string actionLinkUrl, string actionLinkText)
	{
		Application.ExternalCall("jsAPI_SocialPublish", title, description, titleLink, icons, iconLinks, userMessage, targetId, actionLinkUrl, actionLinkText);
	}

	public static void Invite(string action, string content, string choiceLabel)
	{
		Application.ExternalCall("jsAPI_SendInvite", action, content, choiceLabel);
	}
	
	public static Coroutine SendCurrencyGiftPublish(string title, string description, string titleLink, ArrayList icons, ArrayList iconLinks, string actionLinkText, int walletId, int amount, int daysToExpire, int targetId)
	{
		return drClient.client.StartCoroutine(SendCurrencyGiftPublishCoroutine(title, description, titleLink, icons, iconLinks, actionLinkText, walletId, amount, daysToExpire, targetId));
	}
	
	private static IEnumerator SendCurrencyGiftPublishCoroutine(string title, string description, string titleLink, ArrayList icons, ArrayList iconLinks, string actionLinkText, int walletId, int amount, int daysToExpire, int targetId)
	{
		string toUser = string.Empty;
		// A targetId of 0 addresses the gift to "all"; any other value is sent as that user's id,
		// and the same string becomes the post's target.
		if (targetId == 0)
			toUser = "all";
		else
			toUser = targetId.ToString();
		
		drWWW www = new drWWW(drAPI.Call["SendCurrencyGiftPublish"]);
        www.Add("amount", amount);
        www.Add("days", daysToExpire);
        www.Add("toUser", toUser);
        www.Add("walletId", walletId);
		yield return www.Fetch();

		if (www.isSuccess)
		{
			// The as cast yields null for a non-string result, in which case the post goes out
			// with no action link URL.
			string actionUrl = www.result as string;
			// The user message is left empty for gift posts.
			Publish(title, description, titleLink, icons, iconLinks, string.Empty, toUser, actionUrl, actionLinkText);
		}
	}
}
