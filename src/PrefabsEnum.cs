/// <summary>
/// The obstacle prefabs, each loaded from Resources as "Prefabs/" plus its name.
/// </summary>
public enum PrefabsEnum
{
    Brick,
    Concrete,
    ConcreteBig,
    Metal,
    RedMetal
}
