using UnityEngine;

//이미지 정보 리스트
public class ImgDatas : MonoSingleton<ImgDatas> {
	//보상 이미지 리스트(여자)
	//(모자0 / 상의1 / 옷2 / 장비3)
	public string[][] GIRL_ITEM_LIST = new string[][] {
		new string[] { "character_hair_1", "character_clothes_1", "character_acc_1", "character_pack_1" },
		new string[] { "character_hair_2", "character_clothes_2", "character_acc_2", "character_pack_2" },
		new string[] { "character_hair_3", "character_clothes_3", "character_acc_3", "character_pack_3" }
	};

	//여자 의상 리스트
	public string[] GIRL_CLOTHES = new string[] { "g1_c_1", "g1_c_2", "g1_c_3", "g1_c_4", "g1_c_tran_5" };

	//여자 액세서리 리스트
	public string[] GIRL_ACCESSORY = new string[] { "g1_h_top_5_1", "g1_h_top_5_2", "g1_h_top_5_3", "g1_h_top_5_4" };

	//타로 의상 리스트
	public string[] TARO_CLOTHES = new string[] { "p_b_1", "p_b_2", "p_b_3" };

	//편지전달 아이콘
	public string[] TRANSFER_ICON = new string[] { "profile_all_1", "profile_all_2", "profile_all_3", "profile_all_4", "profile_all_5" };

	//스킨십 캐릭터 프로필 아이콘
	public string[] SKINSHIP_PROFILE_ICON = new string[] {"profile_all_0", "profile_all_1", "profile_all_2", "profile_all_3", "profile_all_4", "profile_all_5"};
}
