/*
 * A GiftSpriteSwapper component with empty Start and Update, so it does nothing at runtime.
 */
using UnityEngine;
using Level.Mechanics;
using Utils;

public class GiftSpriteSwapper : MonoBehaviour
{

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

	}
}
