/*
 * Runs the purchase flow as a player meets it. A tap on a locked IAPUILockButton opens the
 * InAppUIView shop, where ButtonPurchase or ButtonRestore is pressed. Results are read from Logged
 * billing lines, the message TextMesh, the uiViewMode flags and InAppProducts.
 * StandIn.Billing.Store.Paid decides whether a purchase is paid, and Restart shows what a later
 * run still reads.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// J14: in-app purchases through the shop view, the billing stand-in and the purchase cache.
public class IAPTests : EngineTest
{
	/// <summary>
	/// Store ids. The tests map the product names to them: full_version to Full and animals_pack to
	/// Animals, and billing is initialized with both.
	/// </summary>
	const string Full = "com.example.kidsgame.lite.full", Animals = "com.example.kidsgame.lite.animals";

	// The app started as a player runs it (AppState starts the purchase controller and InputMT), with a locked item.
	static GameObject StartWithLock(string product)
	{
		MakeCamera();
		new GameObject("Init").AddComponent<InitializeAppst>();
		var item = new GameObject("Lock");
		item.transform.position = new Vector3(0f, 3f, 0f);
		// The BoxCollider lets Tap hit the lock item.
		item.AddComponent<BoxCollider>();
		item.AddComponent<IAPUILockButton>().productName = product;
		StandIn.Engine.Step(10);
		return item;
	}

	static GameObject Shop() => GameObject.Find("InAppUIView");

	static GameObject Button(string name) => Shop().FindChild(name);

	static void Press(string button)
	{
		Tap(Button(button));
		// Each press is followed by 45 frames before the view or message is read.
		StandIn.Engine.Step(45);
	}

	static string Message() => Button("TextIAPMessage").GetComponent<TextMesh>().text;

	[Fact]
	public void LockedItemOpensShopPurchaseUnpaidRestoreNothingClose()
	{
		var item = StartWithLock("full_version");
		Assert.True(Logged("Billing initialize " + Full + ", " + Animals));
		Assert.Null(Shop());

		Tap(item);
		StandIn.Engine.Step(30);
		Assert.NotNull(Shop());
		// The shop is parented under AppState's uiContainer and sets the InAppView bit of
		// uiViewMode.
		Assert.Equal(AppState.instance.uiContainer, Shop().transform.parent.gameObject);
		Assert.True((AppState.instance.uiViewMode & MageAppUIViewMode.InAppView) != 0);
		Assert.True(Button("ButtonPurchase").GetComponent<Collider>().enabled);
		Assert.Equal("", Message());

		Press("ButtonPurchase");
		Assert.True(Logged("Billing purchase " + Full + " -> unpaid"));
		// An unpaid purchase shows the cancel message and leaves both buttons usable; nothing is
		// unlocked.
		Assert.Equal("PURCHASES CANCELED! \r\ncancelled", Message());
		Assert.True(Button("ButtonPurchase").GetComponent<Collider>().enabled);
		Assert.True(Button("ButtonRestore").GetComponent<Collider>().enabled);
		Assert.True(item != null && item.activeSelf);
		Assert.False(InAppProducts.instance.GetUnlockByID(Full));

		Press("ButtonRestore");
		Assert.True(Logged("Billing restore -> 0 bought"));
		// A restore that finds nothing closes the shop and clears the InAppView bit.
		Assert.Null(Shop());
		Assert.Equal((MageAppUIViewMode)0, AppState.instance.uiViewMode & MageAppUIViewMode.InAppView);
		Assert.True(item != null && item.activeSelf);
		Assert.Empty(InAppProducts.instance.GetAllBoughtProductNames());

		// With the full app installed, the lock offers the switch to it instead of the shop.
		StandIn.Device.InstalledApps.Add("com.example.kidsgame");
		Tap(item);
		StandIn.Engine.Step(30);
		Assert.Null(Shop());
		Assert.NotNull(Object.FindObjectOfType<FVTSwitchAppButton>());
	}

	[Fact]
	public void PaidPurchaseIsCachedAndReadOnLaterRun()
	{
		StandIn.Billing.Store.Paid = true;
		Tap(StartWithLock("animals_pack"));
		StandIn.Engine.Step(30);
		Press("ButtonPurchase");
		Assert.True(Logged("Billing purchase " + Animals + " -> paid"));
		Assert.Null(Shop());
		// A paid purchase closes the shop and stores a key of the id plus _IAPBaseProduct in
		// MgLocalPrefs.
		Assert.True(MgLocalPrefs.instance.HasKey(Animals + "_IAPBaseProduct"));

		// After Restart the unlock and the bought name come back, and only for Animals.
		Restart();
		var products = InAppProducts.instance;
		Assert.True(products.GetUnlockByID(Animals));
		Assert.False(products.GetUnlockByID(Full));
		Assert.Equal(new List<string> { "animals_pack" }, products.GetAllBoughtProductNames());
	}

	[Fact]
	public void UnlockRules()
	{
		// An old install's per-bundle flag counts as bought; buying the all-unlock product unlocks every id.
		PlayerPrefs.SetInt(Animals, 1);
		var products = InAppProducts.instance;
		Assert.True(products.GetUnlockByID(Animals));
		Assert.False(products.GetUnlockByID(Full));
		Assert.False(products.GetUnlockByID("com.example.other"));
		// GetUnlock by product name does not see the old per-id PlayerPrefs flag.
		Assert.False(products.GetUnlock("animals_pack"));

		// SetBundleAsBought returns false for an unknown id and true for Full. After Full,
		// GetUnlockByID is true even for the unknown id, while GetUnlock("full_version") stays
		// false.
		Assert.False(products.SetBundleAsBought("com.example.other"));
		Assert.True(products.SetBundleAsBought(Full));
		Assert.True(products.GetUnlockByID("com.example.other"));
		Assert.False(products.GetUnlock("full_version"));
	}
}
