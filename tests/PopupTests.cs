/*
 * Drives the Popup singleton through its buttons: a notice with a callback, a popup stacked over
 * it, an unknown name, and a second Popup object. It checks popupStack, each callback answer and
 * which button group shows, and Press sends the click the same way a tap would.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PopupTests : World
{
	/// <summary>
	/// The button is looked up under boxGroup/btnGroup, so path names the group and the button,
	/// such as two/yes; an absent path makes Find return null and the .gameObject access throws.
	/// </summary>
	private static void Press(GameObject popup, string path)
	{
		// NGUI sends OnClick to the button; its ClickEventReceiver hands it to the Popup script.
		popup.transform.Find("boxGroup/btnGroup/" + path).gameObject.SendMessage("OnClick");
	}

	[Fact]
	public void NoticeShowsItsTextAndEachButtonAnswersItsCallbackOnce()
	{
		Main main = StartMain();
		Popup popup = main.popup;
		List<bool> answers = new List<bool>();
		// Each answer is recorded, and the caller given to OpenPopUP must come back unchanged.
		Popup.CALLBACK callback = (ok, caller) => { answers.Add(ok); Assert.Equal("me", caller); };

		// The final true selects the two-button group: one stays hidden and two shows, as asserted
		// below.
		popup.OpenPopUP("notice", "Line one.", callback, "me", true);
		Assert.True(popup.notice.activeSelf);
		Assert.Equal("Line one.", popup.notice.transform.Find("boxGroup/comment").GetComponent<UILabel>().text);
		Assert.False(popup.notice.transform.Find("boxGroup/btnGroup/one").gameObject.activeSelf);
		Assert.True(popup.notice.transform.Find("boxGroup/btnGroup/two").gameObject.activeSelf);
		Assert.Single(popup.popupStack);

		Press(popup.notice, "two/yes");
		Assert.Equal(new[] { true }, answers);
		Assert.False(popup.notice.activeSelf);
		Assert.Empty(popup.popupStack);

		// Opened again with no text, the notice keeps the last comment and switches to the
		// one-button group.
		popup.OpenPopUP("notice");
		Assert.True(popup.notice.transform.Find("boxGroup/btnGroup/one").gameObject.activeSelf);
		Assert.Equal("Line one.", popup.notice.transform.Find("boxGroup/comment").GetComponent<UILabel>().text);
		// heart is pushed over the open notice; closing it answers false and uncovers the notice,
		// whose one/yes then adds no answer, leaving the count at 2.
		popup.OpenPopUP("heart", null, callback, "me");
		Press(popup.heart, "two/close");
		Assert.Equal(new[] { true, false }, answers);
		Assert.True(popup.notice.activeSelf);
		Press(popup.notice, "one/yes");
		Assert.Equal(2, answers.Count);
		Assert.Empty(popup.popupStack);

		// An unknown name pushes nothing and leaves checkGameobject null.
		popup.OpenPopUP("unknown", "x", callback, null);
		Assert.Empty(popup.popupStack);
		Assert.Null(popup.checkGameobject);

		// a second Popup (a copy in a loaded scene) removes itself and leaves the first as the instance
		GameObject copy = new GameObject("Popup copy", typeof(Popup));
		// One frame lets the copy's start-up run; Unity's == null is true once the object is
		// destroyed.
		PlayerLoop.Frame();
		Assert.True(copy == null);
		Assert.Same(popup, tallaDexSingleTone<Popup>.Instance);
		NoScriptErrors();
	}
}
