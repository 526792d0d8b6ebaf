/*
 * Checks two things through the game's singletons: that DataPaser fills DataInfo's lists from the
 * resource tables in row order with typed fields, and that the magic item upgrade popup stays open
 * on its upgrade button but closes on its ad button, leaving the popup stack empty.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DataTableTests : World
{
	[Fact]
	public void TablesLoadFromResourcesIntoDataInfoRowByRow()
	{
		MonoSingleton<DataPaser>.Instance.getDataXMLTable("episode", 3);
		DialogTable[] rows = MonoSingleton<DataInfo>.Instance.getDialogTableList().ToArray();
		Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, rows.Select(r => r.idx).ToArray());
		Assert.Equal(0, rows[2].tag_type);
		Assert.Equal(new[] { 0, 10, 5 }, new[] { rows[2].favorPoint_0, rows[2].favorPoint_1, rows[2].favorPoint_2 });
		Assert.Equal("Answer 2.", rows[2].line_1);
		Assert.Equal(-1, rows[1].ani);
		Assert.Equal(10, rows[5].end);

		// The test expects every button loaded for 2 to carry menNo 2, with btnNo running 1 to 5
		// in row order.
		MonoSingleton<DataPaser>.Instance.getSkinShipBtnData(2);
		SkinShipBtnData[] buttons = MonoSingleton<DataInfo>.Instance.getSkinShipBtnDataList().ToArray();
		Assert.Equal(new[] { 1, 2, 3, 4, 5 }, buttons.Select(b => b.btnNo).ToArray());
		Assert.All(buttons, b => Assert.Equal(2, b.menNo));
		Assert.Equal(-100f, buttons[1].x);
	}

	[Fact]
	public void UpgradePopupsAdButtonClosesIt()
	{
		Main main = StartMain();
		MagicItemUpgradePopup_Event upgrade = main.popup.magicItemUpgrade.AddComponent<MagicItemUpgradePopup_Event>();
		main.popup.OpenPopUP("magicItemUpgrade");
		Click(upgrade, "upgrade");
		Assert.True(main.popup.magicItemUpgrade.activeSelf);
		Click(upgrade, "openAd");
		Assert.False(main.popup.magicItemUpgrade.activeSelf);
		Assert.Empty(main.popup.popupStack);
	}
}
