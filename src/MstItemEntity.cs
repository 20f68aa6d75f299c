/// <summary>
/// One row of MstItems.
/// </summary>
[System.Serializable]
public class MstItemEntity
{
}
