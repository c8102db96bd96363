/*
 * Tags of a RandomMissionData theme that tell the MissionGenerator which kinds of mission the
 * theme may be used for.
 */
public enum MissionGeneratorTags
{
	Classic,
	Collectables,
	Koth
}
