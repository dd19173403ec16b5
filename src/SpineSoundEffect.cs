/// <summary>
/// A GenericSoundEffect tagged with a SpineSoundEffectEnum value.
/// </summary>
public class SpineSoundEffect : GenericSoundEffect
{
    public SpineSoundEffectEnum SoundEffectEnum;
}
