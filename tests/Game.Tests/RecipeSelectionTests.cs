/*
 * Checks the technology archive's recipe pages and the popup each recipe opens. Archive reaches
 * the archive through CraftingTests.ToArchive(1), runs the given commands, and fails on any
 * exception in the joined output. Each "buttons" line names a button, with "#n" numbering clones
 * of one name, followed by its labels in brackets.
 */
using System;
using Xunit;

public class RecipeSelectionTests : Play
{
	string Archive(params string[] commands)
	{
		string output = Do(CraftingTests.ToArchive(1)) + Do(commands);
		Assert.DoesNotContain("exception", output);
		return output;
	}

	[Fact]
	public void PagesShiftAndShowEachTechnologysLockPriceAndNewLabel()
	{
		string first = Archive("buttons");
		Assert.Contains("RecipeButton(Clone)#1  (New, Clay Brick)", first);
		Assert.Contains("RecipeButton(Clone)#2  (Locked, Red Clay Brick)", first);
		// The labels show New or Locked, then the technology's name, and for Wood Pulp Paper also
		// 250.
		Assert.Contains("RecipeButton(Clone)#3  (New, Wood Pulp Paper, 250)", first);
		Assert.DoesNotContain("ShiftLeftButton", first);

		string second = Do("click ShiftRightButton", "look", "buttons");
		Assert.Contains(string.Join(Environment.NewLine, "Semiconductors", "Batteries", "Solar Panels", "Water", "Locked", "Silicon Semiconductor"), second);
		Assert.Contains("ShiftLeftButton", second);
		// Two more right shifts reach the last page, where the right arrow is gone, and three left
		// shifts return to the first page.
		string last = Do("click ShiftRightButton", "click ShiftRightButton", "buttons");
		Assert.Contains("(Locked, Neural Implant)", last);
		Assert.DoesNotContain("ShiftRightButton", last);
		string back = Do("click ShiftLeftButton", "click ShiftLeftButton", "click ShiftLeftButton", "buttons");
		Assert.Contains("(Locked, Red Clay Brick)", back);
	}

	[Fact]
	public void TutorialOpensOnlyTheClayBrickOnOnePage()
	{
		string tutorial = Do("click StartNewGameCheckButton", "wait 1", "click 1/EraSelectClickButton", "click LoadIntoNewEraButton", "wait 1",
			"click ContinueButton", "wait 1", "click CraftingButton", "wait 1", "buttons", "click RecipeButton(Clone)#3", "look");
		// Inside the tutorial Wood Pulp Paper is locked and no page arrows show. Clicking it opens
		// no popup, since "Your best" never appears.
		Assert.Contains("RecipeButton(Clone)#1  (New, Clay Brick)", tutorial);
		Assert.Contains("RecipeButton(Clone)#3  (Locked, Wood Pulp Paper)", tutorial);
		Assert.DoesNotContain("Shift", tutorial);
		Assert.DoesNotContain("Your best", tutorial);
		Assert.DoesNotContain("exception", tutorial);
	}

	[Fact]
	public void PopupShowsBestScoreThresholdsAndConstructOnlyWhenOpen()
	{
		string open = Archive("click RecipeButton(Clone)#3", "look", "click CloseButton", "look", "click RecipeButton(Clone)#2", "buttons");
		// The open popup lists Construct, the description, the name, "---" as the best score
		// before any craft, and then 160 and 120.
		Assert.Contains(string.Join(Environment.NewLine, "Construct", "Paper made from wood pulp pressed into sheets and dried.", "Wood Pulp Paper", "Your best: ---", "160", "120"), open);
		// Splitting on "Your best" and subtracting one from the part count counts its occurrences.
		// Exactly one means the locked Red Clay Brick opened no popup after the paper's popup was
		// closed.
		Assert.Equal(1, open.Split("Your best").Length - 1);
		Assert.Contains("CloseButton", open);
		Assert.DoesNotContain("ConstructButton", open);
	}

	[Fact]
	public void ConstructCraftsTheChosenTargetAndTheClayBrickStartsItsTutorial()
	{
		string paper = Archive("click RecipeButton(Clone)#3", "click ConstructButton", "wait 1", "click z_MaterialsShopButton", "look");
		Assert.Contains("scene: Crafting", paper);
		Assert.Contains("Wood", paper);
		// Wood Pulp Paper, constructed outside the tutorial, opens the laboratory with no
		// tutorial, and the shop offers Wood. The Clay Brick started the same way begins the
		// tutorial.
		Assert.DoesNotContain("Skip tutorial", paper);

		string brick = Do("click ShopCloseButton", "click ShowLeaveSceneForArchivePopupButton", "click LeaveSceneButton", "wait 1", "click RecipeButton(Clone)#1", "click ConstructButton", "wait 1", "look", "click z_MaterialsShopButton", "look");
		Assert.Contains("Welcome to the laboratory!", brick);
		Assert.Contains("Dry Clay", brick);
		Assert.DoesNotContain("exception", brick);
	}

	[Fact]
	public void CraftedTechnologyShowsItsStarsScoreAndInfo()
	{
		Do(CraftingTests.ToArchive(1));
		Do(CraftingTests.CraftPaper);
		string archive = Do("click TechnologyCompleteButton", "wait 1", "click CraftingButton", "wait 1", "look", "click RecipeButton(Clone)#3", "look");
		Assert.Contains(string.Join(Environment.NewLine, "Wood Pulp Paper", "250", "★", "★", "★"), archive);
		// After paper has been crafted, the archive shows three stars and a best score of 97.
		Assert.Contains("Your best: 97", archive);
		string info = Do("click CloseButton", "click TechnologyButton", "look", "click HideTechnologyInfoPopupButton", "look");
		Assert.Contains(string.Join(Environment.NewLine, "Wood Pulp Paper", "Paper made from wood pulp pressed into sheets and dried."), info);
		Assert.Equal(1, info.Split("Paper made from").Length - 1);
		Assert.DoesNotContain("exception", archive + info);
	}
}
