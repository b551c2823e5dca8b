/*
 * Tests for the dialog window and the novice guide, built and clicked through ScreenKit helpers,
 * with Host.Frame advancing the scene. The dialog tests cover which handler each button calls, the
 * OK-only layout, and the stacking of simple one-line messages. The guide test takes a node from
 * hidden to shown to clicked and checks the guide's progress after each step.
 */
using LorvaTo.Ragerun;
using UI;
using UnityEngine;
using Xunit;

namespace RageRun.Tests.Screens
{
	public class DialogAndGuideTests
	{
		/// <summary>
		/// Every test starts from reset host state and a fresh player.
		/// </summary>
		public DialogAndGuideTests() { Host.Reset(); ScreenKit.FreshPlayer(); }

		[Fact]
		public void OkAndCancelCallTheirHandlersAndCloseTheDialog()
		{
			var dialog = ScreenKit.Dialog();
			Assert.Same(dialog, DialogWindow.Instance);
			DialogWindow.ButtonType? ok = null, cancel = null;
			dialog.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_CANCEL, "sure?", b => ok = b, b => cancel = b);
			Assert.True(dialog.DialogWindowRoot.activeSelf);
			Assert.Equal("sure?", dialog.Message.text);

			ScreenKit.Click(dialog.OkButton);
			Assert.Equal(DialogWindow.ButtonType.BUTTON_OK, ok);
			Assert.Null(cancel);
			Assert.False(dialog.DialogWindowRoot.activeSelf);

			dialog.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_CANCEL, "again?", b => ok = b, b => cancel = b);
			// ok still holds BUTTON_OK from the first click, so it is cleared before cancel is
			// clicked.
			ok = null;
			ScreenKit.Click(dialog.CancelButton);
			Assert.Equal(DialogWindow.ButtonType.BUTTON_CANCEL, cancel);
			Assert.Null(ok);
			Assert.False(dialog.DialogWindowRoot.activeSelf);
		}

		[Fact]
		public void OkOnlyDialogOfTwoArgumentsHidesCancelAndCentresOk()
		{
			var dialog = ScreenKit.Dialog();
			dialog.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_ONLY, "done");
			Assert.False(dialog.CancelButton.activeSelf);
			// With Cancel hidden, OK is moved onto the midpoint marker.
			Assert.Equal(dialog.MidPointObj.transform.localPosition, dialog.OkButton.transform.localPosition);
			ScreenKit.Click(dialog.OkButton);
			Assert.False(dialog.DialogWindowRoot.activeSelf);
		}

		[Fact]
		public void OverridingLinesAfterOneHasScrolledOutEachKeepTheirOwnLine()
		{
			var dialog = ScreenKit.Dialog();
			DialogWindow.SShowSimpleDialog("first", true);
			// Waits until the first line has scrolled out and the simple panel is inactive again.
			Assert.True(ScreenKit.WaitFor(() => !dialog.simple.gameObject.activeSelf, 300));
			DialogWindow.SShowSimpleDialog("second", true);
			DialogWindow.SShowSimpleDialog("third");
			// Both later calls keep a label of their own, in call order, and neither replaces the
			// other.
			Assert.Equal(new[] { "second", "third" }, System.Array.ConvertAll(dialog.simple.GetComponentsInChildren<UILabel>(), l => l.text));
		}

		[Fact]
		public void NoviceGuideShowsItsFirstNodeAndAClickGoesToTheNext()
		{
			// Registers the arrow prefabs that guide nodes are instantiated from.
			foreach (var name in new[] { "NGArrowMain", "NGArrowShop" })
				ScreenKit.Prefab<NoviceGuideEventTrigger>("_UIResources/NoviceGuide", name, null);
			var root = new GameObject("UI Root").transform;
			var main = new GameObject("UIPMain");
			main.tag = "NG";

			// Init, SetBaseRoot and StartOneNode are called in this order, and the nodes appear
			// under root as ng1, ng2 and so on.
			NoviceGuideManager.Init(new GameObject("NGCamera"));
			NoviceGuideManager.SetBaseRoot(root);
			NoviceGuideManager.StartOneNode();
			Assert.True(NoviceGuideManager.isInNG);
			var node = root.Find("ng1");
			Assert.NotNull(node);
			var arrow = node.GetComponentInChildren<NoviceGuideEventTrigger>(true);
			Assert.False(arrow.gameObject.activeSelf);

			var button = new GameObject("ShopButton").transform;
			// ng1 is the current node, so a trigger naming ng2 is ignored.
			NoviceGuideManager.OnOutsideTrigger("ng2", button);
			Assert.False(arrow.gameObject.activeSelf, "a trigger of another node does not open this one");
			NoviceGuideManager.OnOutsideTrigger("ng1", button);
			Assert.True(arrow.gameObject.activeSelf);
			// The arrow is reparented onto the triggering button.
			Assert.Same(button, arrow.transform.parent);

			ScreenKit.Click(arrow);
			Host.Frame();
			Assert.Equal(2, NoviceGuideManager.Progress);
			Assert.Null(root.Find("ng1"));
			// Unity's bool conversion is false for a destroyed object, so this checks that button
			// was destroyed.
			Assert.False(button, "the clicked node goes with what it followed");
			var next = root.Find("ng2").GetComponentInChildren<NoviceGuideEventTrigger>(true);
			Assert.True(next.gameObject.activeSelf, "the next node opens by itself: the object it relies on is there");
			// a click on the node opened by itself runs its event: the guide ends
			ScreenKit.Click(next);
			Host.Frame();
			// Progress 0 means the guide has ended.
			Assert.Equal(0, NoviceGuideManager.Progress);
			Assert.Null(root.Find("ng2"));
		}
	}
}
