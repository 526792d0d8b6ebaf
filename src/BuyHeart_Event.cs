/// <summary>
/// Buy heart_ event.
/// ハート購入用クラス
/// 2014.11.7
/// </summary>
using IgaworksUnityAOS;
using UnityEngine;

/// <summary>
/// Heart shop panel. While enabled, it listens for purchase success and shows the stored gold value
/// in uLabelHeartTxt. Clicks go either to one of three free-heart ad or offerwall options or to an
/// in-app purchase. The reward is applied only when the purchase event comes back.
/// </summary>
public class BuyHeart_Event : EventManagerSingleTone<BuyHeart_Event>
{
	public UILabel uLabelHeartTxt;				// ハートのテキスト
	public GameObject[] gObjBillingItems;		// ハート費で買える物

	public GameObject[] hideADObject;			//アド使って無い時は非表示

	/// <summary>
	/// ビヘイビアが表示された時に呼ばれる
	/// </summary>
	void OnEnable()
	{
		// Paired with the removal in OnDisable, so a purchase only credits hearts through this
		// panel while the panel is enabled.
		BecomeInappManager.PurchaseSucceedEvent += OnPurchaseSucceed;
		setHeart();

		setBillingItemData();

		if (!BecomeAdPlugin.Instance.isUseBecomeAd()) {
			// Ad-only objects are hidden one by one and are never shown again by this class, even
			// if ads become available later.
			HideObject(hideADObject);
		}
	}

	protected override void OnDisable()
	{
		BecomeInappManager.PurchaseSucceedEvent -= OnPurchaseSucceed;
	}

	void OnPurchaseSucceed(BecomeInappManager.Product product )
	{
		// The credited amount is the product's product_give_cash. The flag below is set only for
		// that one product id, and only when the flag is still false.
		GiveHeart( product.product_give_cash);

		if(string.Equals("firstlove.heart115000", product.product_id) && 
			!MonoSingleton<PlayerPrefsManager>.Instance.
			getPrefsBoolean(MonoSingleton<PlayerPrefsManager>
			                .Instance.AD_NOT_SHOW)){
			MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(
				MonoSingleton<PlayerPrefsManager>.Instance.AD_NOT_SHOW, true);
		}
	}

	// ハートの増加
	void GiveHeart(int _value )
	{
		// マネージャーにハートの保存をリクエスト
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsGold(_value);
		// タイトルバー(ゴールドとジェムの部分)の値を更新
		MonoSingleton<Main>.Instance.titleBar.GetComponent<TitleView>().viewGoldUI();
		
		// 自身のハートを更新
		setHeart();
		
	}

	// ハートをセットする関数
	public void setHeart()
	{
		int heart = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsGold();
		// The label mirrors the stored value, so it must be refreshed after every change to the
		// gold prefs.
		this.uLabelHeartTxt.text = heart.ToString();
	}
	
	/// <summary>
	/// クリックされたオブジェクトに応じて何かする関数
	/// </summary>
	public override void OnClick(GameObject gui)
	{
		MonoSingleton<Main>.Instance.playSingleffect("e_button");

		if("free1".Equals(gui.name)){
			GMOSmaADManager.Instance.GMOSmaADCanPlayVideo();

		} else if("free2".Equals(gui.name)){

			BecomeVideoAds.Instance.showVideo();

		} else if("free3".Equals(gui.name)){
			IgaworksUnityPluginAOS.Adpopcorn.openOfferwall();
		}  else if("buy".Equals(gui.name)){
			// The item index is the part of the parent's name after the first underscore. For
			// example, a parent named "item_2" gives 2. A parent name with no underscore, or with
			// a non-numeric part there, throws.
			int cashItem  = int.Parse(gui.transform.parent.name.Split('_')[1]);
			buyCash(cashItem);
		}
	}

	/// <summary>
	/// 有料イベントの値を読み込んで設定する
	/// </summary>
	void setBillingItemData()
	{
	}

	/// <summary>
	/// Buys the cash.
	/// </summary>
	void buyCash( int cashItem)
	{
		// The index picks the product name from INAPP_PRODUCT_NAME. No hearts are given here; they
		// arrive later through OnPurchaseSucceed.
		BecomeInappManager.Instance.InappPurchase( MonoSingleton<Strings>.Instance.INAPP_PRODUCT_NAME[cashItem]);
	}

	void HideObject(GameObject[] _obj){
		for(int i=0; i<_obj.Length; i++){
			_obj[i].SetActive(false);
		}
	}

}
