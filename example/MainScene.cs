// The host's part of the main scene: the objects and inspector fields that Unity's scene file would hold
// beside Main (title bar, popups, black overlay, camera, tap particle), built in code since engine scenes
// are not written here.
using System;
using UnityEngine;

/// <summary>
/// Builds the main scene's objects in code and wires them into the fields of TitleView, Popup,
/// BuyHeart_Event, HeartEvent_Event and Main. Make creates each object: roots start inactive, while
/// children are active themselves and so wake when their root does. Label walks a slash path,
/// creating missing children, and gets or adds a component at the end. Build makes every root
/// inactive, fills the fields, then activates the roots in a fixed order.
/// </summary>
public static class MainScene
{
	/// <summary>
	/// Each name must also be a public field of Popup. Build assigns the popup object to that field
	/// by reflection, using this same name.
	/// </summary>
	public static readonly string[] PopupNames = { "attend", "notice", "magicBox", "card", "buySkinShip", "charm", "hiddenStory",
		"heart", "heartEvent", "coupon", "magicTest", "videoAd", "magicItemUpgrade", "couponReward", "kakaoYellow", "package", "timeEvent" };

	/// <summary>An object under parent (a root when null) with the given components, inactive until the scene is done.</summary>
	public static GameObject Make(string name, Transform parent, params Type[] components)
	{
		GameObject go = new GameObject(name);
		// Deactivating the object before adding components means a root wakes only when Build
		// activates it.
		go.SetActive(false);
		if (parent != null)
		{
			go.transform.SetParent(parent, false);
			go.SetActive(true);
		}
		foreach (Type t in components)
		{
			go.AddComponent(t);
		}
		return go;
	}

	/// <summary>A button as NGUI holds it: a ClickEventReceiver that sends OnClick to receiver.</summary>
	public static GameObject Button(string name, Transform parent, GameObject receiver)
	{
		GameObject button = Make(name, parent, typeof(BoxCollider2D));
		button.AddComponent<ClickEventReceiver>().Reciver = receiver;
		return button;
	}

	/// <summary>
	/// For example, "heart/txt" under boxGroup finds or makes a child "heart", then "txt" under it,
	/// and returns the UILabel on "txt", adding one if none exists. Repeated calls reuse the
	/// existing objects, because Find only matches direct children by name.
	/// </summary>
	public static T Label<T>(string path, Transform parent) where T : Component
	{
		Transform t = parent;
		foreach (string part in path.Split('/'))
		{
			Transform child = t.Find(part);
			t = child != null ? child : Make(part, t).transform;
		}
		T c = t.GetComponent<T>();
		return c != null ? c : t.gameObject.AddComponent<T>();
	}

	/// <summary>Builds the main scene and activates it in scene order; Main's Awake, OnEnable and Start follow from the player loop.</summary>
	public static Main Build()
	{
		GameObject camera = Make("Camera", null, typeof(Camera));
		GameObject black = Make("Black", null, typeof(UIPanel));
		GameObject particle = Make("ClickParticle", null, typeof(ParticleSystem));

		GameObject titleBarObj = Make("TitleBar", null, typeof(UIPanel));
		TitleView titleView = titleBarObj.AddComponent<TitleView>();
		titleView.goldTxt = Label<UILabel>("gold", titleBarObj.transform);
		titleView.gObjBack = Button("back", titleBarObj.transform, titleBarObj);
		Button("heart", titleBarObj.transform, titleBarObj);
		titleView.hideADObject = new GameObject[] {
			Button("free1", titleBarObj.transform, titleBarObj), Button("free2", titleBarObj.transform, titleBarObj), Button("free3", titleBarObj.transform, titleBarObj) };

		GameObject popupObj = Make("Popup", null);
		Popup popup = popupObj.AddComponent<Popup>();
		foreach (string name in PopupNames)
		{
			GameObject p = Make(name, popupObj.transform, typeof(UIPanel));
			// Each popup panel is switched off itself, so it stays hidden when the Popup root is
			// activated.
			p.SetActive(false);
			Make("bg", p.transform, typeof(UISprite), typeof(TweenAlpha));
			GameObject box = Make("boxGroup", p.transform, typeof(UIPanel), typeof(TweenScale), typeof(TweenAlpha));
			Label<UILabel>("comment", box.transform);
			Label<UILabel>("heart/txt", box.transform);
			Label<UILabel>("charm/txt", box.transform);
			Label<UILabel>("reward/Label", box.transform);
			Make("card", box.transform);
			GameObject buttons = Make("btnGroup", box.transform);
			// The "yes" and "close" buttons send their OnClick to the Popup root, not to the panel
			// they sit in.
			Button("yes", Make("one", buttons.transform).transform, popupObj);
			GameObject two = Make("two", buttons.transform);
			Button("yes", two.transform, popupObj);
			Button("close", two.transform, popupObj);
			// GetField matches this field by the popup's name.
			typeof(Popup).GetField(name).SetValue(popup, p);
		}
		popup.gObjCards = new GameObject[6];
		for (int i = 0; i < popup.gObjCards.Length; i++)
		{
			// These card objects are roots but are left out of the final activation, so they stay
			// inactive.
			popup.gObjCards[i] = Make("card_" + (i + 1), null, typeof(UISprite), typeof(Animator));
		}
		// This finds the label that Label created at "heart/txt" in the heart popup.
		titleView.uLabelPopupGoldTxt = new UILabel[] { popup.heart.transform.Find("boxGroup/heart/txt").GetComponent<UILabel>() };

		BuyHeart_Event buyHeart = popup.heart.AddComponent<BuyHeart_Event>();
		buyHeart.uLabelHeartTxt = popup.heart.transform.Find("boxGroup/heart/txt").GetComponent<UILabel>();
		// Empty arrays stand in for billing items and ad objects that this scene does not build.
		buyHeart.gObjBillingItems = new GameObject[0];
		buyHeart.hideADObject = new GameObject[0];
		HeartEvent_Event heartEvent = popup.heartEvent.AddComponent<HeartEvent_Event>();
		heartEvent.uLabelHeartTxt = popup.heartEvent.transform.Find("boxGroup/heart/txt").GetComponent<UILabel>();
		heartEvent.items = new GameObject[0];
		heartEvent.hideADObject = new GameObject[0];

		GameObject twitter = Make("TwitterManager", null, typeof(TwitterManager));

		GameObject mainObj = Make("Main", null);
		Main main = mainObj.AddComponent<Main>();
		main.mMainCamera = camera.GetComponent<Camera>();
		main.gObjBlack = black;
		main.gObjClickParticle = particle;
		main.titleBar = titleBarObj;
		main.popup = popup;
		main.buyHeartEvent = buyHeart;
		main.heartEventEvent = heartEvent;

		// Roots are activated in this order, with Main last. Black and the card_ objects are never
		// activated here.
		foreach (GameObject go in new[] { camera, particle, twitter, popupObj, titleBarObj, mainObj })
		{
			go.SetActive(true);
		}
		return main;
	}
}
