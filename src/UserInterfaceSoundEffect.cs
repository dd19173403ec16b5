/// <summary>
/// A GenericSoundEffect tagged with a UserInterfaceSoundEffectEnum value.
/// </summary>
public class UserInterfaceSoundEffect : GenericSoundEffect
{
    public UserInterfaceSoundEffectEnum SoundEffectEnum;
}
