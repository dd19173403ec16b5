/*
 * Holds a tutorial's id, its ordered steps and the seconds to wait before its first step is shown;
 * the step list is kept as passed in.
 */
using System.Collections.Generic;

public class TutorialModel {

    public readonly string Id;
    public readonly List<TutorialStepData> Steps;
    public readonly float Delay;
    
    public TutorialModel(string id, List<TutorialStepData> stepData, float delay = 0) {
        Id = id;
        Steps = stepData;
        Delay = delay;
    }
}
