/*
 * Maps each API call name to the full URL that a request for that call is posted to. Each URL is
 * drClient.apiUrl followed by a path of area and action. drWallet.ChangeCoroutine looks up
 * "Debit", "Credit" or "Transfer" here and hands the URL to drWWW, which adds the form fields and
 * runs the request.
 */
using System.Collections.Generic;

/// <summary>
/// The platform's API calls by name, each a URL under drClient.apiUrl.
/// </summary>
public class drAPI
{
	/// <summary>
	/// The URLs are built once, when drAPI is first used, from the value drClient.apiUrl has then.
	/// Lookups use the default comparer, so they are case-sensitive, and the indexer throws
	/// KeyNotFoundException for a name that isn't listed. readonly fixes only the reference:
	/// entries could still be added or replaced.
	/// </summary>
	public static readonly Dictionary<string, string> Call = new Dictionary<string, string>()
	{
		{ "FetchTime", drClient.apiUrl + "util/time" },
		{ "FetchApiCallsLeft", drClient.apiUrl + "util/apicallsleft" },
		{ "FetchSession", drClient.apiUrl + "util/session" },
		{ "Award", drClient.apiUrl + "achievements/award" },
		{ "Unaward", drClient.apiUrl + "achievements/unaward" },
		{ "FetchAchievements", drClient.apiUrl + "achievements/user" },
		{ "FetchGameAchievements", drClient.apiUrl + "achievements/game" },
		{ "SaveString", drClient.apiUrl + "datastore/save" },
		{ "Load", drClient.apiUrl + "datastore/load" },
		{ "Clear", drClient.apiUrl + "datastore/clear" },
		{ "FetchEntries", drClient.apiUrl + "leaderboards/entries" },
		{ "FetchUserCentricLeaderboard", drClient.apiUrl + "leaderboards/usercentric" },
		{ "FetchEntry", drClient.apiUrl + "leaderboards/entry" },
		{ "FetchLeaderboardInfo", drClient.apiUrl + "leaderboards/info" },
		{ "PostScore", drClient.apiUrl + "leaderboards/post" },
		{ "AddItem", drClient.apiUrl + "lockers/add" },
		{ "RemoveItem", drClient.apiUrl + "lockers/remove" },
		{ "FetchLocker", drClient.apiUrl + "lockers/fetch" },
		{ "TransferItem", drClient.apiUrl + "lockers/transfer" },
		{ "SendCurrencyGiftPublish", drClient.apiUrl + "wallets/gift" },
		{ "Buy", drClient.apiUrl + "stores/buy" },
		{ "FetchStore", drClient.apiUrl + "stores/fetch" },
		{ "Generate", drClient.apiUrl + "tokens/generate" },
		{ "FetchUser", drClient.apiUrl + "users/fetch" },
		{ "FetchAppFriends", drClient.apiUrl + "users/appfriends" },
		{ "FetchAllFriends", drClient.apiUrl + "users/allfriends" },
		{ "FetchBalance", drClient.apiUrl + "wallets/balance" },
		{ "Debit", drClient.apiUrl + "wallets/debit" },
		{ "Credit", drClient.apiUrl + "wallets/credit" },
		{ "Transfer", drClient.apiUrl + "wallets/transfer" }
	};
}
