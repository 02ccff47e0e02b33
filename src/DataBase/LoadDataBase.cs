/*
 * Keeps one player's profile and hearts state in static fields and stores both as JSON under the
 * "UserInfo" and "hearts" keys through ZPlayerPrefs. initilize sets up the prefs encryption, loads
 * the profile or builds defaults, loads or rebuilds the hearts, then saves. Every property getter
 * calls initilize first while status is false. Hearts are a fixed set of slots: UseHeart empties
 * one and stamps a reload time, RecheckHearts refills slots whose time has passed, and the pack
 * upgrades grow the slot count and rebuild the slots. Cloud data passed to getCloudResult replaces
 * the local profile only when both its level and its top score are higher.
 */
using System;
using UnityEngine;


namespace DataBase
{
	public static class LoadDataBase
	{

		/// <summary>
		/// Set only by initilize, to the result of its final Save. While it is false, each property
		/// getter runs initilize before reading info.
		/// </summary>
		static bool status = false;
		static bool encryptInit = false;

		/// <summary>
		/// The order matters. Encryption must be set up before any ZPlayerPrefs access, and info
		/// must exist before HeartsCheck, which sizes the heart arrays from info.heartsLevel. The
		/// closing Save writes any defaults, so the next launch's Load finds the "UserInfo" key.
		/// </summary>
		public static bool initilize()
		{
			
			if (!encryptInit) {
				initEncrypt ();
			}
			status = Load ();
			if (!status) {			
				ResetInfo ();
			}
			HeartsCheck (false);
			status = Save ();
			return status;
		}


		/// <summary>
		/// When reset is true or no "hearts" key exists, this builds three arrays of length
		/// info.heartsLevel with every slot active and stamped with the current time, then stores
		/// them. For example, heartsLevel 5 gives five active slots. Otherwise the stored JSON is
		/// read back with whatever slot count it was saved with.
		/// </summary>
		static void HeartsCheck(bool reset)
		{

			if (reset || !ZPlayerPrefs.HasKey ("hearts")) {
				hearts = new HeartsStatus ();
				hearts.activeStatus = new bool[info.heartsLevel];
				hearts.reloadTime = new string[info.heartsLevel];
				hearts.ballsStatus = new bool[info.heartsLevel];
				for (int i = 0; i < hearts.activeStatus.Length; i++) {
					if (i < info.heartsLevel) {
						hearts.activeStatus [i] = true;
						hearts.ballsStatus [i] = true;
						// The reload time is kept as the text form of the Int64 from
						// DateTime.ToBinary. RecheckHearts turns it back with Convert.ToInt64 and
						// DateTime.FromBinary.
						hearts.reloadTime [i] = DateTime.Now.ToBinary ().ToString ();
					} else {
						hearts.activeStatus [i] = false;
						hearts.ballsStatus [i] = false;
						hearts.reloadTime [i] =  DateTime.Now.ToBinary().ToString();
					}
				}
				string s = JsonUtility.ToJson(hearts);
				ZPlayerPrefs.SetString("hearts",s);
			} else {
				hearts = JsonUtility.FromJson<HeartsStatus> (ZPlayerPrefs.GetString ("hearts"));
			}

		}

		/// <summary>
		/// Writes info and hearts together under their keys. When info is null, nothing is written
		/// and false is returned.
		/// </summary>
		public static bool Save()
		{
			// parse then save
			if (info != null) {
				string s = JsonUtility.ToJson(info);
				ZPlayerPrefs.SetString("UserInfo",s);

				s = JsonUtility.ToJson(hearts);
				Debug.Log (s); 
				ZPlayerPrefs.SetString("hearts",s);
				return true;
			} else {
				return false;
			}
		}


		/// <summary>
		/// Replaces info only when the "UserInfo" key exists. Otherwise it returns false and leaves
		/// info as it was. The hearts are not read here.
		/// </summary>
		public static bool Load()
		{
			if (ZPlayerPrefs.HasKey("UserInfo")) {				
				info = JsonUtility.FromJson<UserInfo>(ZPlayerPrefs.GetString("UserInfo"));
				return true;
			} else {
				return false;
			}
		}


		/// <summary>
		/// Builds a fresh profile with the starting settings and counters. platform stays null on
		/// anything other than Android or iPhone.
		/// </summary>
		static void ResetInfo()
		{
			info = new UserInfo ();
			info.name = "No Name";
			info.level = 0;
			info.topScore = 0;
			info.email = "";
			info.fireBaseToken = "";
			info.ads = false;
			info.gameID = "";
			info.fireAuthId = "";

			if (Application.platform == RuntimePlatform.Android) {
				info.platform = "Android";
			}
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
				info.platform = "IOS";
			}
				
			info.rotationSpeed = 2;
			info.sound = true;
			info.music = true;
			info.sfx = true;
			info.vibration = true;
			info.playTime = 0;
			info.destroyElement = 0;
			info.passObstical = 0;
			info.travelDistance = 0;
			info.losetime = 0;
			info.videoWatched = 0;
			info.bannerWatched = 0;
			info.instantiateWatched = 0;
			info.lastGamePercent = 0;
			info.needSync = false;

			// Three slots is the first tier that UpgradeHeartsPack and UseHeart recognise.
			info.heartsLevel = 3;
			// One threshold per ball id, rising by 7 from 0 across 26 entries, read back by
			// GetBallStatus.
			info.ballsActiveLevel = new int[]{
				0,7,14,21,28,35,42,49,56,63,70,77,84,91,98,105,112,119,126,133,140,147,154,161,168,175
			};


		}
			
			
		/// <summary>
		/// Serialized whole by JsonUtility, so these public fields are exactly the members of the
		/// stored "UserInfo" JSON.
		/// </summary>
		public class UserInfo
		{
			public string name;
			public int level;
			public double topScore;
			public string gameID;
			public string email;
			public string fireBaseToken;
			public string fireAuthId;
			public bool ads;
			public float lastGamePercent;

			public int heartsLevel;

			public string platform;
			public bool signedIn;
			public string fireBaseID;

			public float rotationSpeed;
			public bool sound;
			public bool music;
			public bool sfx;
			public bool vibration;


			public float playTime;
			public int playLevel;
			public int destroyElement;
			public int passObstical;
			public int hitStaticObstical;
			public int hitDynamicObstical;
			public int hitWall;
			public int hitMidleWall;
			public float travelDistance;
			public int heartsUseCount;
			public int gameBeginCount;

			public int winTime;
			public int losetime;

			public int videoWatchedCompleted;
			public int videoWatched;
			public int bannerWatched;
			public int instantiateWatched;

			public int btn_shop_clicked;
			public int btn_share_clicked;
			public int btn_rate_us_clicked;
			public int btn_watch_ad_clicked;
			public int btn_hearts_use_clicked;
			public int btn_notanks_clicked;
			public int btn_setting_clicked;
			public int btn_leaderBoard_clicked;
			public int btn_shop_item_1_clicked;
			public int btn_shop_item_2_clicked;
			public int btn_shop_item_3_clicked;
			public int btn_shop_item_4_clicked;
			public int btn_shop_item_5_clicked;
			public int btn_shop_item_remove_add_clicked;
			public int[] ballsActiveLevel;

			public bool needSync;

		}
		/// <summary>
		/// Three parallel arrays indexed by heart slot. HeartsCheck always creates them with the
		/// same length.
		/// </summary>
		public class HeartsStatus
		{
			public bool[] ballsStatus;
			public string[] reloadTime;
			public bool[] activeStatus;

		}
		/// <summary>
		/// Like every property below, the getter initializes lazily, but the setter writes straight
		/// into info. Setters therefore need info to be loaded already, and a change is not stored
		/// until Save runs.
		/// </summary>
		public static  string Name
		{
			get
			{
				if (!status) {
					initilize ();				
				}
				return info.name;
			}
			set
			{
				info.name = value;
			}
		}
		public static bool NeedSync
		{
			get
			{
				if (!status) {
					initilize ();				
				}
				return info.needSync;
			}
			set
			{
				info.needSync = value;
			}
		}
		public static string GameID
		{
			get
			{
				if (!status) {
					initilize ();				
				}
				return info.gameID;
			}
			set
			{
				info.gameID = value;
			}
		}

		public static int Level
		{
			get
			{
				if (!status) {
					initilize ();				
				}
				return  info.level;
			}
			set
			{
				info.level = value;
			}
		}
		public static  string Platfrom
		{
			get
			{
				if (!status) {
					initilize ();				
				}
				return info.platform;
			}
			set
			{
				info.platform = value;
			}
		}


		
		public static double TopScore
		{
			get
			{
				if (!status) {
					initilize ();				
				}
				return info.topScore;
			}
			set
			{
				info.topScore = value;
			}
		}
		public static bool SignedIn
		{
			get
			{
				if (!status) {
					initilize ();				
				}
				return info.signedIn;
			}
			set
			{
				info.signedIn = value;
			}
		}
		public static string FirebaseID
		{
			get
			{
				if (!status) {
					initilize ();				
				}
				return info.fireBaseID;
			}
			set
			{
				info.fireBaseID = value;
			}
		}
		public static string Email
		{
			get
			{
				if (!status) {
					initilize ();				
				}
				return info.email;
			}
			set
			{
				info.email = value;
			}
		}
		public static string FireBaseToken
		{
			get
			{
				if (!status) {
					initilize ();				
				}
				return info.fireBaseToken;
			}
			set
			{
				info.fireBaseToken = value;
			}
		}
		public static string FireAuthId
		{
			get
			{
				if (!status) {
					initilize ();				
				}
				return info.fireAuthId;
			}
			set
			{
				info.fireAuthId = value;
			}
		}
		public static bool Ads
		{
			get
			{
				if (!status) {
					initilize ();				
				}
				return info.ads;
			}
			set
			{
				info.ads = value;
			}
		}
		public static float LastGamePercent
		{
			get
			{
				if (!status) {
					initilize ();				
				}
				return info.lastGamePercent;
			}
			set
			{
				info.lastGamePercent = value;
			}
		}
		public static float RotationSpeed
		{
			get
			{
				if (!status) {
					initilize ();				
				}
				return info.rotationSpeed;
			}
			set
			{
				info.rotationSpeed = value;
			}
		}
		public static bool Sound
		{
			get
			{
				if (!status) {
					initilize ();				
				}
				return info.sound;
			}
			set
			{
				info.sound = value;
			}
		}
		public static bool Music
		{
			get
			{
				if (!status) {
					initilize ();				
				}
				return info.music;
			}
			set
			{
				info.music = value;
			}
		}
		public static bool Sfx
		{
			get
			{
				if (!status) {
					initilize ();				
				}
				return info.sfx;
			}
			set
			{
				info.sfx = value;
			}
		}
		public static bool Vibration
		{
			get
			{
				if (!status) {
					initilize ();				
				}
				return info.vibration;
			}
			set
			{
				info.vibration = value;
			}
		}
		public static float PlayTime
		{
			get
			{
				if (!status) {
					initilize ();				
				}
				return info.playTime;
			}
			set
			{
				info.playTime = value;
			}
		}
		public static int DestroyElement
		{
			get
			{
				if (!status) {
					initilize ();				
				}
				return info.destroyElement;
			}
			set
			{
				info.destroyElement = value;
			}
		}
		public static int PassObstical
		{
			get
			{
				if (!status) {
					initilize ();				
				}
				return info.passObstical;
			}
			set
			{
				info.passObstical = value;
			}
		}

		public static float TravelDistance
		{
			get
			{
				if (!status) {
					initilize ();				
				}
				return info.travelDistance;
			}
			set
			{
				info.travelDistance = value;
			}
		}
		public static int WinTime
		{
			get
			{
				if (!status) {
					initilize ();				
				}
				return info.winTime;
			}
			set
			{
				info.winTime = value;
			}
		}
		public static int  Losetime
		{
			get
			{
				if (!status) {
					initilize ();				
				}
				return info.losetime;
			}
			set
			{
				info.losetime = value;
			}
		}
		public static int VideoWatched
		{
			get
			{
				if (!status) {
					initilize ();				
				}
				return info.videoWatched;
			}
			set
			{
				info.videoWatched = value;
			}
		}
		public static int BannerWatched
		{
			get
			{
				if (!status) {
					initilize ();				
				}
				return info.bannerWatched;
			}
			set
			{
				info.bannerWatched = value;
			}
		}
		public static int InstantiateWatched
		{
			get
			{
				if (!status) {
					initilize ();				
				}
				return info.instantiateWatched;
			}
			set
			{
				info.instantiateWatched = value;
			}
		}
		/// <summary>
		/// Returns the threshold for a ball id, or 10000 for any id past the end of the table. For
		/// example, id 3 gives 21 and id 26 gives 10000. A negative id indexes the array directly
		/// and throws.
		/// </summary>
		public static int GetBallStatus(int id)
		{

			if (!status) {
				initilize ();				
			}
			if (id < info.ballsActiveLevel.Length) {
				return info.ballsActiveLevel [id];
			} else {
				return 10000;
			}
		}
		public static int btn_shop_clicked
		{
			get
			{
				if (!status) {
					initilize ();				
				}
				return info.btn_shop_clicked;
			}
			set
			{
				info.btn_shop_clicked = value;
			}
		}
		public static int btn_share_clicked
		{
			get
			{
				if (!status) {
					initilize ();				
				}
				return info.btn_share_clicked;
			}
			set
			{
				info.btn_share_clicked = value;
			}
		}
		public static int btn_rate_us_clicked
		{
			get
			{
				if (!status) {
					initilize ();				
				}
				return info.btn_rate_us_clicked;
			}
			set
			{
				info.btn_rate_us_clicked = value;
			}
		}
		public static int btn_watch_ad_clicked
		{
			get
			{
				if (!status) {
					initilize ();				
				}
				return info.btn_watch_ad_clicked;
			}
			set
			{
				info.btn_watch_ad_clicked = value;
			}
		}
		public static int btn_hearts_use_clicked
		{
			get
			{
				if (!status) {
					initilize ();				
				}
				return info.btn_hearts_use_clicked;
			}
			set
			{
				info.btn_hearts_use_clicked = value;
			}
		}
		public static int btn_notanks_clicked
		{
			get
			{
				if (!status) {
					initilize ();				
				}
				return info.btn_notanks_clicked;
			}
			set
			{
				info.btn_notanks_clicked = value;
			}
		}
		public static int btn_setting_clicked
		{
			get
			{
				if (!status) {
					initilize ();				
				}
				return info.btn_setting_clicked;
			}
			set
			{
				info.btn_setting_clicked = value;
			}
		}
		public static int btn_leaderBoard_clicked
		{
			get
			{
				if (!status) {
					initilize ();				
				}
				return info.btn_leaderBoard_clicked;
			}
			set
			{
				info.btn_leaderBoard_clicked = value;
			}
		}
		public static int btn_shop_item_1_clicked
		{
			get
			{
				if (!status) {
					initilize ();				
				}
				return info.btn_shop_item_1_clicked;
			}
			set
			{
				info.btn_shop_item_1_clicked = value;
			}
		}
		public static int btn_shop_item_2_clicked
		{
			get
			{
				if (!status) {
					initilize ();				
				}
				return info.btn_shop_item_2_clicked;
			}
			set
			{
				info.btn_shop_item_2_clicked = value;
			}
		}
		public static int btn_shop_item_3_clicked
		{
			get
			{
				if (!status) {
					initilize ();				
				}
				return info.btn_shop_item_3_clicked;
			}
			set
			{
				info.btn_shop_item_3_clicked = value;
			}
		}
		public static int btn_shop_item_4_clicked
		{
			get
			{
				if (!status) {
					initilize ();				
				}
				return info.btn_shop_item_4_clicked;
			}
			set
			{
				info.btn_shop_item_4_clicked = value;
			}
		}
		public static int btn_shop_item_5_clicked
		{
			get
			{
				if (!status) {
					initilize ();				
				}
				return info.btn_shop_item_5_clicked;
			}
			set
			{
				info.btn_shop_item_5_clicked = value;
			}
		}
		public static int btn_shop_item_remove_add_clicked
		{
			get
			{
				if (!status) {
					initilize ();				
				}
				return info.btn_shop_item_remove_add_clicked;
			}
			set
			{
				info.btn_shop_item_remove_add_clicked = value;
			}
		}




		static bool checkInitilize()
		{
			return false;
		}

		static void checkInitilized()
		{

		}

		#region hearts

		/// <summary>
		/// Counts the active slots. This reads hearts without initializing, so initilize must
		/// already have run.
		/// </summary>
		public static int GetRemainedHearts()
		{
			int value = 0; 
			for (int i = 0; i < hearts.activeStatus.Length; i++) {
				if (hearts.activeStatus [i]) {
					value++;
				}
			}
			return value;
		}

		/// <summary>
		/// Scans from the last slot down, so hearts are used from the end of the array. The reload
		/// delay depends on heartsLevel: 3 gives 2 hours, 5 gives 90 minutes, 10 gives 1 hour and
		/// 15 gives 30 minutes. Any other level gives no delay. For example, level 5 used at 10:00
		/// stamps 11:30. The change is saved at once. The method returns false when no slot is
		/// active.
		/// </summary>
		public static bool UseHeart()
		{
			if (GetRemainedHearts () > 0) {
				for (int i = hearts.activeStatus.Length - 1; i >= 0; i--) {
					if (hearts.activeStatus [i]) {
						hearts.activeStatus [i] = false;
						DateTime reloadTime = DateTime.Now;
						Debug.Log (reloadTime.ToShortTimeString ());
						if (info.heartsLevel == 3) {
							reloadTime = reloadTime.AddHours (2);
						} else if (info.heartsLevel == 5) {
							reloadTime = reloadTime.AddMinutes (90);
						} else if (info.heartsLevel == 10) {
							reloadTime = reloadTime.AddHours (1);
						} else if (info.heartsLevel == 15) {
							reloadTime = reloadTime.AddMinutes (30);
						} 
						Debug.Log (reloadTime.ToShortTimeString ());
						hearts.reloadTime [i] = reloadTime.ToBinary().ToString();
						Save ();
						return true;
					}				
				}
				return false;
			} else {
				return false;
			}
		}
		/// <summary>
		/// Returns the raw ToBinary text of the highest-index empty slot, which the caller must
		/// decode, or "nothing" when every slot is active.
		/// </summary>
		public static string NextHeartTime()
		{
			for (int i = hearts.activeStatus.Length - 1; i >= 0; i--) {
				if (hearts.activeStatus [i] == false) {
					return hearts.reloadTime [i];
				}				
			}
			return "nothing";
		}
		/// <summary>
		/// Marks active every empty slot whose reload time is earlier than now, then saves even if
		/// no slot changed.
		/// </summary>
		public static void RecheckHearts()
		{
			for (int i = 0; i < hearts.activeStatus.Length; i++) {
				if (hearts.activeStatus [i] == false) {
					DateTime reloadTime = DateTime.FromBinary (System.Convert.ToInt64 (hearts.reloadTime [i]));
					DateTime now = DateTime.Now;
					if (reloadTime < now) {
						hearts.activeStatus [i] = true;
					}
				}
			}
			Save ();
		}

		/// <summary>
		/// Load first overwrites info from storage, so any setter changes not yet saved are
		/// dropped. The level steps 3 to 5, 5 to 10, or 10 to 15, and stays at 15 otherwise.
		/// HeartsCheck(true) then rebuilds all slots as active, which discards pending reload
		/// times.
		/// </summary>
		public static bool UpgradeHeartsPack()
		{
			Load ();
			if (info.heartsLevel == 3) {
				info.heartsLevel = 5;
			}
			else if (info.heartsLevel == 5) {
				info.heartsLevel = 10;
			}
			else if (info.heartsLevel == 10) {
				info.heartsLevel = 15;
			}
			HeartsCheck (true);
			Save ();
			return Save ();
		}
		
		/// <summary>
		/// Jumps straight to the 15-slot tier from any level, then rebuilds all slots as active and
		/// saves.
		/// </summary>
		public static bool FullUpgradeHeartsPack()
		{
			Load();
			info.heartsLevel = 15;
			HeartsCheck(true);
			return Save();
		}


		/// <summary>
		/// Reads info without lazy initialization, so initilize must have run first.
		/// </summary>
		public static int GetHeartsLevel()
		{			
			return info.heartsLevel;
		}
		#endregion
		#region menusync
		/// <summary>
		/// Sends the last saved "UserInfo" JSON, not unsaved in-memory changes, to
		/// GooglePlayGame.instance. The result is always false.
		/// </summary>
		public static bool SaveToCloud()
		{
			GooglePlayGame.instance.SaveToCloud (ZPlayerPrefs.GetString ("UserInfo"));
			return false;		
		}
		public static bool LoadFromCloud()
		{
			return false;
		}

		/// <summary>
		/// Both the level and the top score must beat the local ones. For example, cloud level 4
		/// with score 900 against local level 3 with score 1000 keeps the local profile. An
		/// accepted profile is written to storage and reloaded; the hearts are left alone. Parse
		/// errors are swallowed.
		/// </summary>
		public static void getCloudResult(string data)
		{
			try
			{
				UserInfo cloudData = JsonUtility.FromJson<UserInfo>(data);
				if (cloudData.level > info.level && cloudData.topScore > info.topScore) {
					ZPlayerPrefs.SetString ("UserInfo", data);
					Load ();
				}
			}
			catch (Exception)
			{
			}
		}





		#endregion
		private static UserInfo info;
		private static HeartsStatus hearts;
		private static string result;

		/// <summary>
		/// Must run before any ZPlayerPrefs read or write. initilize calls it first for that
		/// reason.
		/// </summary>
		static void initEncrypt()
		{
			ZPlayerPrefs.Initialize ("YOUR_PREFS_PASSWORD", "YOUR_PREFS_SALT");
		}


	}
}
