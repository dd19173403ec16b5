using UnityEngine;
using UnityEngine.UI;
using static Scenes;

/// <summary>
/// The window prefabs the WindowManager opens, and the buff prefabs the battle's buff bar makes.
/// </summary>
public static class Windows
{
    public static WindowsStruct[] All()
    {
        return new[]
        {
            Window(WindowType.SETTINGS, Settings()), Window(WindowType.PARTY_STATUS, PartyStatus()), Window(WindowType.RATE_APP, RateApp()),
            Window(WindowType.BATTLE_WON, BattleWon()), Window(WindowType.BATTLE_LOST, BattleLost())
        };
    }

    private static WindowsStruct Window(WindowType type, UIWindow window)
    {
        return new WindowsStruct { WindowType = type, Window = window };
    }

    private static Button Button(string name, GameObject parent, string key)
    {
        return Button(name, parent, out Text label, key);
    }

    /// <summary>A button with its label; a key makes the label localized.</summary>
    private static Button Button(string name, GameObject parent, out Text label, string key = null)
    {
        var button = Child(name, parent);
        button.AddComponent<Image>();
        label = key == null ? Label(name + "Text", button) : LocalLabel(name + "Text", button, key);
        return button.AddComponent<Button>();
    }

    private static UIWindow Settings()
    {
        var window = GameObject.CreateAsset("SettingsWindow");
        LocalLabel("Title", window, "ui-settings");
        return Add<SettingsWindow>(window, "closeButton", Button("Close", window, "ui-close"));
    }

    private static UIWindow PartyStatus()
    {
        var window = GameObject.CreateAsset("PartyStatusWindow");
        LocalLabel("Title", window, "ui-party");
        return Add<PartyStatusWindow>(window, "warriorCardPrefab", Card(), "cardsContainer", Child("Cards", window).transform, "closeButton", Button("Close", window, "ui-close"));
    }

    private static UIWindow RateApp()
    {
        var window = GameObject.CreateAsset("RateAppWindow");
        LocalLabel("Title", window, "ui-rate-app");
        return Add<RateAppWindow>(window, "okButton", Button("Rate", window, "ui-rate-ok"), "noButton", Button("NotNow", window, "ui-rate-no"));
    }

    private static UIWindow BattleWon()
    {
        var window = GameObject.CreateAsset("BattleWonWindow");
        LocalLabel("Banner", window, "ui-victory");
        var gold = Child("GoldGroup", window);
        var goldGroup = Add<GoldGroup>(gold, "goldImage", gold.AddComponent<Image>(), "goldText", Label("Gold", gold), "animationText", Label("GoldGained", gold));
        gold.AddComponent<Animator>().AddClipEvent("isAnimatingGold", "AnimatorGoldAnimationComplete", 0.5f);
        return Add<BattleWonWindow>(window, "warriorCardPrefab", Card(), "cardsContainer", Child("Cards", window).transform, "goldGroup", goldGroup,
            "continueButton", Button("Continue", window, "ui-continue"));
    }

    private static UIWindow BattleLost()
    {
        var window = GameObject.CreateAsset("BattleLostWindow");
        return Add<BattleLostWindow>(window, "bannerText", Label("Banner", window), "goldText", Label("Gold", window),
            "reviveButton", Button("Revive", window, out Text revive), "retryButton", Button("Retry", window, out Text retry),
            "surrenderButton", Button("Surrender", window, out Text surrender), "reviveText", revive, "retryText", retry, "surrenderText", surrender);
    }

    private static WarriorCard Card()
    {
        var card = GameObject.CreateAsset("WarriorCard");
        var levelUp = card.AddComponent<Animator>();
        levelUp.AddClipEvent("isAnimatingLevelUp", "AnimatorIncrementLevel", 0.2f);
        levelUp.AddClipEvent("isAnimatingLevelUp", "AnimatorLevelUpComplete", 0.4f);
        var experience = Child("Experience", card);
        return Add<WarriorCard>(card, "experienceFill", Child("ExperienceFill", card).AddComponent<Image>(), "warriorNameText", Label("Name", card),
            "currentLevelText", Label("Level", card), "maxLevelText", Label("MaxLevel", card), "experienceText", Label("ExperienceGained", experience),
            "warriorImage", Child("Portrait", card).AddComponent<Image>(), "levelUpAnimator", levelUp, "experienceAnimator", experience.AddComponent<Animator>());
    }

    public static void RegisterBuffs()
    {
        Buff("HealthBuff", "buff-health-desc", "node1", new BuffStruct { healPercent = 0.25f });
        Buff("ManaBuff", "buff-mana-desc", "", new BuffStruct { manaPoints = 1 });
        Buff("AtkBuff", "buff-atk-desc", "node2", new BuffStruct { attackPercent = 0.3f });
        Buff("DefBuff", "buff-def-desc", "node2", new BuffStruct { defendPercent = 0.3f });
        Buff("MoveBuff", "buff-move-desc", "node3", new BuffStruct { movementRange = 1 });
        Buff("InvincibleBuff", "buff-invincible-desc", "node3", new BuffStruct { defendPercent = 1f });
        Buff("PoisonBuff", "buff-poison-desc", "node3", new BuffStruct { statusEffect = new[] { new StatusEffectValues { type = StatusEffect.POISONED, potency = 30, duration = 3, statusTextOnDrop = "Poisoned", statusTextColor = new Color(0.4f, 0.8f, 0.2f), spineAnimationOnDrop = "hit" } } });
        Buff("FreezeBuff", "buff-freeze-desc", "node3", new BuffStruct { statusEffect = new[] { new StatusEffectValues { type = StatusEffect.FROZEN, duration = 1, statusTextOnDrop = "Frozen", statusTextColor = new Color(0.5f, 0.8f, 1f) } } });
        var blast = GameObject.CreateAsset("BombBlast");
        blast.AddComponent<DamageableBuff>();
        blast.AddComponent<SpineMecanimEventHandler>();
        var blastAnimator = blast.AddComponent<Animator>();
        blastAnimator.AddClipEvent("", "Sfx", 0.3f, "HIT,KO");
        blastAnimator.AddClipEvent("", "TriggerDamage", 0.5f);
        Buff("BombBuff", "buff-bomb-desc", "node3", new BuffStruct { damageAmount = 150, damageAnimation = blast });
    }

    private static void Buff(string name, string tooltip, string unlockedAfterNodeId, BuffStruct values)
    {
        var buff = GameObject.CreateAsset(name);
        buff.AddComponent<Image>().sprite = Sprite.Blank(name);
        buff.AddComponent<Button>();
        if (values.statusEffect == null) values.statusEffect = new StatusEffectValues[0];
        Add<DraggableBuff>(buff, "buffValues", values, "tooltipLabel", tooltip, "unlockedAfterNodeId", unlockedAfterNodeId);
        Resources.Register("Prefabs/Buffs/" + name, buff);
    }
}
