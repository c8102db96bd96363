/*
 * One entry of the collection page order asset (CollectionPageOrder); the game reads none of it.
 */
using System;

[Serializable]
public class CollectionPageOrderEntry
{
}
