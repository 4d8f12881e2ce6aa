// The host's part: the two scenes of the build, as the scene files would create them. Build index 0
// holds InitializeMaster, which loads "main"; "main" holds every object the game's scripts find or
// bind, with their public (and serialized private) fields wired as the scene wires them.
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Anima2D;
using static Example.Prefabs;

namespace Example
{
    /// <summary>
    /// Registers the two scenes as builder methods. "init" creates only an InitializeMaster. "main"
    /// creates the managers, the camera, the canvas panels, the hero and GameMaster, then lets
    /// ShopScene and MenuScene add their panels to the same canvas. Fields are mostly set directly,
    /// and Wire reaches others by name through reflection. Order inside BuildMain matters wherever
    /// a later object takes a reference to an earlier one, such as the reward panel created here
    /// and filled in by MenuScene.
    /// </summary>
    public static class Scenes
    {
        /// <summary>The hero's feet: the top stair of the first floor, which the game puts at y = -3 with two stairs.</summary>
        public const float FirstFloorTop = -3f + 2 * 0.245f + 0.1225f;

        public static void Register()
        {
            // The init scene holds nothing but InitializeMaster.
            SceneManager.Register("init", () => Obj("InitializeMaster").AddComponent<InitializeMaster>());
            SceneManager.Register("main", BuildMain);
        }

        internal static void Wire(object target, string field, object value)
        {
            // Sets a field by name whether it is public or not. A misspelt name makes GetField
            // return null, and the call then throws a NullReferenceException.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }

        internal static GameObject Panel(string name, Transform parent, bool active = true)
        {
            GameObject go = Obj(name, parent);
            // Every panel is an Image. Show lists it as a panel once it has children.
            go.AddComponent<Image>();
            // Deactivated after the Image is added. Panels passed false start hidden.
            go.SetActive(active);
            return go;
        }

        internal static Image Picture(string name, Transform parent) { return Obj(name, parent).AddComponent<Image>(); }

        internal static AudioSource Speaker(GameObject go, string clip = null)
        {
            var source = go.AddComponent<AudioSource>();
            // Without a clip name, the source is left with no clip.
            if (clip != null) source.clip = new AudioClip(clip);
            return source;
        }

        static void BuildMain()
        {
            // Managers; those that keep themselves across loads destroy the copy a reload brings.
            Obj("ItemMaster").AddComponent<ItemMaster>();
            Obj("CoinMaster").AddComponent<CoinMaster>();
            GameObject bgmObj = Obj("BgmController");
            // The stage music source loops, and its clip is reused as stageBgm.
            Speaker(bgmObj, "bgm_stage").loop = true;
            var bgm = bgmObj.AddComponent<BgmController>();
            bgm.stageBgm = bgmObj.GetComponent<AudioSource>().clip;
            bgm.gameOverBgm = new AudioClip("bgm_gameover");
            bgm.gameClearBgm = new AudioClip("bgm_clear");
            bgm.casinoBgm = new AudioClip("bgm_casino");
            GameObject seObj = Obj("SeController");
            var se = seObj.AddComponent<SeController>();
            se.audioS = Speaker(seObj);
            se.buttonClip = new AudioClip("se_button");
            se.gunClip = new AudioClip("se_gun");
            se.hitClip = new AudioClip("se_hit");
            se.stepClip = new AudioClip("se_step");
            se.landClip = new AudioClip("se_land");
            Obj("RoboDesignMaster").AddComponent<RoboDesignMaster>();
            var ads = Obj("GoogleMobileAdManager").AddComponent<GoogleMobileAdManager>();
            // One id for each platform and each ad kind.
            ads.ApplicationAndroidId = "app-android";
            ads.ApplicationIosId = "app-ios";
            ads.BannerAndroidAdId = "banner-android";
            ads.BannerIosAdId = "banner-ios";
            ads.InterstitialAndroidAdId = "interstitial-android";
            ads.InterstitialIosAdId = "interstitial-ios";
            ads.MovieRewardAndroidAdId = "reward-android";
            ads.MovieRewardIosAdId = "reward-ios";
            Obj("BasePurchase").AddComponent<BasePurchase>();
            Obj("RankingController").AddComponent<RankingController>();
            Obj("GAManager").AddComponent<GAManager>();
            Obj("AdfurikunMovieRewardUtility").AddComponent<AdfurikunMovieRewardUtility>();
            GameObject movie = Obj("MovieRewardController");
            movie.AddComponent<MovieRewardController>();
            movie.AddComponent<GoogleMovieRewardController>();

            // The camera, with the screen-edge triggers that end a missed bullet.
            GameObject cam = Obj("Main Camera", null, 0, 0);
            // Obj sets z to 0, so the camera's depth of -10 is set afterwards.
            cam.transform.localPosition = new Vector3(0, 0, -10);
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            var cameraAnim = cam.AddComponent<Animator>();
            var follow = cam.AddComponent<FollowingCameraController>();
            // Each row is x, y, width, height: tall trigger boxes at x ±3.4 and wide ones at y
            // ±6.5. As children of the camera, they move with it.
            foreach (var edge in new[] { new[] { -3.4f, 0f, 1f, 30f }, new[] { 3.4f, 0f, 1f, 30f }, new[] { 0f, 6.5f, 10f, 1f }, new[] { 0f, -6.5f, 10f, 1f } })
            {
                GameObject area = Obj("Area", cam.transform, edge[0], edge[1]);
                area.tag = "Area";
                Box(area, edge[2], edge[3], true);
            }

            Transform canvas = Obj("Canvas").transform;
            GameObject title = Panel("PanelTitle", canvas);
            Text best = Label("BestScore", title.transform);
            Text titleStage = Label("StageText", title.transform);
            GameObject stagePanel = Panel("PanelStage", canvas);
            Text stageStage = Label("StageText", stagePanel.transform);
            Image stageGauge = Picture("StageGauge", stagePanel.transform);
            GameObject bossPanel = Panel("PanelBoss", canvas);
            Image bossGauge = Picture("BossGauge", bossPanel.transform);
            Text score = Label("ScoreText", canvas);
            // Starts hidden, as do the game-over sub-panels and the refresh dialog. The other
            // panels start shown.
            GameObject critical = Panel("CriticalPanel", canvas, false);
            Text criticalPoint = Label("CriticalPoint", critical.transform);
            GameObject bossAppear = Panel("BossAppear", canvas);
            GameObject clear = Panel("ClearPanel", canvas);
            Label("Clear", clear.transform, "STAGE CLEAR");
            GameObject treasure = Panel("TreasureTutorial", canvas);
            Label("Message", treasure.transform, "Hold the screen for rapid fire!");
            var longTap = Obj("LongTapMode", canvas).AddComponent<Animator>();
            GameObject reward = Panel("PanelReward", canvas);
            GameObject gameOver = Panel("GameOverPanel", canvas);
            GameObject bestPanel = Panel("BestPanel", gameOver.transform, false);
            Text newBest = Label("NewBestScore", bestPanel.transform);
            GameObject normalPanel = Panel("NormalPanel", gameOver.transform, false);
            Text nowScore = Label("Score", normalPanel.transform);
            Text bestScore = Label("BestScore", normalPanel.transform);
            GameObject continuePanel = Panel("PanelContinue", gameOver.transform, false);
            Image continueGauge = Picture("ContinueGauge", continuePanel.transform);
            Label("ButtonContinue", continuePanel.transform, "Continue");
            // ButtonNoThanks is a hidden panel inside the continue panel, with its own text.
            Label("Text", Panel("ButtonNoThanks", continuePanel.transform, false).transform, "No thanks");
            Label("ButtonRetry", Panel("PanelRetry", gameOver.transform, false).transform, "Retry");
            GameObject refresh = Panel("RefreshDialog", canvas, false);
            Speaker(refresh, "se_button");
            var dialog = refresh.AddComponent<RefreshController>();
            dialog.txt = Label("Message", refresh.transform);

            // The hero: the root climbs, the body (tagged "Player") walks and is hit, the weapon hangs on animPlayer.
            GameObject hero = Obj("Player", null, 0, FirstFloorTop);
            var pc = hero.AddComponent<PlayerController>();
            // The body sits 1.2 to the left of the root.
            GameObject body = Obj("Body", hero.transform, -1.2f, 0);
            body.tag = "Player";
            body.AddComponent<Rigidbody2D>().gravityScale = 0f;
            // A trigger box of 0.4 by 0.35, lifted by 0.175 so its bottom is at the body's origin.
            Box(body, 0.4f, 0.35f, true, 0.175f);
            body.AddComponent<PlayerCollision>().pc = pc;
            GameObject animPlayer = Obj("AnimPlayer", body.transform, 0.05f, 0.3f);
            pc.player = body;
            // These three are set through Wire by name, which also reaches non-public fields.
            Wire(pc, "smi", body.AddComponent<SpriteMeshInstance>());
            Wire(pc, "animPlayer", animPlayer);
            Wire(pc, "anim", animPlayer.AddComponent<Animator>());
            GameObject scopeAngle = Obj("ScopeAngle");
            pc.scopeAngle = scopeAngle.AddComponent<Image>();
            scopeAngle.AddComponent<Animator>();
            pc.criticalStringImage = Obj("CriticalString", canvas).AddComponent<Image>();
            pc.longTapMode = longTap;
            follow.player = hero;

            GameObject master = Obj("GameMaster");
            var gm = master.AddComponent<GameMaster>();
            master.AddComponent<EnemyCreator>();
            Speaker(master);
            // Loaded from Resources, so Prefabs.Register must have run before this scene is built.
            gm.floorObj = Resources.Load<GameObject>("Floor");
            gm.pc = pc;
            gm.scoreTxt = score;
            gm.titleBestScoreTxt = best;
            gm.criticalPanel = critical;
            gm.criticalPointText = criticalPoint;
            gm.panelReward = reward;
            gm.panelBoss = bossPanel;
            gm.bossGuage = bossGauge;
            gm.panelStage = stagePanel;
            gm.stageGuage = stageGauge;
            gm.continueGuage = continueGauge;
            // The title's text comes first, because Show prints index 0.
            gm.stageNoText = new[] { titleStage, stageStage };
            gm.gameOverPanel = gameOver;
            gm.gameOverNowScoreTxt = nowScore;
            gm.gameOverBestScoreTxt = bestScore;
            gm.bestPanel = bestPanel;
            gm.newBestScoreText = newBest;
            gm.normalPanel = normalPanel;
            gm.bossAppearObj = bossAppear;
            gm.cameraAnim = cameraAnim;
            gm.bossApearClip = new AudioClip("se_boss");
            gm.criticalClip = new AudioClip("se_critical");
            gm.missClip = new AudioClip("se_miss");
            gm.clearPanel = clear;
            gm.treasureTutrial = treasure;

            // MainController gets the refresh dialog's controller.
            Obj("MainController").AddComponent<MainController>().rc = dialog;
            // The shop and menu panels are added last under the same canvas, and MenuScene fills
            // in the reward panel created above.
            ShopScene.Build(canvas);
            MenuScene.Build(canvas, reward);
        }
    }
}
