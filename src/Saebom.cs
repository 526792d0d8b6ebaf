/*
 * Dresses a character made of layered sprite objects. characterSetting takes one of two paths
 * depending on the static mMagicClothesFlag. The magic path loads an outfit's clothes and front
 * hair sprites from the MagicClothes resource folder. The ordinary path sets face, hair, clothes
 * and accessory atlas sprites from its arguments. useMagicItemCharacterSetting swaps the clothes,
 * hair and white-overlay sprites by item level, and IsEquipPakage asks Main whether items 21 to 23
 * are equipped, which switches the magic path to the fifth outfit.
 */
using UnityEngine;

public class Saebom : MonoBehaviour{
	
	public GameObject hairBack ;
	public GameObject body ;
	public GameObject clothes ;
	public GameObject face ;
	public GameObject face_ani ;
	public GameObject hairFront ;
	public GameObject defaultHairAccessory ;
	public GameObject eyebrow ;
	public GameObject accessory ;
	public GameObject magic_clothes ;
	public GameObject magic_hairFront ;
	public GameObject white_clothes ;
	
	/// <summary>
	/// Static, so one setting is shared by every instance and stays set until changed;
	/// characterSetting reads it on each call.
	/// </summary>
	public static bool mMagicClothesFlag = false;
	
	public void characterSetting(string faceName, int hairNo, string clothesName, string accessoryName) 
	{
		gameObject.SetActive(true) ;
		
		bool isAtryP = false;
		if(mMagicClothesFlag)
		{
			isAtryP = IsEquipPakage();
			
			clothes.SetActive(false); // date 피부색 보이지 않도록
			
			face.SetActive(true) ;
			hairFront.SetActive(false) ;
			eyebrow.SetActive(true) ;
			accessory.SetActive(false);
			face_ani.SetActive(false);
			
			// The stored outfit index is offset by one in sprite names: a stored 0 picks
			// g1_c_tran_1 and g1_h_tran_1.
			int i = PlayerPrefsManager.Instance.getPrefsInt(PlayerPrefsManager.Instance.MAGIC_CLOTHES);
			
			
			// magic mirror character setting
			
			string clothesM = Strings.Instance.sbBuilder().AppendFormat("g1_c_tran_{0}", i+1 ).ToString();
			string hairM = Strings.Instance.sbBuilder().AppendFormat("g1_h_tran_{0}", i+1 ).ToString();
			
			// Wearing the full package, or the package toggle in Main, overrides the stored index
			// with outfit 5 and shows the accessory layer.
			if(isAtryP || Main.Instance.isPakageTranBtn)
			{
				accessory.SetActive(true);
				clothesM = "g1_c_tran_5";
				hairM = "g1_h_tran_5";
			}
			
			magic_clothes.SetActive(true) ;
			magic_hairFront.SetActive(true) ;
			magic_clothes.GetComponent<UI2DSprite>().sprite2D = ResourceManager.Instance.GetSpriteRes("MagicClothes",clothesM);
			magic_hairFront.GetComponent<UI2DSprite>().sprite2D = ResourceManager.Instance.GetSpriteRes("MagicClothes",hairM);
			
			// The same condition again picks the back hair that matches outfit 5.
			if(isAtryP || Main.Instance.isPakageTranBtn)
			{
				hairBack.GetComponent<UISprite>().spriteName = "g1_h_back_6";
			}
			else
			{
				hairBack.GetComponent<UISprite>().spriteName = "g1_h_back_1";
			}
			
			
			//---------------------
			eyebrow.GetComponent<UISprite>().spriteName = "g1_b_1";
			
			
			// A null or default face hides the static face and eyebrow and shows the animated face
			// instead.
			if(faceName == null || "g1_a_1".Equals(faceName))
			{
				face.GetComponent<UISprite>().spriteName = "g1_a_1";
				
				face.SetActive(false);
				eyebrow.SetActive(false) ;
				face_ani.SetActive(true);
				
			}
			else
			{
				// Face names carry an index in their third underscore part, e.g. g1_a_3 gives 3
				// and the eyebrow g1_b_3; a name with fewer than three parts throws.
				string newName = faceName.Split('_')[2];
				eyebrow.GetComponent<UISprite>().spriteName = Strings.Instance.sbBuilder().AppendFormat("g1_b_{0}",newName).ToString();
				face.GetComponent<UISprite>().spriteName = faceName;
			}
		}
		else
		{
			bool isWhite = false;
			
			face.SetActive(true) ;
			clothes.SetActive(true) ;
			hairFront.SetActive(true) ;
			eyebrow.SetActive(true) ;
			face_ani.SetActive(false) ;
			accessory.SetActive(false) ;
			if(magic_clothes != null || magic_hairFront != null)
			{
				magic_clothes.SetActive(false) ;
				magic_hairFront.SetActive(false) ;
			}
			
			eyebrow.GetComponent<UISprite>().spriteName = "g1_b_1";
			
			if(faceName == null || "g1_a_1".Equals(faceName))
			{
				face.GetComponent<UISprite>().spriteName = "g1_a_1";
				
				face.SetActive(false);
				eyebrow.SetActive(false) ;
				face_ani.SetActive(true);
			}
			else
			{
				string newName = faceName.Split('_')[2];
				eyebrow.GetComponent<UISprite>().spriteName = Strings.Instance.sbBuilder().AppendFormat("g1_b_{0}", newName).ToString();
				face.GetComponent<UISprite>().spriteName = faceName;
			}
			
			// A negative hairNo means default hair with the default hair accessory. Values 0 to 3
			// pick styles 2, 3, 4 or the outfit-5 hair and mark the hair as changed.
			if(hairNo < 0 )
			{
				hairBack.GetComponent<UISprite>().spriteName = "g1_h_back_1";
				hairFront.GetComponent<UISprite>().spriteName = "g1_h_top_1_0";
				isWhite = false;
			}
			else
			{
				string newHairBack = "";
				string newHairTop = "";
				switch (hairNo)
				{
				case 0:
					newHairBack = "g1_h_back_2";
					newHairTop = "g1_h_top_2";
					break;
				case 1:
					newHairBack = "g1_h_back_3";
					newHairTop = "g1_h_top_3";
					break;
				case 2:
					newHairBack = "g1_h_back_4";
					newHairTop = "g1_h_top_4";
					break;
				case 3:
					newHairBack = "g1_h_back_6";
					newHairTop = "g1_h_tran_5";
					break;
				}
				
				hairBack.GetComponent<UISprite>().spriteName = newHairBack;
				hairFront.GetComponent<UISprite>().spriteName = newHairTop;
				isWhite = true;
			}
			
			if(clothesName == null)
			{
				clothes.GetComponent<UISprite>().spriteName = "g1_c_1";
			}
			else
			{
				clothes.GetComponent<UISprite>().spriteName = clothesName;
			}
		
			// Without an accessory, the default hair accessory shows only for default hair; a
			// given accessory always replaces it.
			if(accessoryName == null)
			{
				if(isWhite)
				{
					defaultHairAccessory.SetActive(false);
				}
				else
				{
					defaultHairAccessory.SetActive(true);
				}
				accessory.SetActive(false);
			}
			else
			{
				
				defaultHairAccessory.SetActive(false);
				accessory.SetActive(true);
				accessory.GetComponent<UISprite>().spriteName = accessoryName;
			}
		}
	}
	
	
	/// <summary>
	/// Levels 99 and above load the fixed outfit-5 set with its own white overlay g1_white_f. Lower
	/// levels build names from the number, e.g. 2 gives g1_c_tran_2, g1_h_tran_2 and g1_c_tran_2_w.
	/// </summary>
	public void useMagicItemCharacterSetting(int itemLevel)
	{
		gameObject.SetActive(true) ;
		
		if(itemLevel >= 99)
		{
			accessory.SetActive(true);
			string newClothes = "g1_c_tran_5";
			string newHair = "g1_h_tran_5";
			string newWhite = "g1_white_f";
			hairBack.GetComponent<UISprite>().spriteName = "g1_h_back_6";
			clothes.GetComponent<UI2DSprite>().sprite2D = ResourceManager.Instance.GetSpriteRes("MagicClothes",newClothes);
			hairFront.GetComponent<UI2DSprite>().sprite2D = ResourceManager.Instance.GetSpriteRes("MagicClothes",newHair);
			white_clothes.GetComponent<UI2DSprite>().sprite2D = ResourceManager.Instance.GetSpriteRes("MagicClothes",newWhite);
		}
		else
		{
			accessory.SetActive(false);
			string newClothes = Strings.Instance.sbBuilder().AppendFormat("g1_c_tran_{0}",itemLevel).ToString();
			string newHair = Strings.Instance.sbBuilder().AppendFormat("g1_h_tran_{0}",itemLevel).ToString();
			string newWhite = Strings.Instance.sbBuilder().AppendFormat("g1_c_tran_{0}_w",itemLevel).ToString();
			hairBack.GetComponent<UISprite>().spriteName = "g1_h_back_1";
			clothes.GetComponent<UI2DSprite>().sprite2D = ResourceManager.Instance.GetSpriteRes("MagicClothes",newClothes);
			hairFront.GetComponent<UI2DSprite>().sprite2D = ResourceManager.Instance.GetSpriteRes("MagicClothes",newHair);
			white_clothes.GetComponent<UI2DSprite>().sprite2D = ResourceManager.Instance.GetSpriteRes("MagicClothes",newWhite);
		}
	}
	
	/// <summary>
	/// True only when slot 0 holds item 21, slot 1 holds item 22 and slot 2 holds item 23. The
	/// first miss breaks out and returns false, and findNum reaches 0 only after all three checks
	/// pass.
	/// </summary>
	private bool IsEquipPakage()
	{
		// 21,22,23 === 착용 상태인지 확인
		int startItemNum = 21;
		int findNum = 3;
		
		for(int i=0; i<3 ; i++)
		{
			if(!Main.Instance.EquipItemCotains(i,startItemNum))
			{
				break;
			}
			
			startItemNum++;
			findNum--;
			if(findNum <= 0)
			{
				return true;
			}
		}
		return false;
	}
}
