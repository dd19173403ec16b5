using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// The battle's interface on the Canvas: turn banner, timer, moves left, battle log, the warriors'
/// status bars, floating damage texts and the buff bar.
/// </summary>
public class BattleUIView : MonoBehaviour
{
    private const float TEXT_RISE = 60f;
    private const float TEXT_SPEED = 4f;
    private const float BUFF_SPACING = 120f;
    private const float BUFF_MOVE_TIME = 0.3f;

    [SerializeField] private TimerView timerView;
    [SerializeField] private Text battleLogText;
    [SerializeField] private Text movesText;
    [SerializeField] private Text buffDescriptionText;
    [SerializeField] private WarriorStatusBar statusBarPrefab;
    [SerializeField] private TurnStatusGroup turnStatusPrefab;
    [SerializeField] private Text damageTextPrefab;
    [SerializeField] private Transform buffBar;

    private readonly Dictionary<WarriorView, WarriorStatusBar> _statusBars = new Dictionary<WarriorView, WarriorStatusBar>();
    private readonly List<BattleTweenAnim> _textAnimations = new List<BattleTweenAnim>();
    private bool _buffsEnabled = true;

    public TimerView Timer { get { return timerView; } }

    public void Init(float turnTime)
    {
        timerView.Init(turnTime);
        foreach (WarriorView player in BattleModel.Players)
            AddStatusBar(player, true);
        foreach (WarriorView enemy in BattleModel.Enemies)
            AddStatusBar(enemy, false);

        // Buffs unlock once the map node that each names is completed.
        foreach (GameObject prefab in Resources.LoadAll<GameObject>("Prefabs/Buffs"))
        {
            if (prefab.GetComponent<DraggableBuff>().isAvailable)
                GameModel.SetBuffUnlocked(prefab.name.ToLower());
        }

        // The battle's first wave gets the unlocked buffs; later waves get back what is left.
        BattleBuffs buffs = BattleModel.BattleBuffs;
        List<string> names = buffs.BuffNames ?? GameModel.UnlockedBuffs;
        buffs.BuffNames = new List<string>();
        buffs.BuffInstances.Clear();
        foreach (string buffName in new List<string>(names))
            GenerateBuff(BuffSlot(buffs.BuffInstances.Count), delegate { }, buffName);
    }

    public void ShowTurn(string turn, Action onComplete)
    {
        TurnStatusGroup group = Instantiate(turnStatusPrefab);
        group.transform.SetParent(transform, false);
        group.AnimateIn(turn, onComplete);
    }

    public void ShowMovesRemaining(int moves)
    {
        movesText.text = string.Format(LocalizationManager.GetText("battle_text_moves"), moves);
    }

    public void Log(string line)
    {
        battleLogText.text = battleLogText.text == string.Empty ? line : battleLogText.text + "\n" + line;
    }

    /// <summary>
    /// Makes the buff named (its prefab under Prefabs/Buffs) at the position and sends it to the
    /// end of the buff bar.
    /// </summary>
    public void GenerateBuff(Vector3 position, Action onComplete, string buffName)
    {
        GameObject prefab = Resources.Load("Prefabs/Buffs/" + buffName, typeof(GameObject)) as GameObject;
        if (prefab == null)
        {
            Debug.LogWarning("No buff prefab named " + buffName);
            return;
        }
        DraggableBuff buff = Instantiate(prefab).GetComponent<DraggableBuff>();
        buff.name = prefab.name;
        buff.transform.SetParent(buffBar, false);
        buff.SetEnabled(_buffsEnabled);
        buff.transform.position = position;
        BattleModel.BattleBuffs.BuffInstances.Add(buff);
        BattleModel.BattleBuffs.BuffNames.Add(prefab.name);
        buff.transform.DOMove(BuffSlot(BattleModel.BattleBuffs.BuffInstances.Count - 1), BUFF_MOVE_TIME).OnComplete(delegate { onComplete(); });
    }

    /// <summary>
    /// Buffs are for the player's turn: the bar, and each buff that drops later, follows the turn.
    /// </summary>
    public void SetBuffsEnabled(bool enabled)
    {
        _buffsEnabled = enabled;
        foreach (DraggableBuff buff in BattleModel.BattleBuffs.BuffInstances)
            buff.SetEnabled(enabled);
    }

    /// <summary>
    /// Takes a used buff off the bar and closes the gap.
    /// </summary>
    public void RemoveAndRepositionBuffs(GameObject buff, Vector3 startPosition)
    {
        List<DraggableBuff> instances = BattleModel.BattleBuffs.BuffInstances;
        int index = instances.FindIndex(instance => instance.gameObject == buff);
        if (index >= 0)
        {
            instances.RemoveAt(index);
            BattleModel.BattleBuffs.BuffNames.RemoveAt(index);
        }
        SystemModel.EventManager.TriggerEvent(new TutorialProgressEvent(TutorialProgressType.USE_BUFF, buff.name));
        Destroy(buff);
        for (int i = 0; i < instances.Count; i++)
            instances[i].transform.DOMove(BuffSlot(i), BUFF_MOVE_TIME);
    }

    private Vector3 BuffSlot(int index)
    {
        return buffBar.position + new Vector3(index * BUFF_SPACING, 0, 0);
    }

    /// <summary>
    /// Shows the status bars of the warriors given, or hides them all.
    /// </summary>
    public void ToggleStatusIndicators(bool show, List<WarriorView> warriors)
    {
        if (!show)
        {
            foreach (WarriorStatusBar bar in _statusBars.Values)
                bar.Hide();
            return;
        }
        foreach (WarriorView warrior in warriors)
        {
            if (_statusBars.TryGetValue(warrior, out WarriorStatusBar bar))
            {
                bar.UpdateBarPosition();
                bar.Show();
            }
        }
    }

    public void ShowBuffDescription(string description)
    {
        buffDescriptionText.text = description;
    }

    /// <summary>
    /// Floats the text up from the warrior and moves its health bar by the amount.
    /// </summary>
    public void AnimateDamageText(TextAnimationParams textParams, Action onComplete)
    {
        if (_statusBars.TryGetValue(textParams.Warrior, out WarriorStatusBar bar) && int.TryParse(textParams.Text, out int amount))
        {
            bar.UpdateBarPosition();
            bar.AnimateBarHealth(textParams.TextType == TextAnimType.Restored ? -amount : amount);
        }
        Text text = Instantiate(damageTextPrefab);
        text.transform.SetParent(transform, false);
        text.text = textParams.Text;
        text.color = textParams.Color;
        Vector3 start = textParams.Warrior.transform.position;
        text.transform.localPosition = start;
        BattleTweenAnim animation = null;
        animation = new BattleTweenAnim(text.gameObject, start + new Vector3(0, TEXT_RISE, 0), TEXT_SPEED, delegate
        {
            _textAnimations.Remove(animation);
            Destroy(text.gameObject);
            onComplete();
        });
        _textAnimations.Add(animation);
    }

    private void AddStatusBar(WarriorView warrior, bool isPlayer)
    {
        WarriorStatusBar bar = Instantiate(statusBarPrefab);
        bar.transform.SetParent(transform, false);
        bar.name = warrior.name + "Status";
        bar.Init(isPlayer, warrior);
        _statusBars[warrior] = bar;
    }

    private void Update()
    {
        foreach (BattleTweenAnim animation in _textAnimations.ToArray())
            animation.Update();
    }
}
