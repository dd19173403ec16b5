/*
 * Displays tutorial steps over the game. CreateTutorial instantiates an arrow or hand prefab and
 * places it over a warrior, a board tile or a buff. For drag steps it loops a tween between the
 * target and the destination. It also sets the localized message. ClearTutorial stops the tween,
 * makes the pointer vanish and blanks the message. Positions come from GetTargetPosition, which
 * reads the live BattleModel and GameModel.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TutorialView : MonoBehaviour
{
    [SerializeField] private GameObject arrowPrefab;
    [SerializeField] private GameObject handPrefab;
    [SerializeField] private Text messageText;
    
    private TutorialStepData _stepData;
    private Sequence _dragSequence;
    private GameObject _pointer;

    public void CreateTutorial(TutorialStepData stepData)
    {
        _stepData = stepData;
        // Setup pointer
        _pointer = SetupPointer(_stepData.Pointer);

        // Any pointer other than TAP takes the drag path, which needs the step's destination data
        // to be set.
        if (_stepData.Pointer == TutorialPointer.TAP)
        {
            PositionPointer(_pointer, _stepData.TargetType, _stepData.Target);
        }
        else
        {
            ShowDragTutorial(_stepData);
        }

        if (stepData.MessageKey != string.Empty)
            messageText.text = LocalizationManager.GetText(stepData.MessageKey);
        else
            messageText.text = string.Empty;
    }

    public void ShowDragTutorial(TutorialStepData stepData)
    {
        // The pointer is placed at the destination only to read that world position. It is then
        // moved to the target, so the tween runs from the target to the destination.
        PositionPointer(_pointer, stepData.DestinationType, stepData.Destination);
        Vector3 originalPosition = _pointer.transform.position;
        PositionPointer(_pointer, stepData.TargetType, stepData.Target);

        _dragSequence = DOTween.Sequence();

        // This changes DOTween's global default ease, which also applies to the DOMove created
        // just below.
        DOTween.defaultEaseType = Ease.InOutQuint;
        _dragSequence.Append(_pointer.transform.DOMove(originalPosition, 2));
        _dragSequence.AppendInterval(.2f);
        // Restarting on completion loops the 2-second move and the 0.2-second pause until
        // ClearTutorial kills the sequence.
        _dragSequence.OnComplete(() =>
        {
            _dragSequence.Restart();
        });
        _dragSequence.Play();
    }

    /// <summary>
    /// With immediate false, the Vanish trigger gets one second to play before the pointer is
    /// destroyed. With immediate true, the pointer is destroyed at once.
    /// </summary>
    public void ClearTutorial(bool immediate = false)
    {
        if(_dragSequence != null)
        {
            _dragSequence.Kill();
            _dragSequence = null;
        }

        if(_pointer != null)
        {
            _pointer.GetComponentInChildren<Animator>().SetTrigger("Vanish");
            if(immediate)
                Destroy(_pointer);
            else
                StartCoroutine(DestroyPointer(_pointer));
        }
        messageText.text = string.Empty;
    }

    private GameObject SetupPointer(TutorialPointer pointer)
    {
        switch (pointer)
        {
            case TutorialPointer.TAP:
                return Instantiate(arrowPrefab);
            case TutorialPointer.DRAG:
                return Instantiate(handPrefab);
        }
        // Any pointer value not covered by the switch falls back to the arrow.
        return Instantiate(arrowPrefab);
    }

    private void PositionPointer(GameObject pointer, PointerTargetType targetType, object target)
    {
        Vector3 targetPosition = GetTargetPosition(targetType, target);

        // The pointer is parented to this view's parent with worldPositionStays false, so it keeps
        // its local layout values.
        pointer.transform.SetParent(gameObject.transform.parent, false);

        // A buff's transform position is assigned directly. Every other target is a world point,
        // converted to viewport coordinates in the 0 to 1 range and used as both anchors.
        if(targetType == PointerTargetType.BUFF)
        {
            pointer.transform.position = targetPosition;
        }
        else
        {
            Vector2 viewportPosition = Camera.main.WorldToViewportPoint(targetPosition);
            pointer.GetComponent<RectTransform>().anchorMin = viewportPosition;
            pointer.GetComponent<RectTransform>().anchorMax = viewportPosition;
        }
    }

    private Vector3 GetTargetPosition(PointerTargetType targetType, object target)
    {
        Vector3 targetPosition = Vector3.zero;

        // For a WARRIOR, the target is the warrior's name. For a TILE, it is a GridPos. For a
        // BUFF, the target is ignored and the first buff instance is used. Any other type yields
        // Vector3.zero.
        switch (targetType)
        {
            case PointerTargetType.WARRIOR:
                var warriorView = FindWarrior(target as string);
                targetPosition = warriorView.transform.position;
                // This raises the point by the mesh's height, so the pointer sits above the
                // warrior rather than on it.
                targetPosition.y += warriorView.GetComponentInChildren<MeshRenderer>().bounds.size.y;
                break;
            case PointerTargetType.TILE:
                // Worked example with TileSize 2, 5 columns and 5 rows: boardX is 8 and boardY is
                // 6, so the top-left origin is (-4, 3 + offset). Cell (1, 2) then gives x = -2 and
                // y = 3 + offset - 4 + 1 = offset.
                var boardX = GameModel.TileSize * (BattleModel.Columns - 1);
                var boardY = (GameModel.TileSize / 2.0f) * (BattleModel.Rows + 1);
                var gridPos = (GridPos) target;
                targetPosition = new Vector3(-boardX/2, boardY/2 + GameModel.BoardOffsetY);
                targetPosition.x += GameModel.TileSize * gridPos.x;
                targetPosition.y += -GameModel.TileSize * gridPos.y + GameModel.TileSize/2;
                break;
            case PointerTargetType.BUFF:
                targetPosition = BattleModel.BattleBuffs.BuffInstances[0].transform.position;
                break;
        }
        return targetPosition;
    }

    private WarriorView FindWarrior(string warriorName)
    {
        // Players are searched before enemies, so a name shared by both resolves to the player.
        foreach(var player in BattleModel.Players)
        {
            if(player.Stats.WarriorName == warriorName)
            {
                return player;
            }
        }
        foreach(var enemy in BattleModel.Enemies)
        {
            if(enemy.Stats.WarriorName == warriorName)
            {
                return enemy;
            }
        }
        throw new UnityException(string.Format("Tutorial system is trying to point to the warrior {0} who doesn't exist!", warriorName));
    }

    private IEnumerator DestroyPointer(GameObject pointer)
    {
        yield return new WaitForSeconds(1);
        Destroy(pointer);
    }
}
