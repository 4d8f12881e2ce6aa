// The reward slot, the daily reward, settings, share, analytics, ads, pause/resume, the back key,
// debug mode and sounds in the started game; then their rules.
using System;
using System.IO;
using System.Linq;
using Example;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// These are read afresh on each use, because a scene load replaces the objects they come from;
    /// for the same reason the tests re-read Play.Gm after each NextScene.
    /// </summary>
    static GameMaster.GAME_STATUS Status { get { return Play.Gm.GetStatus(); } }
    static int Coins { get { return Play.Find<CoinMaster>().GetCoinCount(); } }
    static AudioSource Music { get { return Play.Find<BgmController>().GetComponent<AudioSource>(); } }

    /// <summary>
    /// The part whose local y is within 1 unit of zero is the one showing in the window. Single
    /// throws if no part or more than one part is there, so a reel that stops between parts fails
    /// the test.
    /// </summary>
    static SlotParts Centred(SlotController slot)
    {
        return slot.slot.GetComponentsInChildren<SlotParts>().Single(p => Mathf.Abs(p.transform.localPosition.y) <= 1f);
    }

    [Fact]
    public void TheFifthClearSpinsTheSlotTwiceWithAVideoThenATapStartsTheNextStage()
    {
        GameMaster gm = Play.Start(null, (Const.prefMapStageClear, 4));
        Play.ClearStage();
        // Right after the clear, the clear jingle plays once without looping. Once the reward
        // panel is up, the casino music plays and loops.
        Assert.Equal(("bgm_clear", false), (Music.clip.name, Music.loop));
        Play.Until(() => gm.panelReward.activeSelf, 8f, "the reward panel");
        Assert.Equal(5, PlayerPrefs.GetInt(Const.prefMapStageClear));
        Assert.Equal(("bgm_casino", true), (Music.clip.name, Music.loop));

        var rc = gm.panelReward.GetComponent<RewardController>();
        SlotController slot = rc.sc;
        int coins = Coins;
        // The slot starts spinning by itself within 0.6 s of the panel showing, with no tap.
        Host.Wait(0.6f);
        Assert.True(slot.isMove);
        Play.Until(() => slot.spinCount == 1, 8f, "the first pay-out");
        // The coins added equal the num of the centred part, and the pay-out plays the reward
        // sound once.
        Assert.Equal(coins + Centred(slot).num, Coins);
        Assert.Equal("se_slot_reward", slot.GetComponent<AudioSource>().oneShots.Single().name);
        Host.Wait(0.1f);
        // After the first pay-out, the video and skip buttons show, while the tap prompt and the
        // panel's own button stay off.
        Assert.True(rc.buttons.activeSelf);
        Assert.False(rc.touchTxt.activeSelf || gm.panelReward.GetComponent<Button>().interactable);

        coins = Coins;
        // MovieReward shows one rewarded video, then spins a second time.
        Host.Press("Canvas/PanelReward", "MovieReward");
        Play.Until(() => slot.spinCount == 2, 10f, "the second pay-out");
        Assert.Equal(1, MobileAds.ShownRewardedVideos);
        Assert.Equal(coins + Centred(slot).num, Coins);
        Host.Wait(0.1f);
        // After the second pay-out the buttons go away, and the panel can be tapped to go on.
        Assert.False(rc.buttons.activeSelf);
        Assert.True(rc.touchTxt.activeSelf && gm.panelReward.GetComponent<Button>().interactable);

        // LoadGame moves to the next stage, numbered clears plus one: 5 + 1 = 6. The stage music
        // loops at normal pitch.
        Host.Press("Canvas/PanelReward", "LoadGame");
        Play.NextScene(gm);
        Assert.Equal("STAGE 6", Play.Gm.stageNoText[0].text);
        Assert.Equal(("bgm_stage", true, 1f), (Music.clip.name, Music.loop, Music.pitch));
        Play.NoErrors();
    }

    [Fact]
    public void APaidValueLeavesTheReel()
    {
        Play.Start();
        // Showing the reward panel directly starts a spin without any stage clear.
        Host.Press("Canvas/PanelReward", "SetActive", "true");
        SlotController slot = Play.Find<SlotController>();
        Play.Until(() => slot.spinCount == 1, 8f, "the first pay-out");
        int first = Centred(slot).num;
        // Part names carry an index after the first underscore. made is the highest index that
        // exists after the first pay-out, so any part numbered above it was created for the second
        // spin.
        int made = slot.slot.GetComponentsInChildren<SlotParts>().Max(p => int.Parse(p.name.Split('_')[1]));
        slot.SlotStart();
        Play.Until(() => slot.spinCount == 2, 8f, "the second pay-out");
        int second = Centred(slot).num;
        Assert.NotEqual(first, second);
        var later = slot.slot.GetComponentsInChildren<SlotParts>().Where(p => int.Parse(p.name.Split('_')[1]) > made).ToList();
        Assert.NotEmpty(later);
        // None of the parts made for the second spin carry the value already paid.
        Assert.DoesNotContain(later, p => p.num == first);
        Play.NoErrors();
    }

    [Fact]
    public void TheDailyRewardPaysTheDaysCoinsOnALaterLoadOnceADay()
    {
        // With 2 clears the daily panel stays hidden on the first load and shows only after the
        // scene is loaded again through NewGame.
        GameMaster gm = Play.Start(null, (Const.prefMapStageClear, 2));
        Assert.False(Host.Find("Canvas/PanelDailyReward").activeSelf);
        int coins = Coins;
        Host.Press("GameMaster", "NewGame");
        Play.NextScene(gm);
        GameObject panel = Host.Find("Canvas/PanelDailyReward");
        Assert.True(panel.activeSelf);
        DailyReward daily = panel.GetComponent<DailyReward>();
        // Day 1 pays 20, the first of the six coin amounts listed below.
        Assert.Equal(coins + 20, Coins);
        Assert.Equal(new[] { "20", "35", "50", "75", "100", "120" }, daily.items.Take(6).Select(i => i.rewardText.text));
        Assert.True(daily.items[0].anim.TakeTrigger("Get"));
        // The day-7 weapon is drawn from the daily bonus item list. Its sprite index is the id
        // minus 100: an id of 107 shows weapons_7.
        int weapon = PlayerPrefs.GetInt("DailyWeaponID");
        Assert.Contains(Play.Find<ItemMaster>().GetDailyBonusItemList(), i => i.id == weapon);
        Assert.Equal("weapons_" + (weapon - 100), daily.items[6].transform.Find("RewardImage/GetReard/WeaponImage").GetComponent<Image>().sprite.name);
        // The day counter is saved as 1 after the first claim.
        Assert.Equal(1, PlayerPrefs.GetInt("DailyBonus"));
        Assert.False(daily.closeBtn.activeSelf);
        // The close button shows between 1.8 s and 2.0 s after the panel appears.
        Host.Wait(1.8f);
        Assert.False(daily.closeBtn.activeSelf);
        Host.Wait(0.2f);
        Assert.True(daily.closeBtn.activeSelf);
        Host.Press("Canvas/PanelDailyReward", "SetActive", "false");

        // The same day it is not offered again.
        gm = Play.Gm;
        Host.Press("GameMaster", "NewGame");
        Play.NextScene(gm);
        // A second load on the same day neither shows the panel, pays coins nor moves the counter.
        Assert.False(Host.Find("Canvas/PanelDailyReward").activeSelf);
        Assert.Equal(coins + 20, Coins);
        Assert.Equal(1, PlayerPrefs.GetInt("DailyBonus"));
        Play.NoErrors();
    }

    [Fact]
    public void TheSeventhDayEquipsTheCyclesWeaponAndTheNextDayStartsANewCycle()
    {
        // Starts with the sixth day already claimed and 107 as the weapon of this cycle.
        GameMaster gm = Play.Start(null, (Const.prefMapStageClear, 2), ("DailyBonus", 6), ("DailyWeaponID", 107), ("DailyBonusDate", 1));
        int coins = Coins;
        Host.Press("GameMaster", "NewGame");
        Play.NextScene(gm);
        DailyReward daily = Play.Find<DailyReward>();
        // Days 1 to 6 show as got, and only the seventh item gets the Get trigger.
        Assert.All(daily.items.Take(6), i => Assert.True(i.anim.GetBool("Got")));
        Assert.True(daily.items[6].anim.TakeTrigger("Get"));
        // The seventh day gives one copy of weapon 107 and equips it: the WeaponDesign pref is
        // 107, the hero carries a Weapon_7 clone, and no coins are paid.
        Assert.Equal(1, Play.Find<ItemMaster>().inventory.GetItemCount(Play.Find<ItemMaster>().GetItem(107)));
        Assert.Equal(107, PlayerPrefs.GetInt("WeaponDesign"));
        Assert.Equal("Weapon_7(Clone)", Play.Weapon.name);
        Assert.Equal(coins, Coins);
        Assert.Equal(7, PlayerPrefs.GetInt("DailyBonus"));

        // A later day (the last claim stored as on 31 December of last year) wraps the count to day 1,
        // and a weapon not owned yet is picked for the new cycle.
        PlayerPrefs.SetInt("DailyBonusDate", (DateTime.Now.Year - 1) * 10000 + 1231);
        gm = Play.Gm;
        Host.Press("GameMaster", "NewGame");
        Play.NextScene(gm);
        daily = Play.Find<DailyReward>();
        // The wrapped cycle pays day 1's 20 coins again and clears every Got flag. The test
        // expects 106 as the new weapon, since 107 is owned now.
        Assert.Equal(coins + 20, Coins);
        Assert.DoesNotContain(daily.items, i => i.anim.GetBool("Got"));
        Assert.True(daily.items[0].anim.TakeTrigger("Get"));
        Assert.Equal(106, PlayerPrefs.GetInt("DailyWeaponID"));
        Assert.Equal(1, PlayerPrefs.GetInt("DailyBonus"));
        Play.NoErrors();
    }

    [Fact]
    public void SettingsToggleTheVolumeAndTheVibrationAndTheirSlidersSlide()
    {
        GameMaster gm = Play.Start();
        Host.Press("Canvas/PanelSetting", "SetActive", "true");
        Slider volume = Host.Find("Canvas/PanelSetting/Sound/Slider").GetComponent<Slider>();
        Host.Wait(0.1f);
        // The first press mutes at once: both AudioListener.volume and the saved volume become 0.
        Host.Press("Canvas/PanelSetting/Sound", "ChangeVolume");
        Assert.Equal((0f, 0f), (AudioListener.volume, PlayerPrefs.GetFloat(Const.prefBgmVolume)));
        Host.Wait(0.25f);
        // The slider glides instead of jumping. 0.25 s after the press it is part way down, and by
        // 0.3 s it reaches 0.
        Assert.InRange(volume.value, 0.01f, 0.2f);
        Host.Wait(0.05f);
        Assert.Equal(0f, volume.value);
        Host.Press("Canvas/PanelSetting/Sound", "ChangeVolume");
        // A second press brings both values back to 1.
        Assert.Equal((1f, 1f), (AudioListener.volume, PlayerPrefs.GetFloat(Const.prefBgmVolume)));

        // Each press flips the saved Vibration flag and what GetVibratable reports. On a device
        // that can vibrate, the Incompatible notice stays hidden.
        Host.Press("Canvas/PanelSetting/Vibration", "ChangeVibration");
        Assert.Equal(0, PlayerPrefs.GetInt("Vibration"));
        Assert.False(gm.GetVibratable());
        Host.Press("Canvas/PanelSetting/Vibration", "ChangeVibration");
        Assert.True(gm.GetVibratable());
        Assert.False(Host.Find("Canvas/PanelSetting/Vibration/Incompatible").activeSelf);

        // A device without vibration keeps it off and says so.
        gm = Play.Start(new Options { Vibration = false });
        Host.Press("Canvas/PanelSetting", "SetActive", "true");
        Host.Press("Canvas/PanelSetting/Vibration", "ChangeVibration");
        // Pressing there leaves vibration off, shows the Incompatible notice, and leaves the
        // slider at 0 after 0.3 s.
        Host.Wait(0.3f);
        Assert.Equal(0, PlayerPrefs.GetInt("Vibration"));
        Assert.False(gm.GetVibratable());
        Assert.True(Host.Find("Canvas/PanelSetting/Vibration/Incompatible").activeSelf);
        Assert.Equal(0f, Host.Find("Canvas/PanelSetting/Vibration/Slider").GetComponent<Slider>().value);
        Play.NoErrors();
    }

    [Fact]
    public void ShareHidesThePanelForTheScreenshotThenSharesAndLogsIt()
    {
        Play.Start();
        GameObject panel = Host.Find("Canvas/PanelShare");
        // The panel and the banners are hidden while the screenshot is saved to image.png under
        // persistentDataPath. Both come back one frame later.
        Play.Find<ShareManager>().PushShare(panel);
        Assert.False(panel.activeSelf);
        Assert.Equal(0, MobileAds.ShowingBanners);
        string image = Path.Combine(Application.persistentDataPath, "image.png");
        Assert.True(File.Exists(image));
        Host.Wait(Host.FrameLength);
        Assert.True(panel.activeSelf);
        Assert.Equal(1, MobileAds.ShowingBanners);
        // The share itself waits about a second: nothing is shared at 0.9 s and one item is shared
        // by 1.05 s. It carries that image path, a web link, and an analytics share event.
        Host.Wait(0.9f);
        Assert.Empty(SocialConnector.SocialConnector.Shared);
        Host.Wait(0.15f);
        var shared = Assert.Single(SocialConnector.SocialConnector.Shared);
        Assert.Contains(" is so cool !", shared.text);
        Assert.Equal(image, shared.imagePath);
        Assert.StartsWith("http", shared.url);
        Assert.Contains("share content_type=English", Firebase.Analytics.FirebaseAnalytics.Logged);
        Play.NoErrors();
    }

    [Fact]
    public void TheScreenAndEachStagePlayedAreLogged()
    {
        GameMaster gm = Play.Start(null, (Const.prefMapStageClear, 2));
        // The screen event is the first thing logged on start.
        Assert.Equal("screen main main", Firebase.Analytics.FirebaseAnalytics.Logged.First());
        gm.GameStart();
        Play.Miss();
        Play.Until(() => gm.gameOverPanel.activeSelf, 6f, "the game over");
        // With 2 clears the stage played is logged as Stage3, together with item 101, the default
        // weapon granted on the first run.
        Assert.Contains("select_content content_type=Stage3 item_id=101", Firebase.Analytics.FirebaseAnalytics.Logged);
        Play.NoErrors();
    }

    [Fact]
    public void FailedAdLoadsRetryAfter30sAndAVideoRequestTimesOutIntoTheFailedPanel()
    {
        Play.Start();
        // A failed interstitial load is not retried at once. With loads working again, there is
        // still no ad at 29.1 s, and there is one by 30.6 s.
        MobileAds.FailLoads = true;
        GoogleMobileAdManager.ShowInterstitial();
        Host.Wait(0.1f);
        MobileAds.FailLoads = false;
        Host.Wait(29f);
        Assert.False(GoogleMobileAdManager.IsInterstitialLoad());
        Host.Wait(1.5f);
        Assert.True(GoogleMobileAdManager.IsInterstitialLoad());

        // A watched video pays once; the next one fails to load and the request times out.
        MobileAds.FailLoads = true;
        var movie = Play.Find<MovieRewardController>();
        int paid = 0;
        movie.rewardExecute = () => paid++;
        // The first video loads and pays once; afterwards no next video has been loaded.
        movie.PlayMovie();
        Play.Until(() => paid == 1, 3f, "the reward");
        Host.Wait(0.2f);
        Assert.False(GoogleMobileAdManager.IsAdRewardLoaded());
        movie.rewardExecute = () => paid++;
        // With loads failing, the music is paused within 0.4 s while the loading canvas waits.
        movie.PlayMovie();
        Host.Wait(0.4f);
        Assert.False(Music.isPlaying);
        GameObject loading = GameObject.Find("MovieLoadingCanvas(Clone)");
        GameObject failed = loading.transform.Find("FailedPanel").gameObject;
        // The failed panel shows between 30.1 s and 30.4 s after the request.
        Host.Wait(29.7f);
        Assert.False(failed.activeSelf);
        Host.Wait(0.3f);
        Assert.True(failed.activeSelf);
        // About 2 s later the canvas is gone; Assert.False sees it because a destroyed object
        // converts to false. The music plays again, and nothing more was paid.
        Host.Wait(2.1f);
        Assert.False(loading);
        Assert.True(Music.isPlaying);
        Assert.Equal(1, paid);
        Play.NoErrors();
    }

    /// <summary>
    /// The expected reminder delay is a week plus the seconds until the next 8:00, with nothing
    /// added when the hour is 8 or 9. For example, 7:30 gives 604800 + 1800 = 606600, and 10:00
    /// gives 604800 + 79200 = 684000.
    /// </summary>
    static int ReminderDelay(DateTime now)
    {
        DateTime next = now.Date.AddHours(8);
        if (now >= next) next = next.AddDays(1);
        return 7 * 24 * 3600 + (now.Hour == 8 || now.Hour == 9 ? 0 : (int)(next - now).TotalSeconds);
    }

    [Fact]
    public void PausingSchedulesTheReminderAndTheSecondResumeShowsAnInterstitial()
    {
        Play.Start(new Options { Language = SystemLanguage.Japanese });
        // The expected delay is taken before the pause, so the scheduled delay may be up to 2 s
        // smaller, never larger.
        int expected = ReminderDelay(DateTime.Now);
        Host.Pause(true);
        var reminder = Assert.Single(UniLocalNotification.Scheduled);
        Assert.InRange(reminder.delaySeconds, expected - 2, expected);
        Assert.Equal("ロボが待ってます！", reminder.message);
        Assert.NotEmpty(reminder.title);
        // Resuming cancels the scheduled reminder.
        Host.Pause(false);
        Assert.Empty(UniLocalNotification.Scheduled);
        // The first resume shows no interstitial; the second resume does.
        Assert.Equal(0, MobileAds.ShownInterstitials);
        Host.Pause(true);
        Host.Pause(false);
        Assert.Equal(1, MobileAds.ShownInterstitials);
        Play.NoErrors();
    }

    [Fact]
    public void TheResumeAnAdOrVideoCausesIsUsedUpSoTheNextPlayerResumesShowInterstitials()
    {
        Play.Start();
        // Rewarded coins from the weapon shop show one video.
        Host.Press("Canvas/WeaponShop", "SetActive", "true");
        Host.Press("Canvas/WeaponShop", "getRewardCoin");
        Host.Wait(1f);
        Assert.Equal(1, MobileAds.ShownRewardedVideos);
        // The resume that follows that video shows no interstitial. The next resume shows one and
        // loads a new one within 0.2 s.
        Host.Pause(true);
        Host.Pause(false);
        Assert.Equal(0, MobileAds.ShownInterstitials);
        Host.Pause(true);
        Host.Pause(false);
        Host.Wait(0.2f);
        Assert.Equal(1, MobileAds.ShownInterstitials);
        Assert.True(GoogleMobileAdManager.IsInterstitialLoad());
        Host.Pause(true);
        Host.Pause(false);
        Assert.Equal(2, MobileAds.ShownInterstitials);
        // Each closed interstitial is replaced by a new one at once, not after the 30 s retry.
        Host.Wait(0.2f);
        Host.Pause(true);
        Host.Pause(false);
        Assert.Equal(3, MobileAds.ShownInterstitials);
        Play.NoErrors();
    }

    [Fact]
    public void TheBackKeyQuitsAndTheResetDialogsCloseHidesIt()
    {
        Play.Start();
        // Close hides the dialog between 0.2 s and 0.3 s after the press, and does not ask to
        // quit.
        Host.Press("Canvas/RefreshDialog", "SetActive", "true");
        Host.Press("Canvas/RefreshDialog", "Close");
        Host.Wait(0.2f);
        Assert.True(Host.Find("Canvas/RefreshDialog").activeSelf);
        Host.Wait(0.1f);
        Assert.False(Host.Find("Canvas/RefreshDialog").activeSelf);
        Assert.False(Application.quitRequested);
        // With the escape event left as the game set it, one back key press asks the application
        // to quit.
        Host.Key(KeyCode.Escape);
        Assert.True(Application.quitRequested);
        Play.NoErrors();
    }

    [Fact]
    public void TheBackKeyRunsTheEscapeEventOncePerPressAndOnlyOnAndroid()
    {
        Play.Start();
        int runs = 0;
        // Replacing the escape event with a counter stops the quit, so only the runs are measured.
        Play.Find<MainController>().escapeEvent = () => runs++;
        // Holding the key down for 0.2 s runs the event once, not once per frame.
        Input.SetKey(KeyCode.Escape, true);
        Host.Wait(0.2f);
        Input.SetKey(KeyCode.Escape, false);
        Host.Wait(Host.FrameLength);
        Assert.Equal(1, runs);
        Host.Key(KeyCode.Escape);
        Assert.Equal(2, runs);
        Assert.False(Application.quitRequested);

        // On the iPhone platform the back key does not ask to quit.
        Play.Start(new Options { Platform = RuntimePlatform.IPhonePlayer });
        Host.Key(KeyCode.Escape);
        Assert.False(Application.quitRequested);
        Play.NoErrors();
    }

    [Fact]
    public void DebugModeRemovesTheAdsMovesTheStageAndChangesTheBackground()
    {
        GameMaster gm = Play.Start(null, (Const.prefMapStageClear, 1));
        var debug = Play.Find<DebugModeController>();
        // From 1 clear, one step up shows Stage 2.
        Host.Press("Canvas/PanelDebug", "ChangeStage", "1");
        Assert.Equal("Stage 2", debug.stageNoText.text);
        // Turning debug mode on colours its label red, removes the ad manager, and hides all
        // banners.
        Host.Press("Canvas/PanelDebug", "ChangeDebugMode");
        Assert.Equal(Color.red, debug.debugModeText.color);
        Assert.Null(Play.Find<GoogleMobileAdManager>());
        Assert.Equal(0, MobileAds.ShowingBanners);

        // In debug mode the step also moves the game's own stage text. Three steps down from 3
        // stop at Stage 1, not 0.
        Host.Press("Canvas/PanelDebug", "ChangeStage", "1");
        Assert.Equal(("Stage 3", "STAGE 3"), (debug.stageNoText.text, gm.stageNoText[0].text));
        for (int i = 0; i < 3; i++) Host.Press("Canvas/PanelDebug", "ChangeStage", "-1");
        Assert.Equal(("Stage 1", "STAGE 1"), (debug.stageNoText.text, gm.stageNoText[0].text));

        // Two presses give background 2 to every floor sprite and to each accessory a floor has.
        Host.Press("Canvas/PanelDebug", "ChangeBackGround");
        Host.Press("Canvas/PanelDebug", "ChangeBackGround");
        var floors = UnityEngine.Object.FindObjectsOfType<FloorController>();
        Assert.All(floors.SelectMany(f => f.floorParent.GetComponentsInChildren<SpriteRenderer>()), sr => Assert.Equal("background_2", sr.sprite.name));
        var accessories = floors.Where(f => f.GetAccessory()).Select(f => f.GetAccessory().GetComponentInChildren<SpriteRenderer>().sprite.name).ToList();
        Assert.NotEmpty(accessories);
        Assert.All(accessories, name => Assert.StartsWith("accessory_2_", name));

        // With debug mode off again the label turns black, and a step up leaves the stage shown at
        // 1.
        Host.Press("Canvas/PanelDebug", "ChangeDebugMode");
        Assert.Equal(Color.black, debug.debugModeText.color);
        Host.Press("Canvas/PanelDebug", "ChangeStage", "1");
        Assert.Equal("Stage 1", debug.stageNoText.text);
        Play.NoErrors();
    }

    [Fact]
    public void SoundsFollowThePlayPannedBySide()
    {
        GameMaster gm = Play.Start();
        SeController se = Play.Find<SeController>();
        gm.GameStart();
        // The footsteps loop, panned by the player's local x divided by 2.4, within 0.02.
        Play.Until(() => se.audioS.isPlaying, 2f, "the steps");
        Assert.Equal(("se_step", true), (se.audioS.clip.name, se.audioS.loop));
        Assert.Equal(gm.pc.player.transform.localPosition.x / 2.4f, se.audioS.panStereo, 0.02f);
        Play.Until(() => !se.audioS.isPlaying, 5f, "the steps' end");

        // LEFT maps to a pan of 0.9, and every other direction to -0.9.
        float side(PlayerController.PLAYER_DIRECT d) { return d == PlayerController.PLAYER_DIRECT.LEFT ? 0.9f : -0.9f; }
        // The gun sound and the boss landing take the pan given by side for the current direct.
        Play.Shoot(critical: false);
        Assert.Equal(("se_gun", side(gm.ec.direct)), (se.audioS.oneShots.Last().name, se.audioS.panStereo));
        Play.Until(() => se.audioS.oneShots.Last().name == "se_hit", 1f, "the hit");
        for (int i = 1; i < 3; i++) Play.Shoot();
        Play.Until(() => se.audioS.oneShots.Last().name == "se_land", 5f, "the boss landing");
        Assert.Equal(side(gm.ec.direct), se.audioS.panStereo);

        Play.WaitToAim();
        Play.Miss();
        Play.Until(() => gm.gameOverPanel.activeSelf, 6f, "the game over");
        // The game over music plays once at normal pitch, and the button sound is centred at pan
        // 0.
        Assert.Equal(("bgm_gameover", false, 1f), (Music.clip.name, Music.loop, Music.pitch));
        Host.Press("GameMaster", "playButtonSe");
        Assert.Equal(("se_button", 0f), (se.audioS.oneShots.Last().name, se.audioS.panStereo));

        // Animation events of the shops and the daily reward.
        var gacha = Host.Find("Canvas/WeaponShop/GachaCanvas").GetComponent<GachaController>();
        // These are called directly, as their animation events would call them. Each plays its own
        // clip once on its own AudioSource.
        gacha.PlayGetSe();
        Assert.Same(gacha.getClip, gacha.GetComponent<AudioSource>().oneShots.Single());
        DailyRewardItem day = Host.Find("Canvas/PanelDailyReward/Day1").GetComponent<DailyRewardItem>();
        day.PlayRewardSe();
        Assert.Same(day.rewardClip, day.GetComponent<AudioSource>().oneShots.Single());
        var robo = Host.Find("Canvas/RoboShop/PreviewRobo").GetComponent<ShopRoboController>();
        // Each call flips isMove: the first sets it and the second clears it.
        robo.PlayMove();
        Assert.True(robo.anim.GetBool("isMove"));
        robo.PlayMove();
        Assert.False(robo.anim.GetBool("isMove"));
        Play.NoErrors();
    }
}
