/*
 * Declares a parameterless constructor and a FetchCloudSave method, neither of which does any
 * work.
 */
using Networking;
using UnityEngine;
using Serializer;

public class SaveGameManager {

	public SaveGameManager () {
    }
	
	public void FetchCloudSave() {
    }
}
