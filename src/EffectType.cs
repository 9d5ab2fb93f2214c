using CCGKit;

/// <summary>
/// An effect with its ID, the position of its type among the concrete effect types.
/// </summary>
public class EffectType
{
    public int ID;
    public Effect effect;

    public EffectType(int id, Effect effect)
    {
        ID = id;
        this.effect = effect;
    }
}
