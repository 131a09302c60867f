/// <summary>
/// Ordering keys: by game object, by id or by creation time.
/// </summary>
public enum SortMode
{
    ByGameObject = 0x0,
    ById = 0x1,
    ByCreationTime = 0x2
}
