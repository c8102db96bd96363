/*
 * The scale of the offer's picture in the store.
 */
using UnityEngine;

namespace IapControllers
{
	public partial class IAPContentInfo
	{
		[SerializeField]
		private Vector2 _iapPictureScale = Vector2.one;
	}
}
