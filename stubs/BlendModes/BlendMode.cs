// Stand-in for the BlendModes library: the blend mode an environment's overlays name. Nothing is
// drawn here, so the mode is only carried as data.
namespace BlendModes
{
    public enum BlendMode { Normal }
}
