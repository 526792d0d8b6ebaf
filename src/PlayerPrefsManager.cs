using UnityEngine;
using System;

// 플레이어 설정 정리 파일

public class PlayerPrefsManager : MonoSingleton<PlayerPrefsManager> {
	
	public bool security; // 보안 적용 암호화 저장
	private string[] strGroup;
	private string[] floatGroup;
	//-------------------------저장 키 목록 ---------------
	public string TUTORIAL = "tutorial";					// 튜토리얼 플레이 기록
	public string COUPON_USER = "coupon_user";					// 쿠폰 유저  "Y" || "N"
	public string FIRST_PLAY = "first_play";					// 컨티뉴를 사용해서 끝났을 때만 표시
	public string PREFS_GOLD = "prefs_gold";					// 골드 
	public string EPISODE_PLAY_COUNT = "episode_play_count";	// 광고 플레이 스킵 하트 줄이기 등 사용  < - 설마 2,147,483,647 까지 가는 사람은 없겠지
	public string GAME_VOLUME = "game_volume";					// 게임의 원활함이 우선임
	public string BGM_VOLUME = "bgm_volume";
	public string EFFECT_VOLUME = "effect_volume";				// 게임의 원활함이 우선임
	public string GIRL_ITEM = "girl_item";						// 여신 레벨
	public string GIRL_ITEM_ON = "girl_item_on";				// 여신 로~ㄱ
	public string TARO_ITEM = "taro_item";						// 타로 레벨
	public string TARO_ITEM_ON = "taro_item_on";				// 타로 로~ㄱ
	public string LOOK_CHARM_SCORE = "look_charm_score";
	public string CHARM_SCORE = "charm_score";	// 태오, 아샤, 루카스	 key + _나이 숫자 
	public string STORY_CHOICE = "story_choice";// 선택해서 ENDING 에 들어 간 각 캐릭터		key + _나이 숫자 
	public string EPISODE_NO = "episode_no";		// 에피소드 번호 key + _나이 숫자
	public string MAGIC_MIRROR = "magic_mirror";	// 마법의 거울
	public string MAGIC_CLOTHES = "magic_clothes";	// 마법의 의상
	public string MAGIC_STICK = "magic_stick";		// 마법의 지팡이
	public string MAGIC_CARD = "magic_card";		// 마법 기능 테스트
	public string SKINSHIP_COUNT = "skinship_count";//스킨쉽 진행 횟수
	public string DATE_START = "date_start";		// 데이트 시작 
	public string DATE_MEN = "date_men";			// 남자캐릭터 감성레벨	(DATE_MEN_4 .. DATE_MEN_8 ..DATE_MEN_14) 
	public string DATE_ILLUST = "date_illust";		// 데이트 일러스트       “TODAY DATE STORY”라는 제목으로 That’s all ~ 까지
	public string ENDING_ILLUST = "ending_illust";	// ending 일러스트
	public string SELLANEX_INFO = "sellanex_info";		// 배너 다운로드 제한
	public string MAGIC_TEST = "magic_test"; 		// 마법 시험
	public string CHARM_CHECK = "charm_check"; 		// 매력 퀴즈
	public string MAGIC_TEST_TARO_ITEM = "magic_test_taro_item"; 	// 마법 시험 타로 아이템
	public string REVIEW_KEY = "review_key"; 		// 리뷰 등록요청
	public string ATTEND_KEY = "attend_key"; 		// 출석 체크
	public string VIDEOAD_KEY = "videoAd_key"; 		// 동영상 광고 시청
	public string MIDDLEAD_KEY = "middleAd_key"; 		// 미들 광고 노출
	public string GOLD_EVENT = "gold_event"; 		// 골드 이벤트
	public string HIDDEN_STORY_OPEN = "hidden_story_open"; 	// 스토리 하든
	public string ENDING_MEN = "ending_men";
	public string KAKAO_YELLOW_KEY = "kakao_yellow_key";
	public string JAEHA_INFO = "jaeha_info";
	public readonly string SPECIAL_PACKAGE_KEY = "special_package_key";
	public readonly string SPECIAL_PACKAGE_POPUP_KEY = "special_package_popup_key";
	public readonly string SPECIAL_PACKAGE_POPUP_TODAY_KEY = "special_package_popup_today_key";
	// 트위터 포스팅 기능
	public readonly string DATE_TWITTER_POST = "date_twitter";			// 트위터에 데이트 공유여부
	public readonly string ENDING_TWITTER_POST = "ending_twitter";		// 트위터에 ENDING  공유여부
	public readonly string DRESS_TWITTER_POST = "dress_twitter";			// 트위터에 DRESS  공유여부
	public readonly string AD_NOT_SHOW = "ad_not_show";					// 광고 배너 미노출
	
	/// <summary>
	/// Runs before field initializers? No: field initializers run first, so the key strings are
	/// already set when these groups are built.
	/// </summary>
	public PlayerPrefsManager(){
		// Only keys listed here are stored and read back as strings under security; any other key
		// is treated as an int unless it is in floatGroup.
		strGroup = new string[]{COUPON_USER,STORY_CHOICE,STORY_CHOICE+"_1",STORY_CHOICE+"_2",ATTEND_KEY};
		// Float keys must be listed here, otherwise setPrefs casts the boxed float to int and
		// throws.
		floatGroup = new string[]{BGM_VOLUME,EFFECT_VOLUME};
	}
	
	/// <summary>
	/// Deletes only these exact keys: charm scores 0 to 2, story choices 1 and 2, the episode
	/// number, and the listed episode-suffixed keys.
	/// </summary>
	public void dataReset(){
		int i;
		string key;
		for(i=0 ; i<3;i++){
			key = Strings.Instance.sbBuilder().AppendFormat("{0}_{1}",CHARM_SCORE,i).ToString();
			PlayerPrefs.DeleteKey(key);
		}
		string key1 = Strings.Instance.sbBuilder().AppendFormat("{0}_{1}",STORY_CHOICE,1).ToString();
		string key2 = Strings.Instance.sbBuilder().AppendFormat("{0}_{1}",STORY_CHOICE,2).ToString();
		PlayerPrefs.DeleteKey(key1);
		PlayerPrefs.DeleteKey(key2);
		PlayerPrefs.DeleteKey(EPISODE_NO);
		//등뒤 마법
		int [] back = {5,9,13};
		int j;
		string keyBack;
		
		for(j=0;j<back.Length;j++){
			keyBack = Strings.Instance.sbBuilder().AppendFormat("{0}_{1}",MAGIC_TEST,back[j]).ToString();
			PlayerPrefs.DeleteKey(keyBack);
		}
		
		int [] morning = {8,14,18};
		int k;
		string keyMorning;
		
		for(k=0;k<morning.Length;k++){
			keyMorning = Strings.Instance.sbBuilder().AppendFormat("{0}_{1}",CHARM_CHECK,morning[k]).ToString();
			PlayerPrefs.DeleteKey(keyMorning);
		}
		
		PlayerPrefs.DeleteKey(MAGIC_TEST_TARO_ITEM);
		
		int [] date = {4,8,14};
		int l;
		string keyDate;
		
		for(l=0;l<date.Length;l++){
			keyDate = Strings.Instance.sbBuilder().AppendFormat("{0}_{1}",DATE_START,date[l]).ToString();
			PlayerPrefs.DeleteKey(keyDate);
		}
		
		// Clears DATE_MEN_0 to DATE_MEN_5 only.
		for(int m=0; m<6;m++){
			string men = Strings.Instance.sbBuilder().AppendFormat("{0}_{1}",DATE_MEN,m).ToString();
			PlayerPrefs.DeleteKey(men);
		}
		
	}
	
	/// <summary>
	/// Adds to the stored gold rather than replacing it; a negative value subtracts. The int sum
	/// can overflow without a check.
	/// </summary>
	public void setPrefsGold(int gold){
		if(security){
			// An absent key reads back as 0, so the first call stores just the given amount.
			int newGold = Convert.ToInt32(getPrefs(PREFS_GOLD))+gold;
			setPrefs(PREFS_GOLD,newGold);
		}else{
			int newGold = PlayerPrefs.GetInt(PREFS_GOLD) + gold;
			PlayerPrefs.SetInt(PREFS_GOLD,newGold);
		}
	}
	public void setPrefsInt(string name, int num){
		if(security){
			setPrefs(name,num);
		}else{
			PlayerPrefs.SetInt(name,num);
		}
	}
	public void setPrefsString(string name, string data){
		if(security){
			setPrefs(name,data);
		}else{
			PlayerPrefs.SetString(name,data);
		}
	}
	public void setPrefsBoolean(string name, bool data){
		int setValue=0;
		if(data){
			setValue=1;
		}
		if(security){
			setPrefs(name,setValue);
		}else{
			PlayerPrefs.SetInt(name,setValue);
		}
	}
	public void setPrefsFloat(string name, float num){
		if(security){
			setPrefs(name,num);
		}else{
			PlayerPrefs.SetFloat(name,num);
		}
	}
	
	//-----------------------------------------------------------------------
	public int getPrefsGold(){
		return getPrefsInt(PREFS_GOLD);
	}
	/// <summary>
	/// Under security a missing key yields 0 for int keys, or an empty string for string-group
	/// keys, which Convert.ToInt32 cannot parse.
	/// </summary>
	public int getPrefsInt(string name){
		if(security){
			return Convert.ToInt32(getPrefs(name));
		}else{
			return PlayerPrefs.GetInt(name);
		}
	}
	public string getPrefsString(string name){
		if(security){
			// A key not in strGroup that is missing comes back as boxed 0, and this cast then
			// throws.
			return (string)getPrefs(name);
		}else{
			return PlayerPrefs.GetString(name);
		}
	}
	/// <summary>
	/// Any nonzero stored value counts as true.
	/// </summary>
	public bool getPrefsBoolean(string name){
		bool bData=false;
		if(security){
			if(Convert.ToInt32(getPrefs(name))==0){
				bData = false;
			}else{
				bData = true;
			}
		}else{
			if(PlayerPrefs.GetInt(name)==0){
				bData = false;   
			}else{
				bData = true;
			}
		}
		return bData;
	}
	public float getPrefsFloat(string name){
		if(security){
			return Convert.ToSingle(getPrefs(name));
		}else{
			return PlayerPrefs.GetFloat(name);
		}
	}
	
	/// <summary>
	/// Under security every value is stored as an encrypted string, so reading uses GetString
	/// whatever the logical type.
	/// </summary>
	private object getPrefs(string key){
		string result = PlayerPrefs.GetString(key);
		
		object value = null;
		// An empty stored string means the key is missing; the default depends on which group the
		// key belongs to.
		if(string.Empty.Equals(result)){
			if(checkStringPrefsKey(key)){
				value = string.Empty;
			}else{
				value = 0;
			}
		}else{
			value = AES256Cipher.Instance.AES_decrypt(result);
		}
		return value;
	}
	
	/// <summary>
	/// The boxed param must match the key's group exactly (string, float or int); a mismatched
	/// unboxing cast throws InvalidCastException.
	/// </summary>
	private void setPrefs(string key, object param){
		string plainValue = null;
		string strValue = null;
		int intValue = 0;
		float floatValue = 0;
		
		if(checkStringPrefsKey(key)){
			strValue =(string)param;
			plainValue = strValue;
		}else if(checkFloatPrefsKey(key)){
			floatValue =(float)param;
			// The float is written with the current culture's format and read back with
			// Convert.ToSingle, also culture-dependent.
			plainValue = floatValue.ToString();
		}else{
			intValue = (int)param;
			plainValue = intValue.ToString();
		}
		
		string encryptedValue = AES256Cipher.Instance.AES_encrypt(plainValue);
		PlayerPrefs.SetString(key,encryptedValue);
	}
	
	
	private bool checkStringPrefsKey(string key){
		for(int i=0; i<strGroup.Length;i++){
			if(strGroup[i].Equals(key)){
				return true;
			}
		}
		return false;
	}
	
	private bool checkFloatPrefsKey(string key){
		for(int i=0; i<floatGroup.Length;i++){
			if(floatGroup[i].Equals(key)){
				return true;
			}
		}
		return false;
	}
	
}
