/*
 * Drives a coins popup with four panes, and each show method turns on exactly one of them. Start
 * finds the popup root, hides it, sets both reward labels, requests rewarded videos and starts
 * fetching a list of games to install. The install and buy grids are filled by coroutines the
 * first time their pane opens with an empty grid, from the fetched game list and from SKUs. The
 * fetch, the install grid builder and the per-game icon downloads all share _rewardedGames. Video
 * rewards come in through an event that is subscribed only while the component is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/**
* Popup, that opens controls more coins. Video rewarded, apps installed rewarded and buy coins
* */
public class MoreCoinsPopupController : CL_MonoSingleton<MoreCoinsPopupController> {

	[Header("Free or buy coins window")]
	public UIWidget freeOrBuyContainer;
	[Header("Free coins window")]
	public UIWidget freeContainer;
	public UILabel videoRewardLabel;
	public UILabel installRewardLabel;
	[Header("Install games window")]
	public UIWidget installContainer;
	public UIScrollView installScrollView;
	public UIGrid installGrid;
	public GameObject installGamePrefab;
	[Header("Buy coins window")]
	public UIWidget buyContainer;
	public UIScrollView buyScrollView;
	public UIGrid buyGrid;
	public GameObject buyItemPrefab;
	public List<string> SKUs = new List<string> ();

	/// <summary>
	/// First child of this object, set in Start. show and hide toggle it, so Start must run before
	/// either of them is called.
	/// </summary>
	private GameObject _popup;
	private List<RewardedGame> _rewardedGames;

	// Use this for initialization
	void Start () {
		_popup = transform.GetChild (0).gameObject;
		hide ();
		videoRewardLabel.text = "x" + 100.ToString ();
		installRewardLabel.text = "x" + 100.ToString ();
		// These two tags are requested again inside onHeyZapNotification after each successful
		// rewarded video.
		InitHeyZap.AdRequest (InitHeyZap.AdsType.RewardedVideo, "rewarded-video-gold", true);
		InitHeyZap.AdRequest (InitHeyZap.AdsType.RewardedVideo, "rewarded-video-medic-kit", true);
		StartCoroutine (getRewardedGames ());
	}

	void OnEnable () {
		InitHeyZap.OnHeyZapActivity += onHeyZapNotification;
	}

	void OnDisable () {
		InitHeyZap.OnHeyZapActivity -= onHeyZapNotification;
	}

	public void show () {
		_popup.SetActive (true);
		freeOrBuyContainer.gameObject.SetActive (true);
		freeContainer.gameObject.SetActive (false);
		installContainer.gameObject.SetActive (false);
		buyContainer.gameObject.SetActive (false);
	}

	public void hide () {
		_popup.SetActive (false);
		freeOrBuyContainer.gameObject.SetActive (false);
		freeContainer.gameObject.SetActive (false);
		installContainer.gameObject.SetActive (false);
		buyContainer.gameObject.SetActive (false);
	}

	/**
	* Show popup with buttons "Free" and "Buy Coins"
	* */
	public void showFreeOrBuyCoinsWindow () {
		_popup.SetActive (true);
		freeOrBuyContainer.gameObject.SetActive (true);
		freeContainer.gameObject.SetActive (false);
		installContainer.gameObject.SetActive (false);
		buyContainer.gameObject.SetActive (false);
	}

	public void showFreeCoinsWindow () {
		_popup.SetActive (true);
		freeOrBuyContainer.gameObject.SetActive (false);
		freeContainer.gameObject.SetActive (true);
		installContainer.gameObject.SetActive (false);
		buyContainer.gameObject.SetActive (false);
	}

	public void showInstallGamesWindow () {
		_popup.SetActive (true);
		freeOrBuyContainer.gameObject.SetActive (false);
		freeContainer.gameObject.SetActive (false);
		installContainer.gameObject.SetActive (true);
		buyContainer.gameObject.SetActive (false);
		StartCoroutine (reloadInstallGrid ());
	}

	public void showBuyCoinsWindow () {
		_popup.SetActive (true);
		freeOrBuyContainer.gameObject.SetActive (false);
		freeContainer.gameObject.SetActive (false);
		installContainer.gameObject.SetActive (false);
		buyContainer.gameObject.SetActive (true);
		StartCoroutine (reloadBuyGrid ());
	}

	/// <summary>
	/// Of all the tags, only this one is rewarded in onHeyZapNotification, and it is requested with
	/// false where the others pass true.
	/// </summary>
	public void onWatchVideoClick () {
		Debug.Log ("onWatchVideoClick");
		InitHeyZap.AdRequest (InitHeyZap.AdsType.RewardedVideo, "rewarded-video", false);
		SA_Singleton<AndroidGoogleAnalytics>.instance.SendEvent ("Main Menu", "Rewarded Video", "rewarded-video");
	}

	void showRewardPopup () {
		// Adds a fixed 100, the same amount shown as x100 on both labels set in Start.
		PlayerData.Instance.coins += 100;
		CL_MonoSingleton<RewardPopupController>.Instance.show ();
	}

	IEnumerator reloadInstallGrid () {
		Debug.Log ("reloadInstallGrid: " + installGrid.GetChildList ().Count + " items");
		// The child count is checked after the frame ends, and a grid filled on an earlier open is
		// kept rather than rebuilt.
		yield return new WaitForEndOfFrame ();
		// If the game fetch hasn't finished yet, the list is empty and no items are made. The
		// count stays zero, so the next open tries again.
		if (installGrid.GetChildList ().Count == 0) {
			foreach (RewardedGame game in _rewardedGames) {
				GameObject gridItem = NGUITools.AddChild (installGrid.gameObject, installGamePrefab);
				gridItem.GetComponent<InstallGameItem> ().set (game);
			}
			// Reposition calls this handler, which resets the scroll view position once the items
			// are laid out.
			installGrid.onReposition = onInstallGridReposition;
			installGrid.Reposition ();
		}
	}

	IEnumerator reloadBuyGrid () {
		Debug.Log ("reloadBuyGrid: " + buyGrid.GetChildList ().Count + " items");
		yield return new WaitForEndOfFrame ();
		if (buyGrid.GetChildList ().Count == 0) {
			foreach (string SKU in SKUs) {
				GameObject gridItem = NGUITools.AddChild (buyGrid.gameObject, buyItemPrefab);
				gridItem.GetComponent<BuyCoinsItem> ().set (SKU);
			}
			buyGrid.onReposition = onBuyGridReposition;
			buyGrid.Reposition ();
		}
	}

	IEnumerator getRewardedGames () {
		// This runs synchronously inside Start up to the first yield, so the list already exists
		// when any grid coroutine reads it.
		if (_rewardedGames == null) {
			_rewardedGames = new List<RewardedGame>();
		}
		string rewardedGamesUrl = "https://api.rewards.example/gamesRewarded/getRewardedGames.php";
		string platform = GameSettings.Instance.platform;
		string appId = GameSettings.Instance.bundleId;
		rewardedGamesUrl += "?appId=" + appId + "&platform=" + platform;
		WWW www = new WWW (rewardedGamesUrl);
		yield return www;
		if (www != null && www.error == null) {
			Debug.Log ("Promo data: " + www.text);
			// Each line is expected to read title;appId;image;link. A line with any other field
			// count, such as an empty trailing line, is skipped.
			string[] items = www.text.Split ('\n');
			foreach (string item in items) {
				string[] fields = item.Split (';');
				if (fields.Length == 4) {
					string title = fields [0];
					string appIdTo = fields [1];
					string image = fields [2];
					string link = fields [3];
					// The constructor takes link before image, which is the reverse of their order
					// in the response.
					RewardedGame game = new RewardedGame (title, appIdTo, link, image);
					_rewardedGames.Add (game);
					Debug.Log ("Title: " + title + ", AppID: " + appIdTo + ", Image: " + image + ", Link: " + link);
					StartCoroutine (loadRewardedGameTexture (game, image));
				}
			}
		}
	}

	IEnumerator loadRewardedGameTexture (RewardedGame game, string imageUrl) {
		WWW www = new WWW (imageUrl);
		yield return www;
		game.imageTexture = www.texture;
		Debug.Log ("Loaded texture for RewardedGame " + game.name);
		// An item built before its icon arrived takes it now.
		List<Transform> items = installGrid.GetChildList ();
		// Items were added in _rewardedGames order, so the game's list index is also its grid
		// position. If the grid isn't built yet, index is not below the count, and the texture
		// stays on the game object for a later build.
		int index = _rewardedGames.IndexOf (game);
		if (index < items.Count) {
			items [index].GetComponent<InstallGameItem> ().set (game);
		}
	}

	void onInstallGridReposition () {
		Debug.Log ("onInstallGridReposition");
		installScrollView.ResetPosition ();
	}

	void onBuyGridReposition () {
		Debug.Log ("onBuyGridReposition");
		buyScrollView.ResetPosition ();
	}

	/// <summary>
	/// Every ad event arrives here, but only a successful rewarded video with the rewarded-video
	/// tag grants coins.
	/// </summary>
	void onHeyZapNotification (InitHeyZap.AdsType adType, InitHeyZap.EventType eventType, string adTag) {
		if (adType == InitHeyZap.AdsType.RewardedVideo
			&& eventType == InitHeyZap.EventType.IncentievedSuccess
			&& adTag == "rewarded-video") {
			showRewardPopup ();
			InitHeyZap.AdRequest (InitHeyZap.AdsType.RewardedVideo, "rewarded-video-gold", true);
			InitHeyZap.AdRequest (InitHeyZap.AdsType.RewardedVideo, "rewarded-video-medic-kit", true);
		}
	}
}
