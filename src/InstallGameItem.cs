/*
 * Shows one promoted game in a list. When clicked, it reports the click, opens the game's link and
 * grants a one-time coin reward.
 */
using UnityEngine;

public class InstallGameItem : MonoBehaviour
{
    public UITexture iconTexture;
    public UILabel titleLabel;
    public UILabel rewardLabel;

    private RewardedGame _game;

    /// <summary>
    /// Blanks the labels until set supplies a game.
    /// </summary>
    void Awake()
    {
        titleLabel.text = string.Empty;
        rewardLabel.text = string.Empty;
    }

    /// <summary>
    /// The reward label shows a fixed x100, matching the 100 coins that onGameClick grants. The
    /// icon keeps its current texture when the game has none.
    /// </summary>
    public void set(RewardedGame game)
    {
        _game = game;
        titleLabel.text = game.name;
        rewardLabel.text = "x" + 100.ToString();

        if (game.imageTexture != null)
        {
            iconTexture.mainTexture = game.imageTexture;
        }
    }

    public void onGameClick()
    {
        Debug.Log("onGameClick()");

        // Nothing happens without a game or with a null or empty link.
        if (_game != null)
        {
            if (_game.link != null)
            {
                if (_game.link != string.Empty)
                {
                    string trackingUrl = "http://api.games-tracker.example/gamesRewarded/trackRewardedGames.php";
                    string appIdFrom = GameSettings.Instance.bundleId;
                    string platform = GameSettings.Instance.platform;
                    // Builds the click-tracking query from this app's bundle id, the target game's
                    // appId and the platform, giving appIdFrom=A&appIdTo=B&platform=P&click=1.
                    trackingUrl += "?appIdFrom=" + appIdFrom + "&appIdTo=" + _game.appId + "&platform=" + platform + "&click=1";
                    Debug.Log("Async WWW: " + trackingUrl);
                    Debug.Log("OpenURL: " + _game.link);

                    WWW www = new WWW(trackingUrl);
                   
                    Application.OpenURL(_game.link);

                    // The reward is keyed by the game's appId in PlayerData. Repeated clicks on
                    // the same game still open the link but add coins only once.
                    if (!PlayerData.Instance.alreadyReceivedGameReward(_game.appId))
                    {
                        PlayerData.Instance.setReceivedGameReward(_game.appId);
                        PlayerData.Instance.coins += 100;
                        CL_MonoSingleton<RewardPopupController>.Instance.show();
                    }

                    // Sent on every click that has a link, rewarded or not.
                    SA_Singleton<AndroidGoogleAnalytics>.instance.SendEvent("Main Menu", "Game Install Click", _game.appId);
                }
            }
        }
    }
}
