/*
 * Makes a buff button both tappable and draggable in the battle UI. A tap shows the localized
 * tooltip through a BattleUIView found above the parent. A drag hands control to the static
 * BuffDragHandler, which receives world positions while the buff moves and when it is released. A
 * drag only starts when the button is interactable and enabled and BuffDragHandler reports no drag
 * in progress; the local _dragging flag then gates OnDrag, OnEndDrag and the click. Pointer down
 * enlarges the icon, and pointer up shrinks it back unless a drag is in progress.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Serialization;
using DG.Tweening;

public class DraggableBuff : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField] private BuffStruct buffValues;
    [SerializeField] private string tooltipLabel;
    [SerializeField] private string unlockedAfterNodeId;

    /// <summary>
    /// IsOffensiveBuff checks each status effect against this list.
    /// </summary>
    private List<StatusEffect> OFFENSIVE_STATUSES = new List<StatusEffect>{StatusEffect.FROZEN, StatusEffect.POISONED};

    private Button _button;
    private bool _dragging;

    public BuffStruct BuffValues { get { return buffValues; } }
    public string TooltipLabel { get { return tooltipLabel; } }

    void Awake()
    {
        // Requires a Button on the same object. Its clicks go to OnBuffClick.
        _button = GetComponent<Button>();
        _button.onClick.AddListener(OnBuffClick);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if(_button.interactable && _button.enabled)
        {
            transform.DOScale(new Vector3(1.4f,1.4f,0), 0.1f);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // This is skipped while any buff is dragged, so the icon stays enlarged during the drag.
        if(!BuffDragHandler.IsDragging && _button.interactable && _button.enabled)
        {
            transform.DOScale(new Vector3(1,1,0), 0.1f);
        }
    }

    public bool isAvailable
    {
        // When no unlock node is set (an empty string), the buff is available from the start.
        // Otherwise the named map node must already be completed.
        get { return unlockedAfterNodeId == string.Empty || GameModel.CompletedMapNodes.Contains(unlockedAfterNodeId); }
    }

    #region IBeginDragHandler implementation
    public void OnBeginDrag(PointerEventData eventData)
    {
        if(!BuffDragHandler.IsDragging && _button.interactable && _button.enabled)
        {
            _dragging = true;
            BuffDragHandler.StartDraggingBuff(this);
        }
	}
	#endregion

	#region IDragHandler implementation
	public void OnDrag(PointerEventData eventData)
	{
        // Dragging is ignored while the time scale is zero. The icon follows the screen position,
        // and the handler receives the matching world position.
        if (_dragging && Time.timeScale > 0)
        {
            transform.position = Input.mousePosition;
            BuffDragHandler.Update(Camera.main.ScreenToWorldPoint(eventData.position));
        }
	}
	#endregion

	#region IEndDragHandler implementation
	public void OnEndDrag(PointerEventData eventData)
	{
        if (_dragging)
        {
            // The release point is converted to world space for BuffDragHandler, just as during
            // the drag.
            Vector2 touchPosition = Camera.main.ScreenToWorldPoint(eventData.position);

            _dragging = false;
            BuffDragHandler.OnBuffRelease(touchPosition);
        }
	}
	#endregion

    public void SetEnabled(bool value)
    {
        _button.interactable = value;
    }

    /// <summary>
    /// Returns true if any status effect is FROZEN or POISONED, or if damageAmount is positive. For
    /// example, damageAmount 0 with no listed status returns false.
    /// </summary>
    public bool IsOffensiveBuff()
    {
        bool isOffensive = false;

        foreach(StatusEffectValues statusEffect in buffValues.statusEffect)
        {
            if (OFFENSIVE_STATUSES.Contains(statusEffect.type))
            {
                isOffensive = true;
            }
        }

        if (buffValues.damageAmount > 0)
        {
            isOffensive = true;
        }

        return isOffensive;
    }

    public void StopDragging()
    {
        // Clears only the local flag; BuffDragHandler's own state is left untouched.
        _dragging = false;
    }

    private void OnBuffClick()
    {
        if (!_dragging)
        {
            // The search starts at the parent and moves upward for a BattleUIView, which receives
            // the localized tooltip text.
            transform.parent.GetComponentInParent<BattleUIView>().ShowBuffDescription(LocalizationManager.GetText(tooltipLabel));
        }
    }
}
