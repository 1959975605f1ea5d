/*
 * Character row used by CharacterListView; it adds nothing to its base class.
 */
using UnityEngine;
using UnityEngine.UI;
using Lorderix.API.Stories;

namespace Lorderix.StoryIndices
{
    public class CharacterListViewItem : AbstractCharacterListItem
    {
    }
}
