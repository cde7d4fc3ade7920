/// <summary>
/// Serializable pairing of an identifier with the item ids it unlocks.
/// </summary>
[System.Serializable]
public class CollectionSet
{
    public string Identifier;
    public string[] ItemList;
}
