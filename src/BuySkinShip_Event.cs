/// <summary>
/// Buy skin ship_ event.
/// スキンシップを購入する時の制御
/// 2014.12.15
/// </summary>
using IgaworksUnityAOS;
using UnityEngine;

/// <summary>
/// Skinship purchase popup. On enable it fills the price label from Strings and hides ad-only
/// objects when ads are off. Its one button starts a video ad and closes the popup.
/// </summary>
public class BuySkinShip_Event : EventManager
{
	public UILabel uLabelPriceTxt;
	
	public GameObject[] hideADObject;			//アド使って無い時は非表示

	/// <summary>
	/// ビヘイビアが表示された時に呼ばれる
	/// </summary>
	void OnEnable()
	{

		uLabelPriceTxt.text = MonoSingleton<Strings>.Instance.PLUS_SKINSHIP_COUNT_GOLD;

		if (!BecomeAdPlugin.Instance.isUseBecomeAd()) {
			HideObject(hideADObject);
		}
	}
	
	
	/// <summary>
	/// クリックされたオブジェクトに応じて何かする関数
	/// </summary>
	public override void OnClick(GameObject gui)
	{
		MonoSingleton<Main>.Instance.playSingleffect("e_button");

		if("video".Equals(gui.name)){
			BecomeVideoAds.Instance.showVideo();
			// The popup closes right after the video is requested, without waiting for the video
			// to finish, so any reward has to come from whoever handles the video events.
			tallaDexSingleTone<Popup>.Instance.ClosPopUP(false);

		}
	} 

	void HideObject(GameObject[] objects){
		for(int i=0; i<objects.Length; i++){
			objects[i].SetActive(false);
		}
	}

}
