/// <summary>
/// The services that outlive a scene. Bootstrap sets the persistent objects of the boot scene.
/// </summary>
public static class SystemModel
{
    static SystemModel()
    {
        EventManager = new EventManager();
    }

    public static EventManager EventManager { get; set; }
    public static AudioManager AudioManager { get; set; }
    public static WindowManager WindowManager { get; set; }
    public static LoadingScreen LoadingScreen { get; set; }
    public static TutorialController TutorialController { get; set; }
}
