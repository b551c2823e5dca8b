/*
 * Tests UIScrollList with a row prefab whose item step is 50 units down. Setting data makes one
 * child per entry, numbers each entry's IDScroll in order and places each child one step below the
 * last. Removing a row renumbers and moves up the rest. Disabling the list clears its children
 * unless CleanOnDisabled(false) was called.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace RageRun.Tests.Screens
{
	public class ScrollListTests
	{
		/// <summary>
		/// xUnit makes a new instance for each test, so every test starts from a reset host and a
		/// fresh player.
		/// </summary>
		public ScrollListTests() { Host.Reset(); ScreenKit.FreshPlayer(); }

		/// <summary>
		/// IDScroll is left unset here, for the list to assign; the tests check the values it
		/// gives.
		/// </summary>
		class Row : IUIScrollItemData
		{
			public Row(string id) { IDData = id; }
			public int IDScroll { get; set; }
			public string IDData { get; set; }
		}

		class RowItem : UIScrollItem
		{
			public string shown;
			/// <summary>
			/// Records the entry the row was given, so a test can read which data a child shows.
			/// </summary>
			protected override void fcSetItem() { shown = itemData.IDData; }
		}

		static UIScrollList List()
		{
			// A y step of -50 puts row n at n * -50, so the third row (index 2) sits at -100.
			var item = ScreenKit.Prefab<RowItem>("_test", "Row", r => r.itemSize = new Vector3(0, -50, 0));
			return ScreenKit.Build<UIScrollList>("scroll", s => s.item = item);
		}

		[Fact]
		public void OneItemPerEntryShownAndLaidOutOneStepApart()
		{
			var list = List();
			list.fcSetListData(new List<IUIScrollItemData> { new Row("a"), new Row("b"), new Row("c") });
			var items = list.fcGetListChild();
			Assert.Equal(3, items.Count);
			Assert.Equal("b", ((RowItem)items[1]).shown);
			Assert.Equal(1, items[1].itemData.IDScroll);
			Assert.Equal(new Vector3(0, -100, 0), items[2].transform.localPosition);
			Assert.Same(list.transform, items[0].transform.parent);
		}

		[Fact]
		public void UpdateOneRemoveOneAndClean()
		{
			var list = List();
			list.fcSetListData(new List<IUIScrollItemData> { new Row("a"), new Row("b"), new Row("c") });
			var b = list.fcGetListChild()[1];
			list.RemoveOne(b);
			// Unity destroys objects at the end of a frame, so a frame must pass before the
			// removed row tests as false.
			Host.Frame();
			Assert.False(b);
			// With "b" gone, "a" and "c" are renumbered 0 and 1, and "c" moves up from -100 to
			// -50.
			Assert.Equal(new[] { 0, 1 }, list.fcGetListData().ConvertAll(d => d.IDScroll).ToArray());
			Assert.Equal(new Vector3(0, -50, 0), list.fcGetListChild()[1].transform.localPosition);

			// The test expects the new entry to become the third child, after the two that remain.
			list.fcUpdataOneDataInTop(new Row("d"));
			Assert.Equal("d", ((RowItem)list.fcGetListChild()[2]).shown);

			list.fcClean();
			Assert.Empty(list.fcGetListChild());
			Assert.Empty(list.fcGetListData());
		}

		[Fact]
		public void DisabledListCleansItselfUnlessTold()
		{
			var list = List();
			list.fcSetListData(new List<IUIScrollItemData> { new Row("a") });
			// With cleaning turned off, deactivating the list keeps its row; once it is turned
			// back on, deactivating clears the list.
			list.CleanOnDisabled(false);
			list.gameObject.SetActive(false);
			Assert.Single(list.fcGetListChild());
			list.gameObject.SetActive(true);
			list.CleanOnDisabled(true);
			list.gameObject.SetActive(false);
			Assert.Empty(list.fcGetListChild());
		}
	}
}
