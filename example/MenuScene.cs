// The host's part: the other panels of the "main" scene (reward slot, daily reward, settings,
// share, debug mode), as the scene file would create them.
using UnityEngine;
using UnityEngine.UI;
using static Example.Prefabs;
using static Example.Scenes;

namespace Example
{
    public static class MenuScene
    {
        /// <summary>The reel's end point: a part below it is replaced at the top; the centre is at local y 0.</summary>
        const float ReelEnd = -180f;

        public static void Build(Transform canvas, GameObject rewardPanel)
        {
            BuildReward(rewardPanel);
            BuildDailyReward(canvas);

            // Settings: each toggle's slider slides to the stored state.
            GameObject settings = Panel("PanelSetting", canvas, false);
            GameObject sound = Obj("Sound", settings.transform);
            sound.AddComponent<SoundController>().soundSlider = Obj("Slider", sound.transform).AddComponent<Slider>();
            GameObject vibration = Obj("Vibration", settings.transform);
            var vc = vibration.AddComponent<VibrationController>();
            vc.vibrationSlider = Obj("Slider", vibration.transform).AddComponent<Slider>();
            vc.incompatibleText = Label("Incompatible", vibration.transform, "This device cannot vibrate.").gameObject;

            // Share: the button's panel is hidden for the screenshot.
            Obj("ShareManager").AddComponent<ShareManager>();
            Label("ButtonShare", Panel("PanelShare", canvas).transform, "Share");

            GameObject debug = Panel("PanelDebug", canvas);
            var dmc = debug.AddComponent<DebugModeController>();
            dmc.stageNoText = Label("StageNo", debug.transform);
            dmc.debugModeText = Label("DebugMode", debug.transform, "DEBUG");
        }

        /// <summary>The reward screen: a tappable panel, the slot's reel, the movie button and the touch text.</summary>
        static void BuildReward(GameObject panel)
        {
            panel.SetActive(false);
            panel.AddComponent<Button>();
            var rc = panel.AddComponent<RewardController>();
            GameObject buttons = Panel("Buttons", panel.transform);
            Label("ButtonMovie", buttons.transform, "Watch a video for another spin");
            rc.buttons = buttons;
            rc.touchTxt = Label("TouchText", panel.transform, "Tap to continue").gameObject;

            GameObject slot = Obj("Slot", panel.transform);
            Speaker(slot);
            var sc = slot.AddComponent<SlotController>();
            sc.rewardClip = new AudioClip("se_slot_reward");
            sc.slot = Obj("Reel", slot.transform).transform;
            sc.endPoint = Obj("EndPoint", sc.slot, 0, ReelEnd).transform;
            sc.slotPart = Engine.Asset(() =>
            {
                GameObject part = Obj("SlotPart");
                part.AddComponent<SlotParts>().numText = Label("Number", part.transform);
                return part;
            });
            rc.sc = sc;
        }

        /// <summary>Seven days: six of coins and the weapon of the seventh; the close button shows later.</summary>
        static void BuildDailyReward(Transform canvas)
        {
            GameObject panel = Panel("PanelDailyReward", canvas);
            var daily = panel.AddComponent<DailyReward>();
            daily.items = new DailyRewardItem[7];
            for (int i = 0; i < daily.items.Length; i++)
            {
                GameObject day = Panel("Day" + (i + 1), panel.transform);
                Speaker(day);
                var item = day.AddComponent<DailyRewardItem>();
                item.anim = day.AddComponent<Animator>();
                item.rewardClip = new AudioClip("se_daily_reward");
                item.rewardText = Label("RewardText", day.transform);
                Transform get = Obj("GetReard", Obj("RewardImage", day.transform).transform).transform;
                Picture("WeaponImage", get);
                daily.items[i] = item;
            }
            daily.closeBtn = Label("ButtonClose", panel.transform, "Close").gameObject;
        }
    }
}
