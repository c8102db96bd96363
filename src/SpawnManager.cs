/*
 * A NetworkBehaviour whose OnSerialize writes nothing and returns false, and whose OnDeserialize
 * reads nothing, so it carries no synced state.
 */
using UnityEngine;
using UnityEngine.Networking;

public class SpawnManager: NetworkBehaviour {
  
  private void UNetVersion (){}

  public override bool OnSerialize(NetworkWriter writer, bool forceAll)
  {
    var wroteSomething = false;
    
    return wroteSomething;
  }

  public override void OnDeserialize(NetworkReader reader, bool initialState)
  {
  }
}
