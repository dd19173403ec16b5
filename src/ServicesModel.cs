/// <summary>
/// The services' state that GameModel holds for the session; nothing is read from it yet.
/// </summary>
public class ServicesModel
{
}
