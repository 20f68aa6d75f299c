/// <summary>
/// One row of MstItems.
/// </summary>
public class MstItemEntity
{
}
