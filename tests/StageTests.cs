// The start, a stage played to its boss and clear, a miss to the game over, continue and the
// camera; then the rules they rest on.
using System.Linq;
using Example;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StageTests
{
    /// <summary>
    /// Read through Play.Gm on every use, because a scene load replaces the GameMaster.
    /// </summary>
    static GameMaster.GAME_STATUS Status { get { return Play.Gm.GetStatus(); } }

    [Fact]
    public void StartBuildsTheFloorsPutsTheHeroOnTopAndRequestsTheAds()
    {
        // Two stages cleared gives "STAGE 3" (cleared + 1); the stored high score of 40 shows as
        // the best.
        GameMaster gm = Play.Start(null, (Const.prefHighScore, 40), (Const.prefMapStageClear, 2));
        Host.Wait(0.1f);
        Assert.Equal("main", SceneManager.GetActiveScene().name);
        Assert.True(AppLovin.Initialized);
        Assert.Equal(-3f, GameObject.Find("Floor_0").transform.position.y, 3);
        Assert.Equal("40", gm.titleBestScoreTxt.text);
        Assert.All(gm.stageNoText, t => Assert.Equal("STAGE 3", t.text));
        AudioSource music = Play.Find<BgmController>().GetComponent<AudioSource>();
        Assert.True(music.isPlaying && music.loop && music.clip.name == "bgm_stage");
        // A start without NoAds shows one banner and loads both the interstitial and the rewarded
        // video.
        Assert.Equal(1, MobileAds.ShowingBanners);
        Assert.True(GoogleMobileAdManager.IsInterstitialLoad());
        Assert.True(GoogleMobileAdManager.IsAdRewardLoaded());

        Play.Start(null, (Const.prefNoAds, 1));
        Host.Wait(0.1f);
        Assert.Equal(0, MobileAds.ShowingBanners);
        Assert.Null(GoogleMobileAdManager.interstitial);
        // With NoAds there is no banner and no interstitial, but the rewarded video still loads.
        Assert.True(GoogleMobileAdManager.IsAdRewardLoaded());
        Play.NoErrors();
    }

    [Fact]
    public void HitsScoreTheAttackKillTheMobAndTheHeroClimbs()
    {
        GameMaster gm = Play.Start();
        gm.GameStart();
        Play.WaitToAim();
        EnemyController first = gm.ec;
        float floorY = gm.pc.transform.position.y;
        float top = 0;
        // The largest angle is tracked until the weapon falls 5° below it, which marks the peak of
        // the swing, expected between 44° and 45°.
        Play.Until(() => { top = System.Math.Max(top, Play.Angle); return Play.Angle < top - 5f; }, 3f, "the swing");
        Assert.InRange(top, 44f, 45f);

        Play.Shoot(critical: false);
        Play.Until(() => first.status == PlayerController.PLAYER_STATUS.DEAD, 1f, "the kill");
        Assert.Equal("3", gm.scoreTxt.text);
        // A plain kill scores 3 and gives no coins.
        Assert.Equal(0, Play.Find<CoinMaster>().GetCoinCount());

        Play.Shoot(critical: true);
        // A critical kill scores 6, double the 3: 3 + 6 = 9, and it also gives 2 coins.
        Play.Until(() => gm.scoreTxt.text == "9", 1f, "double points");
        Assert.Equal(2, Play.Find<CoinMaster>().GetCoinCount());
        Assert.True(gm.criticalPanel.activeSelf);
        Assert.Equal("+6", gm.criticalPointText.text);
        // A destroyed Unity object tests false.
        Play.Until(() => !first, 2.5f, "the dead mob removed");
        Play.WaitToAim();
        // After two kills the hero stands 2 × 0.5 higher than its first floor, to one decimal.
        Assert.Equal(floorY + 2 * 0.5f, gm.pc.transform.position.y, 1);
        Play.NoErrors();
    }

    [Fact]
    public void TheBossFallsEscapesWhenHitAndItsKillClearsTheStage()
    {
        GameMaster gm = Play.Start();
        gm.GameStart();
        // Stage 0 has 3 mobs (see RulesTests), so three kills bring the boss.
        for (int i = 0; i < 3; i++) Play.Shoot();
        Play.Until(() => gm.ec && gm.ec.isBoss, 3f, "the boss");
        EnemyController boss = gm.ec;
        Play.Until(() => boss.status != PlayerController.PLAYER_STATUS.FALL, 5f, "the landing");
        Assert.True(gm.cameraAnim.TakeTrigger("Shake"));
        // The boss's landing shakes the camera and raises the music's pitch to 1.1.
        Assert.Equal(1.1f, Play.Find<BgmController>().GetComponent<AudioSource>().pitch, 3);

        float landedY = boss.transform.position.y;
        Play.Shoot(critical: false);
        Play.Until(() => Status == GameMaster.GAME_STATUS.BOSS_ESCAPE, 1f, "the escape");
        // Stage 0's boss has 8 HP and the handgun deals 3, so one hit leaves 8 - 3 = 5 of 8 on the
        // gauge.
        Assert.Equal(5f / 8f, gm.bossGuage.fillAmount, 3);
        Play.WaitToAim();
        Assert.True(boss.transform.position.y > landedY + 0.4f);

        int coins = Play.Find<CoinMaster>().GetCoinCount();
        // The coins are read before each shot, so after the loop they hold the count before the
        // killing shot.
        while (Status != GameMaster.GAME_STATUS.STAGING)
        {
            coins = Play.Find<CoinMaster>().GetCoinCount();
            Play.Shoot();
            Play.Until(() => Status != GameMaster.GAME_STATUS.SHOOT_START, 1f, "the hit");
        }
        // A critical last shot adds its 2 coins; on top of that, the clear pays 35.
        coins += gm.criticalPanel.activeSelf ? 2 : 0;
        Assert.Equal(coins + 35, Play.Find<CoinMaster>().GetCoinCount());
        string score = gm.scoreTxt.text;
        Play.NextScene(gm);
        Assert.Equal(1, PlayerPrefs.GetInt(Const.prefMapStageClear));
        // The next scene pays a further 300 for this first clear.
        Assert.Equal(coins + 35 + 300, Play.Find<CoinMaster>().GetCoinCount());
        Assert.Contains(new System.Collections.Generic.KeyValuePair<string, long>(Const.androidTopStageLeaderBoardId, 1), Social.reported);
        // One clear makes the next stage "STAGE 2", and the score carries over into it.
        Assert.Equal("STAGE 2", Play.Gm.stageNoText[0].text);
        Assert.Equal(score, Play.Gm.scoreTxt.text);
        // The first clear shows no interstitial.
        Assert.Equal(0, MobileAds.ShownInterstitials);
        Play.NoErrors();
    }

    [Fact]
    public void EverySecondClearShowsAnInterstitialAndOnlyTheFirstPaysTheBonus()
    {
        GameMaster gm = Play.Start(null, (Const.prefMapStageClear, 1));
        Host.Wait(0.5f);
        Play.ClearStage();
        int coins = Play.Find<CoinMaster>().GetCoinCount();
        Play.NextScene(gm);
        Assert.Equal(2, PlayerPrefs.GetInt(Const.prefMapStageClear));
        // Going from 1 to 2 clears adds no 300 bonus across the scene change, but one interstitial
        // is shown.
        Assert.Equal(coins, Play.Find<CoinMaster>().GetCoinCount());
        Assert.Equal(1, MobileAds.ShownInterstitials);
        Play.NoErrors();
    }

    [Fact]
    public void AMissMakesTheEnemyShootBackAndEndsTheGame()
    {
        // The stored best of 2 beats this game's 0, so the best stays 2 and no score is reported
        // to the leaderboard.
        GameMaster gm = Play.Start(null, (Const.prefHighScore, 2));
        gm.GameStart();
        Play.Miss();
        Play.Until(() => Status == GameMaster.GAME_STATUS.MISSING, 1f, "the miss");
        Assert.True(GameObject.Find("StairHit(Clone)"));
        Assert.Contains(gm.missClip, gm.GetComponent<AudioSource>().oneShots);
        Play.Until(() => gm.pc.status == PlayerController.PLAYER_STATUS.DEAD, 3f, "the enemy's shot");
        Assert.Equal(GameMaster.GAME_STATUS.FINISHED, Status);
        Host.Wait(1.9f);
        Assert.False(gm.gameOverPanel.activeSelf);
        Host.Wait(0.2f);
        // The game-over panel appears between 1.9 s and 2.1 s after the hero dies.
        Assert.True(gm.gameOverPanel.activeSelf);
        Assert.Equal(("0", "2"), (gm.gameOverNowScoreTxt.text, gm.gameOverBestScoreTxt.text));
        Assert.True(gm.gameOverPanel.transform.Find("PanelRetry").gameObject.activeSelf);
        // With no floor climbed, only the retry is offered.
        Assert.False(gm.gameOverPanel.transform.Find("PanelContinue").gameObject.activeSelf);
        Assert.Empty(Social.reported);

        Host.Press("GameMaster", "NewGame");
        Play.NextScene(gm);
        // NewGame reloads the scene into READY with the score at 0.
        Assert.Equal(GameMaster.GAME_STATUS.READY, Status);
        Assert.Equal("0", Play.Gm.scoreTxt.text);
        Play.NoErrors();

        // Shot over the enemy, the bullet crosses the stairs of the floor above and flies to the screen's edge.
        gm = Play.Start();
        gm.GameStart();
        Play.WaitToAim();
        // Tapping at the top of the swing aims above the enemy.
        Play.Until(() => Play.Angle > 44f, 3f, "top of the swing");
        Host.Tap();
        // These are the stairs of the other floors, those not on the battle floor.
        var stairs = Object.FindObjectsOfType<BoxCollider2D>().Where(c => c.tag == "Stair" && !gm.battleFloor.ExistStair(c.gameObject)).ToList();
        bool crossed = false;
        Play.Until(() =>
        {
            foreach (BulletController b in Object.FindObjectsOfType<BulletController>())
                crossed |= stairs.Any(st => Overlap(st.bounds, b.GetComponent<BoxCollider2D>().bounds));
            return Status == GameMaster.GAME_STATUS.MISSING;
        }, 2f, "the miss");
        Assert.True(crossed);
        // Passing over those stairs leaves no stair-hit effect.
        Assert.False(GameObject.Find("StairHit(Clone)"));
        Play.NoErrors();
    }

    [Fact]
    public void FromThreeFloorsOneContinueIsOfferedAndTheVideoRestoresTheFight()
    {
        // The iPhone platform makes the new best go to the iOS leaderboard, checked below.
        GameMaster gm = Play.Start(new Options { Platform = RuntimePlatform.IPhonePlayer });
        gm.GameStart();
        Play.Shoot();
        Play.Shoot();
        Play.Miss();
        Play.Until(() => gm.gameOverPanel.activeSelf, 6f, "the game over");
        Transform offer = gm.gameOverPanel.transform.Find("PanelContinue");
        Assert.True(offer.gameObject.activeSelf);
        Assert.True(gm.bestPanel.activeSelf);
        int score = int.Parse(gm.scoreTxt.text);
        Assert.Equal(score.ToString(), gm.newBestScoreText.text);
        // This game's score becomes the new best: it is shown on the best panel and stored.
        Assert.Equal(score, PlayerPrefs.GetInt(Const.prefHighScore));
        Assert.Contains(new System.Collections.Generic.KeyValuePair<string, long>(Const.iosHighScoreLeaderBoardId, score), Social.reported);
        Host.Wait(1.1f);
        Assert.True(offer.Find("ButtonNoThanks").gameObject.activeSelf);
        Assert.InRange(gm.continueGuage.fillAmount, 0.85f, 0.9f);

        EnemyController enemy = gm.ec;
        // The continue plays one rewarded video and brings back the same enemy, with the hero
        // aiming again.
        Host.Press("GameMaster", "Continue");
        Play.Until(() => Status == GameMaster.GAME_STATUS.SHOOT_START, 3f, "the restored fight");
        Assert.Equal(1, MobileAds.ShownRewardedVideos);
        Assert.Equal(PlayerController.PLAYER_STATUS.AIM, gm.pc.status);
        Assert.True(gm.pc.player.GetComponent<BoxCollider2D>().isTrigger);
        Assert.Same(enemy, gm.ec);
        Play.Shoot();
        Play.Until(() => enemy.status == PlayerController.PLAYER_STATUS.DEAD, 1f, "the hit after continuing");

        // Once continued, the next game over offers only the retry.
        Play.Miss();
        Play.Until(() => gm.gameOverPanel.transform.Find("PanelRetry").gameObject.activeSelf, 6f, "the retry");
        // After one continue, the next game over hides the continue offer and shows only the
        // retry.
        Assert.False(offer.gameObject.activeSelf);
        Play.NoErrors();
    }

    [Fact]
    public void TheCameraFollowsTheHeroUpOverASecondAndTallScreensWidenIt()
    {
        GameMaster gm = Play.Start(new Options { Width = 1080, Height = 2340 });
        Camera cam = Camera.main;
        // For a 1080 × 2340 screen, 2340 / 1080 ≈ 2.167, divided by 16 / 9 ≈ 1.219, times 5 gives
        // a size of about 6.09.
        Assert.Equal(5f * (2340f / 1080f) / (16f / 9f), cam.orthographicSize, 3);
        // The hero's height above the camera is recorded so the camera's end position can be
        // checked against the same gap.
        float offset = gm.pc.transform.position.y - cam.transform.position.y;
        gm.GameStart();
        Play.Shoot();
        Play.Until(() => Status == GameMaster.GAME_STATUS.PLAYER_MOVING, 1f, "the hit");
        float from = cam.transform.position.y;
        Host.Wait(0.5f);
        // Half a second in, the camera is still on its way up.
        Assert.True(cam.transform.position.y > from);
        Host.Wait(0.6f);
        // After 1.1 s in all, the camera has arrived, to two decimals.
        Assert.Equal(gm.battleFloor.transform.position.y - 0.5f + 0.1225f + 2 * 0.245f - offset, cam.transform.position.y, 2);
        Play.NoErrors();
    }

    [Fact]
    public void FromStage15TreasureGivesSevenSecondsOfRapidFireAfterATutorialPause()
    {
        // Fifteen stages cleared puts the game at the stage where treasure can appear.
        GameMaster gm = Play.Start(null, (Const.prefMapStageClear, 15));
        gm.GameStart();
        // At most four hits are tried; the loop stops as soon as a treasure is spawned.
        for (int i = 0; i < 4 && !GameObject.Find("Treasure(Clone)"); i++)
        {
            Play.Shoot();
            Play.Until(() => Status != GameMaster.GAME_STATUS.SHOOT_START, 1f, "the hit");
        }
        Assert.True(GameObject.Find("Treasure(Clone)"));
        // The tutorial pauses the game by setting timeScale to 0; hiding it restores 1 and stores
        // that it was seen.
        Play.Until(() => Time.timeScale == 0f, 5f, "the tutorial");
        Assert.True(gm.treasureTutrial.activeSelf);
        Host.Press("GameMaster", "HideTreasureTutroial");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1, PlayerPrefs.GetInt(Const.prefTreasureTutorial));
        // Picking up the treasure turns on the long tap.
        Play.Until(() => Play.Weapon.GetLongTap(), 3f, "the pick-up");
        Assert.False(GameObject.Find("Treasure(Clone)"));

        AudioSource se = Play.Find<SeController>().audioS;
        int shots = se.oneShots.Count;
        Host.Hold(1f);
        // Holding for 1 s fires about 20 gun sounds, give or take one.
        Assert.InRange(se.oneShots.Count(c => c.name == "se_gun") - shots, 19, 21);
        Host.Wait(6.5f);
        // 1 s of holding plus 6.5 s of waiting is past the 7 s, so the rapid fire has ended.
        Assert.False(Play.Weapon.GetLongTap());
        Play.NoErrors();
    }

    static bool Overlap(Bounds a, Bounds b)
    {
        // The comparisons are strict, so boxes that only touch at an edge do not count as
        // overlapping.
        return a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;
    }

    [Fact]
    public void FloorsMoveFromTheFifthClearOn()
    {
        Play.Start(null, (Const.prefMapStageClear, 4));
        // With 4 stages cleared, no floor moves its stairs.
        Assert.DoesNotContain(Object.FindObjectsOfType<FloorController>(), f => f.GetStairMove());
        Play.Start(null, (Const.prefMapStageClear, 5));
        var moving = Object.FindObjectsOfType<FloorController>().Where(f => f.GetStairMove()).ToList();
        Assert.NotEmpty(moving);
        // From 5 clears on, some floors move their stairs, and each of them has its animator's
        // Move set.
        Assert.All(moving, f => Assert.True(f.stairParent.GetComponent<Animator>().GetBool("Move")));
        Play.NoErrors();
    }
}
