/*
 * Plain data for one listed video, with its thumbnail link and the texture loaded for it.
 */
using UnityEngine;

public class EveryplayVideoLink {

	public int id;
	public int userId;
	public string userName;
	public string title;
	public string thumbnailLink;
	public Texture2D thumbnail;
}
