/// <summary>
/// チュートリアル-キャラクター選択-リスト項目
/// </summary>
namespace Lorderix.Tutorials
{
    /// <summary>
    /// Adds nothing to its base class and is used as the list item component for the tutorial
    /// character list.
    /// </summary>
    public class CharacterListItem : AbstractCharacterListItem
    {
    }
}
