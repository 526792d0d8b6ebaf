/// <summary>
/// Coupon_ event.
/// 
/// 2014.11.6
/// </summary>
using UnityEngine;

/// <summary>
/// Coupon entry panel. It makes sure a coupon user number exists, fetching one once and saving it
/// to prefs. It then redeems the typed code through a chain of three server calls, each started
/// from the previous callback, and grants the reward only at the end.
/// </summary>
public class Coupon_Event : EventManager
{
	public UIInput uInput;

	/// <summary>
	/// An empty value means no user number yet. Redemption is refused until couponUserCallBack
	/// stores one.
	/// </summary>
	private string couponUserNo = string.Empty;

	/// <summary>
	/// The code is saved at click time, so the later callbacks reuse this value even if the input
	/// field changes in the meantime.
	/// </summary>
	private string couponStr = string.Empty;


	/// <summary>
	/// ビヘイビアが表示された時に呼ばれる
	/// </summary>
	void OnEnable()
	{
		// フォーカット解除
		uInput.value = string.Empty;
		uInput.RemoveFocus();
		
		couponUserNo =  MonoSingleton<PlayerPrefsManager>.Instance.getPrefsString(MonoSingleton<PlayerPrefsManager>.Instance.COUPON_USER);

		// The fetch happens only when prefs hold no number, so once a number is saved, later
		// openings skip the network call.
		if(string.Empty.Equals(couponUserNo)){
			StartCoroutine(MonoSingleton<WWWNetwork>.Instance.getCouponUser(new WWWNetwork.PacketCallBack( couponUserCallBack)));
		}
	}


	/// <summary>
	/// クリックされたオブジェクトに応じて何かする関数
	/// </summary>
	public override void OnClick(GameObject gui)
	{
		MonoSingleton<Main>.Instance.playSingleffect("e_button");

		if("yes".Equals(gui.name)){
			// Guards against clicking before the user-number fetch has finished or after it has
			// failed.
			if(string.Empty.Equals(couponUserNo)){
				string mess = Localization.Get("COUPON_VALIDITY_FAIL");
				tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", mess, null, null, false);
				return;
			}
			couponStr = uInput.value;
			if(string.Empty.Equals(couponStr)){
				string mess = Localization.Get("COUPON_INSERT_MESSAGE");
				tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", mess, null, null, false);
				return;
			}

			// The code is uppercased here and in each later request of the chain, so case typed by
			// the user does not matter. The chain is check, then use, then confirm.
			StartCoroutine(MonoSingleton<WWWNetwork>.Instance.getCheckCoupon(new WWWNetwork.PacketCallBack( checkCouponCallBack), couponUserNo, couponStr.ToUpper()));
		}

	}

	public void couponUserCallBack(string packet)
	{
		JSONObject returnJSON = new JSONObject(packet);
		if (returnJSON == null)
		{
			Debug.LogError("Failed Result:" + packet);
			return;
		}

		// A "N" code stops here. The code string itself is used as the localization key for the
		// popup text.
		if("N".Equals( returnJSON["code"].str)){
			string mess = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat(Localization.Get(returnJSON["code"].str)).ToString();
			tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", mess, null, null, false);
			return;
		}

		// "desc" carries the user number. It is persisted so it survives restarts and later visits
		// to the panel.
		couponUserNo = returnJSON["desc"].str;
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsString(MonoSingleton<PlayerPrefsManager>.Instance.COUPON_USER, couponUserNo);


	}


	public void checkCouponCallBack(string packet)
	{
		JSONObject returnJSON = new JSONObject(packet);
		if (returnJSON == null)
		{
			Debug.LogError("Failed Result:" + packet);
			return;
		}
		// Only "NUC" moves on to the use request. Any other code is shown to the user as a
		// localized message, and the chain ends.
		if("NUC".Equals( returnJSON["code"].str)){
			// クーポン使用
			StartCoroutine(MonoSingleton<WWWNetwork>.Instance.getCouponUse(new WWWNetwork.PacketCallBack( useCouponCallBack), couponUserNo, couponStr.ToUpper()));
		} else {
			string mess = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat(Localization.Get(returnJSON["code"].str)).ToString();
			tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", mess, null, null, false);
			return;
		}


	}

	public void useCouponCallBack(string packet)
	{
		JSONObject returnJSON = new JSONObject(packet);
		if (returnJSON == null)
		{
			Debug.LogError("Failed Result:" + packet);
			return;
		}

		// Only "Y" moves on to the confirm request. Every other code ends the chain with a
		// message.
		if("Y".Equals( returnJSON["code"].str)){
			// クーポン確認
			StartCoroutine(MonoSingleton<WWWNetwork>.Instance.getCouponConf(new WWWNetwork.PacketCallBack( confCouponCallBack), couponUserNo, couponStr.ToUpper()));
		} else {
			string mess = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat(Localization.Get(returnJSON["code"].str)).ToString();
			tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", mess, null, null, false);
			return;
		}
	}

	public void confCouponCallBack(string packet)
	{
		JSONObject returnJSON = new JSONObject(packet);
		if (returnJSON == null)
		{
			Debug.LogError("Failed Result:" + packet);
			return;
		}
		if("Y".Equals( returnJSON["code"].str)){
			// 報酬表示
			MonoSingleton<PlayerPrefsManager>.Instance.setPrefsGold(2000);
			MonoSingleton<Main>.Instance.titleBar.GetComponent<TitleView>().viewGoldUI();
			//〇マイに挑戦状
			string itemKey = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}_{2}", MonoSingleton<PlayerPrefsManager>.Instance.GIRL_ITEM, 0, 4).ToString();
			MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(itemKey, true);

			int charmScore = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.LOOK_CHARM_SCORE);
			// A read-modify-write on the stored charm score. For example, a stored 50 becomes 80.
			charmScore += 30;
			MonoSingleton<PlayerPrefsManager>.Instance.setPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.LOOK_CHARM_SCORE, charmScore);

			// The field and its focus are cleared before the reward popup opens, leaving an empty
			// input behind it.
			uInput.value = string.Empty;
			uInput.RemoveFocus();
			tallaDexSingleTone<Popup>.Instance.OpenPopUP("couponReward", null, null, null, false);

		} else {
			string mess = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat(Localization.Get(returnJSON["code"].str)).ToString();
			tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", mess, null, null, false);
			return;
		}
	}
}
