/*
 * Tests the inventory dialog and the tutorial manager on hand-built objects without the main menu
 * scene. The inventory test sets GameData.Inventory directly and checks the slot counts, the info
 * panel and the selection frame. The tutorial tests build the four page objects and the character,
 * then follow how NextPage, Skip and the tutorial button move between pages and how the current
 * step is saved in Settings.
 */
using System.Linq;
using API;
using RTLTMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
	[Fact]
	public void J13_InventoryDialog_ShowsCountsAndItemInfo()
	{
		// Only two item types have counts: 3 elixirs and 1200 look packs.
		GameData.Inventory = new[] { new InventoryItem { Type = InventoryItemType.LifeElixir, Quantity = 3 }, new InventoryItem { Type = InventoryItemType.LookPack, Quantity = 1200 } };
		Inventory inventory = null;
		Engine.Build(() =>
		{
			var dialog = Engine.Create("Canvas/Inventory", typeof(RectTransform));
			Engine.Create("Canvas/Inventory/Dialog/CloseButton", typeof(Button));
			Engine.Create("Canvas/Inventory/Dialog/Info/Icon", typeof(Image));
			foreach (var text in new[] { "Title", "Stock", "Description/Text" })
				Engine.Create("Canvas/Inventory/Dialog/Info/" + text, typeof(RTLTextMeshPro));
			// Nine slots, each with a button, a frame, an icon using sprite "item" plus the index,
			// and a stock label.
			for (int i = 0; i < 9; i++)
			{
				Engine.Create($"Canvas/Inventory/Dialog/Items/{i}", typeof(Button));
				Engine.Create($"Canvas/Inventory/Dialog/Items/{i}/Frame", typeof(Image));
				Engine.Create($"Canvas/Inventory/Dialog/Items/{i}/Icon", typeof(Image)).GetComponent<Image>().sprite = Resources.Load<Sprite>("item" + i);
				Engine.Create($"Canvas/Inventory/Dialog/Items/{i}/Stock/Text", typeof(RTLTextMeshPro));
			}
			// The dialog starts inactive, and the Inventory component is given a reference to it.
			dialog.SetActive(false);
			inventory = Engine.Create("Canvas/InventoryButton", typeof(Inventory)).GetComponent<Inventory>();
			inventory.InventoryDialogObject = dialog;
		});

		inventory.ShowDialog();
		// Slot 0 holds the elixir and slot 3 the look pack; slot labels group digits as "1,200",
		// and the info panel first describes slot 0.
		Assert.Equal("3", Text("Canvas/Inventory/Dialog/Items/0/Stock/Text").text);
		Assert.Equal("1,200", Text("Canvas/Inventory/Dialog/Items/3/Stock/Text").text);
		Assert.Equal("موجودی: 3", Text("Canvas/Inventory/Dialog/Info/Stock").text);

		Click("Canvas/Inventory/Dialog/Items/3");
		Assert.Equal("کهربا", Text("Canvas/Inventory/Dialog/Info/Title").text);
		// The info panel shows the same count without grouping, as 1200.
		Assert.Equal("موجودی: 1200", Text("Canvas/Inventory/Dialog/Info/Stock").text);
		Assert.Contains("زیباتر", Text("Canvas/Inventory/Dialog/Info/Description/Text").text);
		// The info icon reuses the clicked slot's sprite.
		Assert.Equal("item3", GameObject.Find("Canvas/Inventory/Dialog/Info/Icon").GetComponent<Image>().sprite.name);
		// Only the selected slot's frame is white.
		Assert.Equal(Color.white, GameObject.Find("Canvas/Inventory/Dialog/Items/3/Frame").GetComponent<Image>().color);
		Assert.NotEqual(Color.white, GameObject.Find("Canvas/Inventory/Dialog/Items/0/Frame").GetComponent<Image>().color);

		Click("Canvas/Inventory/Dialog/CloseButton");
		// After closing, GameObject.Find returns nothing active at the dialog's path.
		Assert.Null(GameObject.Find("Canvas/Inventory"));
	}

	TutorialManager Tutorial()
	{
		Settings.Load();
		// A single sample in group 1; the second test shows that EnmFormGroup.Male picks the male
		// character.
		GameData.TestSamples = new[] { new TestSample { TestId = 1, TestGroup = 1 } };
		TutorialManager tutorial = null;
		Engine.Build(() =>
		{
			foreach (var child in new[] { "1", "2", "3", "4", "Character" })
				Engine.Create("Canvas/Tutorial/" + child, typeof(RectTransform)).SetActive(false);
			tutorial = Engine.Create("Canvas/Tutorial", typeof(Animator), typeof(TutorialManager)).GetComponent<TutorialManager>();
			// The animator and the character transform go into private fields by name.
			Engine.Set(tutorial, "anim", tutorial.GetComponent<Animator>());
			Engine.Set(tutorial, "characterPos", tutorial.transform.Find("Character"));
		});
		return tutorial;
	}

	const string Steps = "Canvas/Tutorial/";

	[Fact]
	public void J17_Tutorial_StepsFollowTheSavedStep()
	{
		var tutorial = Tutorial();
		// With freshly loaded settings the tutorial starts at page 1 with the W1 animation.
		Assert.True(Shown(Steps + "1") && Shown(Steps + "Character"));
		Assert.Equal("W1", tutorial.GetComponent<Animator>().CurrentState);

		// NextPage(2) is ignored while page 1 is showing; NextPage(1) moves to page 2 and saves
		// step 2.
		tutorial.NextPage(2);
		Assert.True(Shown(Steps + "1"));
		tutorial.NextPage(1);
		Assert.True(Shown(Steps + "2") && !Shown(Steps + "1"));
		Assert.Equal(2, Settings.Data.TutorialStep);
		// At page 2, NextPage(2) moves the character off screen to x = -10000.
		tutorial.NextPage(2);
		Assert.Equal(-10000f, GameObject.Find("Canvas/Tutorial/Character").GetComponent<RectTransform>().anchoredPosition.x);

		// Skip saves step 0 and hides the pages and character; the tutorial button starts again
		// from page 1.
		tutorial.Skip();
		Assert.Equal(0, Settings.Data.TutorialStep);
		Assert.False(Shown(Steps + "3") || Shown(Steps + "Character"));
		tutorial.TutorialButtonClicked();
		Assert.True(Shown(Steps + "1"));
	}

	[Fact]
	public void J17_Tutorial_SkippedStaysOffAndMaleGroupPlaysMaleCharacter()
	{
		Settings.Load();
		// A saved step of 0 keeps the tutorial hidden when it is built.
		Settings.Data.TutorialStep = 0;
		Settings.Save();
		var tutorial = Tutorial();
		Assert.False(Shown(Steps + "1") || Shown(Steps + "Character"));

		GameData.TestSamples = new[] { new TestSample { TestId = 1, TestGroup = EnmFormGroup.Male } };
		tutorial.TutorialButtonClicked();
		// The Male group plays M1 where group 1 played W1.
		Assert.Equal("M1", tutorial.GetComponent<Animator>().CurrentState);
		tutorial.NextPage(1);
		tutorial.NextPage(2);
		tutorial.NextPage(3);
		tutorial.NextPage(4);
		// After NextPage is called for pages 1 to 4 in order, the last page and the character are
		// hidden.
		Assert.False(Shown(Steps + "4") || Shown(Steps + "Character"));
	}
}
