/*
 * Inspector-set pairing of a stadium mission pool type with an ordered list of mission templates.
 */
using UnityEngine;
using Serializer;

public class MissionOrderer : MonoBehaviour
{
	public MissionPoolType StadiumType;
	public MissionTemplate[] MissionOrder;
}
