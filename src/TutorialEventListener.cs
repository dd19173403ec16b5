/*
 * Routes tutorial events to a shared TutorialController: show requests trigger a tutorial by
 * identifier, and everything else is forwarded as progress.
 */
using UnityEngine;

public class TutorialEventListener : IEventListener
{
  TutorialController _tutorialController;

  public TutorialEventListener(TutorialController tutorialController) { _tutorialController = tutorialController; }
  public bool HandleEvent(IEvent evt)
  {
    if (evt is ShowTutorialEvent) _tutorialController.TriggerTutorial((evt as ShowTutorialEvent).TutorialIdentifier);
    else _tutorialController.HandleEvent(evt as TutorialProgressEvent);
    // Reports every event as handled, whichever branch ran.
    return true;
  }
}
