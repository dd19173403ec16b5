/*
 * Builds tutorial models from JSON text that holds a "tutorials" array. Each entry's steps are
 * parsed in order, and the finished model is registered in GameModel.Tutorials under its id.
 * Pointer, progress and target kinds are read as enum names, so an unknown name makes Enum.Parse
 * throw and stops the load.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class TutorialParser : MonoBehaviour {

    public static void LoadTutorialData(string tutorialText) {
        var tutorialData = JSON.Parse(tutorialText);
        var tutorials    = tutorialData["tutorials"].AsArray;
        foreach (JSONClass tutorial in tutorials) {
            ParseTutorial(tutorial);
        }
    }
    
    private static void ParseTutorial(JSONClass tutorialData) {
        var tutorialId   = tutorialData["id"].Value;
        var tutorialStep = ParseSteps(tutorialData["steps"].AsArray);
        var delay        = tutorialData["delay"].AsFloat;
        var tutorial     = new TutorialModel(tutorialId, tutorialStep, delay);
        GameModel.Tutorials.Add(tutorialId, tutorial);
    }

    private static List<TutorialStepData> ParseSteps(JSONArray tutorialSteps) {
        var stepsList = new List<TutorialStepData>();
        // Each step object must give pointer, progressType, targetType, targetValue, messageKey
        // and progressValue.
        foreach (JSONClass tutorialStep in tutorialSteps) {
            var pointer  = (TutorialPointer)System.Enum.Parse(typeof(TutorialPointer), tutorialStep["pointer"].Value);
            var progress = (TutorialProgressType)System.Enum.Parse(typeof(TutorialProgressType), tutorialStep["progressType"].Value);
            var targetType = (PointerTargetType)System.Enum.Parse(typeof(PointerTargetType), tutorialStep["targetType"].Value);
            var targetObject = ParseTargetObject(targetType, tutorialStep["targetValue"].Value);
            var message = tutorialStep["messageKey"].Value;
            var stepData = new TutorialStepData(pointer, targetType, targetObject, progress, tutorialStep["progressValue"].Value, message);
            // Only DRAG steps read a destination, which is parsed by the same target rules as the
            // start.
            if (pointer == TutorialPointer.DRAG) {
                var destinationType = (PointerTargetType)System.Enum.Parse(typeof(PointerTargetType), tutorialStep["destinationType"].Value);
                var destinationObject = ParseTargetObject(destinationType, tutorialStep["destinationValue"].Value);
                stepData.AddDestinationData(destinationType, destinationObject);
            }
            stepsList.Add(stepData);
        }
        return stepsList;
    }

    /// <summary>
    /// TILE targets are "x,y" text, so "3,5" becomes a GridPos with x 3 and y 5. Every other target
    /// type keeps the raw string.
    /// </summary>
    private static object ParseTargetObject(PointerTargetType targetType, string target) {
        if (targetType == PointerTargetType.TILE) {
            var pos = target.Split(',');
            return new GridPos { x = int.Parse(pos[0]), y = int.Parse(pos[1])};
        } 
        return target;
    }
}
