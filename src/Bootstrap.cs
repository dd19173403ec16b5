/*
 * Fills SystemModel's slots with the scene's audio, window, loading-screen and tutorial objects,
 * then sets up saved state, locale, device and console before wiring listeners and starting the
 * boot load. The order matters: TutorialController must be set before RegisterListeners builds the
 * tutorial listener from it, and LoadingScreen must be set before the final Load.
 */
using UnityEngine;

/// <summary>
/// The boot scene's starter: joins the persistent objects to SystemModel, loads the save and the
/// locale, registers the console and the event listeners, then runs the boot sequence.
/// </summary>
public class Bootstrap : MonoBehaviour
{
    /// <summary>
    /// Locale assets set in the inspector and handed whole to LocalizationManager.Initialise.
    /// </summary>
    [SerializeField] private TextAsset[] localeFiles;

    private void Start()
    {
        // FindObjectOfType returns null when no such object is loaded, which leaves that
        // SystemModel slot null.
        SystemModel.AudioManager = FindObjectOfType<AudioManager>();
        SystemModel.WindowManager = FindObjectOfType<WindowManager>();
        SystemModel.LoadingScreen = FindObjectOfType<LoadingScreen>();
        SystemModel.TutorialController = FindObjectOfType<TutorialController>();

        PersistanceSystem.LoadGameModel();
        LocalizationManager.Initialise(localeFiles);
        DeviceManager.Initialise();
        Cheats.Initialise();
        RegisterListeners();

        // Runs last, once listeners are registered, because EventManager drops events that nobody
        // listens for.
        SystemModel.LoadingScreen.Load(new BootstrapLoadingProfile());
    }

    private void RegisterListeners()
    {
        EventManager events = SystemModel.EventManager;
        // One tutorial listener is registered under two event names, so it receives both show and
        // progress events.
        var tutorialListener = new TutorialEventListener(SystemModel.TutorialController);
        // Listeners are keyed by the event type's full name from Type.ToString. An event must
        // return that same string from GetName to reach them.
        events.AddListener(typeof(PlaySoundEffectEvent).ToString(), new PlaySoundEffectListener());
        events.AddListener(typeof(SwitchPresetEvent).ToString(), new SwitchPresetEventListener());
        events.AddListener(typeof(ShowTutorialEvent).ToString(), tutorialListener);
        events.AddListener(typeof(TutorialProgressEvent).ToString(), tutorialListener);
        events.AddListener(typeof(AnalyticEvent).ToString(), new AnalyticEventListener());
        events.AddListener(typeof(StartBattleEvent).ToString(), new StartBattleEventListener());
        events.AddListener(typeof(StartConversationEvent).ToString(), new StartConversationEventListener());
    }
}
