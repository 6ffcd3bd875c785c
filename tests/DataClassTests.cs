/*
 * Checks the SDK's locker, store, wallet and user calls against a server through PlayerTest,
 * running each call's routine with Run and then reading back what the SDK holds. xUnit builds a
 * new instance for each fact, so every DataClassTests fact begins with a freshly started client.
 * WebPlatformTests instead passes a web player platform and a page URL to its base and starts the
 * client inside its fact.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The jobs that rest on the SDK's data classes, through its public calls.</summary>
public class DataClassTests : PlayerTest
{
	public DataClassTests()
	{
		StartClient();
	}

	[Fact]
	public void ALockerIsRefetchedInPlaceAfterItemsAreAddedRemovedAndTransferred()
	{
		Run(drLockers.FetchLocker(2));
		drLocker locker = drLockers.GetLocker(2);
		Assert.Equal(new[] { "Hull Plate" }, locker.slots.Select(s => s.item.name));

		Run(drLockers.AddItem(17, 2, 3));
		Run(drLockers.FetchLocker(2));
		// Refetching must update the same drLocker object, so references taken earlier stay
		// current.
		Assert.Same(locker, drLockers.GetLocker(2));
		drLocker.Slot fuel = locker.slots.Single(s => s.item.id == 17);
		Assert.Equal(3, fuel.quantity);

		// Of the 3 fuel added, removing 1 leaves 2, and the transfer moves those to locker 5,
		// which leaves locker 2 with its hull plate alone.
		Run(drLockers.RemoveItem(fuel.slotId, 2, 1));
		Run(drLockers.TransferItem(2, 2, fuel.slotId, 5, null));
		Run(drLockers.FetchLocker(2));
		Run(drLockers.FetchLocker(5));
		Assert.Equal(new[] { "Hull Plate" }, locker.slots.Select(s => s.item.name));
		Assert.Equal(2, drLockers.GetLocker(5).slots.Single().quantity);
		// Results keep the order of the ids asked for, with null for locker 9.
		Assert.Equal(new drLocker[] { locker, null }, drLockers.GetLockers(2, 9));
	}

	[Fact]
	public void AStoreIsFetchedWithItsItemsAndLocker()
	{
		Run(drStorefront.FetchStore(3));
		drStore store = drStorefront.GetStore(3);
		Assert.Equal(2, store.lockerId);
		Assert.Equal(new[] { "Fuel Cell:50:fuel", "Hull Plate:120:" }, store.items.Select(i => i.name + ":" + i.price + ":" + i.other));
	}

	[Fact]
	public void AWalletIsDebitedCreditedAndTransferredFromAsTheServerComputes()
	{
		Run(drWallets.Debit(1, 100));
		drWallet wallet = drWallets.GetWallet(1);
		Assert.Equal(900, wallet.balance);
		Run(drWallets.Credit(1, 50));
		Assert.Equal(950, wallet.balance);
		Run(drWallets.Transfer(1, 200, 2));
		Assert.Equal(750, wallet.balance);
		// The balance runs 900, 950, then 750 after the transfer of 200; a debit of 5000 is more
		// than 750, so it leaves the balance as it was, and the refetch shows the server agrees.
		Run(drWallets.Debit(1, 5000));
		Assert.Equal(750, wallet.balance);
		Run(drWallets.FetchWallet(1));
		Assert.Equal(750, wallet.balance);
	}

	[Fact]
	public void AllFriendsAreKeptAsSocialNetworkProfiles()
	{
		Run(drUsers.FetchAllFriends());
		Assert.Equal(new[] { "Nova", "Orion" }, drUsers.localUser.socialNetworkFriends.Select(f => f["name"].ToString()));
	}
}

/// <summary>On a supported web platform drClient also fetches the local user's app friends with their images.</summary>
public class WebPlatformTests : PlayerTest
{
	public WebPlatformTests() : base(RuntimePlatform.WindowsWebPlayer, "http://game.example/play?platform=facebook")
	{
	}

	[Fact]
	public void TheLocalUserIsFetchedWithImageAndAppFriends()
	{
		StartClient();
		Assert.Equal(drClient.Platform.WebSupported, drClient.platform);
		Assert.Equal("facebook", drClient.appPlatform);
		drUser local = drUsers.localUser;
		Assert.Equal("https://api.example/api/images/users/1.png", local.image.name);
		Assert.Equal(new[] { "nova", "orion" }, local.appFriends.Select(f => f.username));
		Assert.All(local.appFriends, f => Assert.NotNull(f.image));
		Assert.Same(local, drUsers.GetUser(1));
	}
}
