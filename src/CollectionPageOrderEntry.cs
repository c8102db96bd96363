/*
 * One place in the collection's page order: the category whose pages stand there.
 */
using System;

[Serializable]
public class CollectionPageOrderEntry
{
	public CollectionCategoryScriptable category;
}
