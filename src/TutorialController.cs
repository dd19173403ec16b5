/*
 * Plays tutorials one step at a time. TriggerTutorial starts a known tutorial that is not yet
 * completed, and its first step is shown after the tutorial's delay. Each progress event that the
 * current step expects clears that step and shows the next. When an event arrives after the last
 * step, the tutorial's id joins the completed list, which is saved as one comma-joined value. That
 * list is read from persistence on the first trigger. A scene load drops a running tutorial
 * without marking it complete.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialController : MonoBehaviour {
	
	[SerializeField] private TutorialView tutorialView;
	
	private TutorialModel _currentTutorial;
	private TutorialStepData _currentStep;
	
	private List<string>      _completedTutorials;
	private List<TutorialStepData> _tutorialSteps = new List<TutorialStepData>();

	public void TriggerTutorial(string tutorialId) {
		if (_completedTutorials == null) {
			LoadCompletedTutorials();
		}
		if (GameModel.Tutorials.ContainsKey(tutorialId) && !_completedTutorials.Contains(tutorialId)) {
			// A step still shown from an earlier trigger takes its pointer and tween with it.
			ClearTutorial();
			_currentTutorial = GameModel.Tutorials[tutorialId];
			// Copying the steps lets the queue be emptied without changing the model's own list.
			_tutorialSteps = new List<TutorialStepData>(_currentTutorial.Steps);
			StartCoroutine(ShowTutorial());
		}
		
	}

	public void HandleEvent(TutorialProgressEvent progressEvent) {
		// Before the delay ends, _currentStep is null, so events for the new tutorial are ignored.
		if (_currentStep != null && _currentStep.IsExpectedEvent(progressEvent)) {
			tutorialView.ClearTutorial(false);
			ProgressTutorialStep();
		}
	}

	public void ClearTutorial() {
		tutorialView.ClearTutorial();
	}

	public bool IsTutorialActive() {
		return _currentTutorial != null;
	}
	
	private void LoadCompletedTutorials() {
		var completedTutorialsList = PersistanceSystem.GetValueFor("Tutorials_Completed");
		_completedTutorials = new List<string>();
		var completedTutorialsArray = completedTutorialsList.Split(',');
		foreach (var tutorial in completedTutorialsArray) {
			_completedTutorials.Add(tutorial);
		}
	}

	private IEnumerator ShowTutorial() {
		yield return new WaitForSeconds(_currentTutorial.Delay);
		ProgressTutorialStep();
	}

	/// <summary>
	/// Steps are taken from the front. With two steps, the delay shows A. A's event shows B. B's
	/// event finds the queue empty and completes the tutorial.
	/// </summary>
	private void ProgressTutorialStep() {
		if (_tutorialSteps.Count > 0) {
			_currentStep = _tutorialSteps[0];
			tutorialView.CreateTutorial(_currentStep);
			_tutorialSteps.RemoveAt(0);
		} else {
			_completedTutorials.Add(_currentTutorial.Id);
			_currentTutorial = null;
			_currentStep = null;
			PersistanceSystem.PersistData("Tutorials_Completed", _completedTutorials.ToArray(), ",");
		}
	}
	
	private void OnLevelWasLoaded() {
		if (_currentTutorial != null) {
			tutorialView.ClearTutorial(false);
			_currentTutorial = null;
			_currentStep     = null;
		}
	}

}
