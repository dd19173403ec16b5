/*
 * An immutable description of one tutorial step: what pointer to show, what it points at, and
 * which progress event ends the step. Destination data is set separately, for drag steps.
 * IsExpectedEvent tests incoming events against this step.
 */
using UnityEngine;

public class TutorialStepData
{
    public TutorialStepData(TutorialPointer pointer, PointerTargetType targetType, object target, TutorialProgressType progressType, string progressValue = "", string message = "")
    {
        this.Pointer = pointer;
        this.TargetType = targetType;
        this.Target = target;
        this.ProgressType = progressType;
        this.ProgressValue = progressValue;
        this.MessageKey = message;
    }

    public TutorialPointer Pointer { get; private set; }
    public PointerTargetType TargetType { get; private set; }
    public object Target { get; private set; }
    public TutorialProgressType ProgressType { get; private set; }
    public string ProgressValue { get; private set; }
    public string MessageKey { get; private set; }

    /// <summary>
    /// These are only set through AddDestinationData, and the drag animation in TutorialView reads
    /// them as its end point.
    /// </summary>
    public PointerTargetType DestinationType { get; private set; }
    public object Destination { get; private set; }

    public void AddDestinationData(PointerTargetType destinationType, object destination)
    {
        this.DestinationType = destinationType;
        this.Destination = destination;
    }

    /// <summary>
    /// The event must share the step's progress type. An empty ProgressValue matches any value of
    /// that type, so a step with type X and value "" accepts X/"a" and X/"b", while value "a"
    /// accepts only X/"a".
    /// </summary>
    public bool IsExpectedEvent(TutorialProgressEvent progressEvent)
    {
        if (progressEvent.TutorialProgressType == this.ProgressType)
        {
            if (this.ProgressValue == string.Empty || progressEvent.ProgressValue == this.ProgressValue)
            {
                return true;
            }
        }
        return false;
    }
}
