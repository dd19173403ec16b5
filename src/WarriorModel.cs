/// <summary>
/// Warrior model.
/// </summary>
public class WarriorModel {

    /// <summary>
    /// Initializes a new instance of the <see cref="WarriorModel"/> class.
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="classAttributes">Class attributes. See <see cref="ClassAttributes"/></param>
    /// <param name="levelCap">Level cap.</param>
    /// <param name="buffDrop">Buff drop.</param>
    public WarriorModel(string name, ClassAttributes classAttributes, int levelCap, string buffDrop) {
        // Values are stored as given and cannot be changed after construction.
        WarriorName = name;
        ClassAttributes = classAttributes;
        LevelCap = levelCap;
        BuffDrop = buffDrop;
    }

    /// <summary>
    /// Gets the name of the warrior.
    /// </summary>
    /// <value>The name of the warrior.</value>
    public string WarriorName { get; private set;}

    /// <summary>
    /// Gets the class attributes.
    /// </summary>
    /// <value>The class attributes.</value>
    public ClassAttributes ClassAttributes { get; private set;}

    /// <summary>
    /// Gets the level cap.
    /// </summary>
    /// <value>The level cap.</value>
    public int LevelCap { get; private set;}

    /// <summary>
    /// Gets the buff drop.
    /// </summary>
    /// <value>The buff drop.</value>
    public string BuffDrop { get; private set; }
}
