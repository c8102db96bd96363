/*
 * Asset that holds the collection page entries as a public array, editable in the inspector and
 * creatable from the Create menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Collection Page Order ",
menuName = "Collection Page/Collection Page Order Asset")]
public class CollectionPageOrder : ScriptableObject
{
		public CollectionPageOrderEntry[] entries;
}
