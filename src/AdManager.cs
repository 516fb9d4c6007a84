/*
 * Plays a rewarded video ad on request. When the ad is watched to the end, it raises the
 * GameManager's earned gold by 20 percent, calls GoldEarnedUpdate and destroys this object; a
 * skipped or failed ad is only logged.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdManager : MonoBehaviour
{
    public GameManager gameManager;

    void Start()
    {
        gameManager = FindObjectOfType<GameManager>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ShowRewardedAd()
    {
        // When the placement is not ready, nothing is shown and no result callback fires.
        if(Advertisement.IsReady("rewardedVideo"))
        {
            ShowOptions options = new ShowOptions
            {
                resultCallback = HandleShowResult
            };

            Advertisement.Show("rewardedVideo", options);
        }
    }

    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                // The bonus rounds up: 45 gold becomes 54, and 43 becomes ceil(51.6) = 52.
                gameManager.goldEarned = Mathf.CeilToInt(gameManager.goldEarned * 1.2f);
                gameManager.GoldEarnedUpdate();
                Destroy(this.gameObject);
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }
}
