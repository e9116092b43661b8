/*
 * Runs the game session by tying the player ball's collision and turn events, and the shop's
 * events, to round flow, scoring, coins, camera motion and analytics. Start initialises and hooks
 * the shop, then Init sets up the SDK, the hero handlers, the saved config and the hero skin, and
 * shows the home screen. A round runs from StartRound, or StartTutorialRound for the first round
 * since install, until EndRound or EndTutorialRound. mStarted gates the gameplay handlers, so
 * events that arrive outside a round are ignored. EndRound tears the round down over several
 * frames and then stores best results and round counts through a delayed save, with shared values
 * kept in the RoundData and GameData singletons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

public class GameMgr : MonoBehaviour
{
		/// <summary>
		/// Seconds that UpdateGameData waits, via Invoke, before SaveScore writes the config.
		/// </summary>
		private const float SAVE_DELAY = 1f;
		
		#region public
		
		public BallHero m_Hero;
		public EdgeSpawner m_Spawner;
		public BallController m_HeroController;
		public UnityStandardAssets.Cameras.FreeLookCam m_CameraController;
		public Transform m_ObjectFollowCamera;
		public RoundUI m_RoundUI;
		public EndUI m_GameOverUI;
		public StartUI m_HomeUI;
		public Canvas m_UICanvas;
		public TextMesh m_CaptureScore;

		//字体
		public Font m_ShopFontCN;
		//字体更换
		public UnityEngine.UI.Text[] m_ShopTexts;

		/// <summary>
		/// Assigned in Awake, so if more than one GameMgr wakes, the last one becomes the instance.
		/// </summary>
		public static GameMgr Inst {
				get {
						return _inst;
				}
		}

		public BallHero Hero {
				get {
						return m_Hero;
				}

				set {
						m_Hero = value;
				}
		}

		public string SelectedSkinName {
				get;
				set;
		}

		public ModulePool ObjectPool {
				get { 
						return m_Spawner.m_Pool;
				}
		}

		/// <summary>
		/// The private setter also copies the value into mItemPlaying; ReloadHero later replaces
		/// that copy when the item's unlock type is RandomItem.
		/// </summary>
		public TallaFen.Tools.Shop.IShopItem CurrentShopItem {
				get { 
						return mCurrentShopItem; 
				}

				private set {
						mCurrentShopItem = value;
						mItemPlaying = mCurrentShopItem;
				}
		}

		/// <summary>
		/// Differs from CurrentShopItem only after ReloadHero has drawn a random item for a
		/// RandomItem selection.
		/// </summary>
		public TallaFen.Tools.Shop.IShopItem CurrentPlayingShopItem {
				get {
						return mItemPlaying;
				}
		}

		#endregion
		
		#region Inner Class
		#endregion
		
		#region Internal
		
		/// <summary>
		/// The 500 threshold matches the amount ShowLottery deducts.
		/// </summary>
		internal bool IsLotteryEnabled {
				get {
						return GameData.Inst.Coins >= 500;
				}
		}

		internal TutorialController TutorialController {
				get {
						return mTutorialCtrler;
				}
		}

		#endregion
		
		#region Private
		
		private static GameMgr _inst;
		private TallaFen.Tools.Shop.IShopItem mCurrentShopItem;
		//当前游戏中正在使用的小球，如果被设置为随机，有可能和自己选择的不一样
		private TallaFen.Tools.Shop.IShopItem mItemPlaying;
		private bool mStarted;
		private bool mSDKInited;
		private bool mAdsInited;
		private bool mApplicationPaused;
		private Vector3 mCameraStartPos;
		private Vector3 mCamStartRotation;
		private Vector3 mFollowCameraStartRotation;
		private IPath mPrePath;
		private TutorialController mTutorialCtrler;
		private IEnumerator mUpdateCamCoroutine;
		/// <summary>
		/// The setter refreshes the round UI and plays the new-record sound once per round: with a
		/// best of 40, reaching 41 plays it and sets IsNewRecord, so 42 stays silent.
		/// </summary>
		private int Score {
				get {
						return RoundData.Inst.Score;
				}
				set {
						RoundData.Inst.Score = value;
						m_RoundUI.SetScore(RoundData.Inst.Score.ToString());
						if (value > GameData.Inst.BestScore && !RoundData.Inst.IsNewRecord) {
								AudioMgr.Inst.PlayNewRecordAudio();
								RoundData.Inst.IsNewRecord = true;
						}
				}
		}
		
		#endregion
		
		#region Unity events
		
		/// <summary>
		/// Caches the starting camera poses that Reset restores, and caps the frame rate at 60.
		/// </summary>
		private void Awake ()
		{
				_inst = this;
				mCameraStartPos = m_CameraController.transform.position; 
				mCamStartRotation = m_CameraController.transform.localEulerAngles;
				mFollowCameraStartRotation = m_ObjectFollowCamera.localEulerAngles;
				mTutorialCtrler = GetComponent<TutorialController> ();
				Application.targetFrameRate = 60;
		}

		// Use this for initialization
		private void Start ()
		{
				// The shop is initialised and its events hooked before Init reads its selected
				// item and no-ads flag.
				InitShop ();
				Init ();
				m_HomeUI.Show ();
				AudioMgr.Inst.PlayBackgroundAudio ();

		// Banners are requested only while no-ads has not been bought, 10 seconds after start,
		// through Invoke by method name.
		if (!TallaFen.Tools.Shop.Shop.Inst.IsNoAds) {
						Invoke ("InitBanners", 10f);
				}
		}

		/// <summary>
		/// Undoes the listener pause set by startAudioCallBack when focus returns during a round.
		/// </summary>
		private void OnApplicationFocus (bool pFocused)
		{
				if (mStarted && pFocused && AudioListener.pause) {
						AudioListener.pause = false;
				}
		}
		
		/// <summary>
		/// Does nothing outside a round or during the tutorial. Pausing pauses the round UI and
		/// stops analytics. Resuming, only when a pause was recorded in mApplicationPaused, freezes
		/// play through Pause() and restarts analytics, so play does not continue without the
		/// player.
		/// </summary>
		private void OnApplicationPause (bool pPaused)
		{
				if (!mStarted) {
						return;
				}
				
				if (mTutorialCtrler.Started) {
						return;
				}
				
				if (pPaused) {
						m_RoundUI.Pause ();					
						AnalysisMgr.Inst.Stop ();

				} else if (!pPaused && mApplicationPaused) {
						Pause ();					
						AnalysisMgr.Inst.Init ();					
				}
				
				mApplicationPaused = pPaused;
		}
		
		private void OnDestroy ()
		{
				AnalysisMgr.Inst.Stop ();
		}
		
		#endregion
		
		#region Public method
		
		/// <summary>
		/// The hero item falls back in order: the shop's selected item, then the item named
		/// SelectedSkinName, then a random item. CurrentShopItem must be set before ReloadHero
		/// reads it.
		/// </summary>
		public void Init ()
		{
				InitSDK ();

				if (TallaFen.Tools.Shop.Shop.Inst.IsNoAds) {
						TallaFen.Tools.IAP.IxlatorIAPSDK.removeBanner ();
				}
				
				SetCallbacks ();

				ConfigHelper.LoadConfig ();

				TallaFen.Tools.Shop.IShopItem item = TallaFen.Tools.Shop.Shop.Inst.SelectedItem;
				if (item == null) {
						item = TallaFen.Tools.Shop.Shop.Inst.GetItem (SelectedSkinName);
				}
				
				if (item == null) {
						item = TallaFen.Tools.Shop.Shop.Inst.GetRandomItem ();
				}

				CurrentShopItem = item;
				ReloadHero ();
		 
				// Once a ramp bonus has been played, the spawner drops the ramp path from its
				// start layout on later launches.
				if (GameData.Inst.IsRampPathPlayed) {
						m_Spawner.RemoveRampPath (false);
				}

				// Each text's fontSize is read before the Chinese font is assigned and written
				// back afterwards, so every text keeps its size.
				if(Localization.GetLanguage()== Localization.LANGUAGE_CN){
					
					for(int i=0;i<m_ShopTexts.Length;i++){UnityEngine.UI.Text t=m_ShopTexts[i];int size=t.fontSize; t.font=m_ShopFontCN;t.fontSize=size;}
				}
		}
		 

		
		/// <summary>
		/// A first round since install is sent to the tutorial. After that, mStarted makes repeated
		/// calls no-ops until EndRound clears it.
		/// </summary>
		public void StartRound ()
		{
				if (GameData.Inst.RoundCountSinceInstalled == 0) {
						StartTutorialRound ();
						return;
				}
				
				if (mStarted)
					return;
				
				mStarted = true;
				AnalysisMgr.Inst.OnAnalysisSDKRoundStart ();
				m_Spawner.CreateStartObjects ();


		
				RoundData.Inst.StartTime = Time.time;				
				m_CameraController.enabled = true;
				// Set through the property so the round UI shows 0 and the record check starts
				// from zero.
				Score = 0;
				RoundData.Inst.Reset ();

				m_RoundUI.Show ();

		// The starting direction is random here, but fixed to left in the tutorial.
		m_Hero.SetForwardLeft(Utility.RandomBool());
				
		
				m_HeroController.Begin ();

				SceneMgr.Inst.OnRoundStart ();
		}
		
		/// <summary>
		/// mStarted is cleared at once so that collision and turn handlers stop during the
		/// multi-frame teardown.
		/// </summary>
		public void EndRound ()
		{
				if (!mStarted)
						return;

				mStarted = false;
				RoundData.Inst.EndTime = Time.time;
				StartCoroutine (DoEndRound ());
		}
		
		/// <summary>
		/// Teardown is spread with WaitForEndOfFrame between steps, so roughly one step runs per
		/// frame: screenshot, camera off, hero stop, spawner stop, data update, UI swap, rating
		/// prompt and scene notice.
		/// </summary>
		private IEnumerator DoEndRound ()
		{
				yield return new WaitForEndOfFrame ();

				// The capture text gets the final score in the same frame that ScreenShotUtil.Shot
				// is called.
				m_CaptureScore.text = RoundData.Inst.Score.ToString ();
				ScreenShotUtil.Shot ();

				yield return new WaitForEndOfFrame ();
				
				m_CameraController.enabled = false;

				yield return new WaitForEndOfFrame ();
				
				m_HeroController.Stop ();
				yield return new WaitForEndOfFrame ();

				m_Spawner.Stop ();
				// Clearing mPrePath makes the first path of the next round set the hero speed.
				mPrePath = null;
				
				yield return new WaitForEndOfFrame ();

				UpdateGameData ();

				m_RoundUI.Hide ();
				
				yield return new WaitForEndOfFrame ();

				RoundMgr.Inst.OnRoundEnding ();

				yield return new WaitForEndOfFrame ();
				
				m_GameOverUI.Show ();

				yield return new WaitForEndOfFrame ();
				
				// RoundCount has already been incremented by UpdateGameData above, so the prompt
				// first appears at the end of the fifth finished round (0→1 … 4→5).
				if (GameData.Inst.RoundCount >= 5) {//至少要玩5轮次后才开始请求评分
						TallaFen.Tools.IAP.IxlatorIAPSDK.showIRate ();
				}

				yield return new WaitForEndOfFrame ();

				SceneMgr.Inst.OnRoundFinished ();
		}
		
		/// <summary>
		/// timeScale 0 also stalls WaitForSeconds, so the UpdateCam tween freezes as well. Resume
		/// restores time before resuming the hero, the reverse of this order.
		/// </summary>
		public void Pause ()
		{
				m_HeroController.Pause ();
				Time.timeScale = 0;
		}
		
		public void Resume ()
		{
				Time.timeScale = 1;
				m_HeroController.Resume ();
		}

		/// <summary>
		/// On the first round since install, StartRound still turns this into a tutorial round.
		/// </summary>
		public void Restart ()
		{
				m_Spawner.Reset ();
				StartRound ();
		}
		#endregion
		
		#region Internal method
		
		/// <summary>
		/// A RandomItem selection draws a new random item on every call, so each Reset or
		/// reselection can change the ball. Only the x rotation is copied from the item's
		/// transform.
		/// </summary>
		internal void ReloadHero ()
		{
				if (mCurrentShopItem.UnlockType == TallaFen.Tools.Shop.ItemUnlockType.RandomItem) {
						mItemPlaying = TallaFen.Tools.Shop.Shop.Inst.GetRandomItem ();
				} else {
						mItemPlaying = mCurrentShopItem;
				}

				SwitchHeroSkin (mItemPlaying);
				
				Vector3 angles = m_Hero.transform.localEulerAngles;
				angles.x = mItemPlaying.Trans.localEulerAngles.x;
				m_Hero.transform.localEulerAngles = angles;
		}

		/// <summary>
		/// Opens the purchase UI for the current selection, not for the random item that may be in
		/// play.
		/// </summary>
		internal void ShowShop ()
		{
				ShowShop (mCurrentShopItem);
		}
		
		internal void ShowShop (TallaFen.Tools.Shop.IShopItem pItem)
		{
				TallaFen.Tools.Shop.Shop.Inst.ShowPurchaseUI (pItem);
		}

		/// <summary>
		/// Returns false without charging below 500 coins. Otherwise it deducts 500 through
		/// AddCoin, which saves, opens the lottery and pauses music; Shop_Closed resumes it.
		/// </summary>
		internal bool ShowLottery ()
		{
				if (GameData.Inst.Coins < 500) {
						return false;
				}
				
				AddCoin (-500);
				TallaFen.Tools.Shop.Shop.Inst.ShowLotteryUI ();
				if (AudioMgr.Inst.IsAudioOn) {
						AudioMgr.Inst.PauseBackgroundAudio ();
				}
				return true;
		}
		
		/// <summary>
		/// Puts the hero, the spawner and both camera pieces back to their Awake poses and reloads
		/// the hero skin before switching the theme.
		/// </summary>
		internal void Reset ()
		{
				StopCoroutine ("OnHeroCrossBorder");
				m_HeroController.ResetHero ();
				m_Spawner.Reset ();
				
				// The camera tween is stopped first; otherwise its next step would overwrite the
				// restored angles.
				if (mUpdateCamCoroutine != null) {
						StopCoroutine (mUpdateCamCoroutine);
				}
				m_CameraController.transform.position = mCameraStartPos;
				m_CameraController.transform.localEulerAngles = mCamStartRotation;
				m_ObjectFollowCamera.localEulerAngles = mFollowCameraStartRotation;
				m_CameraController.enabled = true;			
				ReloadHero ();
				
				SceneMgr.Inst.SwitchTheme ();
		}

		/// <summary>
		/// Saves at once, whereas hero_coinCollided changes GameData.Coins without calling
		/// SaveConfig.
		/// </summary>
		internal void AddCoin (int pIncrement)
		{
				GameData.Inst.Coins += pIncrement;
				ConfigHelper.SaveConfig ();
		}
		#endregion

		#region Private method

		private void hero_brickRoadCollided (BrickRoad pBrickRoad)
		{
				pBrickRoad.Collapse ();				
		}
		
		/// <summary>
		/// Tweens the camera pitch toward pAngleX in 0.6-degree steps every 0.02 s, moving the
		/// follow object by the same amounts. A current x below 180 is lifted by 360 first, so 10
		/// is treated as 370. With the follow object at 5, the camera at 370 and a target of 360,
		/// the follow object ends at 5 + (360 − 370) = −5.
		/// </summary>
		private IEnumerator UpdateCam (float pAngleX)
		{
				Vector3 angle = m_CameraController.transform.localEulerAngles;
				if (angle.x < 180) {
						angle.x += 360;
				}
				if (angle.x != pAngleX) { //与条件下落不改变
						Vector3 angle_child = m_ObjectFollowCamera.localEulerAngles;
						Vector3 angle_child_final = angle_child;				
						angle_child_final.x += pAngleX - angle.x; //最终角度
						float updateStep = pAngleX > angle.x ? 0.6f : -0.6f;//步伐确定
						float step = 0.3f;				
						yield return new WaitForEndOfFrame ();
						// Stops once within 0.3 of the target, half the 0.6 step, so no step can
						// jump past it; the final snap covers the remainder.
						while (Mathf.Abs(angle.x - pAngleX) > step) {
								angle.x += updateStep;//相机一点点变化
								m_CameraController.transform.localEulerAngles = angle;
								angle_child.x += updateStep;
								m_ObjectFollowCamera.localEulerAngles = angle_child;
								yield return new WaitForSeconds (0.02f);
						}
						angle.x = pAngleX;
						m_CameraController.transform.localEulerAngles = angle;
						angle_child = angle_child_final;
						m_ObjectFollowCamera.localEulerAngles = angle_child;
				}
		}

		/// <summary>
		/// The turn sound also plays in the tutorial, but only normal rounds score one point per
		/// turn.
		/// </summary>
		private void hero_ballTurning (BallHero pObject)
		{
				if (!mStarted) {
						return;
				}
				
				AudioMgr.Inst.PlayTurningAudio ();
				
				if (mTutorialCtrler.Started) {
						return;
				}
				Score++;
		}

		private void hero_coinCollided (Coin pObject)
		{
				if (!mStarted) {
						return;
				}
		
				AudioMgr.Inst.PlayCoinAudio ();
				pObject.ShowCollidingEffect ();
		
				// A playing item named "Ball (30)" earns 2 coins per pickup, and any other item
				// earns 1. The amount is added to both the round and the lifetime totals.
				int coin = mItemPlaying.Name == "Ball (30)" ? 2 : 1;
				RoundData.Inst.Coins += coin;
				GameData.Inst.Coins += coin;
				m_RoundUI.SetCoin (GameData.Inst.Coins.ToString ());
		}

		/// <summary>
		/// In the tutorial a hit only asks the tutorial controller to stop; in a normal round it
		/// ends the round.
		/// </summary>
		private void hero_obstacleCollied ()
		{
				if (!mStarted) {
						return;
				}
				
				if (mTutorialCtrler.Started) {
						mTutorialCtrler.TryStop ();
						return;
				}				
				
				AudioMgr.Inst.PlayCollideAudio ();
				EndRound ();
		}
		
		/// <summary>
		/// Falling off is handled like an obstacle hit: a stop request in the tutorial, otherwise
		/// the round ends.
		/// </summary>
		private void hero_crossBorder ()
		{
				if (!mStarted) {
						return;
				}
				
				if (mTutorialCtrler.Started) {
						mTutorialCtrler.TryStop ();
						return;
				}
				
				AudioMgr.Inst.PlayFallAudio ();
				if (mStarted) {
						EndRound ();
				}
		}

		private void hero_tileCollided (Tile pTile)
		{
				if (!mStarted) {
						return;
				}
				
				if (mTutorialCtrler.Started) {
						return;
				}
				
				// Only tiles that carry a bird react.
				if (pTile.Bird != null) {
						pTile.Bird.PlayEscapeAnimation ();
				}
		}
		
		/// <summary>
		/// Sets the hero speed on the first path of a round or when the road type changes, so
		/// Narrow then Narrow keeps the current speed, while Narrow then Ramp applies the ramp's
		/// speed. Every path touched asks the spawner for more objects.
		/// </summary>
		private void hero_pathCollided (IPath pPath)
		{
				if (!mStarted) {
						return;
				}
				
				if (mTutorialCtrler.Started) {
						return;
				} 
				
				PathSettings settings = pPath.PathData.Settings;
				if (mPrePath == null || (mPrePath != null && mPrePath.PathData != null && mPrePath.PathData.RoadType != pPath.PathData.RoadType)) {
						SetHeroVelocity (settings.m_HeroSpeed);
				}
				m_Spawner.CreateNewObjects ();
				if (pPath.PathData.RoadType != RoadType.Ramp) {
						SceneMgr.Inst.SetBlurEnabled (false);
						// Leaving a ramp for a non-ramp path tweens the camera back to the new
						// path's pitch, replacing any tween still running.
						if (mPrePath != null && mPrePath.PathData.RoadType == RoadType.Ramp) {
								if (mUpdateCamCoroutine != null) {
										StopCoroutine (mUpdateCamCoroutine);
								}
								//相机角度
								StartCoroutine (mUpdateCamCoroutine = UpdateCam (settings.m_RoatationX));
						}
				}
				mPrePath = pPath;

		}

		#region 坡道
		
		/// <summary>
		/// Runs without the mStarted or tutorial checks: it applies the ramp's bonus speed and
		/// pitch, marks the path as bonus and turns blur on. The first time ever, it records the
		/// flag and removes the ramp path from the spawner.
		/// </summary>
		private void hero_bonusCollided (IRampPath pPath)
		{
				IRampPathData data = pPath.PathData as IRampPathData;
				PathSettings bonusSettings = data.BonusSettings;
				SetHeroVelocity (bonusSettings.m_HeroSpeed);
				if (mUpdateCamCoroutine != null) {
						StopCoroutine (mUpdateCamCoroutine);
				}
				StartCoroutine (mUpdateCamCoroutine = UpdateCam (bonusSettings.m_RoatationX));
				pPath.IsBonus = true;
				SceneMgr.Inst.SetBlurEnabled (true);
				if (!GameData.Inst.IsRampPathPlayed) {
						GameData.Inst.IsRampPathPlayed = true;
						m_Spawner.RemoveRampPath (true);
				}
		}
		
		#endregion

		#region SDK
		
		
		/// <summary>
		/// Runs once per instance. Native audio, push-ad and rewarded-video callbacks are
		/// registered only on Android and iOS, keyed by this object's name, while analytics start
		/// on every platform.
		/// </summary>
		private void InitSDK ()
		{
				if (!mSDKInited) {
						if (Application.platform == RuntimePlatform.Android
								|| Application.platform == RuntimePlatform.IPhonePlayer) {
								TallaFen.Tools.IAP.IxlatorIAPSDK.setAudioCallBack (gameObject.name, startAudioCallBack, finishAudioCallBack);
								TallaFen.Tools.IAP.IxlatorIAPSDK.setPushADCallBack (gameObject.name, pushadcloseCallBack, pushadshowCallBack);
								//showRewardedVedio 的回掉监听
								TallaFen.Tools.IAP.IxlatorIAPSDK.setIncentivizedVedioCallBack(gameObject.name, finshRewardedVedioCallBack, notfinshRewardedVedioCallBack); 
						}
						
						mSDKInited = true;
						AnalysisMgr.Inst.Init ();
						AnalysisMgr.Inst.SetAccount ();
				}
		}
		//游戏更多跳转关闭
		private void pushadcloseCallBack ()
		{
		}
		//游戏更多Id自动跳转打开
		private void pushadshowCallBack ()
		{
				// Freezes play and then records an application pause, so the later resume path in
				// OnApplicationPause sees mApplicationPaused set.
				if (Inst.mStarted && !Inst.TutorialController.Started) {
						Inst.Pause ();	
						Inst.OnApplicationPause (true);						
				}
		}

		/// <summary>
		/// Mutes all audio while SDK audio plays, only when the game's sound is on;
		/// finishAudioCallBack undoes it.
		/// </summary>
		private void startAudioCallBack ()
		{
				if (AudioMgr.Inst.IsAudioOn) {
						AudioListener.pause = true;
				}
		
		}

		private void finishAudioCallBack ()
		{
				if (AudioMgr.Inst.IsAudioOn) {
						AudioListener.pause = false;
				}
		
		}
		
		/// <summary>
		/// The reward is saved through AddCoin before the game-over UI is told the amount.
		/// </summary>
		private void finshRewardedVedioCallBack (string videoTag)
		{
				int randomMaxCount = Random.Range (150, 201);//  150~200
				Inst.AddCoin (randomMaxCount);
				Inst.m_GameOverUI.OnVideoAdsFinished (true, randomMaxCount);
		}

		private void notfinshRewardedVedioCallBack (string videoTag)
		{
				Inst.m_GameOverUI.OnVideoAdsFinished (false, 0);
		}
		#endregion

		#region Tutorial
		
		/// <summary>
		/// Unlike StartRound, this does not reset Score or RoundData. The spawner is cleared only
		/// if a round has already been played, and input stays off with the ball heading left.
		/// </summary>
		public void StartTutorialRound ()
		{
				if (mStarted) {
						return;
				}
				
				mStarted = true;
				mTutorialCtrler.enabled = true;
				if (GameData.Inst.RoundCount > 0) {
						m_Spawner.Reset ();
				}
				m_Spawner.CreateTutorialObjects ();
				m_CameraController.enabled = true;
				m_Hero.SetForwardLeft (true);
				m_HeroController.SetInputEnabled (false);
				m_HeroController.Begin ();
				mTutorialCtrler.StartTutorial ();
		}
		
		/// <summary>
		/// Counts as a round in UpdateGameData, so RoundCountSinceInstalled goes from 0 to 1 and
		/// the next StartRound plays normally.
		/// </summary>
		public void EndTutorialRound ()
		{
				if (!mStarted) {
						return;				
				}
				
				mStarted = false;
				mTutorialCtrler.enabled = false;
				m_CameraController.enabled = false;
				m_HeroController.Stop ();
				m_HeroController.SetInputEnabled (true);
				m_Spawner.Stop ();			

				m_Hero.Stop ();

				mPrePath = null;
				
				UpdateGameData ();
		}
		
		#endregion

		/// <summary>
		/// Each call adds these handlers again, so repeated Init calls make every event run its
		/// handler once per call.
		/// </summary>
		private void SetCallbacks ()
		{
				m_Hero.coinCollided += hero_coinCollided;
				m_Hero.obstacleCollided += hero_obstacleCollied;
				m_Hero.brickRoadCollided += hero_brickRoadCollided;
				m_Hero.ballCrossBorder += hero_crossBorder;
				m_Hero.ballTurning += hero_ballTurning;
				m_Hero.tileCollided += hero_tileCollided;
				m_Hero.pathCollided += hero_pathCollided;
				m_Hero.bonusCollided += hero_bonusCollided;
		}
		
		/// <summary>
		/// Keeps the maximum of the stored and round values: a best score of 30 with a round score
		/// of 25 stays 30. Both round counters go up by one before the delayed save.
		/// </summary>
		private void UpdateGameData ()
		{
				GameData.Inst.BestDistance = GameData.Inst.BestDistance < RoundData.Inst.Distance ? RoundData.Inst.Distance : GameData.Inst.BestDistance;
				GameData.Inst.BestScore = GameData.Inst.BestScore < RoundData.Inst.Score ? RoundData.Inst.Score : GameData.Inst.BestScore;
				GameData.Inst.RoundCount++;
				GameData.Inst.RoundCountSinceInstalled++;

				Invoke ("SaveScore", SAVE_DELAY);
		}
		
		private void SaveScore ()
		{
				ConfigHelper.SaveConfig ();
		}

		private void InitShop ()
		{
				TallaFen.Tools.Shop.Shop.Inst.Init ();
				
				TallaFen.Tools.Shop.Shop.Inst.closed += Shop_Closed;
				TallaFen.Tools.Shop.Shop.Inst.itemSelected += Shop_ItemSelected;
				TallaFen.Tools.Shop.Shop.Inst.purchaseReturned += Shop_PurchaseReturned;
				TallaFen.Tools.Shop.Shop.Inst.buttonClicked += Shop_ButtonClicked;
				TallaFen.Tools.Shop.Shop.Inst.noAdsReturned += Shop_NoAdsReturned;
				TallaFen.Tools.Shop.Shop.Inst.itemActivated += Shop_ItemActivated;
		}

		private void Shop_ItemActivated (TallaFen.Tools.Shop.IShopItem obj)
		{
				AnalysisMgr.Inst.OnItemUnlockEvent (obj);
		}

		private void Shop_NoAdsReturned (bool pResult)
		{
				if (pResult) {
						m_HomeUI.SetNoAdsButton ();
						TallaFen.Tools.IAP.IxlatorIAPSDK.removeBanner ();
						
				}	
		}

		/// <summary>
		/// pars carries a boxed int under "ButtonType" and the item under "Item". For other unlock
		/// types a confirm is logged as a select only if the item is already activated; otherwise
		/// nothing is sent.
		/// </summary>
		private void Shop_ButtonClicked (System.Collections.Generic.Dictionary<string, object> pars)
		{
				TallaFen.Tools.Shop.View.ShopButtonType btnType = (TallaFen.Tools.Shop.View.ShopButtonType)(int)pars ["ButtonType"];
				TallaFen.Tools.Shop.IShopItem item = (TallaFen.Tools.Shop.IShopItem)pars ["Item"];
				string eventID = string.Empty;
				switch (btnType) {
				case TallaFen.Tools.Shop.View.ShopButtonType.Purchase_Confirm:
						switch (item.UnlockType) {
						case TallaFen.Tools.Shop.ItemUnlockType.Money:
								eventID = AnalysisMgr.EVENT_UI_PURCHASE_BUY;
								break;
						case TallaFen.Tools.Shop.ItemUnlockType.Facebook:
								eventID = AnalysisMgr.EVENT_UI_PURCHASE_FACEBOOK;
								break;
						case TallaFen.Tools.Shop.ItemUnlockType.Twitter:
								eventID = AnalysisMgr.EVENT_UI_PURCHASE_TWITTER;
								break;
						default:
								if (!item.IsActivated) {
										return;
								}
								eventID = AnalysisMgr.EVENT_UI_PURCHASE_SELECT;
								break;
						}
						break;
				case TallaFen.Tools.Shop.View.ShopButtonType.Purchase_Cancel:
						eventID = AnalysisMgr.EVENT_UI_PURCHASE_CANCEL;
						break;
				
				case TallaFen.Tools.Shop.View.ShopButtonType.Lottery_Confirm:
						eventID = AnalysisMgr.EVENT_UI_LOTTERY_CONFIRM;
						break;
				case TallaFen.Tools.Shop.View.ShopButtonType.Lottery_Share:
						eventID = AnalysisMgr.EVENT_UI_LOTTERY_SHARE;
						break;
				case TallaFen.Tools.Shop.View.ShopButtonType.Lottery_Cancel:
						eventID = AnalysisMgr.EVENT_UI_LOTTERY_CANCEL;
						break;
				default:
						break;
				}
				
				if (!string.IsNullOrEmpty (eventID)) {
						AnalysisMgr.Inst.OnUIEvent (eventID);
				}
		}

		/// <summary>
		/// arg1 is both the order ID and the item lookup key. An unknown ID is reported with the
		/// no-ads price. A successful purchase of "Ball (30)" adds 1000 coins without saving here.
		/// The request is always logged, and the success only when the purchase succeeds.
		/// </summary>
		private void Shop_PurchaseReturned (string arg1, bool arg2)
		{
				string orderID = arg1;
				bool isSucess = arg2;

				TallaFen.Tools.Shop.IShopItem item = TallaFen.Tools.Shop.Shop.Inst.GetItemByID (arg1);
				if (item == null) {
						AnalysisMgr.Inst.OnAnalysisSDKChargeRequest (orderID, TallaFen.Tools.Shop.Shop.Inst.NoadsPriceAmount, TallaFen.Tools.Shop.Shop.Inst.NoadsPriceUnit, 0, "none");
				} else {
						if (isSucess && item.Name == "Ball (30)") {
								GameData.Inst.Coins += 1000;
								m_GameOverUI.UpdateCoinText (false);
						}
						
						AnalysisMgr.Inst.OnAnalysisSDKChargeRequest (orderID, item.PriceAmount, item.PriceUnit, 0, "none");
				}

				if (isSucess) {
						AnalysisMgr.Inst.OnAnalysisSDKChargeSucess (orderID);
				}
		}

		private void Shop_ItemSelected (TallaFen.Tools.Shop.IShopItem obj)
		{
				// Null or a repeat of the current selection leaves the hero unchanged.
				if (obj == null) {
						return;
				}

				if (obj == mCurrentShopItem) {
						return;
				}

				CurrentShopItem = obj;
				ReloadHero ();	
				SceneMgr.Inst.OnHeroChanged ();
		}

		/// <summary>
		/// Saves the shop, re-shows the UI canvas and resumes the music paused by ShowLottery.
		/// </summary>
		private void Shop_Closed ()
		{
				TallaFen.Tools.Shop.Shop.Inst.SaveConfig ();
				m_UICanvas.gameObject.SetActive (true);
				if (AudioMgr.Inst.IsAudioOn) {
						AudioMgr.Inst.ResumeBackgroundAudio ();
				}
		}

		private void SwitchHeroSkin (TallaFen.Tools.Shop.IShopItem obj)
		{
				m_Hero.UpdateSkin (obj);
		}

		private void SetHeroVelocity (float pVelocity)
		{
				m_Hero.SetVerticalVelocity (pVelocity);
		}

		private void InitBanners ()
		{
				TallaFen.Tools.IAP.IxlatorIAPSDK.initBannerAndInterstitial (0);
		}
		#endregion
}
