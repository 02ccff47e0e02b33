/*
 * Shows progress toward level-based rewards on a bar with a moving indicator, and raises a reward
 * dialog when a range is completed. RefreshRewardMeter reads the saved level and finds the
 * RewardInfo range that holds it. It then places the indicator and sets the fill from tables
 * indexed by the distance to the range end. The last rewarded level is kept in the lastReward
 * preference so each reward shows once. Awake seeds that preference before any refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardMeter : MonoBehaviour {

	public static RewardMeter instance;

	public int rewardStep ;
	public int maxRewardLevel ;
	public int[] indicatorPoses ;
	public float[] fillSteps ;
	private float InitTime ;
	public Image bar ;
	public RectTransform indicPos ;
	public Text label_1 ;
	public Text label_2 ;
	public Text label_r ;
	public GameObject rewardDialog ;
	public GameObject rewardEffect ;
	public GameObject[] rewardIcons ;

	[System.Serializable]
	public class RewardInfo{
		public int beginLevel ;
		public int endLevel ;
		public GameObject rewardIcon ;
	}
	public RewardInfo[] info ;


	void Awake () {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
        if (!PlayerPrefs.HasKey ("lastReward")) {
			// -1 matches no level, so the first range end can still give a reward.
			PlayerPrefs.SetInt ("lastReward", -1);
		}
	}

	void OnEnable () {
	}

    public void RefreshRewardMeter()
    {
   

        InitTime = Time.time + 999999;

		// Update Level Load
		DataBase.LoadDataBase.initilize ();



		bool changeIndic = false;

		int localLevel = 0;
		if (DataBase.LoadDataBase.Level >= 0) {
			localLevel = DataBase.LoadDataBase.Level;
		}
		// The meter works on the level before the saved one: a saved 5 gives 4, while a saved 0
		// stays 0 and sets changeIndic.
		if (localLevel != 0)
			localLevel-- ;
		else
			changeIndic = true;

		int lastRewardLevel = PlayerPrefs.GetInt ("lastReward");

		// At or past maxRewardLevel the bar shows full with MAX, and lastReward is pinned at that
		// level.
		if (localLevel >= maxRewardLevel) {
			label_1.text = "--" ;
			label_2.text = "MAX" ;
			bar.fillAmount = 1 ;
			PlayerPrefs.SetInt ("lastReward", maxRewardLevel);

		} else {

			label_1.text = "--" ;
			label_2.text = "MAX" ;
			bar.fillAmount = 1 ;



			int indicPosVal = 0;
			int rangeIndex = 0;
			// The loop does not break, so when ranges overlap the last matching one wins; with no
			// match, rangeIndex stays 0.
			for (int i = 0; i < info.Length; i++) {
				if (localLevel >= info [i].beginLevel && localLevel <= info [i].endLevel) {
					// If this level was already rewarded and another range follows, the meter
					// moves into the next range and counts one level further.
					if(lastRewardLevel == localLevel && i+1 < info.Length){
						rangeIndex = i + 1;
						localLevel ++;
						changeIndic = true ;
					}else{
						rangeIndex = i;
					}
				}
			}
			label_1.text = info [rangeIndex].beginLevel.ToString ();
			label_2.text = info [rangeIndex].endLevel.ToString ();
			label_r.text = (localLevel).ToString ();
			// The distance to the range end indexes indicatorPoses and fillSteps, so both need an
			// entry for the widest range: range 0 to 7 at level 4 gives 3.
			indicPosVal = info [rangeIndex].endLevel - localLevel;

            Debug.Log(indicPosVal.ToString() + "---------------------" + localLevel.ToString() + "---" + info[rangeIndex].beginLevel.ToString() + "---" + info[rangeIndex].endLevel.ToString());
           
			indicPos.localPosition = new Vector3(indicatorPoses[indicPosVal],indicPos.localPosition.y,indicPos.localPosition.z);
			// Reaching the range end at a level not yet rewarded opens the reward.
			if (indicPosVal == 0 && lastRewardLevel != localLevel) {
				// With rewardStep 8, localLevel 7 gives (7 + 1) / 8 = 1. An index past rewardIcons
				// leaves the dialog shut, lastReward unchanged and the bar full.
				int rewardIndex = (localLevel + 1) / rewardStep;
				Debug.Log ("=================> reward index : " + rewardIndex.ToString ());
				if (rewardIndex < rewardIcons.Length) {
					for (int i = 0; i < rewardIcons.Length; i++) {
						if (i == rewardIndex) {
							rewardDialog.SetActive (true);
							rewardEffect.SetActive (true);
							rewardIcons [i].SetActive (true);
						} else {
							rewardIcons [i].SetActive (false);
						}
					}



					PlayerPrefs.SetInt ("lastReward", localLevel);
				}
			} else {
				if (changeIndic) {
					// This case reads index 7, so fillSteps needs at least eight entries.
					bar.fillAmount = fillSteps [7];
				} else {
					bar.fillAmount = fillSteps [indicPosVal];
				}
			}
		}
	}
}
